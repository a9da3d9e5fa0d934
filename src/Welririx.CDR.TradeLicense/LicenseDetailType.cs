using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A detail page type of a license type's licenses, or of one of its milestones.
	/// </summary>
	public interface ILicenseDetailType : IComponent
	{
		object PrimaryKey { set; }
		int LicenseDetailTypeKey { get; }
		ILicenseType LicenseType { get; }
		ILicenseProcessState AddOnProcessState { get; }
		IAccessItem AccessItem { get; }
		DateTime ExpireDate { get; }
		string ClassName { get; }
		string Description { get; }
	}

	public interface ILicenseDetailTypeCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
	}

	/// <summary>
	/// A detail page type of licenses: its description is unique within its license type and milestone; its
	/// page is a class of the agency's (ClassName); its access item is the one of its own access group.
	/// </summary>
	public class LicenseDetailType : BusinessComponent, ILicenseDetailType, IDetailType
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseType", "AddOnProcessState", "Description" }; }
		}

		public int LicenseDetailTypeKey
		{
			get { return GetInt("LicenseDetailTypeKey"); }
			set { SetValue("LicenseDetailTypeKey", value); }
		}

		public ILicenseType LicenseType
		{
			get { return (ILicenseType)GetReference("LicenseType"); }
		}

		public ILicenseProcessState AddOnProcessState
		{
			get { return (ILicenseProcessState)GetReference("AddOnProcessState"); }
		}

		public IAccessItem AccessItem
		{
			get { return (IAccessItem)GetReference("AccessItem"); }
		}

		public IEventHandler AddOnConditionFormula
		{
			get { return (IEventHandler)GetReference("AddOnConditionFormula"); }
		}

		public string Description
		{
			get { return GetString("Description"); }
			set { SetValue("Description", value); }
		}

		public string ClassName
		{
			get { return GetString("ClassName"); }
			set { SetValue("ClassName", value); }
		}

		public string PagePath
		{
			get { return GetString("PagePath"); }
			set { SetValue("PagePath", value); }
		}

		public int DisplayOrder
		{
			get { return GetInt("DisplayOrder"); }
			set { SetValue("DisplayOrder", value); }
		}

		public bool IsShownInStartLicense
		{
			get { return GetBool("IsShownInStartLicense"); }
			set { SetValue("IsShownInStartLicense", value); }
		}

		public DateTime EffectiveDate
		{
			get { return GetDate("EffectiveDate"); }
			set { SetValue("EffectiveDate", value); }
		}

		public DateTime ExpireDate
		{
			get { return GetDate("ExpireDate"); }
			set { SetValue("ExpireDate", value); }
		}
	}

	public class LicenseDetailTypeCollection : BusinessComponentCollection, ILicenseDetailTypeCollection
	{
		public int LicenseType
		{
			get { return GetFilter("LicenseType"); }
			set { SetFilter("LicenseType", value); }
		}

		public int AddOnProcessState
		{
			get { return GetFilter("AddOnProcessState"); }
			set { SetFilter("AddOnProcessState", value); }
		}
	}
}
