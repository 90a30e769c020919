using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using Infragistics.Win.Layout;
using Infragistics.Win;
using Infragistics.Excel;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Component for exporting the contents of an <see cref="UltraGrid"/> to an Excel file, workbook, or worksheet.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <see cref="UltraGridExcelExporter"/> component can be used to export the data contained within
	/// an <see cref="UltraGrid"/> to an Excel file or Excel workbook.</para> 
	/// <para class="body">To export an <see cref="Infragistics.Win.UltraWinGrid.UltraGrid"/> to an Excel workbook, call the
	/// <see cref="Export(UltraGrid,Infragistics.Excel.Worksheet)"/> method.</para>
	/// <para class="body">For example, to export an <see cref="UltraGrid"/> to a new Excel workbook, 
	/// call the <see cref="Export(UltraGrid,Infragistics.Excel.Worksheet)"/> overload that takes a single <see cref="UltraGrid"/> parameter,
	/// as shown below:</para>
	/// 
	/// <code>
	/// UltraGridExcelExporter1.Export(ultraGrid1);
	/// </code>
	/// 
	/// <para class="body">To export an <see cref="UltraGrid"/> to an Excel file, call the <see cref="Export(UltraGrid,string)"/>
	/// overload that takes a <see cref="System.String"/> containing the path of the file you want to write the Excel output
	/// to, as shown below:</para>
	/// 
	/// <code>
	/// UltraGridExcelExporter1.Export(ultraGrid1, "C:\\Sample.xls");
	/// </code>
	/// 
	/// <para class="body">To export an <see cref="UltraGrid"/> to the active worksheet in an existing Excel workbook, call the
	/// <see cref="Export(UltraGrid,Infragistics.Excel.Workbook)"/> overload that takes a reference to the workbook, as shows below:</para>
	/// 
	/// <code>
	/// UltraGridExcelExporter1.Export(ultraGrid1, workbook1);
	/// </code>
	/// 
	/// <para class="body">To export an <see cref="UltraGrid"/> to a particular location in an existing worksheet, use
	/// call <see cref="Export(UltraGrid,Infragistics.Excel.Worksheet,int,int)"/> and specify the zero-based coordinates of
	/// where to begin the output (basically, the cell reference), as shown below:</para>
	/// 
	/// <code>
	/// UltraGridExcelExporter1.Export(ultraGrid1, workbook1.ActiveWorksheet, 5, 5);
	/// </code>
	/// 
	/// </remarks>
	[System.Drawing.ToolboxBitmap( typeof(UltraGridExcelExporter), "ToolboxBitmaps.CLR2.UltraGridExcelExporter.bmp")]
	[Infragistics.Shared.LocalizedDescription("LD_UltraGridExcelExporter")]
	[Infragistics.Shared.UltraLicense("UltraGridExcelExporter")]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	[DefaultEvent("BeginExport")]
	[Designer(typeof(UltraComponentDesigner))]
	[ToolboxItemFilter("System.Windows.Forms", ToolboxItemFilterType.Allow)]
	public class UltraGridExcelExporter : UltraComponentBase, IUltraLicensedComponent
	{
		/// <summary>
		/// AppearancePropFlags corresponding to the properties relevant to exporting to Excel. Not all appearancePropFlags are respected.
		/// </summary>
		public const AppearancePropFlags ExcelRelevantPropFlags = (AppearancePropFlags)0x3F8003F;

		#region Fields

		
		/// <summary>
		/// Maps each band to its first visible column and each column to the next visible one,
		/// giving one chain per band. It is rebuilt at every export and walked by the summary
		/// helpers and the placeholder enumerator.
		/// </summary>
		private System.Collections.Hashtable dataSchema = new System.Collections.Hashtable();

		internal enum PlaceholderType
		{
			ColumnHeaders,
			Values,
			Summaries
		}

		private Infragistics.Shared.UltraLicense license;

		private float twipsInPixelX;
		private float twipsInPixelY;

		/// <summary>
		/// The width of excel column measurement units in pixels. Excel Width = x * columnWidthUnitsInPixelX or Width * columnWidthUnitsInPixelX = x
		/// where x is the excelWidth.
		/// </summary>
		private float columnWidthUnitsInPixelX;

		private FileLimitBehaviour fileLimitBehaviour = FileLimitBehaviour.ThrowException;

		private WorkbookPaletteMode defaultWorkbookPaletteMode = WorkbookPaletteMode.Serialized;

		private System.Collections.Hashtable columnHeaderGridBagLayoutManagersTable = null;
		private System.Collections.Hashtable valuesGridBagLayoutManagersTable = null;
		private System.Collections.Hashtable summariesGridBagLayoutManagersTable = null;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Creates a new instance of UltraGridExcelExporter
		/// </summary>
		public UltraGridExcelExporter()
		{
			// Load the license
			//
			try
			{
				// Store the resulting license (if any)
				license = LicenseManager.Validate( typeof( UltraGridExcelExporter ), this ) as UltraLicense;
			}
			catch ( System.IO.FileNotFoundException )
			{
				// We are ignoring this exception because we are calling
				// LicenseManager.Validate() above which causes this constructor
				// to be re-entered. Since we really don't care if the license
				// is valid at this time we just ignore the FileNotFoundException 
				// that is thrown since the "real" constructor we just returned 
				// from will be re-throwing it.
			}
			

			// The cached Graphics must be released in the finally below, whatever fails while
			// measuring.
			Graphics g = DrawUtility.GetCachedGraphics(null);

			try
			{
				// 1440 twips per inch divided by the DPI gives 15 twips per pixel at 96 DPI. Row
				// heights use twipsInPixelY.
				this.twipsInPixelX = 1440 / g.DpiX;	
				this.twipsInPixelY = 1440 / g.DpiY;

				TEXTMETRIC tm;

				// GetHdc locks the Graphics until ReleaseHdc below; g must not be used for drawing
				// in between.
				IntPtr hdc = g.GetHdc();

				SecurityPermission p = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);

				try
				{
					// The assert stops the permission check at this frame for the GDI call. Any
					// failure, security or otherwise, falls back to an average width of 7.
					p.Assert();
					UnsafeGetTextMetrics(hdc, out tm);
				}
				catch
				{
					// used as a fall back
					tm = new TEXTMETRIC();
					tm.tmAveCharWidth = 7;
				}
				


				g.ReleaseHdc(hdc);

				// A zero average width would make the division infinite, so the fixed value below
				// is used instead.
				if (tm.tmAveCharWidth > 0)
				{
					// Excel column widths count 1/256 of a character width, so 256 over the
					// average character width in pixels gives units per pixel. Example: 8 px gives
					// 32 units per pixel.
					this.columnWidthUnitsInPixelX = 256 / (float) tm.tmAveCharWidth;
				}
				else
				{
					// some default fonts report an average character width of 0
					this.columnWidthUnitsInPixelX = 36.57143f;
				}
			}
			finally
			{
				DrawUtility.ReleaseCachedGraphics(g);
			}
		}

		/// <summary>
		/// Creates a new instance of UltraGridExcelExporter, with a container to contain it.
		/// </summary>
		/// <param name="container">The container the UltraGridExcelExporter object will be contained in.</param>
		public UltraGridExcelExporter(System.ComponentModel.IContainer container) : this()
		{
			///
			///Required for Windows.Forms Class Composition Designer support
			///
			if (container != null)
			{
				// Adding the component to the container lets the designer track it and dispose it
				// with the container.
				container.Add(this);
			}
		}
		#endregion //Constructors

		#region Events

		private BeginExportEventHandler                beginExport;
		private InitializeRowEventHandler              initializeRow;
		private RowExportingEventHandler             rowExporting;
		private RowExportedEventHandler              rowExported;
		private SummaryRowExportingEventHandler summaryRowExporting;
		private SummaryRowExportedEventHandler  summaryRowExported;
		private HeaderRowExportingEventHandler    headerRowExporting;
		private HeaderRowExportedEventHandler     headerRowExported;
		private CellExportingEventHandler          cellExporting;
		private CellExportedEventHandler           cellExported;
		private HeaderCellExportingEventHandler   headerCellExporting;
		private HeaderCellExportedEventHandler    headerCellExported;
		private SummaryCellExportingEventHandler summaryCellExporting;
		private SummaryCellExportedEventHandler  summaryCellExported;
		private EndExportEventHandler                  endExport;

		private InitializeColumnEventHandler           initializeColumn;

		/// <summary>
		/// Occurs when beginning to export an UltraGrid.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_BeginExport")]
		public event BeginExportEventHandler BeginExport
		{
			add
			{
				beginExport += value;
			}
			remove
			{
				beginExport -= value;
			}
		}

		/// <summary>
		/// Occurs while exporting a row to allow the developer to required additional custom exports (e.g. row specific annotations) or to skip exporting this row or its descendants.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_InitializeRow")]
		public event InitializeRowEventHandler InitializeRow
		{
			add
			{
				initializeRow += value;
			}
			remove
			{
				initializeRow -= value;
			}
		}

		/// <summary>
		/// Occurs when exporting of a row begins.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_RowExporting")]
		public event RowExportingEventHandler RowExporting
		{
			add
			{
				rowExporting += value;
			}
			remove
			{
				rowExporting -= value;
			}
		}

		/// <summary>
		/// Occurs when exporting of a row ends.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_RowExported")]
		public event RowExportedEventHandler RowExported
		{
			add
			{
				rowExported += value;
			}
			remove
			{
				rowExported -= value;
			}
		}

		/// <summary>
		/// Occurs when beginning to export a summary row.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_SummaryRowExporting")]
		public event SummaryRowExportingEventHandler  SummaryRowExporting
		{
			add
			{
				summaryRowExporting += value;
			}
			remove
			{
				summaryRowExporting -= value;
			}
		}

		/// <summary>
		/// Occurs when finished exporting a summary row.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_SummaryRowExported")]
		public event SummaryRowExportedEventHandler   SummaryRowExported
		{
			add
			{
				summaryRowExported += value;
			}
			remove
			{
				summaryRowExported -= value;
			}
		}

		/// <summary>
		/// Occurs when beginning to export a header row.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_HeaderRowExporting")]
		public event HeaderRowExportingEventHandler     HeaderRowExporting
		{
			add
			{
				headerRowExporting += value;
			}
			remove
			{
				headerRowExporting -= value;
			}
		}

		/// <summary>
		/// Occurs when finished a header row.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_HeaderRowExported")]
		public event HeaderRowExportedEventHandler      HeaderRowExported
		{
			add
			{
				headerRowExported += value;
			}
			remove
			{
				headerRowExported -= value;
			}
		}

		/// <summary>
		/// Occurs when beginning to export a cell.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_CellExporting")]
		public event CellExportingEventHandler           CellExporting
		{
			add
			{
				cellExporting += value;
			}
			remove
			{
				cellExporting -= value;
			}
		}

		/// <summary>
		/// Occurs when finished exporting a cell.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_CellExported")]
		public event CellExportedEventHandler            CellExported
		{
			add
			{
				cellExported += value;
			}
			remove
			{
				cellExported -= value;
			}
		}

		/// <summary>
		/// Occurs when beginning to export a header cell.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_HeaderCellExporting")]
		public event HeaderCellExportingEventHandler     HeaderCellExporting
		{
			add
			{
				headerCellExporting += value;
			}
			remove
			{
				headerCellExporting -= value;
			}
		}

		/// <summary>
		/// Occurs when finished exporting a header cell.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_HeaderCellExported")]
		public event HeaderCellExportedEventHandler      HeaderCellExported
		{
			add
			{
				headerCellExported += value;
			}
			remove
			{
				headerCellExported -= value;
			}
		}

		/// <summary>
		/// Occurs when beginning to export a summary cell.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_SummaryCellExporting")]
		public event SummaryCellExportingEventHandler  SummaryCellExporting
		{
			add
			{
				summaryCellExporting += value;
			}
			remove
			{
				summaryCellExporting -= value;
			}
		}

		/// <summary>
		/// Occurs when finished exporting a summary cell.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_SummaryCellExported")]
		public event SummaryCellExportedEventHandler    SummaryCellExported
		{
			add
			{
				summaryCellExported += value;
			}
			remove
			{
				summaryCellExported -= value;
			}
		}

		/// <summary>
		/// Occurs when finished exporting an UltraGrid.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_EndExport")]
		public event EndExportEventHandler EndExport
		{
			add
			{
				endExport += value;
			}
			remove
			{
				endExport -= value;
			}
		}

		/// <summary>
		/// Occurs when initializing an Excel column that cells of an Infragistics.Win.UltraWinGrid.UltraGridColumn will be exported to.
		/// </summary>
		[LocalizedDescription("LDR_UltraGridExcelExporter_E_InitializeColumn")]
		public event InitializeColumnEventHandler InitializeColumn
		{
			add
			{
				initializeColumn += value;
			}
			remove
			{
				initializeColumn -= value;
			}
		}

		#region Event handlers

		/// <summary>
		/// Raises the BeginExport event.
		/// </summary>
		/// <param name="e">An Infragistics.Win.UltraWinGrid.ExcelExport.BeginExportEventArgs object that holds event data.</param>
		protected virtual void OnBeginExport(BeginExportEventArgs e)
		{
			// Handlers run synchronously, and callers read Cancel and the other flags from the
			// args after this returns, so a handler's changes take effect at once.
			if (beginExport != null)
			{
				beginExport(this, e);
			}
		}

		/// <summary>
		/// Raises the InitializeRow event.
		/// </summary>
		/// <param name="e">An ExcelExportInitializeRowEventArgs object that holds event data.</param>
		protected virtual void OnInitializeRow(ExcelExportInitializeRowEventArgs e)
		{
			if (initializeRow != null)
			{
				initializeRow(this, e);
			}
		}

		/// <summary>
		/// Raises the RowExporting event.
		/// </summary>
		/// <param name="e">A RowExportingEventArgs object that holds event data.</param>
		protected virtual void OnRowExporting(RowExportingEventArgs e)
		{
			if (rowExporting != null)
			{
				rowExporting(this, e);
			}
		}

		/// <summary>
		/// Raises the RowExported event.
		/// </summary>
		/// <param name="e">A RowExportedEventArgs object that holds event data.</param>
		protected virtual void OnRowExported(RowExportedEventArgs e)
		{
			if (rowExported != null)
			{
				rowExported(this, e);
			}
		}

		/// <summary>
		/// Raises the SummaryRowExporting event.
		/// </summary>
		/// <param name="e">A SummaryRowExportingEventArgs object that holds event data.</param>
		protected virtual void OnSummaryRowExporting(SummaryRowExportingEventArgs e)
		{
			if (summaryRowExporting != null)
			{
				summaryRowExporting(this, e);
			}
		}

		/// <summary>
		/// Raises the SummaryRowExported event.
		/// </summary>
		/// <param name="e">A SummaryRowExportedEventArgs object that holds event data.</param>
		protected virtual void OnSummaryRowExported(SummaryRowExportedEventArgs e)
		{
			if (summaryRowExported != null)
			{
				summaryRowExported(this, e);
			}
		}

		/// <summary>
		/// Raises the HeaderRowExporting event.
		/// </summary>
		/// <param name="e">A HeaderRowExportingEventArgs object that holds event data.</param>
		protected virtual void OnHeaderRowExporting(HeaderRowExportingEventArgs e)
		{
			if (headerRowExporting != null)
			{
				headerRowExporting(this, e);
			}
		}

		/// <summary>
		/// Raises the HeaderRowExported event.
		/// </summary>
		/// <param name="e">A HeaderRowExportedEventArgs object that holds event data.</param>
		protected virtual void OnHeaderRowExported(HeaderRowExportedEventArgs e)
		{
			if (headerRowExported != null)
			{
				headerRowExported(this, e);
			}
		}

		/// <summary>
		/// Raises the CellExporting event.
		/// </summary>
		/// <param name="e">A CellExportingEventArgs object that holds event data.</param>
		protected virtual void OnCellExporting(CellExportingEventArgs e)
		{
			if (cellExporting != null)
			{
				cellExporting(this, e);
			}
		}

		/// <summary>
		/// Raises the CellExported event.
		/// </summary>
		/// <param name="e">A CellExportedEventArgs object that holds event data.</param>
		protected virtual void OnCellExported(CellExportedEventArgs e)
		{
			if (cellExported != null)
			{
				cellExported(this, e);
			}
		}

		/// <summary>
		/// Raises the HeaderCellExporting event.
		/// </summary>
		/// <param name="e">A HeaderCellExportingEventArgs object that holds event data.</param>
		protected virtual void OnHeaderCellExporting(HeaderCellExportingEventArgs e)
		{
			if (headerCellExporting != null)
			{
				headerCellExporting(this, e);
			}
		}

		/// <summary>
		/// Raises the HeaderCellExported event.
		/// </summary>
		/// <param name="e">A HeaderCellExportedEventArgs object that holds event data.</param>
		protected virtual void OnHeaderCellExported(HeaderCellExportedEventArgs e)
		{
			if (headerCellExported != null)
			{
				headerCellExported(this, e);
			}
		}

		/// <summary>
		/// Raises the SummaryCellExporting event.
		/// </summary>
		/// <param name="e">A SummaryCellExportingEventArgs object that holds event data.</param>
		protected virtual void OnSummaryCellExporting(SummaryCellExportingEventArgs e)
		{
			if (summaryCellExporting != null)
			{
				summaryCellExporting(this, e);
			}
		}

		/// <summary>
		/// Raises the SummaryCellExported event.
		/// </summary>
		/// <param name="e">A SummaryCellExportedEventArgs object that holds event data.</param>
		protected virtual void OnSummaryCellExported(SummaryCellExportedEventArgs e)
		{
			if (summaryCellExported != null)
			{
				summaryCellExported(this, e);
			}
		}

		/// <summary>
		/// Raises the EndExport event.
		/// </summary>
		/// <param name="e">An EndExportEventArgs object that holds event data.</param>
		protected virtual void OnEndExport(EndExportEventArgs e)
		{
			if (endExport != null)
			{
				endExport(this, e);
			}
		}

		/// <summary>
		/// Raises the InitializeColumn event.
		/// </summary>
		/// <param name="e">An InitializeColumnEventArgs object that holds event data.</param>
		protected virtual void OnInitializeColumn(InitializeColumnEventArgs e)
		{
			if (initializeColumn != null)
			{
				initializeColumn(this, e);
			}
		}
		#endregion // Event handlers

		#endregion // Events

		#region Properties

		/// <summary>
		/// Gets/sets the behaviour of the exporter when a file limit is exceeded.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// If this property is set to <see cref="FileLimitBehaviour.ThrowException"/> an exception will be thrown when the when data to be exported exceeds a file limit.
		/// </para>
		/// as the Excel 2003 limits of 256 columns and 65536 rows.
		/// If this property is set to FileLimitBehaviour.TruncateData then the data to be exported will be truncated to fit into a workbook.
		/// </remarks>
		[LocalizedDescription("LD_UltraGridExcelExporter_P_FileLimitBehaviour")]
		[LocalizedCategory("LC_Behaviour")]
        [DefaultValue(FileLimitBehaviour.ThrowException)]
		public FileLimitBehaviour FileLimitBehaviour
		{
			// Any value other than TruncateData throws at a file limit, since every limit check
			// tests only for TruncateData.
			get
			{
				return this.fileLimitBehaviour;
			}
			set
			{
				this.fileLimitBehaviour = value;
			}
		}

		/// <summary>
		/// Gets/sets the default WorkbookPaletteMode passed to workbooks created by the UltraGridExcelExporter.
		/// </summary>
		[LocalizedCategory("LC_Behaviour")]
		[DefaultValue(WorkbookPaletteMode.Serialized)]
		[LocalizedDescription("LD_UltraGridExcelExporter_P_DefaultWorkbookPaletteMode")]
		public WorkbookPaletteMode DefaultWorkbookPaletteMode
		{
			get
			{
				return this.defaultWorkbookPaletteMode;
			}
			set
			{
				if (this.defaultWorkbookPaletteMode == value)
				{
					return;
				}

				this.defaultWorkbookPaletteMode = value;
			}
		}

		/// <summary>
		/// Created lazily, because ClearGridBagLayoutManagerCache nulls it at the start and end of
		/// every export.
		/// </summary>
		internal System.Collections.Hashtable ColumnHeaderGridBagLayoutManagersTable
		{
			get
			{
				if ( null == columnHeaderGridBagLayoutManagersTable )
				{
					columnHeaderGridBagLayoutManagersTable = new Hashtable();
				}

				return columnHeaderGridBagLayoutManagersTable;
			}
		}
		
		internal System.Collections.Hashtable ValuesGridBagLayoutManagersTable
		{
			get
			{
				if ( null == valuesGridBagLayoutManagersTable )
				{
					valuesGridBagLayoutManagersTable = new Hashtable();
				}

				return valuesGridBagLayoutManagersTable;
			}
		}
		
		internal System.Collections.Hashtable SummariesGridBagLayoutManagersTable
		{
			get
			{
				if ( null == summariesGridBagLayoutManagersTable )
				{
					summariesGridBagLayoutManagersTable = new Hashtable();
				}

				return summariesGridBagLayoutManagersTable;
			}
		}

		#endregion

		#region Methods

		#region public Export methods

		/// <summary>
		/// Exports an UltraGrid to an Excel file, specified by file path.
		/// </summary>
		/// <param name="grid">The UltraGrid to export.</param> 
		/// <param name="fileName">The path of the file to write the Excel output to.</param>
		/// <returns>A Workbook object representing the Excel file that was written.</returns>
		public Infragistics.Excel.Workbook Export(UltraGrid grid, string fileName)
		{
			// The workbook is built in memory and then written as BIFF8. A failed write throws, so
			// the workbook is returned only after the file was written.
			Workbook workbook = this.Export(grid);

			BIFF8Writer.WriteWorkbookToFile(workbook, fileName);

			return workbook;
		}

		/// <summary>
		/// Exports an UltraGrid to a new Excel Workbook, using the values that GridExcelExporter's properties are set to.
		/// </summary>
		/// <param name="grid">The UltraGrid to export.</param>
		/// <returns>A Workbook object representing the Excel workbook that was created.</returns>
		public Infragistics.Excel.Workbook Export(UltraGrid grid)
		{
			// New workbooks take DefaultWorkbookPaletteMode; the overloads taking a workbook or
			// worksheet keep its palette.
			Workbook workbook = new Workbook(this.DefaultWorkbookPaletteMode);
			
			workbook.Worksheets.Add("Sheet1");

			return this.Export(grid, workbook.ActiveWorksheet, 0, 0);
		}

		/// <summary>
		/// Exports and UltraGrid to an existing Workbook, at the location of the current active cell.
		/// </summary>
		/// <param name="grid">The UltraGrid to export.</param>
		/// <param name="workbook">The Excel workbook to export to.</param>
		/// <returns>
		/// <para class="body">
		/// A Workbook object representing the Excel workbook that was written.
		/// </para>
		/// </returns>
		public Infragistics.Excel.Workbook Export(UltraGrid grid, Workbook workbook)
		{
			// A worksheet is added when the workbook has none active; the export then goes to the
			// active one at row 0, column 0.
			if ( workbook.ActiveWorksheet == null )
				workbook.Worksheets.Add( "Sheet1" );
			return this.Export(grid, workbook.ActiveWorksheet, 0, 0);
		}

		/// <summary>
		/// Exports an UltraGrid to a specified Worksheet at the Excel cell at 
		/// (row 0, column 0). 
		/// </summary>
		/// <param name="grid">The UltraGrid to export.</param>
		/// <param name="worksheet">The Worksheet object to export to.</param>
		/// <returns>
		/// <para class="body">
		/// A Workbook object representing the Excel workbook containing the worksheet exported to.
		/// </para>
		/// </returns>
		public Infragistics.Excel.Workbook Export(UltraGrid grid, Worksheet worksheet)
		{
			return this.Export(grid, worksheet, 0, 0);
		}

		/// <summary>
		/// Exports an UltraGrid to a specified Excel workbook, at the specified row and column.
		/// </summary>
		/// <param name="grid">The UltraGrid to export.</param>
		/// <param name="workbook">The Excel workbook to export to.</param>
		/// <param name="startRow">The 0-based row index in the worksheet to start exporting to.</param>
		/// <param name="startColumn">The 0-based column index in the worksheet ot start exporting to.</param>
		/// <returns>
		/// <para class="body">
		/// A Workbook object representing the Excel workbook that was written.
		/// </para>
		/// </returns>
		public Infragistics.Excel.Workbook Export(UltraGrid grid, Workbook workbook, int startRow, int startColumn)
		{
			if ( workbook.ActiveWorksheet == null )
				workbook.Worksheets.Add( "Sheet1" );
			return this.Export(grid, workbook.ActiveWorksheet, startRow, startColumn);
		}

		/// <summary>
		/// Exports an UltraGrid to a specified worksheet at the specified row and column.
		/// </summary>
		/// <param name="grid">The UltraGrid to export.</param>
		/// <param name="worksheet">The worksheet object to export to.</param>
		/// <param name="startRow">The 0-based row index in the worksheet to start exporting to.</param>
		/// <param name="startColumn">The 0-based column index in the worksheet ot start exporting to.</param>
		/// <returns>
		/// <para class="body">
		/// A Workbook object representing the Excel workbook containing the worksheet exported to.
		/// </para>
		/// </returns>
		public Infragistics.Excel.Workbook Export(UltraGrid grid, Worksheet worksheet, int startRow, int startColumn)
		{
			if (grid == null)
				throw new ArgumentNullException("grid");

			if (worksheet == null)
				throw new ArgumentNullException("worksheet");

			// The start cell must lie in the BIFF8 grid: rows 0–65535, columns 0–255.
			if (startRow < 0 || startRow >= 65536)
				throw new ArgumentOutOfRangeException("row", startRow, SR.GetString("LER_ArgumentOutOfRangeException_1"));
			
			if (startColumn < 0  || startColumn >= 256)
				throw new ArgumentOutOfRangeException("column", startColumn, SR.GetString("LER_ArgumentOutOfRangeException_2"));

			// A new helper per call carries the cursor and per-export state, so separate exports
			// never share a position.
			UltraGridExporterHelper exporterHelper = new UltraGridExporterHelper(this, worksheet, startRow, startColumn);

			grid.Export(exporterHelper);

			// Returns the worksheet's own workbook, which may hold other sheets.
			return worksheet.Workbook;
		}

		#endregion //public Export methods

		#region internal Export helper methods

		internal void BeginExportInternal(UltraGridExporterHelper exportHelper, UltraGridLayout exportLayout, RowsCollection rows)
		{
			// Layouts cached by an earlier export are dropped before anything asks for a
			// placeholder span.
			ClearGridBagLayoutManagerCache();

			// evil old bit array
			exportHelper.skipSiblings = new System.Collections.BitArray(this.GetMaxHierarchyLevel(exportLayout), false);

			// the Hashtable for storing the user specified cell formats must be reset for each export
			exportHelper.columnExcelFormats = new Hashtable(64);

			// initialize the lastBand variable in the exporter helper to the first band until we know something has
			// are otherwise (until the first row is enumerated to be exported)
			exportHelper.lastBand = exportLayout.Bands[0];

			// BeginExport is raised before the header regions are reset and the column chains are
			// built, so column changes a handler makes here show in the export.
			this.OnBeginExport(new BeginExportEventArgs(exportHelper, exportLayout, rows));

			// Reset all header regions
			//
			foreach (UltraGridBand band in exportLayout.Bands)
			{
				// This has to run before the column chains are built, since those chains read the
				// visible columns.
				foreach (UltraGridColumn col in band.Columns)
				{
					// just reset the region to default (show all columns)
					// otherwise we will only export one column at a time
					col.Header.ExclusiveColScrollRegion = null;
				}
			}

			// build the chains of visible columns per band
			this.BuildDataSchema(exportLayout);

			// if the grid has no rows, we still want to export column headers and summaries
			// all other cases are handled by recursing the tree normally
			if (rows.VisibleRowCount == 0 && exportLayout.Bands[0].GetFirstVisibleCol(null, true) != null)
			{
				// Reached only when the root collection has no visible rows and band 0 has a
				// visible column. Headers and summaries of band 0 are written with a null row,
				// since no row enumeration will produce them.
				this.SetCurrentGridObjectSpan(exportHelper, exportLayout.Bands[0], null, PlaceholderType.ColumnHeaders);
				this.ProcessHeaderRows(exportHelper, null, exportLayout.Bands[0]);

				this.SetCurrentGridObjectSpan(exportHelper, exportLayout.Bands[0], null, PlaceholderType.Summaries);
				this.ProcessSummaryRows(exportHelper, null, exportLayout.Bands[0], rows);
			}
		}

		internal void ProcessGridRowInternal(UltraGridExporterHelper exportHelper, UltraGridRow row, ProcessRowParams processRowParams)
		{
			// Outline rows and vacant lines for a change of level or band come first, so headers
			// and the row itself land below them.
			AdjustPositionForRowsCollection(exportHelper, row);

			// lastBand is updated only after the adjustment above, which compares the row's band
			// with the previous one.
			exportHelper.lastBand = row.Band;

			// export a new column header row when?
			//
			// NO  in case the row is a group by row (we basically handle group by rows like band
			//     header rows)
			// NO  in case the row has a previous sibling (the sibling ancestors column header block
			//     still covers this row)
			// YES otherwise

			if (!row.IsGroupByRow && row.GetSibling(SiblingRow.Previous, false, false, true) == null)
			{
				// The span comes from the band's header placeholders, so the band header merged
				// next covers the right width.
				this.SetCurrentGridObjectSpan(exportHelper, row.Band, null, PlaceholderType.ColumnHeaders);
				this.ProcessHeaderRows(exportHelper, row, row.Band);
			}

			// The 1x1 extent makes ProcessSingleRow advance by exactly one sheet row after a
			// group-by row.
			if (row is UltraGridGroupByRow)
			{
				// group by rows and group by columns are treated as being of size 1x1 (since they are merged)
				exportHelper.extentOfCurrentGridObject.Height = 1;
				exportHelper.extentOfCurrentGridObject.Width = 1;
			}
			else
			{
				this.SetCurrentGridObjectSpan(exportHelper, row.Band, row, row.IsSummaryRow
					? PlaceholderType.Summaries    // summary rows
					: PlaceholderType.Values); // normal rows
			}

			if (row.IsSummaryRow)
			{
				this.ProcessSummaryRows(exportHelper, row, row.Band, row.ParentCollection);
			}
			else
			{
				ExcelExportInitializeRowEventArgs e_InitRow = new ExcelExportInitializeRowEventArgs(exportHelper, processRowParams, row);

				// Hidden rows start out skipped along with their descendants, but an InitializeRow
				// handler can clear these flags and export them anyway.
				if (row.HiddenResolved)
				{
					e_InitRow.SkipRow = true;
					e_InitRow.SkipDescendants = true;
				}

				this.OnInitializeRow(e_InitRow);

				// A terminating handler returns before the row is written and before its sibling
				// flag is recorded.
				if (e_InitRow.TerminateExport)
				{
					return;
				}

				if (!e_InitRow.SkipRow)
				{
					this.ProcessSingleRow(exportHelper, row);
				}

				// skip this branch (children, child siblings) if the
				// initialize event handler said so
				//
				exportHelper.skipSiblings[exportHelper.HierarchyLevel] = e_InitRow.SkipSiblings;
			}
		}

		internal void EndExportInternal(UltraGridExporterHelper exportHelper, bool canceled)
		{
			// EndExport is raised before the layout cache is cleared.
			this.OnEndExport(new EndExportEventArgs(exportHelper, canceled));

			ClearGridBagLayoutManagerCache();
		}

		internal bool HasChildHelper(UltraGridRow row)
		{
			// ChildBands may be null. Only a child band that is not hidden and has at least one
			// visible row counts.
			if (row.ChildBands != null)
			{
				foreach (UltraGridChildBand childBand in row.ChildBands)
				{
					if (!childBand.Band.HiddenResolved && childBand.Rows.VisibleRowCount > 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		internal void AdjustPositionForRowsCollection(UltraGridExporterHelper exportHelper, UltraGridRow row)
		{
			int hierarchyLevel = this.GetHierarchyLevel(row);

			// make sure the current indentation level is set before
			// the hierarchy level may be changed below
			exportHelper.CurrentIndentationLevel = this.GetIndentationLevel(row);

			// Each level step, up or down, writes one outline-marked row and advances. Going from
			// level 0 to level 2 therefore uses two sheet rows before the row itself.
			if (hierarchyLevel != exportHelper.HierarchyLevel)
			{
				// X moves back to the grid start plus the new row's indentation;
				// IncreaseCurrentRow repeats this on each step.
				exportHelper.currentPos.X = exportHelper.gridStartPos.X + exportHelper.CurrentIndentationLevel;

				while (exportHelper.HierarchyLevel != hierarchyLevel)
				{
					if (exportHelper.HierarchyLevel < hierarchyLevel)
					{
						exportHelper.HierarchyLevel++;
					}
					else
					{
						exportHelper.HierarchyLevel--;
					}

					this.SetCollapsedRow(exportHelper.CurrentWorksheet, exportHelper.currentPos.Y, exportHelper.HierarchyLevel);
					this.IncreaseCurrentRow(exportHelper, 1);
					
				}
			}
			else
			{
				// export a vacant line to properly reflect data ordering
				// after the parent row of a next level of detail has been exported
				if (row.Band != exportHelper.lastBand)
				{
					// Same level but a different band, such as a second child band following the
					// first one's rows: one vacant row separates them.
					this.SetCollapsedRow(exportHelper.CurrentWorksheet, exportHelper.currentPos.Y, exportHelper.HierarchyLevel);
					this.IncreaseCurrentRow(exportHelper, 1);
				}
			}
		}

		/// <summary>
		/// This sets the length of skipSiblings, which is indexed by HierarchyLevel. A level at or
		/// past this length makes the BitArray indexer throw.
		/// </summary>
		private int GetMaxHierarchyLevel(UltraGridLayout layout)
		{
			int lvl = 0;

			foreach (UltraGridBand band in layout.Bands)
			{
				lvl = lvl + 1 + band.Columns.Count;
			}

			return lvl;
		}

		/// <summary>
		/// The recursion depth equals the row's nesting depth; root rows are level 0.
		/// </summary>
		private int GetHierarchyLevel(UltraGridRow row)
		{
			if (row.ParentRow == null)
			{
				return 0;
			}
			else
			{
				return (GetHierarchyLevel(row.ParentRow) + 1);
			}
		}

		/// <summary>
		/// Counts the row's own band and each ancestor band, except the root, whose Indentation is
		/// nonzero; each count shifts the export one sheet column right. Example: root band, then a
		/// child band with Indentation 20, then a grandchild band with Indentation 0 gives the
		/// grandchild level 1.
		/// </summary>
		private int GetIndentationLevel(UltraGridRow row)
		{
			if (row.ParentRow == null)
			{
				return 0;
			}
			else
			{
				// calculate indentation value from ancestors with non-zero indentation values
				int indentation = (row.Band.Indentation == 0 ? 0 : 1);

				return (GetIndentationLevel(row.ParentRow) + indentation);
			}
		}

		/// <summary>
		/// Called from BeginExportInternal and EndExportInternal; the table properties recreate the
		/// tables when next read.
		/// </summary>
		private void ClearGridBagLayoutManagerCache()
		{
			columnHeaderGridBagLayoutManagersTable = null;
			valuesGridBagLayoutManagersTable = null;
			summariesGridBagLayoutManagersTable = null;
		}

		/// <summary>
		/// Separate takes the header layout from the header area; WithCellData takes it from the
		/// cell area, where labels sit with the values. Any other style throws.
		/// </summary>
		internal static GridBagLayoutManager GetGridBagLayoutManager(UltraGridBand band, PlaceholderType placeholderType)
		{
			Infragistics.Win.UltraWinGrid.Design.IGridDesignInfo grid = band.Layout.Grid;
			GridBagLayoutManager gblm = null;

			switch (placeholderType)
			{
				case PlaceholderType.ColumnHeaders:
					switch (band.RowLayoutLabelStyle)
					{
						case RowLayoutLabelStyle.Separate:
							gblm = grid.GetHeaderAreaGridBagLayoutManager(band);
							break;
						case RowLayoutLabelStyle.WithCellData:
							gblm = grid.GetCellAreaGridBagLayoutManager(band);
							break;
						default:
							throw new System.Exception("Internal: RowLayoutLabelStyle");
					}
					break;
				case PlaceholderType.Values:
					gblm = grid.GetCellAreaGridBagLayoutManager(band);
					break;
				case PlaceholderType.Summaries:
					gblm = grid.GetSummaryAreaGridBagLayoutManager(band);
					break;
				default:
					throw new System.Exception("Internal: unknown PlaceholderType");
			}

			// The compressed copy is always returned, so zero-size rows and columns of the grid
			// layout never take up sheet rows or columns.
			gblm = GetCompressedGridBagLayoutManager(gblm, placeholderType);

			return gblm;
		}

		/// <summary>
		/// Each placeholder type has its own table keyed by band, so each layout is built once per
		/// export and shared by every row of the band.
		/// </summary>
		internal GridBagLayoutManager GetCachedGridBagLayoutManager(UltraGridBand band, PlaceholderType placeholderType)
		{
			Hashtable gblmTable = null;

			switch (placeholderType)
			{
				case PlaceholderType.ColumnHeaders:
					gblmTable = ColumnHeaderGridBagLayoutManagersTable;
					break;
				case PlaceholderType.Values:
					gblmTable = ValuesGridBagLayoutManagersTable;
					break;
				case PlaceholderType.Summaries:
					gblmTable = SummariesGridBagLayoutManagersTable;
					break;
				default:
					throw new System.Exception("Internal: Unknown PlaceholderType");
			}

			// A miss builds and stores the layout. The tables are dropped at the start and end of
			// each export, so layout changes between exports are picked up.
			GridBagLayoutManager gblm = gblmTable[band] as GridBagLayoutManager;

			if (null == gblm)
			{
				gblm = GetGridBagLayoutManager(band, placeholderType);
				gblmTable[band] = gblm;
			}

			return gblm;
		}

		private static GridBagLayoutManager GetCompressedGridBagLayoutManager(GridBagLayoutManager gridBagLayoutManager, PlaceholderType placeholderType)
		{
			// Every constraint is copied into a fresh GridBagConstraint, so the span and origin
			// edits below change only these copies and never the constraints of the manager passed
			// in.
			Hashtable placeholderTable = new Hashtable(gridBagLayoutManager.LayoutItems.Count);

			foreach (ILayoutItem li in gridBagLayoutManager.LayoutItems)
			{
				IGridBagConstraint gbc_ori = gridBagLayoutManager.LayoutItems.GetConstraint(li) as IGridBagConstraint;
				GridBagConstraint gbc = new GridBagConstraint(gbc_ori.OriginX, gbc_ori.OriginY, gbc_ori.SpanX, gbc_ori.SpanY, gbc_ori.WeightX, gbc_ori.WeightY, gbc_ori.Anchor, gbc_ori.Fill, gbc_ori.Insets);

				placeholderTable[li] = gbc;
			}

			GridBagLayoutManager gblm = new GridBagLayoutManager();

			foreach (ILayoutItem li in placeholderTable.Keys)
			{
				ILayoutItem nli = li;
				object constraint = placeholderTable[li];

                // For summaries, each layout item is replaced by its column, because the
                // placeholder enumerator looks summary constraints up by column. Any other key
                // would find no constraint there.
                if (placeholderType == PlaceholderType.Summaries)
                {
                    nli = RowLayoutColumnInfo.GetColumnFromLayoutItem(li);
                }

				gblm.LayoutItems.Add(nli, constraint);
			}

			gblm.InvalidateLayout();

			// Every logical row whose computed height is 0 is removed: spans that cross it shrink
			// by one, and items below it move up by one. For example, with row heights 20, 0, 15,
			// an item at origin 0 with span 3 becomes span 2, and an item at origin 2 moves to
			// origin 1.
			int row = 0;
			while (row < gblm.RowHeights.Length)
			{
				if (gblm.RowHeights[row] == 0)
				{
					foreach (ILayoutItem li in gblm.LayoutItems)
					{
						GridBagConstraint gbc = gblm.LayoutItems.GetConstraint(li) as GridBagConstraint;

						if (gbc.OriginY <= row && row < (gbc.OriginY + gbc.SpanY))
						{
							gbc.SpanY = gbc.SpanY - 1;
						}
					}

					foreach (ILayoutItem li in gblm.LayoutItems)
					{
						GridBagConstraint gbc = gblm.LayoutItems.GetConstraint(li) as GridBagConstraint;

						if (gbc.OriginY > row)
						{
							gbc.OriginY = gbc.OriginY - 1;
						}
					}

					// After a removal the index stays put, since the next row has just moved into
					// it. InvalidateLayout recomputes RowHeights for the shortened grid before the
					// next test.
					gblm.InvalidateLayout();
				}
				else
				{
					row++;
				}
			}

			// Columns are compressed the same way, so zero-width logical columns never turn into
			// empty sheet columns.
			int column = 0;
			gblm.InvalidateLayout();
			while (column < gblm.ColumnWidths.Length)
			{
				if (gblm.ColumnWidths[column] == 0)
				{
					foreach (ILayoutItem li in gblm.LayoutItems)
					{
						GridBagConstraint gbc = gblm.LayoutItems.GetConstraint(li) as GridBagConstraint;

						if (gbc.OriginX <= column && column < (gbc.OriginX + gbc.SpanX))
						{
							gbc.SpanX = gbc.SpanX - 1;
						}
					}

					foreach (ILayoutItem li in gblm.LayoutItems)
					{
						GridBagConstraint gbc = gblm.LayoutItems.GetConstraint(li) as GridBagConstraint;

						if (gbc.OriginX > column)
						{
							gbc.OriginX = gbc.OriginX - 1;
						}
					}

					gblm.InvalidateLayout();
				}
				else
				{
					column++;
				}
			}

			return gblm;
		}

		/// <summary>
		/// X also returns to the grid start plus indentation, like a carriage return, so callers
		/// never restore the column after advancing.
		/// </summary>
		internal void IncreaseCurrentRow(UltraGridExporterHelper exportHelper, int amount)
		{
			exportHelper.currentPos.Y = exportHelper.currentPos.Y + amount;
			exportHelper.currentPos.X = exportHelper.gridStartPos.X + exportHelper.CurrentIndentationLevel;
		}

		/// <summary>
		/// Sets a sheet row's outline level; rows below the root level are collapsed and root rows
		/// expanded. Past row index 65535, TruncateData skips silently and any other setting
		/// throws.
		/// </summary>
		internal void SetCollapsedRow(Worksheet worksheet, int row, int hierarchyLevel)
		{
			if (row >= 65536)
			{
				if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
				{
					return;
				}
				else
				{
					throw new System.Exception(SR.GetString("LER_MaxExcelRowCountLimit"));
				}
			}
			
			WorksheetRow excelRow = worksheet.Rows[row];

			excelRow.OutlineLevel = hierarchyLevel;

			if (hierarchyLevel != 0)
			{
				excelRow.Expanded = false;
			}
			else
			{
				excelRow.Expanded = true;
			}
		}

		internal void SetCollapsedRows(Worksheet worksheet, int firstRow, int lastRow, int hierarchyLevel)
		{
			// The range is inclusive. Callers pass Bottom - 1, so an extent of height 0 marks no
			// row.
			for (int currentRow = firstRow; currentRow <= lastRow; currentRow++)
			{
				this.SetCollapsedRow(worksheet, currentRow, hierarchyLevel);
			}
		}

		/// <summary>
		/// The placeholder collection is built only for its logical size; the writer sets the
		/// extent's location just before the cells go out.
		/// </summary>
		private void SetCurrentGridObjectSpan(UltraGridExporterHelper exportHelper, UltraGridBand band, UltraGridRow row, PlaceholderType placeHolderType)
		{
			WorksheetPlaceholderCollection col = new WorksheetPlaceholderCollection(band, placeHolderType, row, this);

			// always treat the caller is wrong
			exportHelper.extentOfCurrentGridObject.Height = col.SpanY;
			exportHelper.extentOfCurrentGridObject.Width = col.SpanX;
		}

		private void ProcessHeaderRows(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridBand band)
		{
			if (band.HeaderVisible)
			{
				this.ExportBandHeaderRow(exportHelper, row, band);
			}

			if (band.UseRowLayout && band.RowLayoutLabelStyle == RowLayoutLabelStyle.WithCellData)
			{
				// column header cells are exported together with the row cells
				// when the labels are laid out with the cell data
				return;
			}

			if (!band.ColHeadersVisible)
			{
				return;
			}

			HeaderRowExportingEventArgs e_HeaderRowExporting = new HeaderRowExportingEventArgs(exportHelper, band, row, HeaderTypes.ColumnHeader);
			this.OnHeaderRowExporting(e_HeaderRowExporting);

			if (!e_HeaderRowExporting.Cancel)
			{
				// The block origin is pinned to the cursor before writing, because each header
				// cell moves currentPos to its own placeholder.
				exportHelper.extentOfCurrentGridObject.Location = exportHelper.currentPos;

				this.ExportColumnHeaderCells(exportHelper, row, band, true);

				this.SetCollapsedRows(exportHelper.CurrentWorksheet, exportHelper.extentOfCurrentGridObject.Y, exportHelper.extentOfCurrentGridObject.Bottom - 1, exportHelper.HierarchyLevel);

				// always treat the caller is wrong
				//
				Point currentPos = exportHelper.extentOfCurrentGridObject.Location;
				// Wherever the last cell left the cursor, the next object starts right below this
				// block: the origin plus the block height.
				exportHelper.currentPos = currentPos;
				
				this.IncreaseCurrentRow(exportHelper, exportHelper.extentOfCurrentGridObject.Height);

				HeaderRowExportedEventArgs e_HeaderRowExported = new HeaderRowExportedEventArgs(exportHelper, band, row, HeaderTypes.ColumnHeader);
				this.OnHeaderRowExported(e_HeaderRowExported);
			}
		}

		private void ExportBandHeaderRow(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridBand band)
		{
			HeaderRowExportingEventArgs e_HeaderRowExporting = new HeaderRowExportingEventArgs(exportHelper, band, row, HeaderTypes.BandHeader);
			this.OnHeaderRowExporting(e_HeaderRowExporting);

			if (!e_HeaderRowExporting.Cancel)
			{
				HeaderCellExportingEventArgs e_HeaderCellExporting = new HeaderCellExportingEventArgs(exportHelper, band.Header, row, HeaderTypes.BandHeader);
				this.OnHeaderCellExporting(e_HeaderCellExporting);

				// HeaderCellExporting is raised before the limit checks. Under TruncateData, a
				// crossed limit cancels only the cell; the row is still marked, advanced and
				// reported as exported.
				if (exportHelper.currentPos.Y >= 65536 /* 1<<16 */)
				{
					if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
					{
						e_HeaderCellExporting.Cancel = true;
					}
					else
					{
						throw new System.Exception(SR.GetString("LER_MaxExcelRowCountLimit"));
					}
				}

				// the check below could be removed since it is unclear if multiple header rows can be displayed for bands at all (if yes, same restriction applies)
				if (exportHelper.currentPos.X + exportHelper.extentOfCurrentGridObject.Width - 1 >= 256 /* 1<<8 */)
				{
					if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
					{
						e_HeaderCellExporting.Cancel = true;
					}
					else
					{
						throw new System.Exception(SR.GetString("LER_MaxExcelColumnCountLimit"));
					}
				}

				if (!e_HeaderCellExporting.Cancel)
				{
					WorksheetCell cell = exportHelper.CurrentWorksheet.Rows[exportHelper.currentPos.Y].Cells[exportHelper.currentPos.X];

					cell.Value = band.Header.Caption;
					cell.CellFormat.SetFormatting(this.ResolvedHeader(exportHelper, band.Header));

					// The band caption spans the full width of the current object. Example: an
					// object 6 wide starting at column 2 merges columns 2–7 of that row.
					exportHelper.CurrentWorksheet.MergedCellsRegions.Add(
						exportHelper.currentPos.Y,
						exportHelper.currentPos.X,
						exportHelper.currentPos.Y,
						exportHelper.currentPos.X + exportHelper.extentOfCurrentGridObject.Width - 1
					);

					HeaderCellExportedEventArgs e_HeaderCellExported = new HeaderCellExportedEventArgs(exportHelper, band.Header, row, HeaderTypes.BandHeader);
					this.OnHeaderCellExported(e_HeaderCellExported);
				}

				this.SetCollapsedRow(exportHelper.CurrentWorksheet, exportHelper.currentPos.Y, exportHelper.HierarchyLevel);
				this.IncreaseCurrentRow(exportHelper, 1);

				HeaderRowExportedEventArgs e_HeaderRowExported = new HeaderRowExportedEventArgs(exportHelper, band, row, HeaderTypes.BandHeader);
				this.OnHeaderRowExported(e_HeaderRowExported);
			}
		}

		/// <summary>
		/// setRowHeights is false when headers go inside value or summary blocks, since those
		/// callers size the rows themselves. Column widths are never set here; value rows set them.
		/// </summary>
		private void ExportColumnHeaderCells(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridBand band, bool setRowHeights)
		{
			WorksheetPlaceholderCollection col = new WorksheetPlaceholderCollection(band, PlaceholderType.ColumnHeaders, null, this);

			// calculate the logical sizes of the worksheet placeholders
			if (setRowHeights)
			{
				this.SetColumnWidthsAndRowHeights(exportHelper, row, null, col.LogicalRowHights);
			}

			// iterate over the worksheet placeholders
			foreach (WorksheetPlaceholder wph in col)
			{
				exportHelper.currentPos.X = exportHelper.extentOfCurrentGridObject.X + wph.Relative.X;
				exportHelper.currentPos.Y = exportHelper.extentOfCurrentGridObject.Y + wph.Relative.Y;

				HeaderCellExportingEventArgs e_HeaderCellExporting = new HeaderCellExportingEventArgs(exportHelper, wph.Column.Header, row, HeaderTypes.ColumnHeader);
				this.OnHeaderCellExporting(e_HeaderCellExporting);

				if (!e_HeaderCellExporting.Cancel)
				{
					this.SetRegionRelativeToOrigin(exportHelper, wph.Relative, wph.Column.Header.Caption, this.ResolvedHeader(exportHelper, wph.Column.Header));

					HeaderCellExportedEventArgs e_HeaderCellExported = new HeaderCellExportedEventArgs(exportHelper, wph.Column.Header, row, HeaderTypes.ColumnHeader);
					this.OnHeaderCellExported(e_HeaderCellExported);
				}
			}
		}

		/// <summary>
		/// Widths and heights only ever grow, so each sheet column ends at the largest width any
		/// exported row asked for.
		/// </summary>
		private void SetColumnWidthsAndRowHeights(UltraGridExporterHelper exportHelper, UltraGridRow row, int[] columnWidths, int[] rowHeights)
		{
			int i;
			int excelWidthValue;
			if (columnWidths != null)
			{
				for (i = 0; i < columnWidths.Length; i++)
				{
					// Past the column limit, TruncateData stops widening but still goes on to the
					// heights; any other setting throws.
					if ((exportHelper.currentPos.X + i) >= 256 /* 1<<8 */)
					{
						if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
						{
							break;
						}
						else
						{
							throw new System.Exception(SR.GetString("LER_MaxExcelColumnCountLimit"));
						}
					}


					// Handle a manually resized column width 

					WorksheetColumn col = exportHelper.CurrentWorksheet.Columns[exportHelper.currentPos.X + i];

					// Automatically calculate how many Excel measured units represent x pixels
					excelWidthValue = (int)(columnWidths[i] * this.columnWidthUnitsInPixelX);

					// Example: at 32 units per pixel, a 100 px column needs 3200 units.
					if (col.Width < excelWidthValue)
					{
						col.Width = excelWidthValue;
					}
				}
			}

			if (rowHeights != null)
			{
				for (i = 0; i < rowHeights.Length; i++)
				{
					// there is a limit of 65536 rows
					if ((exportHelper.currentPos.Y + i) >= 65536 /* 1<<16 */)
					{
						if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
						{
							return;
						}
						else
						{
							throw new System.Exception(SR.GetString("LER_MaxExcelRowCountLimit"));
						}
					}

					
					// Handle a manually resized row height

					WorksheetRow excelRow = exportHelper.CurrentWorksheet.Rows[exportHelper.currentPos.Y + i];

					// convert pixels to twips

					excelWidthValue = (int)(rowHeights[i] * this.twipsInPixelY);

					// Pixels become twips here; a 20 px row at 96 DPI becomes 300 twips. A -1
					// height yields a negative value, which never replaces a non-negative existing
					// height.
					if (excelRow.Height < excelWidthValue)
					{
						excelRow.Height = excelWidthValue;
					}
				}
			}
		}

		/// <summary>
		/// Writes a value and format into rect, offset from the current object's origin. Example:
		/// rect (2, 1, 3, 2) with origin column 5, row 10 merges rows 11–12 and columns 7–9, and
		/// puts the value in row 11, column 7.
		/// </summary>
		private void SetRegionRelativeToOrigin(UltraGridExporterHelper exportHelper, System.Drawing.Rectangle rect, object val, IWorksheetCellFormat cellFormat)
		{
			// Zero-sized rectangles, such as Rectangle.Empty for a hidden label or value, write
			// nothing.
			if (rect.Width < 1 || rect.Height < 1)
			{
				return;
			}

			exportHelper.currentPos.X = exportHelper.extentOfCurrentGridObject.X + rect.X;
			exportHelper.currentPos.Y = exportHelper.extentOfCurrentGridObject.Y + rect.Y;

			bool truncate = false;

			// Checks the last row and column the region covers. Under TruncateData, a region
			// crossing either limit is dropped whole rather than clipped.
			if ((exportHelper.currentPos.Y + rect.Height - 1) >= 65536 /* 1<<16 */)
			{
				if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
				{
					truncate = true;
				}
				else
				{
					throw new System.Exception(SR.GetString("LER_MaxExcelRowCountLimit"));
				}
			}

			if (exportHelper.currentPos.X + rect.Width - 1 >= 256 /* 1<<8 */)
			{
				// there is a constant limit of 256 columns
				if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
				{
					truncate = true;
				}
				else
				{
					throw new System.Exception(SR.GetString("LER_MaxExcelColumnCountLimit"));
				}
			}
			
			if (!truncate)
			{
				// A region overlapping an existing merge is skipped without writing, so no
				// overlapping merge is ever added.
				if (exportHelper.CurrentWorksheet.MergedCellsRegions.IsOverlappingWithMergedRegion
					(
						exportHelper.currentPos.Y,
						exportHelper.currentPos.X, 
						exportHelper.currentPos.Y + rect.Height - 1, 
						exportHelper.currentPos.X + rect.Width - 1
					)
					)
				{
					return;
				}

				// A single cell is written without a merge.
				if (rect.Width > 1 || rect.Height > 1)
				{
					exportHelper.CurrentWorksheet.MergedCellsRegions.Add
					(
						exportHelper.currentPos.Y,
						exportHelper.currentPos.X,
						exportHelper.currentPos.Y + rect.Height - 1,
						exportHelper.currentPos.X + rect.Width - 1
					);
				}

				WorksheetCell cell = exportHelper.CurrentWorksheet.Rows[exportHelper.currentPos.Y].Cells[exportHelper.currentPos.X];
				cell.Value = val;
				cell.CellFormat.SetFormatting(cellFormat);
			}
		}

		/// <summary>
		/// Same pin-and-restore scheme as for header rows. The origin is fixed before writing;
		/// afterwards the cursor returns to it and advances by the block height, which is 1 for a
		/// group-by row.
		/// </summary>
		private void ProcessSingleRow(UltraGridExporterHelper exportHelper, UltraGridRow row)
		{
			RowExportingEventArgs e_RowExporting = new RowExportingEventArgs(exportHelper, row);
			this.OnRowExporting(e_RowExporting);

			if (!e_RowExporting.Cancel)
			{
				exportHelper.extentOfCurrentGridObject.Location = exportHelper.currentPos;

				if (row is UltraGridGroupByRow)
				{
					this.WriteGroupByRow(exportHelper, (UltraGridGroupByRow) row);
				}
				else
				{
					this.WriteSingleRow(exportHelper, row);
				}

				this.SetCollapsedRows(exportHelper.CurrentWorksheet, exportHelper.extentOfCurrentGridObject.Y, exportHelper.extentOfCurrentGridObject.Bottom - 1, exportHelper.HierarchyLevel);

				// always treat the caller as wrong
				//
				Point currentPos = exportHelper.extentOfCurrentGridObject.Location;
				exportHelper.currentPos = currentPos;
				this.IncreaseCurrentRow(exportHelper, exportHelper.extentOfCurrentGridObject.Height);

				RowExportedEventArgs e_RowExported = new RowExportedEventArgs(exportHelper, row);
				this.OnRowExported(e_RowExported);
			}
		}

		private void WriteGroupByRow(UltraGridExporterHelper exportHelper, UltraGridGroupByRow  row)
		{
			// it suffices to check once because groupBy rows always have a size of 1x1
			// therefore what we are checking against is the max pos + 1
			if (exportHelper.currentPos.Y >= 65536 /* 1<<16 */)
			{
				if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
				{
					return;
				}
				else
				{
					throw new System.Exception(SR.GetString("LER_MaxExcelRowCountLimit"));
				}
			}

			// it suffices to check the group by row is in the allowed column range
			if (exportHelper.currentPos.X >= 256 /* 1<<8 */)
			{
				if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
				{
					return;
				}
				else
				{
					throw new System.Exception(SR.GetString("LER_MaxExcelColumnCountLimit"));
				}
			}

			WorksheetCell cell = exportHelper.CurrentWorksheet.Rows[exportHelper.currentPos.Y].Cells[exportHelper.currentPos.X];
			cell.Value = row.DescriptionWithSummaries;
			cell.CellFormat.SetFormatting(this.ResolvedGroupByRow(exportHelper, row));

			// Cell Widths of GroupByRows are not preset in the worksheet columns
			// but calculated via the text length of the corresponding UltraGridGroupByRow
			WorksheetColumn col  = exportHelper.CurrentWorksheet.Columns[exportHelper.currentPos.X];

			// Calculate the Cell-Width value
			int excelWidthValue = (row.DescriptionWithSummaries.Length) * 256;

			// Only resize the Cell if its smaller
			if (col.Width < excelWidthValue )
			{
				// Widths count 1/256 of a character, so each character of the description adds
				// 256; 20 characters give 5120. Columns are never narrowed.
				col.Width = excelWidthValue;
			}
		}

		private void WriteSingleRow(UltraGridExporterHelper exportHelper, UltraGridRow row)
		{
			// With labels inside the cell layout, each value row carries its own header cells.
			// They are written first without row heights, and the cursor returns to the block
			// origin before the values.
			if (row.Band.UseRowLayout && row.Band.RowLayoutLabelStyle == RowLayoutLabelStyle.WithCellData)
			{
				this.ExportColumnHeaderCells(exportHelper, row, row.Band, false);

				// always treat the caller as wrong

				Point p = exportHelper.extentOfCurrentGridObject.Location;
				exportHelper.currentPos = p;
			}

			this.ExportRowValuesCells(exportHelper, row);

			// The preview goes to the extra logical row CalculateColumnWidthsAndRowHeights appends
			// when AutoPreviewHeight > 0.
			if (row.AutoPreviewHeight > 0)
			{
				this.ExportAutoPreviewRow(exportHelper, row);
			}
		}

		private void ExportAutoPreviewRow(UltraGridExporterHelper exportHelper, UltraGridRow row)
		{
			// CellExporting and CellExported carry a null column for the preview cell, which tells
			// handlers it is not a value cell.
			CellExportingEventArgs e_CellExporting = new CellExportingEventArgs(exportHelper, row, null);
			this.OnCellExporting(e_CellExporting);

			if (!e_CellExporting.Cancel)
			{
				// The preview fills the whole width of the block's last logical row. Example: a
				// block 5 wide and 3 high gives rectangle (0, 2, 5, 1).
				System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, exportHelper.extentOfCurrentGridObject.Height - 1, exportHelper.extentOfCurrentGridObject.Width, 1);

				IWorksheetCellFormat xf = this.ResolvedRowAppearance(exportHelper, row);

				this.SetRegionRelativeToOrigin(exportHelper, rect, row.Description, xf);

				CellExportedEventArgs e_CellExported = new CellExportedEventArgs(exportHelper, row, null, row.Description);
				this.OnCellExported(e_CellExported);
			}
		}

		private void ExportRowValuesCells(UltraGridExporterHelper exportHelper, UltraGridRow row)
		{
			WorksheetPlaceholderCollection col = new WorksheetPlaceholderCollection(row.Band, PlaceholderType.Values, row, this);

			// Only value rows set column widths; headers and summaries pass no widths.
			this.SetColumnWidthsAndRowHeights(exportHelper, row, col.LogicalColumnWidths, col.LogicalRowHights);

			foreach (WorksheetPlaceholder wph in col)
			{
				// A cell object marked Hidden is skipped; a column with no cell object on the row
				// is still exported.
				if (!row.HasCell(wph.Column) || !row.Cells[wph.Column].Hidden)
				{
					exportHelper.currentPos.X = exportHelper.extentOfCurrentGridObject.X + wph.Relative.X;
					exportHelper.currentPos.Y = exportHelper.extentOfCurrentGridObject.Y + wph.Relative.Y;

					CellExportingEventArgs e_CellExporting = new CellExportingEventArgs(exportHelper, row, wph.Column);
					this.OnCellExporting(e_CellExporting);

					if (!e_CellExporting.Cancel)
					{
						object cellValueText = this.WriteValueCell(exportHelper, row, wph.Column, wph.Relative);

						CellExportedEventArgs e_CellExported = new CellExportedEventArgs(exportHelper, row, wph.Column, cellValueText);
						this.OnCellExported(e_CellExported);
					}
				}
			}
		}
		
		private static bool IsValueListCell(UltraGridRow row, UltraGridColumn ugColumn)
		{
			if (row.HasCell(ugColumn))
			{
				return row.Cells[ugColumn].ValueListResolved != null;
			}
			else
			{
				return ugColumn.ValueList != null;
			}
		}

		private object WriteValueCell(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridColumn ugColumn, System.Drawing.Rectangle valueCellRect)
		{
			object cellValueText = null;
			// An export value of a type the worksheet can't hold is replaced by the cell text. A
			// null value stays null, leaving the cell empty but formatted.
			object exportValue = row.GetExportValue(ugColumn);

			// convert the exportValue to a data type that is supported - otherwise fall back to the cell text
			if (exportValue != null)
			{
				if (WorksheetCell.IsCellTypeSupported(exportValue.GetType()))
				{
					cellValueText = exportValue;
				}
				else
				{
					cellValueText = row.GetCellText(ugColumn);
				}
			}

			// Casing applies only to strings, including text fallbacks.
			if (cellValueText is string)
			{
				switch (ugColumn.CharacterCasing)
				{
					case CharacterCasing.Normal:
						break;
					case CharacterCasing.Lower:
						cellValueText = ((string) cellValueText).ToLower();
						break;
					case CharacterCasing.Upper:
						cellValueText = ((string) cellValueText).ToUpper();
						break;
				}
			}

			IWorksheetCellFormat xf = this.ResolvedXFCell(exportHelper, row, ugColumn);

			// determine if there is a column format for the gridcolumn that has not been found yet
			//
			object excelCellFormat;

			// The InitializeColumn result, null included, is cached per column, so the event fires
			// once per column per export. The cache is replaced in BeginExportInternal.
			if (!exportHelper.columnExcelFormats.ContainsKey(ugColumn))
			{
				// event can be used to alter formatting information
				//
				InitializeColumnEventArgs e_InitializeColumn = new InitializeColumnEventArgs(ugColumn.Format, null, ugColumn);
				
				this.OnInitializeColumn(e_InitializeColumn);

				// normalize empty string to null to avoid comparing empty against null
				if (e_InitializeColumn.ExcelFormatStr == "")
				{
					e_InitializeColumn.ExcelFormatStr = null;
				}

				// cache the cell format
				exportHelper.columnExcelFormats.Add(ugColumn, e_InitializeColumn.ExcelFormatStr);

				excelCellFormat = e_InitializeColumn.ExcelFormatStr;
			}
			else
			{
				excelCellFormat = exportHelper.columnExcelFormats[ugColumn];
			}

			// use format if it was found
			//
			if (excelCellFormat != null)
			{
				// The format object is fresh for this cell, so the format string affects no other
				// cell.
				xf.FormatString = (string) excelCellFormat;
			}

			this.SetRegionRelativeToOrigin(exportHelper, valueCellRect, cellValueText, xf);

			return cellValueText;
		}

		private IWorksheetCellFormat ResolvedXFCell(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridColumn column)
		{
			AppearanceData appearance = new Infragistics.Win.AppearanceData();

			row.ResolveCellAppearance(column, ref appearance, ExcelRelevantPropFlags);

			// A disabled cell takes the disabled back color when one is set. For the fore color it
			// uses the disabled one, or else SystemColors.GrayText.
			if (row.GetCellActivationResolved(column) == Activation.Disabled)
			{
				Color backColorDisabled = appearance.BackColorDisabled;

				if (!backColorDisabled.IsEmpty)
				{
					appearance.BackColor = appearance.BackColorDisabled;
				}

				if (!appearance.ForeColorDisabled.IsEmpty)
				{
					appearance.ForeColor = appearance.ForeColorDisabled;
				}
				else
				{
					appearance.ForeColor = SystemColors.GrayText;
				}
			}

			IWorksheetCellFormat xf = this.GetCellFormatFromAppearanceData(exportHelper, appearance);

			// Add support for MultiLine
			if (column.CellMultiLineResolved == Infragistics.Win.DefaultableBoolean.True)
			{
				xf.WrapText = ExcelDefaultableBoolean.True;
			}

			// Initialize new XF
			//
			return xf;
		}

		private IWorksheetCellFormat ResolvedRowAppearance(UltraGridExporterHelper exportHelper, UltraGridRow row)
		{
			AppearanceData appearance = new Infragistics.Win.AppearanceData();
			row.ResolveAppearance(ref appearance, ExcelRelevantPropFlags, true);

			// Initialize new XF
			//
			return this.GetCellFormatFromAppearanceData(exportHelper, appearance);
		}

		private IWorksheetCellFormat ResolvedHeader(UltraGridExporterHelper exportHelper, HeaderBase header)
		{
			AppearanceData appearance = new Infragistics.Win.AppearanceData();
			header.ResolveAppearance(ref appearance, ExcelRelevantPropFlags);

			IWorksheetCellFormat xf = this.GetCellFormatFromAppearanceData(exportHelper, appearance);

			// Headers with more than one caption line wrap, so every line stays visible. The Band
			// null check covers headers not tied to a band.
			if (header.Band != null && header.Band.ColHeaderLines > 1)
			{
				xf.WrapText = ExcelDefaultableBoolean.True;
			}

			return xf;
		}

		private IWorksheetCellFormat ResolvedSummary(UltraGridExporterHelper exportHelper, SummaryValue summary)
		{
			AppearanceData appearance = new Infragistics.Win.AppearanceData();
			AppearancePropFlags flags = UltraGridExcelExporter.ExcelRelevantPropFlags;

			// A const can't be passed by ref, so the flags are copied into a local first.
			summary.ResolveAppearance(ref appearance, ref flags);

			return this.GetCellFormatFromAppearanceData(exportHelper, appearance);
		}

		private IWorksheetCellFormat ResolvedGroupByRow(UltraGridExporterHelper exportHelper, UltraGridGroupByRow row)
		{
			AppearanceData appearance = new Infragistics.Win.AppearanceData();
			row.ResolveAppearance(ref appearance, ExcelRelevantPropFlags);

			return this.GetCellFormatFromAppearanceData(exportHelper, appearance);
		}

		/// <summary>
		/// Builds a new format object on every call; none is shared between cells.
		/// </summary>
		private IWorksheetCellFormat GetCellFormatFromAppearanceData(UltraGridExporterHelper exportHelper, AppearanceData apData)
		{
			Workbook workbook = exportHelper.CurrentWorksheet.Workbook;
			IWorksheetCellFormat xfc = workbook.CreateNewWorksheetCellFormat();

			if (apData.BackColor != System.Drawing.Color.Empty)
			{
				// White is compared by ARGB, so any opaque white, named or not, leaves the cell
				// without a fill.
				if (apData.BackColor.ToArgb() != Color.White.ToArgb())
				{
					xfc.FillPatternForegroundColor = apData.BackColor;
					xfc.FillPattern = FillPatternStyle.Solid;
				}
			}

			// Any border color gives thin borders on all four sides.
			if (apData.BorderColor != System.Drawing.Color.Empty)
			{
				xfc.LeftBorderColor = apData.BorderColor;
				xfc.RightBorderColor = apData.BorderColor;
				xfc.TopBorderColor = apData.BorderColor;
				xfc.BottomBorderColor = apData.BorderColor;

				xfc.LeftBorderStyle = CellBorderLineStyle.Thin;
				xfc.RightBorderStyle = CellBorderLineStyle.Thin;
				xfc.TopBorderStyle = CellBorderLineStyle.Thin;
				xfc.BottomBorderStyle = CellBorderLineStyle.Thin;
			}

			// A font is built only when one of the flagged properties was set; otherwise no font
			// is assigned.
			if (apData.HavePropertiesBeenSet((AppearancePropFlags)0x3E0000A))
			{
				IWorkbookFont workBookFont;
	
				workBookFont = workbook.CreateNewWorkbookFont();

				if (apData.FontData.Name != null)
				{
					workBookFont.Name = apData.FontData.Name;
				}

				// the font height is the font size in 20th of points
				if ((int) (apData.FontData.SizeInPoints * 20f) != 0)
				{
					// Example: 9 pt becomes 180. A size that truncates to 0 falls back to
					// Control.DefaultFont.
					workBookFont.Height = (int) (apData.FontData.SizeInPoints * 20f);
				}
				else
				{
					workBookFont.Height = (int) (Control.DefaultFont.SizeInPoints * 20f);
				}

				workBookFont.Color = apData.ForeColor;

				if (apData.FontData.Bold == DefaultableBoolean.True)
				{
					workBookFont.Bold = ExcelDefaultableBoolean.True;
				}

				if (apData.FontData.Italic == DefaultableBoolean.True)
				{
					workBookFont.Italic = ExcelDefaultableBoolean.True;
				}
				
				if (apData.FontData.Strikeout == DefaultableBoolean.True)
				{
					workBookFont.Strikeout = ExcelDefaultableBoolean.True;
				}
				
				if (apData.FontData.Underline == DefaultableBoolean.True)
				{
					workBookFont.UnderlineStyle = FontUnderlineStyle.Single;
				}

				// Assign font to XF
				xfc.Font.SetFontFormatting(workBookFont);
			}

			// Unlisted horizontal alignments map to General; vertical alignment defaults to
			// Bottom.
			switch (apData.TextHAlign)
			{
				case Infragistics.Win.HAlign.Left:
					xfc.Alignment = HorizontalCellAlignment.Left;
					break;
				case Infragistics.Win.HAlign.Right:
					xfc.Alignment = HorizontalCellAlignment.Right;
					break;
				case Infragistics.Win.HAlign.Center:
					xfc.Alignment = HorizontalCellAlignment.Center;
					break;
				default:
					xfc.Alignment = HorizontalCellAlignment.General;
					break;
			}

			switch (apData.TextVAlign)
			{
				case Infragistics.Win.VAlign.Top:
					xfc.VerticalAlignment = VerticalCellAlignment.Top;
					break;
				case Infragistics.Win.VAlign.Middle:
					xfc.VerticalAlignment = VerticalCellAlignment.Center;
					break;
				case Infragistics.Win.VAlign.Bottom:
				default:
					xfc.VerticalAlignment = VerticalCellAlignment.Bottom;
					break;
			}

			return xfc;
		}

		/// <summary>
		/// Walks the column chain from firstColumn and stops at the first visible column with a
		/// summary at this level. A null firstColumn, from a band without visible columns, gives
		/// false.
		/// </summary>
		private bool ColumnSummariesExist(UltraGridSummaryRow summaryRowContext, SummaryValuesCollection summaries, UltraGridColumn firstColumn, int level)
		{
			SummaryValue summary;

			UltraGridColumn column = firstColumn;

			while (column != null)
			{
				summary = summaries.GetSummaryValueFromPosition(SummaryPosition.UseSummaryPositionColumn, column, level, summaryRowContext);

				if (summary != null)
				{
					return true;
				}

				column = dataSchema[column] as UltraGridColumn;
			}

			return false;
		}

		/// <summary>
		/// Same walk as ColumnSummariesExist, but the lookup passes no summary row context.
		/// </summary>
		private SummaryValue[] GetSummariesForLevel(SummaryValuesCollection summaries, UltraGridColumn firstColumn, int level)
		{
			ArrayList summaryValues = new ArrayList();

			SummaryValue summary;

			UltraGridColumn column = firstColumn;

			while (column != null)
			{
				summary = summaries.GetSummaryValueFromPosition(SummaryPosition.UseSummaryPositionColumn, column, level);

				if (summary != null)
				{
					summaryValues.Add(summary);
				}

				column = dataSchema[column] as UltraGridColumn;
			}

			return summaryValues.ToArray(typeof(SummaryValue)) as SummaryValue[];
		}

		private bool FreeformSummariesExist(UltraGridSummaryRow summaryRowContext, SummaryValuesCollection summaries, int level, out SummaryValue leftSV, out SummaryValue centerSV, out SummaryValue rightSV)
		{
			leftSV = summaries.GetSummaryValueFromPosition(SummaryPosition.Left, null, level, summaryRowContext);
			centerSV = summaries.GetSummaryValueFromPosition(SummaryPosition.Center, null, level, summaryRowContext);
			rightSV = summaries.GetSummaryValueFromPosition(SummaryPosition.Right, null, level, summaryRowContext);

			return leftSV != null || centerSV != null || rightSV != null;
		}

		private void ExportSummaryCaptionRow(UltraGridExporterHelper exportHelper, SummaryValuesCollection summaries, IWorksheetCellFormat defaultSummaryFormatting, UltraGridSummaryRow summaryRow)
		{
			// shift past the group by levels above the summary row
			if (summaryRow != null && summaryRow.ParentCollection.Count > 0)
			{
				// Only the first row of the parent collection is inspected. When it is not a
				// group-by row the cast gives null and the shift is 0.
				UltraGridGroupByRow gbr = summaryRow.ParentCollection[0]  as UltraGridGroupByRow;
				int descendantLevelCount = this.GetGroupByDescendantLevelCount(gbr);
				exportHelper.currentPos.X += descendantLevelCount;
			}

			SummaryRowExportingEventArgs e_SummaryRowExporting = new SummaryRowExportingEventArgs(exportHelper, summaries, -1);
			this.OnSummaryRowExporting(e_SummaryRowExporting);

			if (!e_SummaryRowExporting.Cancel)
			{
				SummaryCellExportingEventArgs e_SummaryCellExporting = new SummaryCellExportingEventArgs(exportHelper, null, -1);
				this.OnSummaryCellExporting(e_SummaryCellExporting);

				if (exportHelper.currentPos.Y >= 65536 /* 1<<16 */)
				{
					if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
					{
						e_SummaryCellExporting.Cancel = true;
					}
					else
					{
						throw new System.Exception(SR.GetString("LER_MaxExcelRowCountLimit"));
					}
				}

				if (exportHelper.currentPos.X + exportHelper.extentOfCurrentGridObject.Width - 1 >= 256 /* 1<<8 */)
				{
					// there is a constant limit of 256 columns
					if (this.fileLimitBehaviour == FileLimitBehaviour.TruncateData)
					{
						e_SummaryCellExporting.Cancel = true;
					}
					else
					{
						throw new System.Exception(SR.GetString("LER_MaxExcelColumnCountLimit"));
					}
				}

				if (!e_SummaryCellExporting.Cancel)
				{
					WorksheetCell cell = exportHelper.CurrentWorksheet.Rows[exportHelper.currentPos.Y].Cells[exportHelper.currentPos.X];

					// The caption is merged across the full width of the current object, like the
					// band header.
					exportHelper.CurrentWorksheet.MergedCellsRegions.Add(
						exportHelper.currentPos.Y,
						exportHelper.currentPos.X,
						exportHelper.currentPos.Y,
						exportHelper.currentPos.X + exportHelper.extentOfCurrentGridObject.Width - 1
					);

					cell.Value = summaries.SummaryFooterCaptionResolved;
					cell.CellFormat.SetFormatting(defaultSummaryFormatting);

					SummaryCellExportedEventArgs e_SummaryCellExported = new SummaryCellExportedEventArgs(exportHelper, null, -1);
					this.OnSummaryCellExported(e_SummaryCellExported);
				}

				this.SetCollapsedRow(exportHelper.CurrentWorksheet, exportHelper.currentPos.Y, exportHelper.HierarchyLevel);
				this.IncreaseCurrentRow(exportHelper, 1);

				SummaryRowExportedEventArgs e_SummaryRowExported = new SummaryRowExportedEventArgs(exportHelper, summaries, -1);
				this.OnSummaryRowExported(e_SummaryRowExported);
			}
		}

		/// <summary>
		/// summaryRect is a struct passed by value, so the shift here never changes the caller's
		/// rectangle.
		/// </summary>
		private void ExportSummaryCell(UltraGridExporterHelper exportHelper, SummaryValue summary, int summaryLevel, IWorksheetCellFormat defaultSummaryFormatting, Rectangle summaryRect, UltraGridSummaryRow summaryRow)
		{
			// shift past the group by levels above the summary row
			if (summaryRow != null && summaryRow.ParentCollection.Count > 0)
			{
				UltraGridGroupByRow gbr = summaryRow.ParentCollection[0]  as UltraGridGroupByRow;
				int descendantLevelCount = this.GetGroupByDescendantLevelCount(gbr);
				summaryRect.X += descendantLevelCount;
			}

			exportHelper.currentPos.X = exportHelper.extentOfCurrentGridObject.X + summaryRect.X;
			exportHelper.currentPos.Y = exportHelper.extentOfCurrentGridObject.Y + summaryRect.Y;

			SummaryCellExportingEventArgs e_SummaryCellExporting = new SummaryCellExportingEventArgs(exportHelper, summary, summaryLevel);
			this.OnSummaryCellExporting(e_SummaryCellExporting);

			if (!e_SummaryCellExporting.Cancel)
			{
				object summaryText;
				IWorksheetCellFormat xf;

				// A null summary still writes an empty cell with the footer format, so
				// placeholders without a summary keep the footer look.
				if (summary != null)
				{
					summaryText = summary.SummaryText;
					xf = this.ResolvedSummary(exportHelper, summary);
				}
				else
				{
					summaryText = null;
					xf = defaultSummaryFormatting;
				}

				this.SetRegionRelativeToOrigin(exportHelper, summaryRect, summaryText, xf);

				SummaryCellExportedEventArgs e_SummaryCellExported = new SummaryCellExportedEventArgs(exportHelper, summary, summaryLevel);
				this.OnSummaryCellExported(e_SummaryCellExported);
			}
		}

		/// <summary>
		/// Column summaries are written level by level until no visible column has one at that
		/// level; freeform summaries follow the same way. The footer caption row is written once,
		/// ahead of whichever group comes first.
		/// </summary>
		private void ProcessSummaryRows(UltraGridExporterHelper exportHelper, UltraGridRow row, UltraGridBand band, RowsCollection rowsCollection)
		{
			SummaryValuesCollection summaries = rowsCollection.SummaryValues;

			AppearanceData appearance = new Infragistics.Win.AppearanceData();
			AppearancePropFlags flags = UltraGridExcelExporter.ExcelRelevantPropFlags;

			summaries.ResolveSummaryFooterAppearance(ref appearance, ref flags);

			IWorksheetCellFormat summaryAppearance = this.GetCellFormatFromAppearanceData(exportHelper, appearance);

			// export the caption row (if any) for the innermost summaries "layer" instead of exporting for the bandlayer if the layout does not have rows as the first band
			UltraGridColumn firstColumn = dataSchema[band] as UltraGridColumn;
			bool captionSummaryRowExported = false;

			System.Collections.Hashtable layoutInfoPerSummary = null;
			
			// Row layout places summaries through their display areas. The areas are recorded here
			// so they can be put back after each level.
			bool useSummaryDisplayArea = band.UseRowLayout;

			if (useSummaryDisplayArea)
			{
				layoutInfoPerSummary = new Hashtable(summaries.Count);

				foreach (SummaryValue summary in summaries)
					layoutInfoPerSummary.Add(summary, summary.SummarySettings.SummaryDisplayArea);
			}

			// the way we do summaries obviously makes no sense at all concerning performance because
			// the summary row values/cells are groupd/ordered in a cols-then-rows manner while we want a
			// rows-then-cols ordering except for the columns part of a column chooser layout

			for (int summaryLevel = 0; this.ColumnSummariesExist(row as UltraGridSummaryRow, summaries, firstColumn, summaryLevel); summaryLevel++)
			{
				if (summaryLevel == 0 && summaries.SummaryFooterCaptionVisibleResolved)
				{
					this.ExportSummaryCaptionRow(exportHelper, summaries, summaryAppearance, row as UltraGridSummaryRow);

					captionSummaryRowExported = true;
				}

				SummaryRowExportingEventArgs e_SummaryRowExporting = new SummaryRowExportingEventArgs(exportHelper, summaries, summaryLevel);
				this.OnSummaryRowExporting(e_SummaryRowExporting);

				if (!e_SummaryRowExporting.Cancel)
				{
					exportHelper.extentOfCurrentGridObject.Location = exportHelper.currentPos;

					if (band.UseRowLayout && band.RowLayoutLabelStyle == RowLayoutLabelStyle.WithCellData)
					{
						this.ExportColumnHeaderCells(exportHelper, row, band, false);

						// always treat the caller is wrong
						//
						Point currentPos = exportHelper.extentOfCurrentGridObject.Location;
						exportHelper.currentPos = currentPos;
					}

					// only export cells if there is at least one cell in a Column or RowColumn layout at the current cell level
					if (useSummaryDisplayArea)
					{
						// Summaries of other levels have their display area cleared, leaving only
						// this level's. The placeholder lookup further down then asks for level 0.
						SummaryValue[] summariesForLevel = this.GetSummariesForLevel(summaries, firstColumn, summaryLevel);

						foreach (SummaryValue summary in summaries)
						{
							if (System.Array.IndexOf(summariesForLevel, summary) >= 0)
							{
								summary.SummarySettings.SummaryDisplayArea = (SummaryDisplayAreas) layoutInfoPerSummary[summary];
							}
							else
							{
								summary.SummarySettings.SummaryDisplayArea = SummaryDisplayAreas.None;
							}
						}
					}

					WorksheetPlaceholderCollection col = new WorksheetPlaceholderCollection(band, PlaceholderType.Summaries, null, this);

					// Summary rows set row heights but never column widths.
					this.SetColumnWidthsAndRowHeights(exportHelper, row, null, col.LogicalRowHights);

					foreach (WorksheetPlaceholder wph in col)
					{
						// Row layout looks up level 0, relying on the clearing above; other
						// layouts look up the actual level.
						SummaryValue summary = summaries.GetSummaryValueFromPosition(SummaryPosition.UseSummaryPositionColumn, wph.Column, useSummaryDisplayArea ? 0 : summaryLevel, row as UltraGridSummaryRow);

						this.ExportSummaryCell(exportHelper, summary, summaryLevel, summaryAppearance, wph.Relative, row as UltraGridSummaryRow);
					}

					this.SetCollapsedRows(exportHelper.CurrentWorksheet, exportHelper.extentOfCurrentGridObject.Y, exportHelper.extentOfCurrentGridObject.Bottom - 1, exportHelper.HierarchyLevel);

					// always treat the caller as wrong
					//
					exportHelper.currentPos = exportHelper.extentOfCurrentGridObject.Location;

					this.IncreaseCurrentRow(exportHelper, exportHelper.extentOfCurrentGridObject.Height);

					SummaryRowExportedEventArgs e_SummaryRowExported = new SummaryRowExportedEventArgs(exportHelper, summaries, summaryLevel);
					this.OnSummaryRowExported(e_SummaryRowExported);
				}

				// The recorded display areas are restored after each level, whether or not the
				// summary row was canceled, so every level starts from the same settings.
				if (useSummaryDisplayArea)
				{
					foreach (SummaryValue summary in summaries)
					{
						summary.SummarySettings.SummaryDisplayArea = (SummaryDisplayAreas) layoutInfoPerSummary[summary];
					}
				}
			}

			//////////////////////
			// freeform summaries
			/////////////////////

			// restore extent object height to default (we dont use it above and of course it needs to be set when exporting group by columns and the like
			//
			exportHelper.extentOfCurrentGridObject.Height = 1;
			SummaryValue leftSV, centerSV, rightSV;
			for (int summaryLevel = 0; this.FreeformSummariesExist(row as UltraGridSummaryRow, summaries, summaryLevel, out leftSV, out centerSV, out rightSV); summaryLevel++)
			{
				if (!captionSummaryRowExported && summaryLevel == 0 && summaries.SummaryFooterCaptionVisibleResolved)
				{
					this.ExportSummaryCaptionRow(exportHelper, summaries, summaryAppearance, row as UltraGridSummaryRow);

					captionSummaryRowExported = true;
				}

				SummaryRowExportingEventArgs e_SummaryRowExporting = new SummaryRowExportingEventArgs(exportHelper, summaries, summaryLevel);
				this.OnSummaryRowExporting(e_SummaryRowExporting);

				if (!e_SummaryRowExporting.Cancel)
				{
					exportHelper.extentOfCurrentGridObject.Location = exportHelper.currentPos;

					// always export as tripartite columns with size 11111111111 / 1 / 111111111111
					int midSize = System.Math.Max(1, exportHelper.extentOfCurrentGridObject.Width / 3);
					// For example, width 10 gives midSize 3, so left covers columns 0–2, center
					// 3–5 and right 6–9. Width 2 leaves the right part 0 wide and width 1 leaves
					// it −1 wide; SetRegionRelativeToOrigin writes nothing for such a part.
					Rectangle lr = new Rectangle(0, 0, midSize, 1);
					Rectangle cr = new Rectangle(midSize, 0, midSize, 1);
					Rectangle rr = new Rectangle(midSize * 2, 0, exportHelper.extentOfCurrentGridObject.Width - midSize * 2, 1);

					this.ExportSummaryCell(exportHelper, leftSV, summaryLevel, summaryAppearance, lr, row as UltraGridSummaryRow);
					this.ExportSummaryCell(exportHelper, centerSV, summaryLevel, summaryAppearance, cr, row as UltraGridSummaryRow);
					this.ExportSummaryCell(exportHelper, rightSV, summaryLevel, summaryAppearance, rr, row as UltraGridSummaryRow);

					this.SetCollapsedRows(exportHelper.CurrentWorksheet, exportHelper.extentOfCurrentGridObject.Y, exportHelper.extentOfCurrentGridObject.Bottom - 1, exportHelper.HierarchyLevel);

					// always treat the caller as wrong
					//
					Point currentPos = exportHelper.extentOfCurrentGridObject.Location;
					exportHelper.currentPos = currentPos;

					this.IncreaseCurrentRow(exportHelper, exportHelper.extentOfCurrentGridObject.Height);

					SummaryRowExportedEventArgs e_SummaryRowExported = new SummaryRowExportedEventArgs(exportHelper, summaries, summaryLevel);
					this.OnSummaryRowExported(e_SummaryRowExported);
				}
			}
		}

		/// <summary>
		/// CharSet.Auto selects the wide entry point on Unicode systems, which matches the char
		/// fields of TEXTMETRIC.
		/// </summary>
		[DllImport("Gdi32", CharSet=CharSet.Auto)]
		private static extern bool GetTextMetrics( IntPtr hdc, out TEXTMETRIC textmetric );

		/// <summary>
		/// Called under the asserted permission in the constructor; its return value is ignored
		/// there.
		/// </summary>
		private static bool UnsafeGetTextMetrics( IntPtr hdc, out TEXTMETRIC textmetric )
		{
			return GetTextMetrics(hdc, out textmetric);
		}

		// build the hashtable providing fast access to columns of different bands
		// with the same relation within the bands
		private void BuildDataSchema(UltraGridLayout layout)
		{
			// Cleared first, because Hashtable.Add throws on a key already present, and chains
			// from an earlier export would otherwise remain.
			dataSchema.Clear();

			// for each band in the layout add first visible column and all following visible columns
			foreach (UltraGridBand band in layout.Bands)
			{
				// A band without a visible column gets no entry, so readers get null for it and
				// export no cells for that band.
				UltraGridColumn column = band.GetFirstVisibleCol(null, true);

				if (column != null)
				{
					// The first and following columns are taken by visible relation, so the chain
					// follows the displayed order rather than the order of band.Columns.
					column = column.GetRelatedVisibleColumn(VisibleRelation.First);
					dataSchema.Add(band, column);

					UltraGridColumn nextColumn = column.GetRelatedVisibleColumn(VisibleRelation.Next);

					while (nextColumn != null)
					{
						dataSchema.Add(column, nextColumn);
						column = nextColumn;
						nextColumn = column.GetRelatedVisibleColumn(VisibleRelation.Next);
					}
				}
			}
		}

		/// <summary>
		/// Counts group-by levels by following the first child row at each level; a null row counts
		/// 0. Example: a group-by row whose first child is a group-by row holding data rows gives
		/// 2.
		/// </summary>
		private int GetGroupByDescendantLevelCount(UltraGridGroupByRow row)
		{
			if (row == null)
				return 0;

			UltraGridGroupByRow firstSubRow = row.Rows[0] as UltraGridGroupByRow;

			return 1 + this.GetGroupByDescendantLevelCount(firstSubRow);
		}
		#endregion // internal Export helper methods

		#region Logical Layout

		/// <summary>
		/// WorksheetPlaceholder objects represent a layout element consisting of a column and a relative worksheet rectangle associated with that column.
		/// </summary>
		private class WorksheetPlaceholder
		{
			private UltraGridColumn column;
			private Rectangle       relPlaceholderRect;

			internal WorksheetPlaceholder(UltraGridColumn column, Rectangle relPlaceholderRect)
			{
				this.column = column;
				this.relPlaceholderRect = relPlaceholderRect;
			}

			public UltraGridColumn Column
			{
				get
				{
					return column;
				}
			}

			public Rectangle Relative
			{
				get
				{
					return relPlaceholderRect;
				}
			}
		}

		/// <summary>
		/// A collection of <see cref="WorksheetPlaceholder"/>  objects that enables atraversal of a UltraGridBand in row-layout order. It also provides the <see cref="WorksheetPlaceholderCollection.LogicalColumnWidths"/>  and <see cref="WorksheetPlaceholderCollection.LogicalRowHights"/> properties.
		/// </summary>
		private class WorksheetPlaceholderCollection : System.Collections.IEnumerable
		{
			private UltraGridBand                   band;
			private UltraGridRow                    row;
			private PlaceholderType                 placeholderType;
			private int[]                           columnWidths;
			private int[]                           rowHeights;
			private UltraGridExcelExporter          excelExporter;
			private GridBagLayoutManager            layoutManager;

			/// <summary>
			/// Sizes are computed lazily on the first read of any span or size property and kept
			/// for the collection's lifetime.
			/// </summary>
			public WorksheetPlaceholderCollection(UltraGridBand band, PlaceholderType placeholderType, UltraGridRow row, UltraGridExcelExporter excelExporter)
			{
				this.band = band;
				this.row = row;
				this.placeholderType = placeholderType;
				this.excelExporter = excelExporter;

				this.columnWidths = null;
				this.rowHeights = null;
			}

			/// <summary>
			/// The number of logical sheet columns the object covers; SpanY gives the rows.
			/// </summary>
			public int SpanX
			{
				get
				{
					if (columnWidths == null)
					{
						CalculateColumnWidthsAndRowHeights();
					}

					return columnWidths.Length;
				}
			}

			public int SpanY
			{
				get
				{
					if (rowHeights == null)
					{
						CalculateColumnWidthsAndRowHeights();
					}

					return rowHeights.Length;
				}
			}

			public int[] LogicalColumnWidths
			{
				get
				{
					if (columnWidths == null)
					{
						CalculateColumnWidthsAndRowHeights();
					}

					return columnWidths;
				}
			}

			public int[] LogicalRowHights
			{
				get
				{
					if (rowHeights == null)
					{
						CalculateColumnWidthsAndRowHeights();
					}

					return rowHeights;
				}
			}

			private void CalculateColumnWidthsAndRowHeights()
			{
				// Row layout takes the compressed layout's column and row sizes. Otherwise each
				// visible column is one logical column, and there is one logical row.
				if (band.UseRowLayout)
				{
					// BIG PROBLEM
					// without dividers layout manager elements there are no size limitations concerning the column/row separation
					columnWidths = LayoutManager.ColumnWidths;
					rowHeights = LayoutManager.RowHeights;
				}
				else
				{
					ArrayList widthsList = new ArrayList();

					// evil way to obtain child column property
					UltraGridColumn o = excelExporter.dataSchema[band] as UltraGridColumn;

					int i = 0;

					while (o != null)
					{
						widthsList.Add(o.Width);
						o = excelExporter.dataSchema[o] as UltraGridColumn;
						i++;
					}

					columnWidths = (int[]) widthsList.ToArray(typeof(int));

					if (row != null)
					{
						// The preview height is subtracted because the preview gets its own
						// logical row below. Example: Height 40 and AutoPreviewHeight 15 give
						// {25}, then {25, 15}.
						rowHeights = new int[] {row.Height - row.AutoPreviewHeight};
					}
					else
					{
						// -1 stands for an object without a row, such as a header or a summary
						// block.
						rowHeights = new int[] {-1};
					}
				}

				// The extra preview row is added in both layout modes.
				if (row != null && row.AutoPreviewHeight > 0)
				{
					int[] rowHeightsNew = new int[rowHeights.Length + 1];

					rowHeights.CopyTo(rowHeightsNew, 0);
					rowHeightsNew[rowHeights.Length] = row.AutoPreviewHeight;

					rowHeights = rowHeightsNew;
				}
			}

			private GridBagLayoutManager LayoutManager
			{
				get
				{
					if (layoutManager == null)
					{
						this.layoutManager = this.GetGridBagLayoutManager();
					}

					return layoutManager;
				}
			}

			private GridBagLayoutManager GetGridBagLayoutManager()
			{
				return excelExporter.GetCachedGridBagLayoutManager(band, this.placeholderType);
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				return new Enumerator(this);
			}

			/// <summary>
			/// Enumerator object that iterates over a collection of <see cref="UltraGridExcelExporter.WorksheetPlaceholder"/>.
			/// </summary>
			private class Enumerator : System.Collections.IEnumerator
			{
				private WorksheetPlaceholderCollection placeholderCollection;
				private UltraGridColumn ugColumn;
				private int index;

				public Enumerator(WorksheetPlaceholderCollection placeholderCollection)
				{
					this.placeholderCollection = placeholderCollection;
					this.Reset();
				}

				/// <summary>
				/// Walks the dataSchema chain: the band yields the first column and each column
				/// yields the next. Reset sets index to -1, so the first column gets index 0.
				/// </summary>
				public bool MoveNext()
				{
					UltraGridColumn newUgColumn;

					if (ugColumn == null)
					{
						newUgColumn = placeholderCollection.excelExporter.dataSchema[placeholderCollection.band] as UltraGridColumn;
					}
					else
					{
						newUgColumn = placeholderCollection.excelExporter.dataSchema[ugColumn] as UltraGridColumn;
					}

					if (newUgColumn != null)
					{
						ugColumn = newUgColumn;
						index++;
						return true;
					}

					return false;
				}

				/// <summary>
				/// Returns a rectangle in gridbag-coordinates for an ugColumn and placeholder.
				/// </summary>
				/// <param name="band"></param>
				/// <param name="ugColumn"></param>
				/// <param name="placeholderType"></param>
				/// <returns></returns>
				private Rectangle GetLayoutRect(UltraGridBand band, UltraGridColumn ugColumn, PlaceholderType placeholderType)
				{
					ILayoutItem li = null;

					switch (placeholderType)
					{
						case PlaceholderType.ColumnHeaders:
							li = ugColumn.Header;
							break;
						case PlaceholderType.Values:
						case PlaceholderType.Summaries:
							switch(band.RowLayoutLabelStyle)
							{
								case RowLayoutLabelStyle.Separate:
									li = ugColumn;
									break;
								case RowLayoutLabelStyle.WithCellData:
									li = ugColumn.Header;
									break;
								default:
									throw new System.Exception("Internal: RowLayoutLabelStyle");
							}
							li = ugColumn;
							break;
						default:
							throw new System.Exception("Internal: unknown PlaceholderType");
					}

					// Under WithCellData, a value cell whose label position is LabelOnly, or a
					// header whose label position is None, yields Rectangle.Empty, which the
					// writers skip.
					if (ugColumn.Band.RowLayoutLabelStyle == RowLayoutLabelStyle.WithCellData)
					{
						if (placeholderType == PlaceholderType.Values && ugColumn.RowLayoutColumnInfo.LabelPositionResolved == LabelPosition.LabelOnly)
						{
							return System.Drawing.Rectangle.Empty;
						}
						else if (placeholderType == PlaceholderType.ColumnHeaders && ugColumn.RowLayoutColumnInfo.LabelPositionResolved == LabelPosition.None)
						{
							return System.Drawing.Rectangle.Empty;
						}
					}

                    // The lookup key must be the item GetCompressedGridBagLayoutManager stored;
                    // for summaries that is the column.
                    GridBagConstraint gbc = placeholderCollection.LayoutManager.LayoutItems.GetConstraint(li) as GridBagConstraint;

					System.Drawing.Rectangle rect = new System.Drawing.Rectangle(gbc.OriginX, gbc.OriginY, gbc.SpanX, gbc.SpanY);

					return rect;
				}

				/// <summary>
				/// splits a rectangle into two parts
				/// </summary>
				/// <param name="original"></param>
				/// <param name="splitPosition"></param>
				/// <param name="verticalSplit"></param>
				/// <param name="first"></param>
				/// <param name="second"></param>
				private static void SplitRegion(System.Drawing.Rectangle original, int splitPosition, bool verticalSplit, out System.Drawing.Rectangle first, out System.Drawing.Rectangle second)
				{
					int firstWidth;
					int secondWidth;
					int firstHeight;
					int secondHeight;

					if (verticalSplit)
					{
						firstWidth = secondWidth = original.Width;
						firstHeight = splitPosition;
						secondHeight = (original.Height - splitPosition);
					}
					else
					{
						firstHeight = secondHeight = original.Height;
						firstWidth = splitPosition;
						secondWidth = (original.Width - splitPosition);
					}

					first = new Rectangle(original.X, original.Y, firstWidth, firstHeight);
					second = new Rectangle(original.X + original.Width - secondWidth, original.Y + original.Height - secondHeight, secondWidth, secondHeight);
				}

				public Object Current
				{
					get
					{
						Rectangle relRect;

						if (placeholderCollection.band.UseRowLayout)
						{
							relRect = GetLayoutRect(placeholderCollection.band, ugColumn, placeholderCollection.placeholderType);
						}
						else
						{
							// Outside row layout, the n-th visible column is one cell at offset n
							// in the block's single row.
							relRect = new Rectangle(index, 0, 1, 1);
						}

						return new WorksheetPlaceholder(ugColumn, relRect);
					}
				}

				public void Reset()
				{
					ugColumn = null;
					index = -1;
				}
			}
		}
		#endregion // Logical Layout

		#region IUltraLicensedComponent Implementation

		/// <summary>
		/// The UltraLicense associated with this component.
		/// </summary>
		Infragistics.Shared.UltraLicense IUltraLicensedComponent.License
		{
			get
			{
				// Null when validation in the constructor threw FileNotFoundException.
				return this.license;
			}
		}
		#endregion // IUltraLicensedComponent Implementation

		#endregion // Methods

		#region About and Version properties

		/// <summary>
		/// Returns a <see cref="System.String"/> containing the assembly version number of this component.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DesignOnly(true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[MergableProperty(false)]
		[LocalizedDescription("LD_MenuItemInfo_P_About")]
		[LocalizedCategory("LC_Design")]
		[ParenthesizePropertyName(true)]
		[Editor(typeof(Infragistics.Shared.AboutDialogEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public object About
		{
			get
			{
				return null;
			}
		}
		#endregion //About and Version properties
	}

	#region P/Invoke TEXTMETRIC struct

	/// <summary>
	/// Structure used to store metric information for a particular font.
	/// </summary>
	[StructLayout(LayoutKind.Sequential,CharSet = CharSet.Auto)] 
	internal struct TEXTMETRIC
	{ 
		/// <summary>
		/// The height (ascent + descent) of characters.
		/// </summary>
		public int tmHeight; 

		/// <summary>
		/// The ascent (units above the base line) of characters.
		/// </summary>
		public int tmAscent; 

		/// <summary>
		/// The descent (units below the base line) of characters.
		/// </summary>
		public int tmDescent; 

		/// <summary>
		/// The amount of leading (space inside bounds set by the <see cref="TEXTMETRIC.tmHeight"/> member) to be included between lines of type.
		/// </summary>
		public int tmInternalLeading; 

		/// <summary>
		/// The amount of extra leading (space outside bounds set by the <see cref="TEXTMETRIC.tmHeight"/> member) to be added between lines of type.
		/// </summary>
		public int tmExternalLeading; 

		/// <summary>
		/// The average width of characters in the font (generally defined as the width of the letter x). This does not include <see cref="TEXTMETRIC.tmOverhang"/> padding that is not part of the character cell itself.
		/// </summary>
		public int tmAveCharWidth; 

		/// <summary>
		/// The width of the widest character in the font.
		/// </summary>
		public int tmMaxCharWidth; 

		/// <summary>
		/// The weight of the font.
		/// </summary>
		public int tmWeight; 

		/// <summary>
		/// These fields must keep their place: the struct is marshaled sequentially, so fields map
		/// by position onto the native layout.
		/// </summary>
		public int tmOverhang; 
		public int tmDigitizedAspectX; 
		public int tmDigitizedAspectY; 

		/// <summary>
		/// The first character in the font.
		/// </summary>
		public char tmFirstChar; 

		/// <summary>
		/// The last character in the font.
		/// </summary>
		public char tmLastChar; 

		/// <summary>
		/// The character to substitute for characters not in the font.
		/// </summary>
		public char tmDefaultChar; 

		/// <summary>
		/// The character that will be used to define word breaks for text justification.
		/// <para>This is commonly a blank space.</para>
		/// </summary>
		public char tmBreakChar; 

		/// <summary>
		/// The font is italic if this member is nonzero.
		/// </summary>
		public byte tmItalic; 

		/// <summary>
		/// The font is underlined if this member is nonzero.
		/// </summary>
		public byte tmUnderlined; 

		/// <summary>
		/// The font is strikeout if this member is nonzero.
		/// </summary>
		public byte tmStruckOut; 

		/// <summary>
		/// The pitch of the font.
		/// </summary>
		public byte tmPitchAndFamily; 

		/// <summary>
		/// The character set.
		/// </summary>
		public byte tmCharSet; 
	} 

	#endregion // P/Invoke TEXTMETRIC struct

	#region EventHandler definitions

	#region Event handlers

	/// <summary>
	/// Represents the method that will handle the BeginExport event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ExportBeginEventArgs object that holds event data.</param>
	public delegate void BeginExportEventHandler                (object sender,            BeginExportEventArgs            e);

	/// <summary>
	/// Represents the method that will handle the InitializeRow event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ExcelExportInitializeRowEventArgs object that holds event data.</param>
	public delegate void InitializeRowEventHandler              (object sender,           ExcelExportInitializeRowEventArgs e);

	/// <summary>
	/// Represents the method that will handle the RowExporting event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A RowExportingEventArgs object that holds event data.</param>
	public delegate void RowExportingEventHandler               (object sender,             RowExportingEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the RowExported event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A RowExportedEventArgs object that holds event data.</param>
	public delegate void RowExportedEventHandler                (object sender,             RowExportedEventArgs            e);

	/// <summary>
	/// Represents the method that will handle the SummaryRowExporting event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A SummaryRowExportingEventArgs object that holds event data.</param>
	public delegate void SummaryRowExportingEventHandler        (object sender,      SummaryRowExportingEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the SummaryRowExported event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A SummaryRowExportedEventArgs object that holds event data.</param>
	public delegate void SummaryRowExportedEventHandler         (object sender,       SummaryRowExportedEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the HeaderRowExporting event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A HeaderRowExportingEventArgs object that holds event data.</param>
	public delegate void HeaderRowExportingEventHandler         (object sender,        HeaderRowExportingEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the HeaderRowExported event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A HeaderRowExportedEventArgs object that holds event data.</param>
	public delegate void HeaderRowExportedEventHandler          (object sender,         HeaderRowExportedEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the CellExporting event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A CellExportingEventArgs object that holds event data.</param>
	public delegate void CellExportingEventHandler              (object sender,               CellExportingEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the CellExported event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A CellExportedEventArgs object that holds event data.</param>
	public delegate void CellExportedEventHandler               (object sender,                CellExportedEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the HeaderCellExporting event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A HeaderCellExportingEventArgs object that holds event data.</param>
	public delegate void HeaderCellExportingEventHandler        (object sender,         HeaderCellExportingEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the HeaderCellExported event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A HeaderCellExportedEventArgs object that holds event data.</param>
	public delegate void HeaderCellExportedEventHandler         (object sender,          HeaderCellExportedEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the SummaryCellExporting event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A SummaryCellExportingEventArgs object that holds event data.</param>
	public delegate void SummaryCellExportingEventHandler       (object sender,        SummaryCellExportingEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the SummaryCellExported event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A SummaryCellExportedEventArgs object that holds event data.</param>
	public delegate void SummaryCellExportedEventHandler        (object sender,         SummaryCellExportedEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the EndExport event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An EndExportEventArgs object that holds event data.</param>
	public delegate void EndExportEventHandler                  (object sender,                  EndExportEventArgs           e);

	/// <summary>
	/// Represents the method that will handle the InitializeColumn event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An InitializeColumnEventArgs object that holds event data.</param>
	public delegate void InitializeColumnEventHandler           (object sender,           InitializeColumnEventArgs           e);
	#endregion // Event handlers

	#endregion // EventHandler definitions
}
