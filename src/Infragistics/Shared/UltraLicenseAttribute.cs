/*
 * Tags a class with a component name and reports a fixed list of product-info records that
 * licensing code can match that class against. The base attribute keeps the component name. The
 * static constructor builds the list once, and GetLicensedWithProducts returns it unchanged to
 * every caller. AttributeUsage limits the attribute to classes, and its constructor is internal.
 */
using System;

namespace Infragistics.Shared
{
    /// <summary>
    /// A custom license attribute type used by Infragistics controls.
    /// </summary>
    /// <remarks>
    /// <p class="body">This type supports the Infragistics infrastructure and is not intended to be used directly from your code.</p>
    /// </remarks>
    [ AttributeUsage(AttributeTargets.Class) ]
    internal sealed class UltraLicenseAttribute : UltraLicenseBaseAttribute
    {
        #region Constructor
        /// <summary>
        /// Hands the component name straight to the base attribute, and this type adds no state of
        /// its own per instance.
        /// </summary>
        internal UltraLicenseAttribute(string componentName) : base(componentName) {}
        #endregion Constructor

        #region GetLicensedWithProducts

        /// <summary>
        /// Returns an array of <see cref="UltraProductInfoBase"/> objects.
        /// </summary>
        /// <remarks>
        /// <p class="body">This type supports the Infragistics infrastructure and is not intended to be used directly from your code.</p>
        /// </remarks>
		public override UltraProductInfoBase[] GetLicensedWithProducts()
		{
			// Returns the shared static array itself rather than a copy, so every attribute
			// instance and every caller gets the same array object, and a change one caller makes
			// to its elements is seen by all.
			return UltraLicenseAttribute.products;
		}

		#endregion GetLicensedWithProducts

        #region MEMBERS

        /// <summary>
        /// Set only by the static constructor and never reassigned in this class.
        /// </summary>
        private static Infragistics.Shared.UltraProductInfoBase[] products;

        #endregion //MEMBERS

        /// <summary>
        /// Runs once, before the type is first used, so products is already filled when
        /// GetLicensedWithProducts reads it.
        /// </summary>
        static UltraLicenseAttribute()
        {
            // Eight records, two per product name, each pair differing only in its path string
            // (ending CLR1x or CLR2x) and its GUID, while all eight share the same boolean,
            // product type and last two numbers.
            products = new Infragistics.Shared.UltraProductInfoBase[]{
new Infragistics.Shared.UltraProductInfo("NetAdvantage Enterprise", "Infragistics\\NetAdvantage\\CLR1x", "9101", new System.Guid("{59498524-bf64-427e-ad92-d00febb0bd9b}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2), 
                new Infragistics.Shared.UltraProductInfo("NetAdvantage Enterprise", "Infragistics\\NetAdvantage\\CLR2x", "9101", new System.Guid("{b61e6cfb-cde6-4e42-9164-0fbcbaa8a7a9}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2), 
                new Infragistics.Shared.UltraProductInfo("NetAdvantage .Net Platform", "Infragistics\\NetAdvantage\\Net\\CLR1x", "9201", new System.Guid("{89f69e68-bb6e-443a-83b8-f156e92de48e}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2), 
                new Infragistics.Shared.UltraProductInfo("NetAdvantage .Net Platform", "Infragistics\\NetAdvantage\\Net\\CLR2x", "9201", new System.Guid("{fcf31b8b-a325-4c88-9d25-889697b7902c}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2), 
                new Infragistics.Shared.UltraProductInfo("NetAdvantage for .Net (Full)", "Infragistics\\NetAdvantage\\Net\\Full\\CLR1x", "9301", new System.Guid("{5dccc87e-2c89-4f10-941f-c8a793c9e39e}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2), 
                new Infragistics.Shared.UltraProductInfo("NetAdvantage for .Net (Full)", "Infragistics\\NetAdvantage\\Net\\Full\\CLR2x", "9301", new System.Guid("{65ff9bf3-d092-44ae-8df9-7538186926dd}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2), 
                new Infragistics.Shared.UltraProductInfo("NetAdvantage For Win Forms", "Infragistics\\NetAdvantage\\Net\\Full\\WinForms\\CLR1x", "9501", new System.Guid("{cd8a95e0-052f-4f76-b81c-2b70c5b8faf9}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2), 
                new Infragistics.Shared.UltraProductInfo("NetAdvantage For Win Forms", "Infragistics\\NetAdvantage\\Net\\Full\\WinForms\\CLR2x", "9501", new System.Guid("{ec1c0dcf-1a52-4ae9-9cdc-cb3a9501afdd}"), true, Infragistics.Shared.ProductType.NetAdvantage, 6, 2)};


        }
    }
}
