/*
 * Exports grids with group-by rows and band summaries, then reads the sheets back to check where
 * each piece lands. The first test expects each group-by row to hold its description and summary
 * text in one cell at outline level 0. The group's headers, records and summary row sit collapsed
 * beneath it at level 1. The second test expects footer summaries under their columns, stacked
 * when several share a column, with left- and right-positioned ones on a row of their own.
 */
using Infragistics.Win.UltraWinGrid;
using NPOI.SS.UserModel;
using Xunit;
using static UltraGridExcelExporter.Tests.TestSupport;

namespace UltraGridExcelExporter.Tests
{
	public class GroupByAndSummariesTests
	{
		[Fact]
		public void GroupByRowsHoldTheirDescriptionAndSummaries()
		{
			UltraGrid grid = Grid(OrdersByCountry());
			UltraGridBand band = grid.DisplayLayout.Bands[0];
			// Grouping on Country in descending order puts FR before DE before the empty value,
			// which is why the groups start at rows 0, 8 and 16.
			band.SortedColumns.Add(band.Columns["Country"], true, true);
			band.Summaries.Add(SummaryType.Sum, band.Columns["Amount"]);
			// With the footer caption hidden, the group's summary comes straight after its last
			// record on row 6, with no caption row.
			band.SummaryFooterCaptionVisible = false;

			ISheet sheet = Read(CreateExporter().Export(grid));

			string france = "Country: FR (3 items) Sum = 32";
			Assert.Equal(new[] { france }, Texts(sheet, 0));
			Assert.Equal(0, sheet.GetRow(0).OutlineLevel);
			// Column widths are in 1/256 of a character, so the first column is sized to fit the
			// whole group description.
			Assert.Equal(france.Length * 256, sheet.GetColumnWidth(0));
			Assert.Equal(new[] { null, "Customer name", "Amount", "Date", "Country" }, Texts(sheet, 2));
			Assert.Equal(new[] { null, "Bob", "20", "1/2/26", "FR" }, Texts(sheet, 3));
			Assert.Equal(new[] { null, "Bob", "7", "1/6/26", "FR" }, Texts(sheet, 5));
			Assert.Equal(new[] { null, "", "Sum = 32", "", "" }, Texts(sheet, 6));

			for (int row = 1; row <= 6; row++)
			{
				Assert.Equal(1, sheet.GetRow(row).OutlineLevel);
				Assert.True(sheet.GetRow(row).ZeroHeight);
			}

			Assert.Equal(new[] { "Country: DE (3 items) Sum = 41" }, Texts(sheet, 8));
			Assert.Equal(0, sheet.GetRow(8).OutlineLevel);
			// An empty country leaves two spaces after the colon, and a count of one reads "item",
			// not "items".
			Assert.Equal(new[] { "Country:  (1 item) Sum = 4" }, Texts(sheet, 16));
			Assert.Equal(new[] { null, "Dan", "4", "1/3/26", "" }, Texts(sheet, 19));
			// The band-wide total after the last group is 32 + 41 + 4 = 77.
			Assert.Equal(new[] { null, "", "Sum = 77", "", "" }, Texts(sheet, 22));
			Assert.Equal(22, sheet.LastRowNum);
		}

		[Fact]
		public void SummariesAreExportedUnderTheirColumnsAndFreeForm()
		{
			UltraGrid grid = Grid(Orders("Ann", 10, "Bob", 20, "Cid", 30));
			UltraGridBand band = grid.DisplayLayout.Bands[0];
			band.Summaries.Add(SummaryType.Sum, band.Columns["Amount"]);
			band.Summaries.Add(SummaryType.Average, band.Columns["Amount"]);
			band.Summaries.Add(SummaryType.Minimum, band.Columns["Date"]).DisplayFormat = "From {0:yyyy-MM-dd}";
			band.Summaries.Add(SummaryType.Count, band.Columns["Customer"], SummaryPosition.Left);
			band.Summaries.Add(SummaryType.Maximum, band.Columns["Amount"], SummaryPosition.Right);
			band.SummaryFooterCaption = "Totals";

			ISheet sheet = Read(CreateExporter().Export(grid));

			// The caption row is merged across all three columns, A5:C5.
			Assert.Equal(new[] { "Totals" }, Texts(sheet, 4));
			Assert.Equal("A5:C5", sheet.GetMergedRegion(0).FormatAsString());
			// Sum and Minimum share a row because they belong to different columns. Average, a
			// second Amount summary, needs row 6 (10, 20 and 30 average to 20). The Left and Right
			// summaries fill row 7 at the outer columns.
			Assert.Equal(new[] { "", "Sum = 60", "From 2026-01-01" }, Texts(sheet, 5));
			Assert.Equal(new[] { "", "Average = 20", "" }, Texts(sheet, 6));
			Assert.Equal(new[] { "Count = 3", "", "Maximum = 30" }, Texts(sheet, 7));
			Assert.Equal(7, sheet.LastRowNum);

			UltraGrid empty = Grid(Orders());
			empty.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Count, empty.DisplayLayout.Bands[0].Columns["Amount"]);
			// With no records, Count gives 0, and the default caption "Summaries" appears because
			// none was set.
			Assert.Equal("Customer name,Amount,Date/Summaries/Count = 0", Rows(Read(CreateExporter().Export(empty))));
		}
	}
}
