using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// What a license type's fee type and the fee library's share: the fee's code and description.
	/// </summary>
	public interface IFeeTypeCommon
	{
		string FeeCode { get; set; }
		string FeeDescription { get; set; }
	}

	/// <summary>
	/// A fee of a license type, or of one of its milestones: a fee type of the CDR fee library, with the formulas
	/// that give its quantity, value and minimum balance.
	/// </summary>
	public interface IFeeType : IComponent, IFeeTypeCommon
	{
		bool ProcessCollectionsRecursively { set; }
		int FeeTypeKey { get; set; }
		ILicenseType LicenseType { get; set; }
		Welririx.CDR.IFeeType FeeLibraryType { get; set; }
		Welririx.CDR.IFeeType InitialDepositFeeLibraryType { get; }
		ILicenseProcessState AddOnProcessState { get; }
		ILicenseProcessState AdditionalDepositMilestone { get; }
		ILicenseProcessState PayFeeMilestone { get; }
		IEventHandler AddOnConditionFormula { get; }
		IEventHandler QuantityFormula { get; }
		IEventHandler MinimumBalanceFormula { get; }
		IEventHandler ValueFormula { get; }
		Welririx.CDR.ApplicationFeeType FeeClass { get; }
		FeeTypeUsedFor UsedFor { get; }
		DateTime ExpireDate { get; }
		IComponentCollection InspectionTypes { get; }
		IComponentCollection ReviewTypes { get; }
	}

	/// <summary>
	/// The fee types of a license type, or of one of its milestones.
	/// </summary>
	public interface IFeeTypeCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
	}

	/// <summary>
	/// An inspection type that an at-cost fee type is charged for.
	/// </summary>
	public interface IFeeInspectionTypeLink : IComponent
	{
		IInspectionType InspectionType { get; }
	}

	/// <summary>
	/// A review type that an at-cost fee type is charged for.
	/// </summary>
	public interface IFeeReviewTypeLink : IComponent
	{
		IReviewType ReviewType { get; }
	}

	/// <summary>
	/// A group of fees: a node of the fee schedules.
	/// </summary>
	public interface IFeeGroup : IComponent
	{
		string Code { get; set; }
		string Description { get; }
		Result GetFeeGroupsByLicenseType(ref DataSet groups, string licenseTypeKey);
	}

	/// <summary>
	/// Summary description for FeeTypeCollection.
	/// </summary>
	public class FeeTypeCollection : BusinessComponentCollection, IFeeTypeCollection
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
