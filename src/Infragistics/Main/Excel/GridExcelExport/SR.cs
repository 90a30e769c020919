using System;
using System.Globalization;
using System.Resources;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	/// <summary>
	/// The library's string resources (SR.resx): error messages, descriptions and categories.
	/// </summary>
	internal sealed class SR
	{
		private static ResourceManager resources = new ResourceManager(typeof(SR));

		private SR()
		{
		}

		/// <summary>
		/// Returns the string resource of the given name.
		/// </summary>
		internal static string GetString(string name)
		{
			return SR.resources.GetString(name, CultureInfo.CurrentUICulture);
		}
	}
}
