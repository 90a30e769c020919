namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.RowExported"/> event.
	/// </summary>
	public delegate void RowExportedEventHandler( object sender, RowExportedEventArgs e );

	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.RowExporting"/> event.
	/// </summary>
	public delegate void RowExportingEventHandler( object sender, RowExportingEventArgs e );
}
