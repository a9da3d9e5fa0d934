/*
 * Describes a milestone of a license type and the list of milestones. Each column property reads
 * and writes a named field through the base class's GetInt, GetString, GetDate, GetReference and
 * SetValue, and each child list comes from GetChildren with the field through which the children
 * point back. Owns tells the base class which child lists are the milestone's own, and
 * AddConstraints fills the Constraints list from the license type's. The collection narrows its
 * load by filters set before Load.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A milestone (process state) of a license type's process.
	/// </summary>
	public interface ILicenseProcessState : IComponent
	{
		object PrimaryKey { set; }
		bool ProcessCollectionsRecursively { set; }
		int ProcessStateKey { get; set; }
		string Code { get; set; }
		/// <summary>
		/// Read-only through the interface, though the class also has a setter.
		/// </summary>
		int DisplayOrder { get; }
		bool IsInitialProcessState { get; set; }
		bool IsCompletedProcessState { get; set; }
		DateTime ExpireDate { get; }
		string AddedBy { set; }
		DateTime AddedDateTime { set; }
		ILicenseType LicenseType { get; set; }
		ILicenseProcessState DefaultNextState { get; set; }
		IEventHandler NextStateFormula { get; }
		ITradeStatusCode TradeStatus { get; }
		IProcessStateStatusCheckCollection ProcessStateStatusChecks { get; }
		IReviewTypeCollection ReviewTypes { get; }
		IInspectionTypeCollection TradeInspectionTypes { get; }
		Result AddConstraints();
	}

	/// <summary>
	/// The milestones of a license type.
	/// </summary>
	public interface ILicenseProcessStateCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		void SetOrderBy(string column, OrderByDirection direction);
	}

	/// <summary>
	/// Summary description for LicenseProcessState: a milestone's code is unique within its license type.
	/// </summary>
	public class LicenseProcessState : BusinessComponent, ILicenseProcessState
	{
		/// <summary>
		/// The base class reads the milestone's key from this field.
		/// </summary>
		protected override string KeyField
		{
			get { return "ProcessStateKey"; }
		}

		/// <summary>
		/// LicenseType and Code together identify a milestone, so a code such as ISSUED may recur
		/// across license types but only once within one.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseType", "Code" }; }
		}

		#region Columns
		public int ProcessStateKey
		{
			get { return GetInt("ProcessStateKey"); }
			set { SetValue("ProcessStateKey", value); }
		}

		public string Code
		{
			get { return GetString("Code"); }
			set { SetValue("Code", value); }
		}

		public int DisplayOrder
		{
			get { return GetInt("DisplayOrder"); }
			set { SetValue("DisplayOrder", value); }
		}

		public bool IsInitialProcessState
		{
			get { return GetBool("IsInitialProcessState"); }
			set { SetValue("IsInitialProcessState", value); }
		}

		public bool IsCompletedProcessState
		{
			get { return GetBool("IsCompletedProcessState"); }
			set { SetValue("IsCompletedProcessState", value); }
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

		public string AddedBy
		{
			get { return GetString("AddedBy"); }
			set { SetValue("AddedBy", value); }
		}

		public DateTime AddedDateTime
		{
			get { return GetDate("AddedDateTime"); }
			set { SetValue("AddedDateTime", value); }
		}

		public ILicenseType LicenseType
		{
			get { return (ILicenseType)GetReference("LicenseType"); }
			set { SetValue("LicenseType", value); }
		}

		public ILicenseProcessState DefaultNextState
		{
			get { return (ILicenseProcessState)GetReference("DefaultNextState"); }
			set { SetValue("DefaultNextState", value); }
		}

		public IEventHandler NextStateFormula
		{
			get { return (IEventHandler)GetReference("NextStateFormula"); }
		}

		public ITradeStatusCode TradeStatus
		{
			get { return (ITradeStatusCode)GetReference("TradeStatus"); }
		}
		#endregion

		#region Children
		public IProcessStateStatusCheckCollection ProcessStateStatusChecks
		{
			// Status checks point back to their milestone through their ProcessState field.
			get { return (IProcessStateStatusCheckCollection)GetChildren("ProcessStateStatusChecks", "ProcessState"); }
		}

		public IReviewTypeCollection ReviewTypes
		{
			// Review and inspection types are reached through AddOnProcessState, the milestone
			// that adds them, not through their LicenseType field.
			get { return (IReviewTypeCollection)GetChildren("ReviewTypes", "AddOnProcessState"); }
		}

		public IInspectionTypeCollection TradeInspectionTypes
		{
			get { return (IInspectionTypeCollection)GetChildren("TradeInspectionTypes", "AddOnProcessState"); }
		}

		/// <summary>
		/// The milestones of this code in every license type, this one with them.
		/// </summary>
		public ILicenseProcessStateCollection LicenseTypeProcessStates
		{
			get
			{
				// A new collection on each read, filtered by Code only, so it spans every license
				// type: a code used in three license types loads three milestones, this one among
				// them.
				LicenseProcessStateCollection oStates = new LicenseProcessStateCollection();
				oStates.Code = Code;
				oStates.Load();
				return oStates;
			}
		}

		/// <summary>
		/// The constraints of the milestone.
		/// </summary>
		public IConstraintCollection Constraints
		{
			// Constraints point back through their Milestone field, which AddConstraints sets.
			get { return (IConstraintCollection)GetChildren("Constraints", "Milestone"); }
		}
		#endregion

		/// <summary>
		/// A milestone owns its status checks and constraints; the types added on at it are its license type's.
		/// </summary>
		protected override bool Owns(string children)
		{
			// Exact, case-sensitive match: only these two names return true; ReviewTypes,
			// TradeInspectionTypes and any other name return false.
			return children == "ProcessStateStatusChecks" || children == "Constraints";
		}

		/// <summary>
		/// Gives the milestone the constraints of its license type, with their settings.
		/// </summary>
		public Result AddConstraints()
		{
			// Each Add's result is joined in with +=, so the loop goes on past a failing Add and
			// the caller gets the combined outcome.
			Result result = Result.Success;
			// The license type's constraints are loaded first; if it has none, nothing is added
			// and Success is returned.
			IConstraintCollection oTypeConstraints = LicenseType.Constraints;
			oTypeConstraints.Load();
			foreach (IConstraint oTypeConstraint in oTypeConstraints)
			{
				Constraint oConstraint = new Constraint();
				oConstraint.ConstraintName = oTypeConstraint.ConstraintName;
				oConstraint.ConstraintControlType = oTypeConstraint.ConstraintControlType;
				// The setting is copied, so the milestone starts from the license type's current
				// setting, such as the DefaultAvailable that LicenseType.AddConstraints gives, not
				// from a default.
				oConstraint.Setting = oTypeConstraint.Setting;
				// Milestone is set before Add so the new constraint belongs to this milestone's
				// Constraints list.
				oConstraint.Milestone = this;
				result += Constraints.Add(oConstraint);
			}
			return result;
		}
	}

	/// <summary>
	/// Summary description for LicenseProcessStateCollection.
	/// </summary>
	public class LicenseProcessStateCollection : BusinessComponentCollection, ILicenseProcessStateCollection
	{
		public int LicenseType
		{
			get { return GetFilter("LicenseType"); }
			set { SetFilter("LicenseType", value); }
		}

		/// <summary>
		/// Only the milestones of this code.
		/// </summary>
		public string Code
		{
			// Write-only filter; LicenseTypeProcessStates sets it without LicenseType so the load
			// matches across license types.
			set { SetFilter("Code", value); }
		}
	}
}
