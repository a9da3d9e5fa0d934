using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// An inspection that a license type, or one of its milestones, calls for.
	/// </summary>
	public interface IInspectionType : IComponent
	{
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
		IAccessItem AccessItem { get; }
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
	}

	public interface IPeriodicInspectionScheduleSetupCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
	}
}
