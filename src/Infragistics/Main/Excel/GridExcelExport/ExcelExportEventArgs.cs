using System;
using System.ComponentModel;

using Infragistics.Excel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	#region ExcelExportEventArgs

	/// <summary>
	/// Base class of the exporter's event arguments: the worksheet and the position of the export when the event was raised.
	/// </summary>
	public abstract class ExcelExportEventArgs : EventArgs
	{
		private Worksheet currentWorksheet;
		private int currentRowIndex;
		private int currentColumnIndex;

		internal ExcelExportEventArgs(UltraGridExporterHelper exportHelper)
		{
			this.currentWorksheet = exportHelper.CurrentWorksheet;
			this.currentRowIndex = exportHelper.currentPos.Y;
			this.currentColumnIndex = exportHelper.currentPos.X;
		}


		/// <summary>
		/// The worksheet exported to.
		/// </summary>
		public Worksheet CurrentWorksheet
		{
			get
			{
				return this.currentWorksheet;
			}
		}

		/// <summary>
		/// The 0-based worksheet row the export is at.
		/// </summary>
		public int CurrentRowIndex
		{
			get
			{
				return this.currentRowIndex;
			}
		}

		/// <summary>
		/// The 0-based worksheet column the export is at.
		/// </summary>
		public int CurrentColumnIndex
		{
			get
			{
				return this.currentColumnIndex;
			}
		}
	}

	/// <summary>
	/// Base class of the arguments of the exporter's ...Exporting events, which can cancel what is about to be exported.
	/// </summary>
	public abstract class ExcelExportCancelEventArgs : ExcelExportEventArgs
	{
		private bool cancel;

		internal ExcelExportCancelEventArgs(UltraGridExporterHelper exportHelper) : base(exportHelper)
		{
		}


		/// <summary>
		/// Set to true to leave out what is about to be exported.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return this.cancel;
			}
			set
			{
				this.cancel = value;
			}
		}
	}

	#endregion // ExcelExportEventArgs

	#region BeginExportEventArgs

	/// <summary>
	/// Provides data for the BeginExport event.
	/// </summary>
	public class BeginExportEventArgs : ExcelExportEventArgs
	{
		private UltraGridLayout layout;
		private RowsCollection rows;

		internal BeginExportEventArgs(UltraGridExporterHelper exportHelper, UltraGridLayout layout, RowsCollection rows) : base(exportHelper)
		{
			this.layout = layout;
			this.rows = rows;
		}

		/// <summary>
		/// The layout of the grid being exported.
		/// </summary>
		public UltraGridLayout Layout
		{
			get
			{
				return this.layout;
			}
		}

		/// <summary>
		/// The rows of the grid being exported.
		/// </summary>
		public RowsCollection Rows
		{
			get
			{
				return this.rows;
			}
		}
	}

	#endregion // BeginExportEventArgs

	#region EndExportEventArgs

	/// <summary>
	/// Provides data for the EndExport event.
	/// </summary>
	public class EndExportEventArgs : ExcelExportEventArgs
	{
		private bool canceled;

		internal EndExportEventArgs(UltraGridExporterHelper exportHelper, bool canceled) : base(exportHelper)
		{
			this.canceled = canceled;
		}

		/// <summary>
		/// True when the export was ended before all rows were exported.
		/// </summary>
		public bool Canceled
		{
			get
			{
				return this.canceled;
			}
		}
	}

	#endregion // EndExportEventArgs

	#region RowExportingEventArgs

	/// <summary>
	/// Provides data for the RowExporting event.
	/// </summary>
	public class RowExportingEventArgs : ExcelExportCancelEventArgs
	{
		private UltraGridRow row;

		internal RowExportingEventArgs(UltraGridExporterHelper exportHelper, UltraGridRow row) : base(exportHelper)
		{
			this.row = row;
		}

		/// <summary>
		/// The grid row being exported.
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}
	}

	#endregion // RowExportingEventArgs

	#region RowExportedEventArgs

	/// <summary>
	/// Provides data for the RowExported event.
	/// </summary>
	public class RowExportedEventArgs : ExcelExportEventArgs
	{
		private UltraGridRow row;

		internal RowExportedEventArgs(UltraGridExporterHelper exportHelper, UltraGridRow row) : base(exportHelper)
		{
			this.row = row;
		}

		/// <summary>
		/// The grid row that was exported.
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}
	}

	#endregion // RowExportedEventArgs

	#region SummaryRowExportingEventArgs

	/// <summary>
	/// Provides data for the SummaryRowExporting event.
	/// </summary>
	public class SummaryRowExportingEventArgs : ExcelExportCancelEventArgs
	{
		private SummaryValuesCollection summaries;
		private int summaryLevel;

		internal SummaryRowExportingEventArgs(UltraGridExporterHelper exportHelper, SummaryValuesCollection summaries, int summaryLevel) : base(exportHelper)
		{
			this.summaries = summaries;
			this.summaryLevel = summaryLevel;
		}

		/// <summary>
		/// The summaries of the summary row.
		/// </summary>
		public SummaryValuesCollection Summaries
		{
			get
			{
				return this.summaries;
			}
		}

		/// <summary>
		/// The level of the summary row (-1 for the caption row).
		/// </summary>
		public int SummaryLevel
		{
			get
			{
				return this.summaryLevel;
			}
		}
	}

	#endregion // SummaryRowExportingEventArgs

	#region SummaryRowExportedEventArgs

	/// <summary>
	/// Provides data for the SummaryRowExported event.
	/// </summary>
	public class SummaryRowExportedEventArgs : ExcelExportEventArgs
	{
		private SummaryValuesCollection summaries;
		private int summaryLevel;

		internal SummaryRowExportedEventArgs(UltraGridExporterHelper exportHelper, SummaryValuesCollection summaries, int summaryLevel) : base(exportHelper)
		{
			this.summaries = summaries;
			this.summaryLevel = summaryLevel;
		}

		/// <summary>
		/// The summaries of the summary row.
		/// </summary>
		public SummaryValuesCollection Summaries
		{
			get
			{
				return this.summaries;
			}
		}

		/// <summary>
		/// The level of the summary row (-1 for the caption row).
		/// </summary>
		public int SummaryLevel
		{
			get
			{
				return this.summaryLevel;
			}
		}
	}

	#endregion // SummaryRowExportedEventArgs

	#region HeaderRowExportingEventArgs

	/// <summary>
	/// Provides data for the HeaderRowExporting event.
	/// </summary>
	public class HeaderRowExportingEventArgs : ExcelExportCancelEventArgs
	{
		private UltraGridBand band;
		private UltraGridRow row;
		private HeaderTypes headerType;

		internal HeaderRowExportingEventArgs(UltraGridExporterHelper exportHelper, UltraGridBand band, UltraGridRow row, HeaderTypes headerType) : base(exportHelper)
		{
			this.band = band;
			this.row = row;
			this.headerType = headerType;
		}

		/// <summary>
		/// The band of the header row.
		/// </summary>
		public UltraGridBand Band
		{
			get
			{
				return this.band;
			}
		}

		/// <summary>
		/// The grid row the header row is exported for (null for an empty grid).
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}

		/// <summary>
		/// The type of the header row.
		/// </summary>
		public HeaderTypes HeaderType
		{
			get
			{
				return this.headerType;
			}
		}
	}

	#endregion // HeaderRowExportingEventArgs

	#region HeaderRowExportedEventArgs

	/// <summary>
	/// Provides data for the HeaderRowExported event.
	/// </summary>
	public class HeaderRowExportedEventArgs : ExcelExportEventArgs
	{
		private UltraGridBand band;
		private UltraGridRow row;
		private HeaderTypes headerType;

		internal HeaderRowExportedEventArgs(UltraGridExporterHelper exportHelper, UltraGridBand band, UltraGridRow row, HeaderTypes headerType) : base(exportHelper)
		{
			this.band = band;
			this.row = row;
			this.headerType = headerType;
		}

		/// <summary>
		/// The band of the header row.
		/// </summary>
		public UltraGridBand Band
		{
			get
			{
				return this.band;
			}
		}

		/// <summary>
		/// The grid row the header row is exported for (null for an empty grid).
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}

		/// <summary>
		/// The type of the header row.
		/// </summary>
		public HeaderTypes HeaderType
		{
			get
			{
				return this.headerType;
			}
		}
	}

	#endregion // HeaderRowExportedEventArgs

	#region HeaderCellExportingEventArgs

	/// <summary>
	/// Provides data for the HeaderCellExporting event.
	/// </summary>
	public class HeaderCellExportingEventArgs : ExcelExportCancelEventArgs
	{
		private HeaderBase header;
		private UltraGridRow row;
		private HeaderTypes headerType;

		internal HeaderCellExportingEventArgs(UltraGridExporterHelper exportHelper, HeaderBase header, UltraGridRow row, HeaderTypes headerType) : base(exportHelper)
		{
			this.header = header;
			this.row = row;
			this.headerType = headerType;
		}

		/// <summary>
		/// The grid header being exported.
		/// </summary>
		public HeaderBase GridHeader
		{
			get
			{
				return this.header;
			}
		}

		/// <summary>
		/// The grid row the header is exported for (null for an empty grid).
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}

		/// <summary>
		/// The type of the header.
		/// </summary>
		public HeaderTypes HeaderType
		{
			get
			{
				return this.headerType;
			}
		}
	}

	#endregion // HeaderCellExportingEventArgs

	#region HeaderCellExportedEventArgs

	/// <summary>
	/// Provides data for the HeaderCellExported event.
	/// </summary>
	public class HeaderCellExportedEventArgs : ExcelExportEventArgs
	{
		private HeaderBase header;
		private UltraGridRow row;
		private HeaderTypes headerType;

		internal HeaderCellExportedEventArgs(UltraGridExporterHelper exportHelper, HeaderBase header, UltraGridRow row, HeaderTypes headerType) : base(exportHelper)
		{
			this.header = header;
			this.row = row;
			this.headerType = headerType;
		}

		/// <summary>
		/// The grid header that was exported.
		/// </summary>
		public HeaderBase GridHeader
		{
			get
			{
				return this.header;
			}
		}

		/// <summary>
		/// The grid row the header is exported for (null for an empty grid).
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}

		/// <summary>
		/// The type of the header.
		/// </summary>
		public HeaderTypes HeaderType
		{
			get
			{
				return this.headerType;
			}
		}
	}

	#endregion // HeaderCellExportedEventArgs

	#region CellExportingEventArgs

	/// <summary>
	/// Provides data for the CellExporting event.
	/// </summary>
	public class CellExportingEventArgs : ExcelExportCancelEventArgs
	{
		private UltraGridRow row;
		private UltraGridColumn column;

		internal CellExportingEventArgs(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridColumn column) : base(exportHelper)
		{
			this.row = row;
			this.column = column;
		}

		/// <summary>
		/// The grid row of the cell.
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}

		/// <summary>
		/// The grid column of the cell (null for the auto-preview cell).
		/// </summary>
		public UltraGridColumn GridColumn
		{
			get
			{
				return this.column;
			}
		}
	}

	#endregion // CellExportingEventArgs

	#region CellExportedEventArgs

	/// <summary>
	/// Provides data for the CellExported event.
	/// </summary>
	public class CellExportedEventArgs : ExcelExportEventArgs
	{
		private UltraGridRow row;
		private UltraGridColumn column;
		private object value;

		internal CellExportedEventArgs(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridColumn column, object value) : base(exportHelper)
		{
			this.row = row;
			this.column = column;
			this.value = value;
		}

		/// <summary>
		/// The grid row of the cell.
		/// </summary>
		public UltraGridRow GridRow
		{
			get
			{
				return this.row;
			}
		}

		/// <summary>
		/// The grid column of the cell (null for the auto-preview cell).
		/// </summary>
		public UltraGridColumn GridColumn
		{
			get
			{
				return this.column;
			}
		}

		/// <summary>
		/// The value written to the worksheet cell.
		/// </summary>
		public object Value
		{
			get
			{
				return this.value;
			}
		}
	}

	#endregion // CellExportedEventArgs

	#region SummaryCellExportingEventArgs

	/// <summary>
	/// Provides data for the SummaryCellExporting event.
	/// </summary>
	public class SummaryCellExportingEventArgs : ExcelExportCancelEventArgs
	{
		private SummaryValue summary;
		private int summaryLevel;

		internal SummaryCellExportingEventArgs(UltraGridExporterHelper exportHelper, SummaryValue summary, int summaryLevel) : base(exportHelper)
		{
			this.summary = summary;
			this.summaryLevel = summaryLevel;
		}

		/// <summary>
		/// The summary being exported (null for the caption or an empty cell).
		/// </summary>
		public SummaryValue Summary
		{
			get
			{
				return this.summary;
			}
		}

		/// <summary>
		/// The level of the summary row (-1 for the caption row).
		/// </summary>
		public int SummaryLevel
		{
			get
			{
				return this.summaryLevel;
			}
		}
	}

	#endregion // SummaryCellExportingEventArgs

	#region SummaryCellExportedEventArgs

	/// <summary>
	/// Provides data for the SummaryCellExported event.
	/// </summary>
	public class SummaryCellExportedEventArgs : ExcelExportEventArgs
	{
		private SummaryValue summary;
		private int summaryLevel;

		internal SummaryCellExportedEventArgs(UltraGridExporterHelper exportHelper, SummaryValue summary, int summaryLevel) : base(exportHelper)
		{
			this.summary = summary;
			this.summaryLevel = summaryLevel;
		}

		/// <summary>
		/// The summary that was exported (null for the caption or an empty cell).
		/// </summary>
		public SummaryValue Summary
		{
			get
			{
				return this.summary;
			}
		}

		/// <summary>
		/// The level of the summary row (-1 for the caption row).
		/// </summary>
		public int SummaryLevel
		{
			get
			{
				return this.summaryLevel;
			}
		}
	}

	#endregion // SummaryCellExportedEventArgs

	#region ExcelExportInitializeRowEventArgs

	/// <summary>
	/// Provides data for the InitializeRow event. SkipDescendants, SkipSiblings and TerminateExport are passed on to the
	/// grid, which leaves out the row's descendants or its remaining siblings, or ends the export.
	/// </summary>
	public class ExcelExportInitializeRowEventArgs : ExcelExportEventArgs
	{
		private ProcessRowParams processRowParams;
		private UltraGridRow row;
		private bool skipRow;

		internal ExcelExportInitializeRowEventArgs(UltraGridExporterHelper exportHelper, ProcessRowParams processRowParams, UltraGridRow row) : base(exportHelper)
		{
			this.processRowParams = processRowParams;
			this.row = row;
		}


		/// <summary>
		/// The grid row about to be exported.
		/// </summary>
		public UltraGridRow Row
		{
			get
			{
				return this.row;
			}
		}

		/// <summary>
		/// Set to true to leave out the row (but not its descendants).
		/// </summary>
		public bool SkipRow
		{
			get
			{
				return this.skipRow;
			}
			set
			{
				this.skipRow = value;
			}
		}

		/// <summary>
		/// Set to true to leave out the row's descendants.
		/// </summary>
		public bool SkipDescendants
		{
			get
			{
				return this.processRowParams.SkipDescendants;
			}
			set
			{
				this.processRowParams.SkipDescendants = value;
			}
		}

		/// <summary>
		/// Set to true to leave out the siblings that follow the row.
		/// </summary>
		public bool SkipSiblings
		{
			get
			{
				return this.processRowParams.SkipSiblingRows;
			}
			set
			{
				this.processRowParams.SkipSiblingRows = value;
			}
		}

		/// <summary>
		/// Set to true to end the export at this row.
		/// </summary>
		public bool TerminateExport
		{
			get
			{
				return this.processRowParams.TerminateExport;
			}
			set
			{
				this.processRowParams.TerminateExport = value;
			}
		}
	}

	#endregion // ExcelExportInitializeRowEventArgs

	#region InitializeColumnEventArgs

	/// <summary>
	/// Provides data for the InitializeColumn event, raised once per exported grid column.
	/// </summary>
	public class InitializeColumnEventArgs : EventArgs
	{
		private string frameworkFormatStr;
		private string excelFormatStr;
		private UltraGridColumn column;

		internal InitializeColumnEventArgs(string frameworkFormatStr, string excelFormatStr, UltraGridColumn column)
		{
			this.frameworkFormatStr = frameworkFormatStr;
			this.excelFormatStr = excelFormatStr;
			this.column = column;
		}


		/// <summary>
		/// The .NET format string of the grid column.
		/// </summary>
		public string FrameworkFormatStr
		{
			get
			{
				return this.frameworkFormatStr;
			}
		}

		/// <summary>
		/// The Excel number format of the column's cells; null for none.
		/// </summary>
		public string ExcelFormatStr
		{
			get
			{
				return this.excelFormatStr;
			}
			set
			{
				this.excelFormatStr = value;
			}
		}

		/// <summary>
		/// The grid column.
		/// </summary>
		public UltraGridColumn Column
		{
			get
			{
				return this.column;
			}
		}
	}

	#endregion // InitializeColumnEventArgs
}
