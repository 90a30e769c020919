/*
 * Builds a three-column grid in row-layout mode and checks how logical origins and spans turn into
 * sheet rows, columns and merged cells. With separate labels, the headers take their own rows and
 * each record spans two sheet rows. With labels beside the cell data, each record is one row that
 * mixes labels and values.
 */
using System.Data;
using Infragistics.Win.UltraWinGrid;
using NPOI.SS.UserModel;
using Xunit;
using static UltraGridExcelExporter.Tests.TestSupport;

namespace UltraGridExcelExporter.Tests
{
	public class RowLayoutTests
	{
		/// <summary>
		/// Each group of four numbers sets OriginX, OriginY, SpanX and SpanY for columns A, B and C
		/// in turn, so twelve numbers are needed.
		/// </summary>
		private static UltraGrid Grid(RowLayoutLabelStyle labelStyle, params int[] originAndSpanOfABC)
		{
			DataTable table = new DataTable("T");
			table.Columns.Add("A", typeof(string));
			table.Columns.Add("B", typeof(int));
			table.Columns.Add("C", typeof(string));
			table.Rows.Add("a1", 1, "c1");
			table.Rows.Add("a2", 2, "c2");

			UltraGrid grid = TestSupport.Grid(table);
			UltraGridBand band = grid.DisplayLayout.Bands[0];
			band.UseRowLayout = true;
			band.RowLayoutLabelStyle = labelStyle;

			for (int i = 0; i < 3; i++)
			{
				RowLayoutColumnInfo info = band.Columns[i].RowLayoutColumnInfo;
				info.OriginX = originAndSpanOfABC[i * 4];
				info.OriginY = originAndSpanOfABC[i * 4 + 1];
				info.SpanX = originAndSpanOfABC[i * 4 + 2];
				info.SpanY = originAndSpanOfABC[i * 4 + 3];
			}

			return grid;
		}

		[Fact]
		public void RowLayoutsShapeHeadersCellsAndSummaries()
		{
			// A spans two logical rows; B and C stand one above the other beside it, past an empty logical column
			UltraGrid grid = Grid(RowLayoutLabelStyle.Separate, 0, 0, 1, 2, 2, 0, 1, 1, 2, 1, 1, 1);
			UltraGridBand band = grid.DisplayLayout.Bands[0];
			band.Summaries.Add(SummaryType.Sum, band.Columns["B"]);

			ISheet sheet = Read(CreateExporter().Export(grid));

			// The empty logical column collapses, so B and C share sheet column B, while A's
			// two-row span merges A1:A2 and, for each record, A3:A4.
			Assert.Equal(new[] { "A", "B" }, Texts(sheet, 0));
			Assert.Equal(new[] { null, "C" }, Texts(sheet, 1));
			Assert.Equal(new[] { "a1", "1" }, Texts(sheet, 2));
			Assert.Equal(new[] { null, "c1" }, Texts(sheet, 3));
			Assert.Equal(new[] { "a2", "2" }, Texts(sheet, 4));
			// Row 6 holds the default caption, and row 7 holds Sum = 3 (1 + 2) under B.
			Assert.Equal(new[] { "Summaries" }, Texts(sheet, 6));
			Assert.Equal(new[] { "", "Sum = 3" }, Texts(sheet, 7));
			Assert.Contains("A1:A2", Merged(sheet));
			Assert.Contains("A3:A4", Merged(sheet));

			// Here A spans two logical columns, which take its label and its value. B shows only
			// its value, and C only its label.
			UltraGrid withCellData = Grid(RowLayoutLabelStyle.WithCellData, 0, 0, 2, 1, 2, 0, 1, 1, 3, 0, 1, 1);
			withCellData.DisplayLayout.Bands[0].Columns["B"].RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
			withCellData.DisplayLayout.Bands[0].Columns["C"].RowLayoutColumnInfo.LabelPosition = LabelPosition.LabelOnly;

			Assert.Equal("A,a1,1,C/A,a2,2,C", Rows(Read(CreateExporter().Export(withCellData))));
		}

		/// <summary>
		/// Joins the A1-style reference of every merged region with a trailing space, so a test can
		/// search the list with Contains.
		/// </summary>
		private static string Merged(ISheet sheet)
		{
			string regions = "";

			for (int i = 0; i < sheet.NumMergedRegions; i++)
			{
				regions += sheet.GetMergedRegion(i).FormatAsString() + " ";
			}

			return regions;
		}
	}
}
