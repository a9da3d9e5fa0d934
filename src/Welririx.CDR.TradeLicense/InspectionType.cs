using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// An inspection that a license type, or one of its milestones, calls for.
	/// </summary>
	public interface IInspectionType : IComponent
	{
		Result GetDistinctInspectionTypes(ref DataSet types, string code, int licenseTypeKey);
		int InspectionTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		ILicenseType LicenseType { get; set; }
		ILicenseProcessState AddOnProcessState { get; }
		IEventHandler AddOnConditionFormula { get; }
		IEventHandler MaximumInspectionFormula { get; }
		IEventHandler AssignmentGroupFormula { get; }
		IEventHandler ScheduleConditionFormula { get; }
		IFeeType MaximumInspectionFee { get; }
		IInspectionDetailTypeCollection InspectionDetailTypes { get; }
		DateTime ExpireDate { get; }
		Result ValidateInspectionType();
	}

	/// <summary>
	/// The inspection types of a license type or of a milestone.
	/// </summary>
	public interface IInspectionTypeCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
		int MaximumInspectionFee { set; }
	}

	/// <summary>
	/// A detail page type of an inspection type's inspections.
	/// </summary>
	public interface IInspectionDetailType : IComponent
	{
		object PrimaryKey { set; }
		int InspectionDetailTypeKey { get; }
		IInspectionType InspectionType { get; }
		IAccessItem AccessItem { get; }	string ClassName { get; }
		string Description { get; }
	}

	public interface IInspectionDetailTypeCollection : IComponentCollection
	{
	}

	/// <summary>
	/// A group of code violations that an inspection type may cite.
	/// </summary>
	public interface IInspectionTypeCodeViolationGroup : IComponent
	{
		int InspectionTypeCodeViolationGroupKey { get; }
		IInspectionType InspectionType { get; set; }
		ICodeViolationGroup CodeViolationGroup { get; set; }
	}

	public interface IInspectionTypeCodeViolationGroupCollection : IComponentCollection
	{
		Result LoadByAppType(int licenseTypeKey);
	}

	/// <summary>
	/// A group of code violations.
	/// </summary>
	public interface ICodeViolationGroup : IComponent
	{
		string Code { get; set; }
	}

	/// <summary>
	/// A schedule of periodic inspections of a license type or of a milestone.
	/// </summary>
	public interface IPeriodicInspectionScheduleSetup : IComponent
	{
		int PeriodicInspectionScheduleSetupKey { get; set; }
		ILicenseType LicenseType { get; }
		ILicenseProcessState AddOnProcessState { get; }
		IInspectionType InspectionType { get; }
	}

	public interface IPeriodicInspectionScheduleSetupCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
	}

	/// <summary>
	/// Summary description for InspectionType: an inspection type's code is unique within its license type.
	/// </summary>
	public class InspectionType : CheckTypeComponent, IInspectionType
	{
		public int InspectionTypeKey
		{
			get { return GetInt("InspectionTypeKey"); }
			set { SetValue("InspectionTypeKey", value); }
		}

		public IEventHandler MaximumInspectionFormula
		{
			get { return (IEventHandler)GetReference("MaximumInspectionFormula"); }
		}

		public IEventHandler AssignmentGroupFormula
		{
			get { return (IEventHandler)GetReference("AssignmentGroupFormula"); }
		}

		public IEventHandler ScheduleConditionFormula
		{
			get { return (IEventHandler)GetReference("ScheduleConditionFormula"); }
		}

		public IFeeType MaximumInspectionFee
		{
			get { return (IFeeType)GetReference("MaximumInspectionFee"); }
		}

		public IFeeType ReInspectionFee
		{
			get { return (IFeeType)GetReference("ReInspectionFee"); }
		}

		public IEventHandler ReInspectionFeeFormula
		{
			get { return (IEventHandler)GetReference("ReInspectionFeeFormula"); }
		}

		/// <summary>
		/// Finds the inspection type of this code in this license type; no data found when it has none, or when
		/// it has expired.
		/// </summary>
		public Result ValidateInspectionType()
		{
			return ValidateCode();
		}

		public IInspectionDetailTypeCollection InspectionDetailTypes
		{
			get { return (IInspectionDetailTypeCollection)GetChildren("InspectionDetailTypes", "InspectionType"); }
		}

		/// <summary>
		/// The links of the type to the filter groups of its results.
		/// </summary>
		public IInspectionTypeGroupLinkCollection FilterGroupLinks
		{
			get { return (IInspectionTypeGroupLinkCollection)GetChildren("FilterGroupLinks", "InspectionType"); }
		}

		/// <summary>
		/// The inspection types of a license type (1: of all) whose code starts with the code, one per code.
		/// </summary>
		public Result GetDistinctInspectionTypes(ref DataSet types, string code, int licenseTypeKey)
		{
			return DistinctTypes.Load(new InspectionTypeCollection(), licenseTypeKey, code, "InspectionTypeKey", ref types);
		}
	}

	/// <summary>
	/// Summary description for InspectionTypeCollection.
	/// </summary>
	public class InspectionTypeCollection : LicenseTypeChildCollection, IInspectionTypeCollection
	{
		/// <summary>
		/// Only the inspection types whose maximum inspection fee is that fee type.
		/// </summary>
		public int MaximumInspectionFee
		{
			set { SetFilter("MaximumInspectionFee", value); }
		}
	}

	/// <summary>
	/// A schedule of periodic inspections of an inspection type, every so many months, for the licenses of a
	/// license type, or of one of its milestones.
	/// </summary>
	public class PeriodicInspectionScheduleSetup : BusinessComponent, IPeriodicInspectionScheduleSetup
	{
		public int PeriodicInspectionScheduleSetupKey
		{
			get { return GetInt("PeriodicInspectionScheduleSetupKey"); }
			set { SetValue("PeriodicInspectionScheduleSetupKey", value); }
		}

		public ILicenseType LicenseType
		{
			get { return (ILicenseType)GetReference("LicenseType"); }
		}

		public ILicenseProcessState AddOnProcessState
		{
			get { return (ILicenseProcessState)GetReference("AddOnProcessState"); }
		}

		public IInspectionType InspectionType
		{
			get { return (IInspectionType)GetReference("InspectionType"); }
		}

		public int FrequencyMonths
		{
			get { return GetInt("FrequencyMonths"); }
			set { SetValue("FrequencyMonths", value); }
		}
	}

	public class PeriodicInspectionScheduleSetupCollection : LicenseTypeChildCollection, IPeriodicInspectionScheduleSetupCollection
	{
	}

	/// <summary>
	/// A group of code violations, known by its code (the module's seed data holds them).
	/// </summary>
	public class CodeViolationGroup : BusinessComponent, ICodeViolationGroup
	{
		protected override string[] IDFields
		{
			get { return new string[] { "Code" }; }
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
	}

	/// <summary>
	/// The link of an inspection type to a code violation group, once per pair; its key reads 0 until it is
	/// stored.
	/// </summary>
	public class InspectionTypeCodeViolationGroup : CodeViolationGroupLink, IInspectionTypeCodeViolationGroup
	{
		protected override string[] IDFields
		{
			get { return new string[] { "InspectionType", "CodeViolationGroup" }; }
		}

		public int InspectionTypeCodeViolationGroupKey
		{
			get { return StoredKey; }
			set { SetValue("InspectionTypeCodeViolationGroupKey", value); }
		}

		public IInspectionType InspectionType
		{
			get { return (IInspectionType)GetReference("InspectionType"); }
			set { SetValue("InspectionType", value); }
		}
	}

	public class InspectionTypeCodeViolationGroupCollection : BusinessComponentCollection, IInspectionTypeCodeViolationGroupCollection
	{
		/// <summary>
		/// The links of the inspection types of a license type.
		/// </summary>
		public Result LoadByAppType(int licenseTypeKey)
		{
			DBOperativeCollection oWhere = new DBOperativeCollection();
			oWhere.Add(new IDOperativeByCommonID("CDR.TradeLicense", "InspectionTypeCodeViolationGroup.InspectionType.LicenseType.LicenseTypeKey", ComparisonOperator.Equals, licenseTypeKey));
			return Load(oWhere);
		}
	}

	/// <summary>
	/// A detail page type of inspection: its description is unique within its inspection type; its page is a class of the
	/// agency's (ClassName); its access item is the one of its own access group.
	/// </summary>
	public class InspectionDetailType : DetailType, IInspectionDetailType
	{
		protected override string[] IDFields
		{
			get { return new string[] { "InspectionType", "Description" }; }
		}

		public int InspectionDetailTypeKey
		{
			get { return GetInt("InspectionDetailTypeKey"); }
			set { SetValue("InspectionDetailTypeKey", value); }
		}

		public IInspectionType InspectionType
		{
			get { return (IInspectionType)GetReference("InspectionType"); }
		}
	}

	public class InspectionDetailTypeCollection : BusinessComponentCollection, IInspectionDetailTypeCollection
	{
		public int InspectionType
		{
			get { return GetFilter("InspectionType"); }
			set { SetFilter("InspectionType", value); }
		}
	}
}
