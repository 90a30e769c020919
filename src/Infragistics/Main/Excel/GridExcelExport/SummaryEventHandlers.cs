namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.SummaryCellExported"/> event.
	/// </summary>
	public delegate void SummaryCellExportedEventHandler( object sender, SummaryCellExportedEventArgs e );

	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.SummaryCellExporting"/> event.
	/// </summary>
	public delegate void SummaryCellExportingEventHandler( object sender, SummaryCellExportingEventArgs e );
	
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.SummaryRowExported"/> event.
	/// </summary>	
	public delegate void SummaryRowExportedEventHandler( object sender, SummaryRowExportedEventArgs e );
	
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.SummaryRowExporting"/> event.
	/// </summary>	
	public delegate void SummaryRowExportingEventHandler( object sender, SummaryRowExportingEventArgs e );
}
