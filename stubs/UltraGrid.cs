// Stand-in for the grid control of the grid's maker (Infragistics.Win.UltraWinGrid): not a control, only the members
// the exporter calls, computed from the DataTable or DataSet it is bound to, and the host's part of an export.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Layout;
using Infragistics.Win.UltraWinGrid.Design;

namespace Infragistics.Win.UltraWinGrid.Design
{
	/// <summary>
	/// The grid's row-layout managers of a band.
	/// </summary>
	public interface IGridDesignInfo
	{
		GridBagLayoutManager GetHeaderAreaGridBagLayoutManager(UltraGridBand band);
		GridBagLayoutManager GetCellAreaGridBagLayoutManager(UltraGridBand band);
		GridBagLayoutManager GetSummaryAreaGridBagLayoutManager(UltraGridBand band);
	}
}

namespace Infragistics.Win.UltraWinGrid
{
	#region Enums

	public enum SiblingRow
	{
		Previous
	}

	public enum VisibleRelation
	{
		First,
		Next
	}

	public enum Activation
	{
		AllowEdit,
		Disabled
	}

	public enum RowLayoutLabelStyle
	{
		Separate,
		WithCellData
	}

	/// <summary>
	/// Where a column's label stands in its row-layout area; with RowLayoutLabelStyle.WithCellData the label takes one
	/// logical column (Left, Right) or row (Top, Bottom) of the column's span, so that span should be 2 or more.
	/// </summary>
	public enum LabelPosition
	{
		Default,
		None,
		Left,
		Top,
		Right,
		Bottom,
		LabelOnly
	}

	#endregion // Enums

	#region Export

	/// <summary>
	/// Exports a grid's rows as <see cref="UltraGrid.Export"/> hands them on.
	/// </summary>
	public interface IUltraGridExporter
	{
		void BeginExport(UltraGridLayout exportLayout, RowsCollection rows);
		void ProcessRow(UltraGridRow row, ProcessRowParams processRowParams);
		void EndExport(bool canceled);
	}

	/// <summary>
	/// What the exporter tells the grid after a row.
	/// </summary>
	public class ProcessRowParams
	{
		public bool SkipDescendants { get; set; }
		public bool SkipSiblingRows { get; set; }
		public bool TerminateExport { get; set; }
	}

	#endregion // Export

	#region UltraGrid

	/// <summary>
	/// A grid bound to a DataTable (one band) or a DataSet (band 0 is its first table; each DataRelation from a band's
	/// table adds a child band). As the control does, it binds only once it has a binding context, which a grid off a
	/// form must be given.
	/// </summary>
	public class UltraGrid : IGridDesignInfo
	{
		private RowsCollection rows;
		private Hashtable dataRows = new Hashtable();
		private BindingContext bindingContext;
		private object dataSource;

		public UltraGrid()
		{
			this.DisplayLayout = new UltraGridLayout(this);
		}

		public UltraGridLayout DisplayLayout { get; }

		public BindingContext BindingContext
		{
			set
			{
				this.bindingContext = value;
				this.Bind();
			}
		}

		public object DataSource
		{
			set
			{
				this.dataSource = value;
				this.Bind();
			}
		}

		/// <summary>
		/// The rows of band 0: group-by rows when the band groups by a column.
		/// </summary>
		public RowsCollection Rows
		{
			get
			{
				if (this.rows == null)
				{
					UltraGridBand band = this.DisplayLayout.Bands[0];
					this.rows = this.CreateRows(band, null, band.Table.Rows.Cast<DataRow>(), 0);
				}

				return this.rows;
			}
		}

		/// <summary>
		/// The host's part of an export: every row depth first, each rows collection whose band has summaries closed by a
		/// summary row, as the exporter's <see cref="ProcessRowParams"/> allow.
		/// </summary>
		public void Export(IUltraGridExporter exporter)
		{
			exporter.BeginExport(this.DisplayLayout, this.Rows);
			exporter.EndExport(!this.ExportRows(exporter, this.Rows));
		}

		private void Bind()
		{
			this.DisplayLayout.Bands.Clear();
			this.dataRows.Clear();
			this.rows = null;

			if (this.bindingContext != null && this.dataSource != null)
			{
				DataTable table = this.dataSource as DataTable ?? ((DataSet)this.dataSource).Tables[0];
				this.AddBand(table, null, null);
			}
		}

		internal void InvalidateRows()
		{
			this.rows = null;
		}

		private bool ExportRows(IUltraGridExporter exporter, RowsCollection rows)
		{
			foreach (UltraGridRow row in rows)
			{
				ProcessRowParams processRowParams = new ProcessRowParams();
				exporter.ProcessRow(row, processRowParams);

				if (processRowParams.TerminateExport)
				{
					return false;
				}

				if (!processRowParams.SkipDescendants)
				{
					IEnumerable<RowsCollection> children = row.IsGroupByRow
						? new[] { ((UltraGridGroupByRow)row).Rows }
						: row.ChildBands.Where(childBand => !childBand.Band.HiddenResolved).Select(childBand => childBand.Rows);

					foreach (RowsCollection childRows in children)
					{
						if (!this.ExportRows(exporter, childRows))
						{
							return false;
						}
					}
				}

				if (processRowParams.SkipSiblingRows)
				{
					break;
				}
			}

			if (rows.Band.Summaries.Count > 0 && rows.VisibleRowCount > 0)
			{
				ProcessRowParams processRowParams = new ProcessRowParams();
				exporter.ProcessRow(new UltraGridSummaryRow(rows), processRowParams);

				return !processRowParams.TerminateExport;
			}

			return true;
		}

		private void AddBand(DataTable table, UltraGridBand parentBand, DataRelation parentRelation)
		{
			UltraGridBand band = new UltraGridBand(this.DisplayLayout, table, parentBand, parentRelation);
			this.DisplayLayout.Bands.Add(band);

			foreach (DataRelation relation in table.ChildRelations)
			{
				this.AddBand(relation.ChildTable, band, relation);
			}
		}

		private RowsCollection CreateRows(UltraGridBand band, UltraGridRow parentRow, IEnumerable<DataRow> dataRows, int groupByLevel)
		{
			RowsCollection rows = new RowsCollection(band, parentRow);

			// nulls sort before the other values (after them when descending)
			Comparer<object> comparer = Comparer<object>.Create((x, y) => (x is DBNull) != (y is DBNull)
				? (x is DBNull ? -1 : 1)
				: (x is DBNull ? 0 : Comparer<object>.Default.Compare(x, y)));

			foreach (UltraGridColumn sortedColumn in band.SortedColumns.AsEnumerable().Reverse())
			{
				Func<DataRow, object> value = dataRow => dataRow[sortedColumn.Key];
				dataRows = sortedColumn.SortDescending ? dataRows.OrderByDescending(value, comparer) : dataRows.OrderBy(value, comparer);
			}

			UltraGridColumn groupByColumn = band.SortedColumns.Where(column => column.IsGroupByColumn).ElementAtOrDefault(groupByLevel);

			if (groupByColumn != null)
			{
				foreach (IGrouping<object, DataRow> group in dataRows.GroupBy(dataRow => dataRow[groupByColumn.Key]))
				{
					UltraGridGroupByRow groupByRow = new UltraGridGroupByRow(band, groupByColumn, group.Key, parentRow, rows);
					groupByRow.Rows = this.CreateRows(band, groupByRow, group, groupByLevel + 1);
					rows.Add(groupByRow);
				}

				return rows;
			}

			foreach (DataRow dataRow in dataRows)
			{
				UltraGridRow row = (UltraGridRow)this.dataRows[dataRow];

				if (row == null)
				{
					row = new UltraGridRow(band, dataRow);
					this.dataRows[dataRow] = row;
				}

				row.ParentRow = parentRow;
				row.ParentCollection = rows;
				row.ChildBands = this.DisplayLayout.Bands.Where(childBand => childBand.ParentBand == band)
					.Select(childBand => new UltraGridChildBand(childBand, this.CreateRows(childBand, row, dataRow.GetChildRows(childBand.ParentRelation), 0)))
					.ToArray();
				rows.Add(row);
			}

			return rows;
		}

		#region IGridDesignInfo

		/// <summary>
		/// The visible columns' headers, each at its column's row-layout place.
		/// </summary>
		public GridBagLayoutManager GetHeaderAreaGridBagLayoutManager(UltraGridBand band)
		{
			return UltraGrid.CreateLayoutManager(band, true, false);
		}

		/// <summary>
		/// The visible columns, and with RowLayoutLabelStyle.WithCellData their labels too, sharing each column's place.
		/// </summary>
		public GridBagLayoutManager GetCellAreaGridBagLayoutManager(UltraGridBand band)
		{
			return UltraGrid.CreateLayoutManager(band, band.RowLayoutLabelStyle == RowLayoutLabelStyle.WithCellData, true);
		}

		/// <summary>
		/// One summary item (the column) for each visible column, at its column's row-layout place.
		/// </summary>
		public GridBagLayoutManager GetSummaryAreaGridBagLayoutManager(UltraGridBand band)
		{
			return UltraGrid.CreateLayoutManager(band, false, true);
		}

		private static GridBagLayoutManager CreateLayoutManager(UltraGridBand band, bool labels, bool cells)
		{
			GridBagLayoutManager manager = new GridBagLayoutManager();

			for (UltraGridColumn column = band.GetFirstVisibleCol(null, true); column != null; column = column.GetRelatedVisibleColumn(VisibleRelation.Next))
			{
				RowLayoutColumnInfo info = column.RowLayoutColumnInfo;
				Rectangle area = new Rectangle(info.OriginX, info.OriginY, info.SpanX, info.SpanY);
				LabelPosition position = labels && cells ? info.LabelPositionResolved : (labels ? LabelPosition.LabelOnly : LabelPosition.None);

				if (position == LabelPosition.None || position == LabelPosition.LabelOnly)
				{
					UltraGrid.AddLayoutItem(manager, position == LabelPosition.None ? (ILayoutItem)column : column.Header, area);
					continue;
				}

				bool horizontal = position == LabelPosition.Left || position == LabelPosition.Right;
				bool labelFirst = position == LabelPosition.Left || position == LabelPosition.Top;
				Rectangle label = horizontal
					? new Rectangle(labelFirst ? area.X : area.Right - 1, area.Y, 1, area.Height)
					: new Rectangle(area.X, labelFirst ? area.Y : area.Bottom - 1, area.Width, 1);
				Rectangle cell = horizontal
					? new Rectangle(labelFirst ? area.X + 1 : area.X, area.Y, Math.Max(1, area.Width - 1), area.Height)
					: new Rectangle(area.X, labelFirst ? area.Y + 1 : area.Y, area.Width, Math.Max(1, area.Height - 1));

				UltraGrid.AddLayoutItem(manager, column.Header, label);
				UltraGrid.AddLayoutItem(manager, column, cell);
			}

			manager.InvalidateLayout();
			return manager;
		}

		private static void AddLayoutItem(GridBagLayoutManager manager, ILayoutItem item, Rectangle area)
		{
			manager.LayoutItems.Add(item, new GridBagConstraint(area.X, area.Y, area.Width, area.Height, 0, 0, AnchorType.Center, FillType.Both, Padding.Empty));
		}

		#endregion // IGridDesignInfo
	}

	/// <summary>
	/// The layout of a grid: its bands.
	/// </summary>
	public class UltraGridLayout
	{
		internal UltraGridLayout(UltraGrid grid)
		{
			this.Grid = grid;
		}

		public UltraGrid Grid { get; }

		public List<UltraGridBand> Bands { get; } = new List<UltraGridBand>();
	}

	#endregion // UltraGrid

	#region Bands and columns

	/// <summary>
	/// A band: the rows of one table, at one level of the hierarchy.
	/// </summary>
	public class UltraGridBand
	{
		internal UltraGridBand(UltraGridLayout layout, DataTable table, UltraGridBand parentBand, DataRelation parentRelation)
		{
			this.Layout = layout;
			this.Table = table;
			this.ParentBand = parentBand;
			this.ParentRelation = parentRelation;
			this.Header = new HeaderBase(this, null) { Caption = table.TableName };
			this.SortedColumns = new SortedColumnsCollection(this);

			foreach (DataColumn dataColumn in table.Columns)
			{
				this.Columns.Add(new UltraGridColumn(this, dataColumn));
			}
		}

		public UltraGridLayout Layout { get; }
		public HeaderBase Header { get; }
		public ColumnsCollection Columns { get; } = new ColumnsCollection();
		public SortedColumnsCollection SortedColumns { get; }
		public SummarySettingsCollection Summaries { get; } = new SummarySettingsCollection();
		public bool HeaderVisible { get; set; }
		public bool ColHeadersVisible { get; set; } = true;
		public int ColHeaderLines { get; set; } = 1;
		public bool Hidden { get; set; }

		/// <summary>
		/// The indentation of the band's rows under their parent rows: -1 (the default) indents by the grid's default, 0 not at all.
		/// </summary>
		public int Indentation { get; set; } = -1;

		public bool UseRowLayout { get; set; }
		public RowLayoutLabelStyle RowLayoutLabelStyle { get; set; }
		public bool AutoPreviewEnabled { get; set; }
		public string SummaryFooterCaption { get; set; } = "Summaries";
		public bool SummaryFooterCaptionVisible { get; set; } = true;
		public Appearance SummaryFooterAppearance { get; } = new Appearance();
		internal UltraGridBand ParentBand { get; }
		internal DataTable Table { get; }
		internal DataRelation ParentRelation { get; }

		/// <summary>
		/// True when the band or a parent band is hidden.
		/// </summary>
		public bool HiddenResolved
		{
			get
			{
				return this.Hidden || (this.ParentBand != null && this.ParentBand.HiddenResolved);
			}
		}

		/// <summary>
		/// The first column that is not hidden, or null.
		/// </summary>
		public UltraGridColumn GetFirstVisibleCol(ColScrollRegion colScrollRegion, bool includeGroupByColumns)
		{
			// Both arguments are ignored here, and columns follow their order in Columns, not the
			// headers' visible positions that the grid orders visible columns by.
			return this.Columns.FirstOrDefault(column => !column.Hidden);
		}
	}

	/// <summary>
	/// A scrolling region of columns; the stand-in has no regions.
	/// </summary>
	public class ColScrollRegion
	{
	}

	/// <summary>
	/// The columns of a band.
	/// </summary>
	public class ColumnsCollection : List<UltraGridColumn>
	{
		public UltraGridColumn this[string key]
		{
			get
			{
				return this.Find(column => column.Key == key);
			}
		}
	}

	/// <summary>
	/// The columns a band sorts by, the group-by columns among them.
	/// </summary>
	public class SortedColumnsCollection : List<UltraGridColumn>
	{
		private UltraGridBand band;

		internal SortedColumnsCollection(UltraGridBand band)
		{
			this.band = band;
		}

		/// <summary>
		/// Sorts the band's rows by the column; with groupBy the rows are grouped by its values too.
		/// </summary>
		public void Add(UltraGridColumn column, bool descending, bool groupBy)
		{
			column.SortDescending = descending;
			column.IsGroupByColumn = groupBy;
			this.Add(column);
			this.band.Layout.Grid.InvalidateRows();
		}
	}

	/// <summary>
	/// A column of a band.
	/// </summary>
	public class UltraGridColumn : ILayoutItem
	{
		internal UltraGridColumn(UltraGridBand band, DataColumn dataColumn)
		{
			this.Band = band;
			this.Key = dataColumn.ColumnName;
			this.Header = new HeaderBase(band, this) { Caption = dataColumn.Caption };
		}

		public UltraGridBand Band { get; }
		public string Key { get; }
		public HeaderBase Header { get; }
		public int Width { get; set; } = 100;
		public bool Hidden { get; set; }
		public string Format { get; set; }
		public CharacterCasing CharacterCasing { get; set; }
		public DefaultableBoolean CellMultiLine { get; set; }
		public Activation CellActivation { get; set; }
		public Appearance CellAppearance { get; } = new Appearance();
		public RowLayoutColumnInfo RowLayoutColumnInfo { get; } = new RowLayoutColumnInfo();
		internal bool IsGroupByColumn { get; set; }
		internal bool SortDescending { get; set; }

		/// <summary>
		/// The stand-in has no value lists.
		/// </summary>
		public object ValueList
		{
			get
			{
				return null;
			}
		}

		public DefaultableBoolean CellMultiLineResolved
		{
			get
			{
				return this.CellMultiLine == DefaultableBoolean.True ? DefaultableBoolean.True : DefaultableBoolean.False;
			}
		}

		/// <summary>
		/// The first, or the next, column of the band that is not hidden.
		/// </summary>
		public UltraGridColumn GetRelatedVisibleColumn(VisibleRelation relation)
		{
			int start = relation == VisibleRelation.First ? 0 : this.Band.Columns.IndexOf(this) + 1;
			return this.Band.Columns.Skip(start).FirstOrDefault(column => !column.Hidden);
		}

		Size ILayoutItem.PreferredSize
		{
			get
			{
				return new Size(this.Width, UltraGridRow.DefaultHeight);
			}
		}
	}

	/// <summary>
	/// The header of a band (no column) or of a column.
	/// </summary>
	public class HeaderBase : ILayoutItem
	{
		internal HeaderBase(UltraGridBand band, UltraGridColumn column)
		{
			this.Band = band;
			this.Column = column;
		}

		public UltraGridBand Band { get; }
		public string Caption { get; set; }
		public Appearance Appearance { get; } = new Appearance();
		public ColScrollRegion ExclusiveColScrollRegion { get; set; }
		internal UltraGridColumn Column { get; }

		/// <summary>
		/// Only the header's own appearance is merged here. The grid also merges band and layout
		/// overrides before the defaults.
		/// </summary>
		public void ResolveAppearance(ref AppearanceData appData, AppearancePropFlags flags)
		{
			this.Appearance.MergeInto(appData, flags);
		}

		Size ILayoutItem.PreferredSize
		{
			get
			{
				return new Size(this.Column == null ? 0 : this.Column.Width, UltraGridRow.DefaultHeight * this.Band.ColHeaderLines);
			}
		}
	}

	/// <summary>
	/// The place of a column in its band's row layout, in logical columns and rows.
	/// </summary>
	public class RowLayoutColumnInfo
	{
		public int OriginX { get; set; }
		public int OriginY { get; set; }
		public int SpanX { get; set; } = 1;
		public int SpanY { get; set; } = 1;
		public LabelPosition LabelPosition { get; set; }

		public LabelPosition LabelPositionResolved
		{
			get
			{
				return this.LabelPosition == LabelPosition.Default ? LabelPosition.Left : this.LabelPosition;
			}
		}

		/// <summary>
		/// The column of a layout item: the column itself, or the column of a header.
		/// </summary>
		public static UltraGridColumn GetColumnFromLayoutItem(ILayoutItem item)
		{
			return item as UltraGridColumn ?? ((HeaderBase)item).Column;
		}
	}

	#endregion // Bands and columns
}
