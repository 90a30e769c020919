namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.HeaderCellExported"/> event.
	/// </summary>
	public delegate void HeaderCellExportedEventHandler( object sender, HeaderCellExportedEventArgs e );

	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.HeaderCellExporting"/> event.
	/// </summary>
	public delegate void HeaderCellExportingEventHandler( object sender, HeaderCellExportingEventArgs e );
	
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.HeaderRowExported"/> event.
	/// </summary>
	public delegate void HeaderRowExportedEventHandler( object sender, HeaderRowExportedEventArgs e );
	
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.HeaderRowExporting"/> event.
	/// </summary>
	public delegate void HeaderRowExportingEventHandler( object sender, HeaderRowExportingEventArgs e );	
}
