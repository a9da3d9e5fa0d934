using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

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
	public class LicenseDetailType : DetailType, ILicenseDetailType
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseType", "AddOnProcessState", "Description" }; }
		}

		[DBColumn("APTRADELICDTLTYPEKEY")]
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

		public IEventHandler AddOnConditionFormula
		{
			get { return (IEventHandler)GetReference("AddOnConditionFormula"); }
		}

		public bool IsShownInStartLicense
		{
			get { return GetBool("IsShownInStartLicense"); }
			set { SetValue("IsShownInStartLicense", value); }
		}
	}

	public class LicenseDetailTypeCollection : LicenseTypeChildCollection, ILicenseDetailTypeCollection
	{
	}
}
