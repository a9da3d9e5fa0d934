using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A type of trade license: its process (milestones), fees, checks and codes, under a category.
	/// </summary>
	public interface ILicenseType : IComponent
	{
		int LicenseTypeKey { get; set; }
		string LicenseType { get; set; }
		string Description { get; set; }
		int BillTypeKey { get; set; }
		DateTime EffectiveDate { get; set; }
		CDRRespAccountHolder RespAccountHolder { set; }
		DPLevel DynamicPORTALDisplayLevel { set; }
		object PrimaryKey { set; }
		bool ProcessCollectionsRecursively { set; }
		ILicenseTypeCategory LicenseTypeCategory { get; }
		IEventHandler ExpirationDateFormula { get; }
		IEventHandler NextRenewalDateFormula { get; }
		IFeeTypeCollection FeeTypes { get; }
		IStatusCodeLinkCollection StatusCodes { get; }
		IReviewTypeCollection ReviewTypes { get; }
		IInspectionTypeCollection TradeInspectionTypes { get; }
		IConditionTypeCollection ConditionTypes { get; }
		ILicenseDetailTypeCollection LicenseDetailTypes { get; }
		ILicenseProcessStateCollection LicenseProcessStates { get; }
		IPeriodicInspectionScheduleSetupCollection PeriodicInspectionScheduleSetups { get; }
		IConstraintCollection Constraints { get; }
		IComponentCollection FilterGroupLinks { get; }
		Result AddStatusCodes();
		Result AddConstraints();
		bool CheckInitialState(ref string code);
		Result ValidateStatusCode(ITradeStatusCode status);
		Result CloneLicenseType(CloningRule rule, ref IComponent clone);
	}

	/// <summary>
	/// The license types of a category (1: of the root).
	/// </summary>
	public interface ILicenseTypeCollection : IComponentCollection
	{
		int LicenseTypeCategory { get; set; }
	}

	/// <summary>
	/// The licenses issued, by license type.
	/// </summary>
	public interface ITradeLicenseCollection : IComponentCollection
	{
		int LicenseType { get; set; }
	}

	/// <summary>
	/// Summary description for LicenseType: a license type is identified by its name.
	/// </summary>
	public class LicenseType : BusinessComponent, ILicenseType
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseType" }; }
		}

		#region Columns
		public int LicenseTypeKey
		{
			get { return GetInt("LicenseTypeKey"); }
			set { SetValue("LicenseTypeKey", value); }
		}

		/// <summary>
		/// The license type's name; a member may not be named as its class, so it is the interface's only.
		/// </summary>
		string ILicenseType.LicenseType
		{
			get { return GetString("LicenseType"); }
			set { SetValue("LicenseType", value); }
		}

		public string Description
		{
			get { return GetString("Description"); }
			set { SetValue("Description", value); }
		}

		public int BillTypeKey
		{
			get { return GetInt("BillTypeKey"); }
			set { SetValue("BillTypeKey", value); }
		}

		public DateTime EffectiveDate
		{
			get { return GetDate("EffectiveDate"); }
			set { SetValue("EffectiveDate", value); }
		}

		public CDRRespAccountHolder RespAccountHolder
		{
			get { return (CDRRespAccountHolder)GetInt("RespAccountHolder"); }
			set { SetValue("RespAccountHolder", (int)value); }
		}

		public DPLevel DynamicPORTALDisplayLevel
		{
			get { return (DPLevel)GetInt("DynamicPORTALDisplayLevel"); }
			set { SetValue("DynamicPORTALDisplayLevel", (int)value); }
		}

		public ILicenseTypeCategory LicenseTypeCategory
		{
			get { return (ILicenseTypeCategory)GetReference("LicenseTypeCategory"); }
		}

		public IEventHandler ExpirationDateFormula
		{
			get { return (IEventHandler)GetReference("ExpirationDateFormula"); }
		}

		public IEventHandler NextRenewalDateFormula
		{
			get { return (IEventHandler)GetReference("NextRenewalDateFormula"); }
		}
		#endregion

		#region Children
		public IFeeTypeCollection FeeTypes
		{
			get { return (IFeeTypeCollection)GetChildren("FeeTypes", "LicenseType"); }
		}

		public IStatusCodeLinkCollection StatusCodes
		{
			get { return (IStatusCodeLinkCollection)GetChildren("StatusCodes", "LicenseTypeKey"); }
		}

		public IReviewTypeCollection ReviewTypes
		{
			get { return (IReviewTypeCollection)GetChildren("ReviewTypes", "LicenseType"); }
		}

		public IInspectionTypeCollection TradeInspectionTypes
		{
			get { return (IInspectionTypeCollection)GetChildren("TradeInspectionTypes", "LicenseType"); }
		}

		public IConditionTypeCollection ConditionTypes
		{
			get { return (IConditionTypeCollection)GetChildren("ConditionTypes", "LicenseType"); }
		}

		public ILicenseDetailTypeCollection LicenseDetailTypes
		{
			get { return (ILicenseDetailTypeCollection)GetChildren("LicenseDetailTypes", "LicenseType"); }
		}

		public ILicenseProcessStateCollection LicenseProcessStates
		{
			get { return (ILicenseProcessStateCollection)GetChildren("LicenseProcessStates", "LicenseType"); }
		}

		public IPeriodicInspectionScheduleSetupCollection PeriodicInspectionScheduleSetups
		{
			get { return (IPeriodicInspectionScheduleSetupCollection)GetChildren("PeriodicInspectionScheduleSetups", "LicenseType"); }
		}

		public IConstraintCollection Constraints
		{
			get { return (IConstraintCollection)GetChildren("Constraints", "LicenseTypeKey"); }
		}

		public IComponentCollection FilterGroupLinks
		{
			get { return GetChildren("FilterGroupLinks", "LicenseType"); }
		}
		#endregion

		#region Rules
		public Result AddStatusCodes()
		{
			throw new NotImplementedException();
		}

		public Result AddConstraints()
		{
			throw new NotImplementedException();
		}

		public bool CheckInitialState(ref string code)
		{
			throw new NotImplementedException();
		}

		public Result ValidateStatusCode(ITradeStatusCode status)
		{
			throw new NotImplementedException();
		}

		public Result CloneLicenseType(CloningRule rule, ref IComponent clone)
		{
			throw new NotImplementedException();
		}
		#endregion
	}

	/// <summary>
	/// Summary description for LicenseTypeCollection.
	/// </summary>
	public class LicenseTypeCollection : BusinessComponentCollection, ILicenseTypeCollection
	{
		public int LicenseTypeCategory
		{
			get { return GetFilter("LicenseTypeCategory"); }
			set { SetFilter("LicenseTypeCategory", value); }
		}
	}
}
