using System;
using System.Collections;
using System.Drawing;

using Infragistics.Excel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// The exporter that <see cref="UltraGridExcelExporter"/> hands to <see cref="UltraGrid.Export"/>: it forwards each step
	/// of the export to the <see cref="UltraGridExcelExporter"/> and holds the position of the export in the worksheet.
	/// </summary>
	internal class UltraGridExporterHelper : IUltraGridExporter
	{
		#region Fields

		private UltraGridExcelExporter excelExporter;
		private Worksheet currentWorksheet;
		private int hierarchyLevel;
		private int currentIndentationLevel;

		/// <summary>
		/// The worksheet cell the export writes next (X is the column, Y the row).
		/// </summary>
		internal Point currentPos;

		/// <summary>
		/// The worksheet cell the export started at.
		/// </summary>
		internal Point gridStartPos;

		/// <summary>
		/// The worksheet area of the grid object (row, header row, summary row) being exported.
		/// </summary>
		internal Rectangle extentOfCurrentGridObject;

		/// <summary>
		/// The band of the last row exported.
		/// </summary>
		internal UltraGridBand lastBand;

		/// <summary>
		/// Per hierarchy level, whether the rest of the siblings are skipped.
		/// </summary>
		internal BitArray skipSiblings;

		/// <summary>
		/// The Excel format string of each grid column, as the InitializeColumn event gave it.
		/// </summary>
		internal Hashtable columnExcelFormats;

		#endregion // Fields

		#region Constructor

		internal UltraGridExporterHelper(UltraGridExcelExporter excelExporter, Worksheet worksheet, int startRow, int startColumn)
		{
			this.excelExporter = excelExporter;
			this.currentWorksheet = worksheet;
			this.gridStartPos = new Point(startColumn, startRow);
			this.currentPos = this.gridStartPos;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// The worksheet exported to.
		/// </summary>
		internal Worksheet CurrentWorksheet
		{
			get
			{
				return this.currentWorksheet;
			}
		}

		/// <summary>
		/// The hierarchy level of the rows being exported (0 for the rows of the grid).
		/// </summary>
		internal int HierarchyLevel
		{
			get
			{
				return this.hierarchyLevel;
			}
			set
			{
				this.hierarchyLevel = value;
			}
		}

		/// <summary>
		/// The number of columns the rows being exported are indented by.
		/// </summary>
		internal int CurrentIndentationLevel
		{
			get
			{
				return this.currentIndentationLevel;
			}
			set
			{
				this.currentIndentationLevel = value;
			}
		}

		#endregion // Properties

		#region IUltraGridExporter Implementation

		public void BeginExport(UltraGridLayout exportLayout, RowsCollection rows)
		{
			this.excelExporter.BeginExportInternal(this, exportLayout, rows);
		}

		public void ProcessRow(UltraGridRow row, ProcessRowParams processRowParams)
		{
			this.excelExporter.ProcessGridRowInternal(this, row, processRowParams);
		}

		public void EndExport(bool canceled)
		{
			this.excelExporter.EndExportInternal(this, canceled);
		}

		#endregion // IUltraGridExporter Implementation
	}
}
