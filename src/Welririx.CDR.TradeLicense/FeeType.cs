using System;
using System.Collections;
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
		string FeeGroup { set; }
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
	public class FeeTypeCollection : LicenseTypeChildCollection, IFeeTypeCollection
	{
		/// <summary>
		/// Only the fee types of the fee group of this code.
		/// </summary>
		public string FeeGroup
		{
			set { SetFilter("FeeGroup", value); }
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

		/// <summary>
		/// The code of the fee group that the fee type is in.
		/// </summary>
		public string FeeGroup
		{
			get { return GetString("FeeGroup"); }
			set { SetValue("FeeGroup", value); }
		}

		public decimal Quantity
		{
			get { return GetDecimal("Quantity"); }
			set { SetValue("Quantity", value); }
		}

		public decimal Value
		{
			get { return GetDecimal("Value"); }
			set { SetValue("Value", value); }
		}

		public decimal MinimumBalance
		{
			get { return GetDecimal("MinimumBalance"); }
			set { SetValue("MinimumBalance", value); }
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

	/// <summary>
	/// Summary description for FeeGroup: a fee group is identified by its code.
	/// </summary>
	public class FeeGroup : BusinessComponent, IFeeGroup
	{
		protected override string[] IDFields
		{
			get { return new string[] { "Code" }; }
		}

		public int FeeGroupKey
		{
			get { return GetInt("FeeGroupKey"); }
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

		/// <summary>
		/// The fee groups (code, description) that fee types of the license type are in; of all license types
		/// for 1.
		/// </summary>
		public Result GetFeeGroupsByLicenseType(ref DataSet groups, string licenseTypeKey)
		{
			FeeTypeCollection oFeeTypes = new FeeTypeCollection();
			if (int.Parse(licenseTypeKey) > 1)
				oFeeTypes.LicenseType = int.Parse(licenseTypeKey);
			oFeeTypes.Load();
			ArrayList aCodes = new ArrayList();
			foreach (FeeType oFeeType in oFeeTypes)
				aCodes.Add(oFeeType.FeeGroup.ToUpper());
			DataTable oTable = new DataTable();
			oTable.Columns.Add("Code", typeof(string));
			oTable.Columns.Add("Description", typeof(string));
			FeeGroupCollection oGroups = new FeeGroupCollection();
			oGroups.Load();
			foreach (FeeGroup oGroup in oGroups)
			{
				if (int.Parse(licenseTypeKey) <= 1 || aCodes.Contains(oGroup.Code.ToUpper()))
					oTable.Rows.Add(new object[] { oGroup.Code, oGroup.Description });
			}
			groups = new DataSet();
			groups.Tables.Add(oTable);
			return oTable.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}
	}

	public class FeeGroupCollection : BusinessComponentCollection
	{
	}
}
