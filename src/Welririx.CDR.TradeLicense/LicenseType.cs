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
		ILicTypeGroupLinkCollection FilterGroupLinks { get; }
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

		/// <summary>
		/// What the numbers of the license type's licenses start with.
		/// </summary>
		public string NumberPrefix
		{
			get { return GetString("NumberPrefix"); }
			set { SetValue("NumberPrefix", value); }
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

		public DateTime ExpireDate
		{
			get { return GetDate("ExpireDate"); }
			set { SetValue("ExpireDate", value); }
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

		/// <summary>
		/// The fee types of the license type's fee list (FeeTypes, as last loaded) of one class: the fee grids of
		/// the standard, at-cost, initial deposit and additional deposit fees show these.
		/// </summary>
		public IFeeTypeCollection StandardFees
		{
			get { return FeesOfClass(Welririx.CDR.ApplicationFeeType.Standard); }
		}

		public IFeeTypeCollection AtCostFees
		{
			get { return FeesOfClass(Welririx.CDR.ApplicationFeeType.AtCost); }
		}

		public IFeeTypeCollection InitialDepositFees
		{
			get { return FeesOfClass(Welririx.CDR.ApplicationFeeType.InitialDeposit); }
		}

		public IFeeTypeCollection AdditionalDeposits
		{
			get { return FeesOfClass(Welririx.CDR.ApplicationFeeType.AdditionalDeposit); }
		}

		/// <summary>
		/// The fee lists of one class are views of FeeTypes, not children of their own.
		/// </summary>
		protected override bool Owns(string children)
		{
			return !children.EndsWith("Fees") && children != "AdditionalDeposits";
		}

		private IFeeTypeCollection FeesOfClass(Welririx.CDR.ApplicationFeeType eClass)
		{
			FeeTypeCollection oFees = new FeeTypeCollection();
			foreach (IFeeType oFeeType in FeeTypes)
			{
				if (oFeeType.FeeClass == eClass)
					oFees.Add(oFeeType);
			}
			return oFees;
		}

		public ILicTypeGroupLinkCollection FilterGroupLinks
		{
			get { return (ILicTypeGroupLinkCollection)GetChildren("FilterGroupLinks", "LicenseType"); }
		}
		#endregion

		#region Rules
		/// <summary>
		/// Gives a new license type the status codes in force: its licenses may have any of them.
		/// </summary>
		public Result AddStatusCodes()
		{
			Result result = Result.Success;
			TradeStatusCodeCollection oCodes = new TradeStatusCodeCollection();
			oCodes.Load();
			foreach (TradeStatusCode oCode in oCodes)
			{
				if (!oCode.IsEffective)
					continue;
				StatusCodeLink oLink = new StatusCodeLink();
				oLink.LicenseTypeKey = this;
				oLink.TradeStatusCode = oCode;
				result += StatusCodes.Add(oLink);
			}
			return result;
		}

		/// <summary>
		/// Gives a new license type a constraint on each control that constraints govern, default available.
		/// </summary>
		public Result AddConstraints()
		{
			Result result = Result.Success;
			foreach (CDRConstraintControlEnum eControl in Enum.GetValues(typeof(CDRConstraintControlEnum)))
			{
				Constraint oConstraint = new Constraint();
				oConstraint.ConstraintName = eControl.ToString();
				oConstraint.ConstraintControlType = eControl;
				oConstraint.Setting = CDRConstraintsEnum.DefaultAvailable;
				oConstraint.LicenseTypeKey = this;
				result += Constraints.Add(oConstraint);
			}
			return result;
		}

		/// <summary>
		/// Whether the license type has an initial milestone; its code goes in the argument.
		/// </summary>
		public bool CheckInitialState(ref string code)
		{
			LicenseProcessStates.Load();
			foreach (ILicenseProcessState oState in LicenseProcessStates)
			{
				if (oState.IsInitialProcessState)
				{
					code = oState.Code;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A milestone's status code must be one of the license type's status codes.
		/// </summary>
		public Result ValidateStatusCode(ITradeStatusCode status)
		{
			StatusCodes.Load();
			foreach (IStatusCodeLink oLink in StatusCodes)
			{
				if (string.Compare(oLink.TradeStatusCode.Code, status.Code, true) == 0)
					return Result.Success;
			}
			return new Result(100, ResultSeverity.Error, "Status code " + status.Code + " is not a status code of this license type.");
		}

		/// <summary>
		/// Copies the license type, as it stands in memory (its new name and category, the children left in its
		/// collections), with the children the rule names and its status codes, into a new license type.
		/// </summary>
		public Result CloneLicenseType(CloningRule rule, ref IComponent clone)
		{
			BusinessComponent oCopy;
			rule.AddChildCloningRule(new CloningRule("StatusCodes"));
			Result result = Clone(rule, out oCopy);
			clone = oCopy;
			return result;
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
