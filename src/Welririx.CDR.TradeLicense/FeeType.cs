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

	public interface IFeeInspectionTypeLinkCollection : IComponentCollection
	{
	}

	public interface IFeeReviewTypeLinkCollection : IComponentCollection
	{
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

	/// <summary>
	/// Summary description for FeeType: a fee of the library is charged once per license type or milestone.
	/// Its code, description and class are those of its fee library type.
	/// </summary>
	public class FeeType : BusinessComponent, IFeeType
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseType", "AddOnProcessState", "FeeLibraryType" }; }
		}

		#region Columns
		public int FeeTypeKey
		{
			get { return GetInt("FeeTypeKey"); }
			set { SetValue("FeeTypeKey", value); }
		}

		public ILicenseType LicenseType
		{
			get { return (ILicenseType)GetReference("LicenseType"); }
			set { SetValue("LicenseType", value); }
		}

		public Welririx.CDR.IFeeType FeeLibraryType
		{
			get { return (Welririx.CDR.IFeeType)GetReference("FeeLibraryType"); }
			set { SetValue("FeeLibraryType", value); }
		}

		public Welririx.CDR.IFeeType InitialDepositFeeLibraryType
		{
			get { return (Welririx.CDR.IFeeType)GetReference("InitialDepositFeeLibraryType"); }
		}

		public ILicenseProcessState AddOnProcessState
		{
			get { return (ILicenseProcessState)GetReference("AddOnProcessState"); }
		}

		public ILicenseProcessState AdditionalDepositMilestone
		{
			get { return (ILicenseProcessState)GetReference("AdditionalDepositMilestone"); }
		}

		public ILicenseProcessState PayFeeMilestone
		{
			get { return (ILicenseProcessState)GetReference("PayFeeMilestone"); }
		}

		public IEventHandler AddOnConditionFormula
		{
			get { return (IEventHandler)GetReference("AddOnConditionFormula"); }
		}

		public IEventHandler QuantityFormula
		{
			get { return (IEventHandler)GetReference("QuantityFormula"); }
		}

		public IEventHandler MinimumBalanceFormula
		{
			get { return (IEventHandler)GetReference("MinimumBalanceFormula"); }
		}

		public IEventHandler ValueFormula
		{
			get { return (IEventHandler)GetReference("ValueFormula"); }
		}

		public FeeTypeUsedFor UsedFor
		{
			get { return (FeeTypeUsedFor)GetInt("UsedFor"); }
			set { SetValue("UsedFor", (int)value); }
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
		#endregion

		#region The fee library type's
		public string FeeCode
		{
			get { return FeeLibraryType.FeeCode; }
			set { FeeLibraryType.FeeCode = value; }
		}

		public string FeeDescription
		{
			get { return FeeLibraryType.FeeDescription; }
			set { FeeLibraryType.FeeDescription = value; }
		}

		public Welririx.CDR.ApplicationFeeType FeeClass
		{
			get { return FeeLibraryType.FeeClass; }
		}
		#endregion

		#region Links
		public IFeeInspectionTypeLinkCollection InspectionTypes
		{
			get { return (IFeeInspectionTypeLinkCollection)GetChildren("InspectionTypes", "FeeType"); }
		}

		IComponentCollection IFeeType.InspectionTypes
		{
			get { return InspectionTypes; }
		}

		public IFeeReviewTypeLinkCollection ReviewTypes
		{
			get { return (IFeeReviewTypeLinkCollection)GetChildren("ReviewTypes", "FeeType"); }
		}

		IComponentCollection IFeeType.ReviewTypes
		{
			get { return ReviewTypes; }
		}
		#endregion
	}

	/// <summary>
	/// Summary description for FeeInspectionTypeLink.
	/// </summary>
	public class FeeInspectionTypeLink : BusinessComponent, IFeeInspectionTypeLink
	{
		protected override string[] IDFields
		{
			get { return new string[] { "FeeType", "InspectionType" }; }
		}

		public IFeeType FeeType
		{
			get { return (IFeeType)GetReference("FeeType"); }
		}

		public IInspectionType InspectionType
		{
			get { return (IInspectionType)GetReference("InspectionType"); }
		}
	}

	public class FeeInspectionTypeLinkCollection : BusinessComponentCollection, IFeeInspectionTypeLinkCollection
	{
		public int FeeType
		{
			get { return GetFilter("FeeType"); }
			set { SetFilter("FeeType", value); }
		}
	}

	/// <summary>
	/// Summary description for FeeReviewTypeLink.
	/// </summary>
	public class FeeReviewTypeLink : BusinessComponent, IFeeReviewTypeLink
	{
		protected override string[] IDFields
		{
			get { return new string[] { "FeeType", "ReviewType" }; }
		}

		public IFeeType FeeType
		{
			get { return (IFeeType)GetReference("FeeType"); }
		}

		public IReviewType ReviewType
		{
			get { return (IReviewType)GetReference("ReviewType"); }
		}
	}

	public class FeeReviewTypeLinkCollection : BusinessComponentCollection, IFeeReviewTypeLinkCollection
	{
		public int FeeType
		{
			get { return GetFilter("FeeType"); }
			set { SetFilter("FeeType", value); }
		}
	}
}
