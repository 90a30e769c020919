using System;
using System.ComponentModel;

using Infragistics.Win.UltraWinGrid.ExcelExport;

namespace Infragistics.Shared
{
	/// <summary>
	/// A description whose text is the library's string resource of the given name.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		internal LocalizedDescriptionAttribute(string name) : base(name)
		{
		}

		/// <summary>
		/// The string resource named by the attribute.
		/// </summary>
		public override string Description
		{
			get
			{
				// DescriptionValue holds the resource name given to the constructor, and it is
				// looked up again on every read.
				return SR.GetString(this.DescriptionValue);
			}
		}
	}

	/// <summary>
	/// A category whose text is the library's string resource of the given name.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		internal LocalizedCategoryAttribute(string name) : base(name)
		{
		}

		/// <summary>
		/// Returns the string resource of the given name.
		/// </summary>
		protected override string GetLocalizedString(string value)
		{
			// CategoryAttribute calls this once, on the first read of Category, and keeps the
			// result. A null result leaves the name itself as the category.
			return SR.GetString(value);
		}
	}
}
