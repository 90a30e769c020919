// Stand-in for the rows and summaries of the grid's maker (Infragistics.Win.UltraWinGrid): computed from the bound data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Infragistics.Win.UltraWinGrid
{
	#region Rows

	/// <summary>
	/// A data row of a band.
	/// </summary>
	public class UltraGridRow
	{
		internal const int DefaultHeight = 20;

		private DataRow dataRow;
		private int height = UltraGridRow.DefaultHeight;

		internal UltraGridRow(UltraGridBand band, DataRow dataRow)
		{
			this.Band = band;
			this.dataRow = dataRow;
		}

		public UltraGridBand Band { get; }
		public UltraGridRow ParentRow { get; internal set; }
		public RowsCollection ParentCollection { get; internal set; }
		public UltraGridChildBand[] ChildBands { get; internal set; }
		public CellsCollection Cells { get; } = new CellsCollection();
		public Appearance Appearance { get; } = new Appearance();
		public bool Hidden { get; set; }

		/// <summary>
		/// The text shown under the row's cells when the band's auto-preview is enabled.
		/// </summary>
		public virtual string Description { get; set; }

		public virtual bool IsGroupByRow
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsSummaryRow
		{
			get
			{
				return false;
			}
		}

		public virtual bool HiddenResolved
		{
			get
			{
				return this.Hidden || this.Band.HiddenResolved;
			}
		}

		/// <summary>
		/// The height of the auto-preview area: 0 when auto-preview is off or there is no description.
		/// </summary>
		public int AutoPreviewHeight
		{
			get
			{
				return this.Band.AutoPreviewEnabled && !string.IsNullOrEmpty(this.Description) ? UltraGridRow.DefaultHeight : 0;
			}
		}

		/// <summary>
		/// The height of the row in pixels, with its auto-preview area.
		/// </summary>
		public int Height
		{
			get
			{
				return this.height + this.AutoPreviewHeight;
			}
			set
			{
				this.height = value;
			}
		}

		/// <summary>
		/// The row before this one in its collection (the last row of the collection for its summary row), or null.
		/// </summary>
		public UltraGridRow GetSibling(SiblingRow sibling, bool spanBands, bool excludeHidden, bool excludeSpecialRows)
		{
			int index = this.ParentCollection.IndexOf(this);
			index = index < 0 ? this.ParentCollection.Count : index;

			return index > 0 ? this.ParentCollection[index - 1] : null;
		}

		public bool HasCell(UltraGridColumn column)
		{
			return this.Cells.Contains(column);
		}

		public object GetExportValue(UltraGridColumn column)
		{
			object value = this.dataRow[column.Key];
			return value == DBNull.Value ? null : value;
		}

		/// <summary>
		/// The cell's value as text, in the column's format.
		/// </summary>
		public string GetCellText(UltraGridColumn column)
		{
			object value = this.dataRow[column.Key];
			IFormattable formattable = value as IFormattable;

			return formattable != null ? formattable.ToString(column.Format, null) : Convert.ToString(value);
		}

		/// <summary>
		/// Merges the cell's, the row's and the column's cell appearance, in that order.
		/// </summary>
		public void ResolveCellAppearance(UltraGridColumn column, ref AppearanceData appData, AppearancePropFlags flags)
		{
			if (this.HasCell(column))
			{
				this.Cells[column].Appearance.MergeInto(appData, flags);
			}

			this.Appearance.MergeInto(appData, flags);
			column.CellAppearance.MergeInto(appData, flags);
		}

		public void ResolveAppearance(ref AppearanceData appData, AppearancePropFlags flags, bool resolveDefaults = true)
		{
			this.Appearance.MergeInto(appData, flags);
		}

		/// <summary>
		/// The more restrictive of the cell's and the column's activation.
		/// </summary>
		public Activation GetCellActivationResolved(UltraGridColumn column)
		{
			Activation cellActivation = this.HasCell(column) ? this.Cells[column].Activation : Activation.AllowEdit;
			return (Activation)Math.Max((int)cellActivation, (int)column.CellActivation);
		}
	}

	/// <summary>
	/// A row that groups the rows of a band by the value of a group-by column.
	/// </summary>
	public class UltraGridGroupByRow : UltraGridRow
	{
		internal UltraGridGroupByRow(UltraGridBand band, UltraGridColumn column, object value, UltraGridRow parentRow, RowsCollection parentCollection)
			: base(band, null)
		{
			this.Column = column;
			this.Value = value;
			this.ParentRow = parentRow;
			this.ParentCollection = parentCollection;
			this.ChildBands = new UltraGridChildBand[0];
		}

		/// <summary>
		/// The rows of the group: data rows, or the next level's group-by rows.
		/// </summary>
		public RowsCollection Rows { get; internal set; }

		public override bool IsGroupByRow
		{
			get
			{
				return true;
			}
		}

		public override bool HiddenResolved
		{
			get
			{
				return this.Hidden;
			}
		}

		private UltraGridColumn Column { get; }
		private object Value { get; }

		public override string Description
		{
			get
			{
				int count = this.Rows.DataRows.Count();
				return string.Format("{0}: {1} ({2} item{3})", this.Column.Header.Caption, this.Value, count, count == 1 ? "" : "s");
			}
		}

		/// <summary>
		/// The description followed by the band's summaries over the group's rows.
		/// </summary>
		public string DescriptionWithSummaries
		{
			get
			{
				return string.Join(" ", new[] { this.Description }.Concat(this.Rows.SummaryValues.Cast<SummaryValue>().Select(summary => summary.SummaryText)));
			}
		}
	}

	/// <summary>
	/// The row that closes a rows collection with the band's summaries.
	/// </summary>
	public class UltraGridSummaryRow : UltraGridRow
	{
		internal UltraGridSummaryRow(RowsCollection parentCollection)
			: base(parentCollection.Band, null)
		{
			this.ParentCollection = parentCollection;
			this.ParentRow = parentCollection.ParentRow;
			this.ChildBands = new UltraGridChildBand[0];
		}

		public override bool IsSummaryRow
		{
			get
			{
				return true;
			}
		}

		public override bool HiddenResolved
		{
			get
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The rows of a child band under one parent row.
	/// </summary>
	public class UltraGridChildBand
	{
		internal UltraGridChildBand(UltraGridBand band, RowsCollection rows)
		{
			this.Band = band;
			this.Rows = rows;
		}

		public UltraGridBand Band { get; }
		public RowsCollection Rows { get; }
	}

	/// <summary>
	/// The rows of a band under one parent (the grid, a parent row or a group-by row).
	/// </summary>
	public class RowsCollection : List<UltraGridRow>
	{
		private SummaryValuesCollection summaryValues;

		internal RowsCollection(UltraGridBand band, UltraGridRow parentRow)
		{
			this.Band = band;
			this.ParentRow = parentRow;
		}

		internal UltraGridBand Band { get; }
		internal UltraGridRow ParentRow { get; }

		public int VisibleRowCount
		{
			get
			{
				return this.Count(row => !row.HiddenResolved);
			}
		}

		/// <summary>
		/// The band's summaries computed over these rows.
		/// </summary>
		public SummaryValuesCollection SummaryValues
		{
			get
			{
				if (this.summaryValues == null)
				{
					this.summaryValues = new SummaryValuesCollection(this);
				}

				return this.summaryValues;
			}
		}

		/// <summary>
		/// The data rows, through group-by rows.
		/// </summary>
		internal IEnumerable<UltraGridRow> DataRows
		{
			get
			{
				return this.SelectMany(row => row.IsGroupByRow ? ((UltraGridGroupByRow)row).Rows.DataRows : new[] { row });
			}
		}
	}

	/// <summary>
	/// The cells of a row that have been asked for.
	/// </summary>
	public class CellsCollection
	{
		private Hashtable cells = new Hashtable();

		public UltraGridCell this[UltraGridColumn column]
		{
			get
			{
				UltraGridCell cell = (UltraGridCell)this.cells[column];

				if (cell == null)
				{
					cell = new UltraGridCell(column);
					this.cells[column] = cell;
				}

				return cell;
			}
		}

		internal bool Contains(UltraGridColumn column)
		{
			return this.cells.ContainsKey(column);
		}
	}

	/// <summary>
	/// A cell of a row.
	/// </summary>
	public class UltraGridCell
	{
		internal UltraGridCell(UltraGridColumn column)
		{
			this.Column = column;
		}

		public bool Hidden { get; set; }
		public Activation Activation { get; set; }
		private UltraGridColumn Column { get; }
		public Appearance Appearance { get; } = new Appearance();

		public object ValueListResolved
		{
			get
			{
				return this.Column.ValueList;
			}
		}
	}

	#endregion // Rows

	#region Summaries

	public enum SummaryType
	{
		Sum,
		Count,
		Minimum,
		Maximum,
		Average
	}

	/// <summary>
	/// Where a summary stands: under its column, or free-form on the left, centre or right of the summary area.
	/// </summary>
	public enum SummaryPosition
	{
		UseSummaryPositionColumn,
		Left,
		Center,
		Right
	}

	[Flags]
	public enum SummaryDisplayAreas
	{
		None = 0,
		Default = 1
	}

	/// <summary>
	/// The summaries of a band.
	/// </summary>
	public class SummarySettingsCollection : List<SummarySettings>
	{
		public SummarySettings Add(SummaryType summaryType, UltraGridColumn sourceColumn, SummaryPosition summaryPosition = SummaryPosition.UseSummaryPositionColumn)
		{
			SummarySettings settings = new SummarySettings(summaryType, sourceColumn, summaryPosition);
			this.Add(settings);
			return settings;
		}
	}

	/// <summary>
	/// A summary of a band: what it computes over which column, and where it stands.
	/// </summary>
	public class SummarySettings
	{
		internal SummarySettings(SummaryType summaryType, UltraGridColumn sourceColumn, SummaryPosition summaryPosition)
		{
			this.SummaryType = summaryType;
			this.SourceColumn = sourceColumn;
			this.SummaryPosition = summaryPosition;
			this.DisplayFormat = summaryType + " = {0}";
		}

		internal SummaryType SummaryType { get; }
		internal UltraGridColumn SourceColumn { get; }
		public SummaryPosition SummaryPosition { get; set; }
		public SummaryDisplayAreas SummaryDisplayArea { get; set; } = SummaryDisplayAreas.Default;
		public string DisplayFormat { get; set; }
		public Appearance Appearance { get; } = new Appearance();
	}

	/// <summary>
	/// A summary computed over a rows collection.
	/// </summary>
	public class SummaryValue
	{
		internal SummaryValue(SummarySettings settings, RowsCollection rows)
		{
			this.SummarySettings = settings;
			List<object> values = rows.DataRows.Select(row => row.GetExportValue(settings.SourceColumn)).Where(value => value != null).ToList();
			IEnumerable<double> numbers = values.Select(value => Convert.ToDouble(value));

			switch (settings.SummaryType)
			{
				case SummaryType.Sum: this.Value = numbers.Sum(); break;
				case SummaryType.Count: this.Value = rows.DataRows.Count(); break;
				case SummaryType.Minimum: this.Value = values.Count == 0 ? null : values.Min(); break;
				case SummaryType.Maximum: this.Value = values.Count == 0 ? null : values.Max(); break;
				default: this.Value = values.Count == 0 ? (object)null : numbers.Average(); break;
			}
		}

		public SummarySettings SummarySettings { get; }
		private object Value { get; }

		public string SummaryText
		{
			get
			{
				return string.Format(this.SummarySettings.DisplayFormat, this.Value);
			}
		}

		public void ResolveAppearance(ref AppearanceData appData, ref AppearancePropFlags flags)
		{
			this.SummarySettings.Appearance.MergeInto(appData, flags);
		}
	}

	/// <summary>
	/// The summaries of a band computed over one rows collection.
	/// </summary>
	public class SummaryValuesCollection : IEnumerable
	{
		private RowsCollection rows;
		private List<SummaryValue> values;

		internal SummaryValuesCollection(RowsCollection rows)
		{
			this.rows = rows;
			this.values = rows.Band.Summaries.Select(settings => new SummaryValue(settings, rows)).ToList();
		}

		public int Count
		{
			get
			{
				return this.values.Count;
			}
		}

		public string SummaryFooterCaptionResolved
		{
			get
			{
				return this.rows.Band.SummaryFooterCaption;
			}
		}

		public bool SummaryFooterCaptionVisibleResolved
		{
			get
			{
				return this.rows.Band.SummaryFooterCaptionVisible;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.values.GetEnumerator();
		}

		public SummaryValue GetSummaryValueFromPosition(SummaryPosition position, UltraGridColumn column, int level)
		{
			return this.GetSummaryValueFromPosition(position, column, level, null);
		}

		/// <summary>
		/// The level-th summary shown at the position (and, under columns, the column), or null.
		/// </summary>
		public SummaryValue GetSummaryValueFromPosition(SummaryPosition position, UltraGridColumn column, int level, UltraGridSummaryRow summaryRow)
		{
			return this.values.Where(value => value.SummarySettings.SummaryPosition == position
				&& (position != SummaryPosition.UseSummaryPositionColumn || value.SummarySettings.SourceColumn == column)
				&& value.SummarySettings.SummaryDisplayArea != SummaryDisplayAreas.None).ElementAtOrDefault(level);
		}

		public void ResolveSummaryFooterAppearance(ref AppearanceData appData, ref AppearancePropFlags flags)
		{
			this.rows.Band.SummaryFooterAppearance.MergeInto(appData, flags);
		}
	}

	#endregion // Summaries
}
