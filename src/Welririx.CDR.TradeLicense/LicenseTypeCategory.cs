using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A category of license types: a folder of the license types tree, under the root or another category.
	/// </summary>
	public interface ILicenseTypeCategory : IComponent
	{
		int LicenseTypeCategoryKey { get; set; }
		string CategoryName { get; set; }
		ILicenseTypeCategory ParentCategory { get; }
	}

	/// <summary>
	/// The categories under a category (1: under the root).
	/// </summary>
	public interface ILicenseTypeCategoryCollection : IComponentCollection
	{
		int ParentCategory { get; set; }
	}

	/// <summary>
	/// Summary description for LicenseTypeCategory: a category is identified by its name.
	/// </summary>
	public class LicenseTypeCategory : BusinessComponent, ILicenseTypeCategory
	{
		protected override string[] IDFields
		{
			get { return new string[] { "CategoryName" }; }
		}

		public int LicenseTypeCategoryKey
		{
			get { return GetInt("LicenseTypeCategoryKey"); }
			set { SetValue("LicenseTypeCategoryKey", value); }
		}

		public string CategoryName
		{
			get { return GetString("CategoryName"); }
			set { SetValue("CategoryName", value); }
		}

		public ILicenseTypeCategory ParentCategory
		{
			get { return (ILicenseTypeCategory)GetReference("ParentCategory"); }
		}
	}

	/// <summary>
	/// Summary description for LicenseTypeCategoryCollection.
	/// </summary>
	public class LicenseTypeCategoryCollection : BusinessComponentCollection, ILicenseTypeCategoryCollection
	{
		public int ParentCategory
		{
			get { return GetFilter("ParentCategory"); }
			set { SetFilter("ParentCategory", value); }
		}
	}
}
