using System;
using System.IO;
using Infragistics.Excel;
using Infragistics.Win.UltraWinGrid;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using static UltraGridExcelExporter.Tests.TestSupport;

namespace UltraGridExcelExporter.Tests
{
	public class ExportTests
	{
		[Fact]
		public void ExportToFileWritesHeadersAndValues()
		{
			// A unique temporary name keeps runs apart.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
			CreateExporter().Export(Grid(Orders("Ann", 10, "Bob", 20, "Cid", 30, "Dan", 40)), path);

			ISheet sheet;
			using (FileStream stream = File.OpenRead(path))
			{
				sheet = new HSSFWorkbook(stream).GetSheetAt(0);
			}

			// The file is deleted before the asserts, so a failing assert does not leave it
			// behind.
			File.Delete(path);

			Assert.Equal(new[] { "Customer name", "Amount", "Date" }, new[] { Text(sheet, 0, 0), Text(sheet, 0, 1), Text(sheet, 0, 2) });
			// Header row 0 plus four orders gives a last row index of 4.
			Assert.Equal(4, sheet.LastRowNum);
			Assert.Equal("Dan", sheet.GetRow(4).GetCell(0).StringCellValue);
			Assert.Equal(CellType.Numeric, sheet.GetRow(2).GetCell(1).CellType);
			Assert.Equal(20, sheet.GetRow(2).GetCell(1).NumericCellValue);
			// Dates are written as date-formatted numbers, not as text.
			Assert.True(DateUtil.IsCellDateFormatted(sheet.GetRow(3).GetCell(2)));
			Assert.Equal(new DateTime(2026, 1, 3), sheet.GetRow(3).GetCell(2).DateCellValue);
		}

		[Fact]
		public void ExportToNewWorkbook()
		{
			Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter exporter = CreateExporter();
			exporter.DefaultWorkbookPaletteMode = WorkbookPaletteMode.StandardPalette;

			Workbook workbook = exporter.Export(Grid(Orders("Ann", 10)));

			ISheet sheet = Read(workbook);
			Assert.Equal(1, sheet.Workbook.NumberOfSheets);
			Assert.Equal("Sheet1", sheet.SheetName);
			Assert.Equal(WorkbookPaletteMode.StandardPalette, workbook.PaletteMode);
			Assert.Equal("Ann", Text(sheet, 1, 0));
		}

		[Fact]
		public void ExportIntoExistingWorkbookAndWorksheet()
		{
			Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter exporter = CreateExporter();
			UltraGrid grid = Grid(Orders("Ann", 10));

			Workbook empty = new Workbook(WorkbookPaletteMode.Serialized);
			// Exporting into a workbook with no sheets adds "Sheet1" and returns the same
			// workbook.
			Assert.Same(empty, exporter.Export(grid, empty));
			Assert.Equal("Sheet1", Read(empty).SheetName);

			Workbook workbook = new Workbook(WorkbookPaletteMode.Serialized);
			Worksheet worksheet = workbook.Worksheets.Add("Data");
			exporter.Export(grid, worksheet, 2, 3);
			// With a workbook, the export goes into its existing first sheet, "Data", here
			// starting at row 5. Ann's data row lands on row 6.
			exporter.Export(grid, workbook, 5, 0);
			ISheet sheet = Read(workbook);
			Assert.Equal("Customer name", Text(sheet, 2, 3));
			Assert.Equal("Ann", Text(sheet, 3, 3));
			Assert.Equal("Ann", Text(sheet, 6, 0));

			Assert.Throws<ArgumentNullException>(() => exporter.Export(null, worksheet, 0, 0));
			Assert.Throws<ArgumentNullException>(() => exporter.Export(grid, (Worksheet)null, 0, 0));
			// Rows run from 0 to 65535 and columns from 0 to 255, and each message names the bound
			// that was broken.
			Assert.Contains("65535", Assert.Throws<ArgumentOutOfRangeException>(() => exporter.Export(grid, worksheet, 65536, 0)).Message);
			Assert.Contains("255", Assert.Throws<ArgumentOutOfRangeException>(() => exporter.Export(grid, worksheet, 0, -1)).Message);
		}
	}
}
