namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.InitializeColumn"/> event.
	/// </summary>
	public delegate void InitializeColumnEventHandler( object sender, InitializeColumnEventArgs e );

	/// <summary>
	/// Represents a method that handles the <see cref="Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter.InitializeRow"/> event.
	/// </summary>
	public delegate void InitializeRowEventHandler( object sender, ExcelExportInitializeRowEventArgs e );
}
