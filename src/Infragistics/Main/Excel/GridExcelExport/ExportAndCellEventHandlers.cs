namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.BeginExport"/> event.
	/// </summary>	
	public delegate void BeginExportEventHandler( object sender, BeginExportEventArgs e );

	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.CellExported"/> event.
	/// </summary>
	public delegate void CellExportedEventHandler( object sender, CellExportedEventArgs e );
	
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.CellExporting"/> event.
	/// </summary>
	public delegate void CellExportingEventHandler( object sender, CellExportingEventArgs e );
	
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.EndExport"/> event.
	/// </summary>
	public delegate void EndExportEventHandler( object sender, EndExportEventArgs e );
}
