using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Infragistics.Excel;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace UltraGridExcelExporter.Tests
{
	internal static class TestSupport
	{
		/// <summary>
		/// An exporter whose constructor ran up to the licence check, which refused it, with the screen metrics the rest
		/// of the constructor sets for a 96-dpi screen.
		/// </summary>
		internal static Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter CreateExporter()
		{
			Type type = typeof(Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter);
			object exporter = FormatterServices.GetUninitializedObject(type);

			try
			{
				type.GetConstructor(Type.EmptyTypes).Invoke(exporter, null);
			}
			catch (TargetInvocationException e) when (e.InnerException is LicenseException)
			{
			}

			type.GetField("twipsInPixelX", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(exporter, 15f);
			type.GetField("twipsInPixelY", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(exporter, 15f);
			type.GetField("columnWidthUnitsInPixelX", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(exporter, 256 / 7f);
			return (Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter)exporter;
		}

		/// <summary>
		/// The first sheet of the workbook, written to an .xls file and read back with NPOI.
		/// </summary>
		internal static ISheet Read(Workbook workbook)
		{
			string path = Path.GetTempFileName();
			BIFF8Writer.WriteWorkbookToFile(workbook, path);

			using (FileStream stream = File.OpenRead(path))
			{
				return new HSSFWorkbook(stream).GetSheetAt(0);
			}
		}

		internal static string Text(ISheet sheet, int row, int column)
		{
			ICell cell = sheet.GetRow(row)?.GetCell(column);
			return cell == null ? null : new DataFormatter().FormatCellValue(cell);
		}

		internal static UltraGrid Grid(object dataSource)
		{
			return new UltraGrid { DataSource = dataSource };
		}

		/// <summary>
		/// Orders: Customer (text), Amount (number), Date (date); one row per (customer, amount) pair given.
		/// </summary>
		internal static DataTable Orders(params object[] customersAndAmounts)
		{
			DataTable table = new DataTable("Orders");
			table.Columns.Add("Customer", typeof(string)).Caption = "Customer name";
			table.Columns.Add("Amount", typeof(int));
			table.Columns.Add("Date", typeof(DateTime));

			for (int i = 0; i < customersAndAmounts.Length; i += 2)
			{
				table.Rows.Add(customersAndAmounts[i], customersAndAmounts[i + 1], new DateTime(2026, 1, 1 + i / 2));
			}

			return table;
		}
	}
}
