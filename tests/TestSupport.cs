using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Infragistics.Excel;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

// NPOI (its date-format cache) and Mono (type descriptors, licence contexts) keep static state that tests running in
// parallel would share.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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

			try
			{
				using (FileStream stream = File.OpenRead(path))
				{
					return new HSSFWorkbook(stream).GetSheetAt(0);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// The texts of a worksheet row's cells from column 0 to the last one, null where there is no cell.
		/// </summary>
		internal static string[] Texts(ISheet sheet, int row)
		{
			IRow sheetRow = sheet.GetRow(row);
			int count = sheetRow == null ? 0 : Math.Max(0, (int)sheetRow.LastCellNum);
			string[] texts = new string[count];

			for (int column = 0; column < count; column++)
			{
				texts[column] = Text(sheet, row, column);
			}

			return texts;
		}

		/// <summary>
		/// The worksheet's non-empty rows, each as its non-empty cell texts joined by commas, joined by slashes.
		/// </summary>
		internal static string Rows(ISheet sheet)
		{
			List<string> rows = new List<string>();

			for (int row = 0; row <= sheet.LastRowNum; row++)
			{
				rows.Add(string.Join(",", Texts(sheet, row).Where(text => !string.IsNullOrEmpty(text))));
			}

			return string.Join("/", rows.Where(row => row.Length > 0));
		}

		internal static string Text(ISheet sheet, int row, int column)
		{
			ICell cell = sheet.GetRow(row)?.GetCell(column);
			return cell == null ? null : new DataFormatter().FormatCellValue(cell);
		}

		internal static UltraGrid Grid(object dataSource)
		{
			return new UltraGrid { BindingContext = new BindingContext(), DataSource = dataSource };
		}

		/// <summary>
		/// Customers (Id, Name: Ann, Bob) and their Orders (CustomerId, Amount: three orders of Ann's), related.
		/// </summary>
		internal static DataSet CustomersAndOrders()
		{
			DataSet dataSet = new DataSet();
			DataTable customers = dataSet.Tables.Add("Customers");
			customers.Columns.Add("Id", typeof(int));
			customers.Columns.Add("Name", typeof(string));
			customers.Rows.Add(1, "Ann");
			customers.Rows.Add(2, "Bob");

			DataTable orders = dataSet.Tables.Add("Orders");
			orders.Columns.Add("CustomerId", typeof(int));
			orders.Columns.Add("Amount", typeof(double));
			orders.Rows.Add(1, 10.5);
			orders.Rows.Add(1, 20);
			orders.Rows.Add(1, 30);

			dataSet.Relations.Add("CustomerOrders", customers.Columns["Id"], orders.Columns["CustomerId"]);
			return dataSet;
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

		/// <summary>
		/// Seven orders of customers in two countries (DE: Ann 10, 30, 1; FR: Bob 20, Cid 5, Bob 7) and of one with no
		/// country (Dan 4), in mixed order.
		/// </summary>
		internal static DataTable OrdersByCountry()
		{
			DataTable table = Orders("Ann", 10, "Bob", 20, "Dan", 4, "Ann", 30, "Cid", 5, "Bob", 7, "Ann", 1);
			table.Columns.Add("Country", typeof(string));

			foreach (DataRow row in table.Rows)
			{
				string customer = (string)row["Customer"];
				row["Country"] = customer == "Dan" ? (object)DBNull.Value : customer == "Ann" ? "DE" : "FR";
			}

			return table;
		}
	}
}
