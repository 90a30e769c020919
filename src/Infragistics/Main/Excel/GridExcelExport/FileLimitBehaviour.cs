namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Specifies how the control should handle cases in which the exported data does not fit into the workbook.
	/// </summary>
	/// <seealso cref="UltraGridExcelExporter.FileLimitBehaviour"/>
	public enum FileLimitBehaviour
	{
		/// <summary>
		/// An exception will be thrown if the exported data exceeds the bounds of the workbook.
		/// </summary>
		ThrowException = 0,

		/// <summary>
		/// The exported data will be truncated if it exceeds the bounds of the workbook.
		/// </summary>
		TruncateData = 1,
	}
}
