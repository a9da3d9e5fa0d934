using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// What the condition, inspection and review types of a license type share: a code unique within the license
	/// type, a description, the milestone that adds them and its condition formula, and their dates.
	/// </summary>
	public abstract class CheckTypeComponent : BusinessComponent
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseType", "Code" }; }
		}

		public string Code
		{
			get { return GetString("Code"); }
			set { SetValue("Code", value); }
		}

		public string Description
		{
			get { return GetString("Description"); }
			set { SetValue("Description", value); }
		}

		public ILicenseType LicenseType
		{
			get { return (ILicenseType)GetReference("LicenseType"); }
			set { SetValue("LicenseType", value); }
		}

		public ILicenseProcessState AddOnProcessState
		{
			get { return (ILicenseProcessState)GetReference("AddOnProcessState"); }
		}

		public IEventHandler AddOnConditionFormula
		{
			get { return (IEventHandler)GetReference("AddOnConditionFormula"); }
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

		/// <summary>
		/// Finds the type of this code in this license type; no data found when it has none, or when it has expired.
		/// </summary>
		protected Result ValidateCode()
		{
			Result result = LoadByID();
			return result.IsSuccess && ExpireDate != DateTime.MinValue && ExpireDate < DateTime.Today ? Result.NoDataFound : result;
		}
	}

	/// <summary>
	/// The children of a license type, or of one of its milestones.
	/// </summary>
	public abstract class LicenseTypeChildCollection : BusinessComponentCollection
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

	/// <summary>
	/// What the editor reads of a detail type of any kind.
	/// </summary>
	public interface IDetailType
	{
		IAccessItem AccessItem { get; }
		string Description { get; }
	}

	/// <summary>
	/// A detail page type (of licenses, reviews or inspections): its page is a class of the agency's (ClassName);
	/// its access item is the one of its own access group.
	/// </summary>
	public abstract class DetailType : BusinessComponent, IDetailType
	{
		[DBColumn("ACCESSID")]
		public IAccessItem AccessItem
		{
			get { return (IAccessItem)GetReference("AccessItem"); }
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

	/// <summary>
	/// The link of an inspection or review type to a code violation group, once per pair; its key reads 0 until
	/// it is stored.
	/// </summary>
	public abstract class CodeViolationGroupLink : BusinessComponent
	{
		protected int StoredKey
		{
			get { return GetInt(KeyField) > 1 ? GetInt(KeyField) : 0; }
		}

		public ICodeViolationGroup CodeViolationGroup
		{
			get { return (ICodeViolationGroup)GetReference("CodeViolationGroup"); }
			set { SetValue("CodeViolationGroup", value); }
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
}
