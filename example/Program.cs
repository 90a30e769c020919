/*
 * Builds two related tables of customers and their orders, binds them to a grid that sums each
 * customer's order amounts, and exports the grid to an Excel file; the exit code is 0 when the
 * export succeeds and 1 when the exporter's licence is refused.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;

namespace Example
{
	/// <summary>
	/// Exports a grid of customers and their orders to the .xls file named by the first argument.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			string fileName = args.Length > 0 ? args[0] : "orders.xls";

			DataSet dataSet = new DataSet();
			DataTable customers = dataSet.Tables.Add("Customers");
			customers.Columns.Add("Id", typeof(int));
			customers.Columns.Add("Name", typeof(string));
			customers.Rows.Add(1, "Ann");
			customers.Rows.Add(2, "Bob");

			DataTable orders = dataSet.Tables.Add("Orders");
			orders.Columns.Add("CustomerId", typeof(int));
			orders.Columns.Add("Amount", typeof(decimal));
			orders.Rows.Add(1, 120.50m);
			orders.Rows.Add(1, 80m);
			orders.Rows.Add(2, 42m);
			// The relation makes Orders a child band of Customers, which is what lets Bands[1]
			// below name the order band.
			dataSet.Relations.Add("CustomerOrders", customers.Columns["Id"], orders.Columns["CustomerId"]);

			UltraGrid grid = new UltraGrid();
			grid.BindingContext = new BindingContext();
			grid.DataSource = dataSet;
			UltraGridBand orderBand = grid.DisplayLayout.Bands[1];
			// Sums Amount under each customer's orders: 120.50 + 80 = 200.50 for Ann, 42 for Bob.
			orderBand.Summaries.Add(SummaryType.Sum, orderBand.Columns["Amount"]);

			try
			{
				UltraGridExcelExporter exporter = new UltraGridExcelExporter();
				exporter.Export(grid, fileName);
				Console.WriteLine("Wrote {0} customers and {1} orders to {2}.", customers.Rows.Count, orders.Rows.Count, fileName);
				return 0;
			}
			catch (LicenseException e)
			{
				Console.Error.WriteLine("The exporter's licence was refused: " + e.Message);
				return 1;
			}
		}
	}
}
