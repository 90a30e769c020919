namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// Specifies the three types of header rows.
	/// </summary>
	public enum HeaderTypes
	{
		/// <summary>
		/// Bands with multiple-column layout detail row.
		/// </summary>
		BandHeader = 0,

		/// <summary>
		/// Group style detail row.
		/// </summary>
		GroupHeader = 1,

		/// <summary>
		/// Default detail row style.
		/// </summary>
		ColumnHeader = 2,
	}
}
