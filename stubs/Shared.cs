// Stand-in for the licensing and component base types of the grid's maker (Infragistics.Shared).
// Written from how the exporter calls them. No licence is ever granted here: UltraLicenseProvider always refuses.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace Infragistics.Shared
{
	#region Licensing

	/// <summary>
	/// A licence granted to a component. The stand-in provider never grants one.
	/// </summary>
	public abstract class UltraLicense : License
	{
	}

	/// <summary>
	/// Licence provider that always refuses: no licence is ever granted by this stand-in.
	/// </summary>
	public class UltraLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Refuses the licence: throws a <see cref="LicenseException"/> naming the component and the products it is
		/// licensed with when exceptions are allowed, else returns null.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if (!allowExceptions)
			{
				return null;
			}

			UltraLicenseBaseAttribute attribute = (UltraLicenseBaseAttribute)Attribute.GetCustomAttribute(type, typeof(UltraLicenseBaseAttribute));
			string component = attribute != null ? attribute.ComponentName : type.Name;
			string products = attribute != null
				? string.Join(", ", attribute.GetLicensedWithProducts().Select(product => product.ProductName).Distinct())
				: string.Empty;

			throw new LicenseException(type, instance, string.Format("No licence for {0} is granted here. It is licensed with: {1}.", component, products));
		}
	}

	/// <summary>
	/// Names the licensed component and the products it is licensed with.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public abstract class UltraLicenseBaseAttribute : Attribute
	{
		/// <summary>
		/// Creates the attribute for the named component.
		/// </summary>
		protected UltraLicenseBaseAttribute(string componentName)
		{
			this.ComponentName = componentName;
		}

		/// <summary>
		/// The name of the licensed component.
		/// </summary>
		public string ComponentName { get; }

		/// <summary>
		/// The products the component is licensed with.
		/// </summary>
		public abstract UltraProductInfoBase[] GetLicensedWithProducts();
	}

	/// <summary>
	/// A product that a component is licensed with.
	/// </summary>
	public abstract class UltraProductInfoBase
	{
		/// <summary>
		/// The product's name.
		/// </summary>
		public abstract string ProductName { get; }
	}

	/// <summary>
	/// A product of a given name and version.
	/// </summary>
	public class UltraProductInfo : UltraProductInfoBase
	{
		private string productName;

		/// <summary>
		/// Creates the product information; only the name is kept by this stand-in.
		/// </summary>
		public UltraProductInfo(string productName, string registryKey, string productCode, Guid productId, bool isSuite, ProductType productType, int majorVersion, int minorVersion)
		{
			this.productName = productName;
		}

		/// <summary>
		/// The product's name.
		/// </summary>
		public override string ProductName
		{
			get
			{
				return this.productName;
			}
		}
	}

	/// <summary>
	/// The kind of product.
	/// </summary>
	public enum ProductType
	{
		/// <summary>
		/// A NetAdvantage suite.
		/// </summary>
		NetAdvantage
	}

	/// <summary>
	/// A component that holds the licence it was granted.
	/// </summary>
	public interface IUltraLicensedComponent
	{
		/// <summary>
		/// The licence granted to the component, if any.
		/// </summary>
		UltraLicense License { get; }
	}

	#endregion // Licensing

	#region Components

	/// <summary>
	/// Base class of the maker's components.
	/// </summary>
	public class UltraComponentBase : Component
	{
	}

	/// <summary>
	/// Design-time editor of a component's About property.
	/// </summary>
	public class AboutDialogEditor : UITypeEditor
	{
	}

	#endregion // Components
}
