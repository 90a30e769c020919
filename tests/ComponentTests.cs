/*
 * Checks that a grid too big for a worksheet makes the export throw by default and truncate when
 * told to, and that constructing the component is refused its licence while its designer metadata
 * still describes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Infragistics.Excel;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using NPOI.SS.UserModel;
using Xunit;
using static UltraGridExcelExporter.Tests.TestSupport;
using Exporter = Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter;

namespace UltraGridExcelExporter.Tests
{
	public class ComponentTests
	{
		[Fact]
		public void FileLimitsThrowOrTruncate()
		{
			// From row 65533 the Cid row would land on row 65536, and from column 254 the third
			// column on column 256, both past a sheet's last index.
			foreach (int[] start in new[] { new[] { 65533, 0 }, new[] { 0, 254 } })
			{
				Workbook workbook = new Workbook(WorkbookPaletteMode.Serialized);
				Exporter exporter = CreateExporter();
				Exception error = Assert.ThrowsAny<Exception>(() => exporter.Export(Grid(Orders("Ann", 10, "Bob", 20, "Cid", 30)), workbook, start[0], start[1]));
				Assert.Equal(start[0] > 0 ? "The exported data does not fit into the 65,536 rows of an Excel worksheet." : "The exported data does not fit into the 256 columns of an Excel worksheet.", error.Message);

				// A new workbook for the truncating run, so the sheet read back holds only that
				// export.
				workbook = new Workbook(WorkbookPaletteMode.Serialized);
				exporter.FileLimitBehaviour = FileLimitBehaviour.TruncateData;
				exporter.Export(Grid(Orders("Ann", 10, "Bob", 20, "Cid", 30)), workbook, start[0], start[1]);
				ISheet sheet = Read(workbook);
				// Truncated, the row case ends on row 65535 holding Bob with all 3 cells; the
				// column case keeps all 4 rows, cells stop at index 255, and Bob sits in row 2 at
				// column 254.
				Assert.Equal(start[0] > 0 ? 65535 : 3, sheet.LastRowNum);
				Assert.Equal("Bob", Text(sheet, sheet.LastRowNum - (start[0] > 0 ? 0 : 1), start[1]));
				Assert.Equal(start[0] > 0 ? 3 : 256, sheet.GetRow(sheet.LastRowNum).LastCellNum);
			}
		}

		[Fact]
		public void ComponentIsRefusedItsLicenceAndDescribesItself()
		{
			LicenseException refusal = Assert.Throws<LicenseException>(() => new Exporter());
			Assert.Contains("NetAdvantage For Win Forms", refusal.Message);

			// A refused construction with a container must not leave the exporter registered in
			// it.
			Container container = new Container();
			Assert.Throws<LicenseException>(() => new Exporter(container));
			Assert.Empty(container.Components);

			Exporter exporter = CreateExporter();
			Assert.Null(((IUltraLicensedComponent)exporter).License);
			Assert.Null(exporter.About);

			PropertyDescriptor fileLimitBehaviour = TypeDescriptor.GetProperties(exporter)["FileLimitBehaviour"];
			Assert.Equal("Behavior", fileLimitBehaviour.Category);
			Assert.Equal("What the exporter does when the exported data does not fit into a worksheet.", fileLimitBehaviour.Description);
			Assert.Equal("Occurs when an export begins.", TypeDescriptor.GetEvents(exporter)["BeginExport"].Description);
			Assert.Equal("Exports the rows of an UltraGrid to an Excel workbook or file.",
				((DescriptionAttribute)TypeDescriptor.GetAttributes(typeof(Exporter))[typeof(DescriptionAttribute)]).Description);

			ToolboxBitmapAttribute toolboxBitmap = (ToolboxBitmapAttribute)TypeDescriptor.GetAttributes(typeof(Exporter))[typeof(ToolboxBitmapAttribute)];
			Assert.Equal(new Size(16, 16), toolboxBitmap.GetImage(typeof(Exporter)).Size);
		}
	}
}
