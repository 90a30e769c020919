/*
 * Exports small order grids whose columns, headers, rows and band carry appearance, casing, width
 * and height settings, reads the written workbook back with NPOI and checks the resulting styles,
 * fonts, palette colours, column widths and row heights. A second test checks that a row's
 * auto-preview description gets its own merged row under it.
 */
using System.Drawing;
using CharacterCasing = System.Windows.Forms.CharacterCasing;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using static UltraGridExcelExporter.Tests.TestSupport;

namespace UltraGridExcelExporter.Tests
{
	public class AppearanceTests
	{
		/// <summary>
		/// Resolves a style's colour index through the workbook's custom palette, so the assertions
		/// compare actual red, green and blue bytes rather than palette indexes.
		/// </summary>
		private static byte[] Rgb(ISheet sheet, short colorIndex)
		{
			return ((HSSFWorkbook)sheet.Workbook).GetCustomPalette().GetColor(colorIndex).RGB;
		}

		[Fact]
		public void AppearancesBecomeExcelFormats()
		{
			UltraGrid grid = Grid(Orders("Ann", 10, "Bob", 20));
			UltraGridBand band = grid.DisplayLayout.Bands[0];
			UltraGridColumn customer = band.Columns["Customer"];
			Appearance appearance = customer.CellAppearance;
			appearance.BackColor = Color.FromArgb(10, 200, 30);
			appearance.BorderColor = Color.Blue;
			appearance.ForeColor = Color.Red;
			appearance.FontData.Name = "Courier New";
			appearance.FontData.SizeInPoints = 12;
			appearance.FontData.Bold = DefaultableBoolean.True;
			appearance.FontData.Italic = DefaultableBoolean.True;
			appearance.FontData.Strikeout = DefaultableBoolean.True;
			appearance.FontData.Underline = DefaultableBoolean.True;
			appearance.TextHAlign = HAlign.Center;
			appearance.TextVAlign = VAlign.Top;
			customer.CharacterCasing = CharacterCasing.Upper;
			customer.CellMultiLine = DefaultableBoolean.True;
			customer.Width = 200;
			customer.Header.Appearance.BackColor = Color.FromArgb(51, 51, 51);
			// Grid row 1 is Bob, written to sheet row 2 under the header; its appearance is
			// expected to reach its cells.
			grid.Rows[1].Appearance.BackColor = Color.White;
			grid.Rows[1].Appearance.TextHAlign = HAlign.Right;
			grid.Rows[1].Height = 40;
			band.Columns["Amount"].Width = 35;
			// With disabled activation, Bob's Amount cell is expected to take the gray
			// BackColorDisabled and a GrayText font, not the row's white back colour.
			band.Columns["Amount"].CellActivation = Activation.Disabled;
			band.Columns["Amount"].CellAppearance.BackColorDisabled = Color.Gray;
			band.Columns["Date"].CharacterCasing = CharacterCasing.Lower;
			band.ColHeaderLines = 2;

			ISheet sheet = Read(CreateExporter().Export(grid));

			ICell ann = sheet.GetRow(1).GetCell(0);
			IFont font = ann.CellStyle.GetFont(sheet.Workbook);
			Assert.Equal("ANN", ann.StringCellValue);
			Assert.Equal(FillPattern.SolidForeground, ann.CellStyle.FillPattern);
			Assert.Equal(new byte[] { 10, 200, 30 }, Rgb(sheet, ann.CellStyle.FillForegroundColor));
			Assert.Equal(BorderStyle.Thin, ann.CellStyle.BorderTop);
			Assert.Equal(new byte[] { 0, 0, 255 }, Rgb(sheet, ann.CellStyle.RightBorderColor));
			Assert.Equal(new byte[] { 255, 0, 0 }, Rgb(sheet, font.Color));
			Assert.Equal(new object[] { "Courier New", 12.0, true, true, true, FontUnderlineType.Single },
				new object[] { font.FontName, font.FontHeightInPoints, font.IsBold, font.IsItalic, font.IsStrikeout, font.Underline });
			Assert.Equal(HorizontalAlignment.Center, ann.CellStyle.Alignment);
			Assert.Equal(VerticalAlignment.Top, ann.CellStyle.VerticalAlignment);
			Assert.True(ann.CellStyle.WrapText);

			ICell bob = sheet.GetRow(2).GetCell(1);
			Assert.Equal(new byte[] { 128, 128, 128 }, Rgb(sheet, bob.CellStyle.FillForegroundColor));
			Assert.Equal(new[] { SystemColors.GrayText.R, SystemColors.GrayText.G, SystemColors.GrayText.B }, Rgb(sheet, bob.CellStyle.GetFont(sheet.Workbook).Color));
			Assert.Equal(HorizontalAlignment.Right, bob.CellStyle.Alignment);
			// The white row back colour is expected to leave Bob's Date cell unfilled, and Ann's
			// unstyled Date cell keeps general alignment and no wrapping.
			Assert.Equal(FillPattern.NoFill, sheet.GetRow(2).GetCell(2).CellStyle.FillPattern);
			Assert.Equal(HorizontalAlignment.General, sheet.GetRow(1).GetCell(2).CellStyle.Alignment);
			Assert.False(sheet.GetRow(1).GetCell(2).CellStyle.WrapText);

			ICellStyle header = sheet.GetRow(0).GetCell(0).CellStyle;
			Assert.Equal(new byte[] { 51, 51, 51 }, Rgb(sheet, header.FillForegroundColor));
			Assert.True(header.WrapText);

			// Widths are expected as pixels times 256 over 7 in integer division: 200 gives 7314
			// and 35 gives 1280.
			Assert.Equal(new[] { 200 * 256 / 7, 35 * 256 / 7 }, new[] { sheet.GetColumnWidth(0), sheet.GetColumnWidth(1) });
			// Bob's row, given height 40, is expected at exactly twice the height of Ann's unset
			// row.
			Assert.Equal(2 * sheet.GetRow(1).Height, sheet.GetRow(2).Height);

			// Lower casing is checked on a fresh grid, since the first grid upper-cases Customer.
			UltraGrid lower = Grid(Orders("Ann", 10));
			lower.DisplayLayout.Bands[0].Columns["Customer"].CharacterCasing = CharacterCasing.Lower;
			Assert.Equal("ann", Text(Read(CreateExporter().Export(lower)), 1, 0));
		}

		[Fact]
		public void AutoPreviewDescriptionsGoUnderTheirRows()
		{
			UltraGrid grid = Grid(Orders("Ann", 10, "Bob", 20));
			grid.DisplayLayout.Bands[0].AutoPreviewEnabled = true;
			grid.Rows[0].Description = "Ann's note";

			ISheet sheet = Read(CreateExporter().Export(grid));

			Assert.Equal("Customer name,Amount,Date/Ann,10,1/1/26/Ann's note/Bob,20,1/2/26", Rows(sheet));
			// The preview is expected merged across the three data columns of sheet row 3 and as
			// tall as a data row.
			Assert.Equal("A3:C3", sheet.GetMergedRegion(0).FormatAsString());
			Assert.Equal(sheet.GetRow(1).Height, sheet.GetRow(2).Height);
		}
	}
}
