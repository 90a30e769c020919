/*
 * Exports a customers-and-orders grid and checks how the child band and the exporter's events
 * shape the sheet. The first test expects each customer's orders beneath it, shifted one column
 * right by the band indentation and collapsed at outline level 1. The second test wires handlers
 * through a small helper and compares the flattened sheet. It shows how each skip, cancel and
 * terminate flag, the column-format hook and hidden rows change what gets written.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;
using NPOI.SS.UserModel;
using Xunit;
using static UltraGridExcelExporter.Tests.TestSupport;
using Exporter = Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter;

namespace UltraGridExcelExporter.Tests
{
	public class HierarchyAndEventsTests
	{
		[Fact]
		public void ChildBandsAreExportedBelowTheirParentRows()
		{
			UltraGrid grid = Grid(CustomersAndOrders());
			UltraGridBand orders = grid.DisplayLayout.Bands[1];
			// A visible band header adds the "Orders" caption row, merged over the two child
			// columns.
			orders.HeaderVisible = true;
			grid.DisplayLayout.Bands[0].Columns["Id"].Hidden = true;

			ISheet sheet = Read(CreateExporter().Export(grid));

			Assert.Equal(new[] { "Name" }, Texts(sheet, 0));
			Assert.Equal(new[] { "Ann" }, Texts(sheet, 1));
			Assert.Equal("Orders", Text(sheet, 3, 1));
			Assert.Equal("B4:C4", sheet.GetMergedRegion(0).FormatAsString());
			// The leading null is the indentation column, left empty before the child cells.
			Assert.Equal(new[] { null, "CustomerId", "Amount" }, Texts(sheet, 4));
			Assert.Equal(new[] { null, "1", "10.5" }, Texts(sheet, 5));
			Assert.Equal("30", Text(sheet, 7, 2));

			for (int row = 2; row <= 7; row++)
			{
				Assert.Equal(1, sheet.GetRow(row).OutlineLevel);
				Assert.True(sheet.GetRow(row).ZeroHeight);
			}

			Assert.Equal(new[] { "Bob" }, Texts(sheet, 9));
			Assert.Equal(0, sheet.GetRow(9).OutlineLevel);
			Assert.False(sheet.GetRow(9).ZeroHeight);
			Assert.Equal(9, sheet.LastRowNum);

			// Without indentation, the child header starts in column A.
			orders.Indentation = 0;
			Assert.Equal(new[] { "CustomerId", "Amount" }, Texts(Read(CreateExporter().Export(grid)), 4));
		}

		[Fact]
		public void EventsSteerTheExport()
		{
			Func<Action<Exporter>, string> export = wire =>
			{
				Exporter exporter = CreateExporter();
				wire(exporter);
				return Rows(Read(exporter.Export(Grid(CustomersAndOrders()))));
			};
			// Reads the second column, which is the name for a customer and the amount for an
			// order.
			Func<UltraGridRow, string> key = row => row.GetCellText(row.Band.Columns[1]);

			Assert.Equal("Id,Name/1,Ann/CustomerId,Amount/1,10.5/1,20/1,30/2,Bob", export(e => { }));
			// SkipRow drops Ann's own row but keeps her orders.
			Assert.Equal("Id,Name/CustomerId,Amount/1,10.5/1,20/1,30/2,Bob", export(e => e.InitializeRow += (s, a) => a.SkipRow = key(a.Row) == "Ann"));
			// SkipDescendants keeps Ann but drops her orders.
			Assert.Equal("Id,Name/1,Ann/2,Bob", export(e => e.InitializeRow += (s, a) => a.SkipDescendants = key(a.Row) == "Ann"));
			// SkipSiblings keeps Ann and her orders but drops Bob, who follows her.
			Assert.Equal("Id,Name/1,Ann/CustomerId,Amount/1,10.5/1,20/1,30", export(e => e.InitializeRow += (s, a) => a.SkipSiblings = key(a.Row) == "Ann"));
			// Cancelling RowExporting drops only the order of 20.
			Assert.Equal("Id,Name/1,Ann/CustomerId,Amount/1,10.5/1,30/2,Bob", export(e => e.RowExporting += (s, a) => a.Cancel = key(a.GridRow) == "20"));
			// Cancelling HeaderRowExporting removes the header rows of both bands.
			Assert.Equal("1,Ann/1,10.5/1,20/1,30/2,Bob", export(e => e.HeaderRowExporting += (s, a) => a.Cancel = true));
			Assert.Equal("Id/1,Ann/CustomerId,Amount/1,10.5/1,20/1,30/2,Bob", export(e => e.HeaderCellExporting += (s, a) => a.Cancel = a.GridHeader.Caption == "Name"));
			// Cancelling CellExporting for Name blanks only the data cells; the Name header stays.
			Assert.Equal("Id,Name/1/CustomerId,Amount/1,10.5/1,20/1,30/2", export(e => e.CellExporting += (s, a) => a.Cancel = a.GridColumn.Key == "Name"));

			int begun = 0;
			List<bool> ended = new List<bool>();
			List<string> exported = new List<string>();
			Assert.Equal("Id,Name/1,Ann/CustomerId,Amount", export(e =>
			{
				e.BeginExport += (s, a) => begun++;
				e.EndExport += (s, a) => ended.Add(a.Canceled);
				// Terminating on the first order row stops the export, so EndExport reports
				// Canceled and no order is written.
				e.InitializeRow += (s, a) => a.TerminateExport = a.Row.Band.Header.Caption == "Orders";
				e.RowExported += (s, a) => exported.Add("row " + key(a.GridRow));
				e.HeaderRowExported += (s, a) => exported.Add("header row");
				e.HeaderCellExported += (s, a) => exported.Add(a.GridHeader.Caption);
				e.CellExported += (s, a) => exported.Add(a.Value + " at " + a.CurrentRowIndex + "," + a.CurrentColumnIndex);
			}));
			Assert.Equal(1, begun);
			Assert.Equal(new[] { true }, ended);
			// Header cells are reported before their header row, and cells before their row. The
			// child header row is already written when the first order ends the export. Cell
			// positions are sheet row and column indexes.
			Assert.Equal(new[] { "Id", "Name", "header row", "1 at 1,0", "Ann at 1,1", "row Ann", "CustomerId", "Amount", "header row" }, exported);

			List<string> formatsAsked = new List<string>();
			Exporter formatter = CreateExporter();
			// InitializeColumn fires once per column across both bands; a null format leaves the
			// column at its default.
			formatter.InitializeColumn += (s, a) =>
			{
				formatsAsked.Add(a.Column.Key);
				a.ExcelFormatStr = a.Column.Key == "Amount" ? "0.00" : null;
			};
			ISheet formatted = Read(formatter.Export(Grid(CustomersAndOrders())));
			Assert.Equal(new[] { "Id", "Name", "CustomerId", "Amount" }, formatsAsked);
			// Without the band caption, the first order sits on row 4, and the second, on row 5,
			// shows 20 as "20.00".
			Assert.Equal("0.00", formatted.GetRow(4).GetCell(2).CellStyle.GetDataFormatString());
			Assert.Equal("20.00", Text(formatted, 5, 2));

			UltraGrid hidden = Grid(CustomersAndOrders());
			// A hidden customer row is left out together with its (empty) child rows.
			hidden.Rows[1].Hidden = true;
			Assert.Equal("Id,Name/1,Ann/CustomerId,Amount/1,10.5/1,20/1,30", Rows(Read(CreateExporter().Export(hidden))));
		}
	}
}
