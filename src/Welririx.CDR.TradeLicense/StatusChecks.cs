/*
 * Models the checks a milestone runs and the items each check names. A ProcessStateStatusCheck
 * holds a check type, an optional formula and four item lists: condition, fee, inspection and
 * review. Each item refers back to its check and to one type. Each item collection filters by the
 * owning check's key, and the condition and fee collections can also filter by the checked type's
 * key. The interface exposes the four lists as plain IComponentCollection through explicit
 * implementations that forward to the typed public properties, so callers of the interface must
 * cast to reach typed members.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A check that a milestone makes before the license moves on: of conditions, fees, inspections or reviews,
	/// or a formula.
	/// </summary>
	public interface IProcessStateStatusCheck : IComponent
	{
		/// <summary>
		/// The key has a setter here, so callers can assign it directly as well as read it back
		/// after storage.
		/// </summary>
		int ProcessStateStatusCheckKey { get; set; }
		ILicenseProcessState ProcessState { get; }
		/// <summary>
		/// Through this interface the check kind picks which item list matters, or whether only
		/// CheckFormula applies.
		/// </summary>
		TradeProcessStateCheckType CheckType { get; set; }
		IEventHandler CheckFormula { get; }
		/// <summary>
		/// AddedBy and AddedDateTime can only be written through the interface, while the class
		/// also lets them be read.
		/// </summary>
		string AddedBy { set; }
		DateTime AddedDateTime { set; }
		/// <summary>
		/// These four lists are typed loosely on the interface; the class supplies typed
		/// collections behind them.
		/// </summary>
		IComponentCollection ProcessStateConditionStatusChecks { get; }
		IComponentCollection ProcessStateFeeStatusChecks { get; }
		IComponentCollection ProcessStateInspectionStatusChecks { get; }
		IComponentCollection ProcessStateReviewStatusChecks { get; }
	}

	/// <summary>
	/// No filter member is declared here; the ProcessState filter exists only on the concrete
	/// class, so filtering needs the class type.
	/// </summary>
	public interface IProcessStateStatusCheckCollection : IComponentCollection
	{
	}

	/// <summary>
	/// A condition type that a status check checks.
	/// </summary>
	public interface IProcessStateConditionStatusCheck : IComponent
	{
		int ProcessStateConditionStatusCheckKey { get; set; }
		IConditionType ConditionType { get; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
	}

	public interface IProcessStateConditionStatusCheckCollection : IComponentCollection
	{
		/// <summary>
		/// This is a key filter taking an int, while the item's ConditionType is a read-only
		/// reference.
		/// </summary>
		int ConditionType { get; set; }
	}

	/// <summary>
	/// A fee type that a status check checks.
	/// </summary>
	public interface IProcessStateFeeStatusCheck : IComponent
	{
		int ProcessStateFeeStatusCheckKey { get; set; }
		IFeeType FeeType { get; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
	}

	public interface IProcessStateFeeStatusCheckCollection : IComponentCollection
	{
		/// <summary>
		/// Like ConditionType above, this filter takes the fee type's key as an int rather than a
		/// reference.
		/// </summary>
		int FeeType { get; set; }
	}

	/// <summary>
	/// An inspection type that a status check checks.
	/// </summary>
	public interface IProcessStateInspectionStatusCheck : IComponent
	{
		int ProcessStateInspectionStatusCheckKey { get; set; }
		IInspectionType InspectionType { get; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
	}

	/// <summary>
	/// A review type that a status check checks.
	/// </summary>
	public interface IProcessStateReviewStatusCheck : IComponent
	{
		int ProcessStateReviewStatusCheckKey { get; set; }
		IReviewType ReviewType { get; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
	}

	/// <summary>
	/// Neither this interface nor the review one below declares a filter; their classes filter only
	/// by owning check.
	/// </summary>
	public interface IProcessStateInspectionStatusCheckCollection : IComponentCollection
	{
	}

	public interface IProcessStateReviewStatusCheckCollection : IComponentCollection
	{
	}

	/// <summary>
	/// Summary description for ProcessStateStatusCheck: its items are part of it and are stored with it.
	/// </summary>
	public class ProcessStateStatusCheck : BusinessComponent, IProcessStateStatusCheck
	{
		/// <summary>
		/// Returns true for every status check, whatever its type or content.
		/// </summary>
		protected override bool AddsChildren
		{
			get { return true; }
		}

		#region Columns
		public int ProcessStateStatusCheckKey
		{
			get { return GetInt("ProcessStateStatusCheckKey"); }
			set { SetValue("ProcessStateStatusCheckKey", value); }
		}

		public ILicenseProcessState ProcessState
		{
			get { return (ILicenseProcessState)GetReference("ProcessState"); }
		}

		public TradeProcessStateCheckType CheckType
		{
			// The stored int is cast without checking, so a number the enum does not name still
			// comes back as a TradeProcessStateCheckType value.
			get { return (TradeProcessStateCheckType)GetInt("CheckType"); }
			set { SetValue("CheckType", (int)value); }
		}

		public IEventHandler CheckFormula
		{
			get { return (IEventHandler)GetReference("CheckFormula"); }
		}

		/// <summary>
		/// Title and the two dates appear only on the class, not on IProcessStateStatusCheck.
		/// </summary>
		public string Title
		{
			get { return GetString("Title"); }
			set { SetValue("Title", value); }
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
		#endregion

		#region Items
		public IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusChecks
		{
			// The second argument names the items' field that refers back to this check, the same
			// name as each item's ProcessStateStatusCheck reference and the collections' filter.
			get { return (IProcessStateConditionStatusCheckCollection)GetChildren("ProcessStateConditionStatusChecks", "ProcessStateStatusCheck"); }
		}

		IComponentCollection IProcessStateStatusCheck.ProcessStateConditionStatusChecks
		{
			// Returns the same object as the typed property, widened to IComponentCollection for
			// the interface.
			get { return ProcessStateConditionStatusChecks; }
		}

		public IProcessStateFeeStatusCheckCollection ProcessStateFeeStatusChecks
		{
			// Built like the condition list: the fee items are loaded by their
			// ProcessStateStatusCheck field.
			get { return (IProcessStateFeeStatusCheckCollection)GetChildren("ProcessStateFeeStatusChecks", "ProcessStateStatusCheck"); }
		}

		IComponentCollection IProcessStateStatusCheck.ProcessStateFeeStatusChecks
		{
			get { return ProcessStateFeeStatusChecks; }
		}

		public IProcessStateInspectionStatusCheckCollection ProcessStateInspectionStatusChecks
		{
			// The inspection items follow the same pattern, keyed by ProcessStateStatusCheck.
			get { return (IProcessStateInspectionStatusCheckCollection)GetChildren("ProcessStateInspectionStatusChecks", "ProcessStateStatusCheck"); }
		}

		IComponentCollection IProcessStateStatusCheck.ProcessStateInspectionStatusChecks
		{
			get { return ProcessStateInspectionStatusChecks; }
		}

		public IProcessStateReviewStatusCheckCollection ProcessStateReviewStatusChecks
		{
			// The review items follow the same pattern, keyed by ProcessStateStatusCheck.
			get { return (IProcessStateReviewStatusCheckCollection)GetChildren("ProcessStateReviewStatusChecks", "ProcessStateStatusCheck"); }
		}

		IComponentCollection IProcessStateStatusCheck.ProcessStateReviewStatusChecks
		{
			get { return ProcessStateReviewStatusChecks; }
		}
		#endregion
	}

	/// <summary>
	/// Summary description for ProcessStateStatusCheckCollection: the status checks of a milestone.
	/// </summary>
	public class ProcessStateStatusCheckCollection : BusinessComponentCollection, IProcessStateStatusCheckCollection
	{
		public int ProcessState
		{
			// The milestone's key as an int; the loaded checks are those whose ProcessState refers
			// to it.
			get { return GetFilter("ProcessState"); }
			set { SetFilter("ProcessState", value); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateConditionStatusCheck: an item of a status check.
	/// </summary>
	public class ProcessStateConditionStatusCheck : BusinessComponent, IProcessStateConditionStatusCheck
	{
		public int ProcessStateConditionStatusCheckKey
		{
			get { return GetInt("ProcessStateConditionStatusCheckKey"); }
			set { SetValue("ProcessStateConditionStatusCheckKey", value); }
		}

		public IConditionType ConditionType
		{
			// Only a getter, so the condition type is not settable through this class.
			get { return (IConditionType)GetReference("ConditionType"); }
		}

		public IProcessStateStatusCheck ProcessStateStatusCheck
		{
			get { return (IProcessStateStatusCheck)GetReference("ProcessStateStatusCheck"); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateConditionStatusCheckCollection.
	/// </summary>
	public class ProcessStateConditionStatusCheckCollection : BusinessComponentCollection, IProcessStateConditionStatusCheckCollection
	{
		public int ProcessStateStatusCheck
		{
			// The owning check's key; this is the filter the check's own child list relies on.
			get { return GetFilter("ProcessStateStatusCheck"); }
			set { SetFilter("ProcessStateStatusCheck", value); }
		}

		public int ConditionType
		{
			// Narrows the items to one condition type; combined with the filter above it selects
			// one check's items of that type.
			get { return GetFilter("ConditionType"); }
			set { SetFilter("ConditionType", value); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateFeeStatusCheck: an item of a status check.
	/// </summary>
	public class ProcessStateFeeStatusCheck : BusinessComponent, IProcessStateFeeStatusCheck
	{
		public int ProcessStateFeeStatusCheckKey
		{
			get { return GetInt("ProcessStateFeeStatusCheckKey"); }
			set { SetValue("ProcessStateFeeStatusCheckKey", value); }
		}

		public IFeeType FeeType
		{
			// Only a getter; the fee type reference is read, never assigned here.
			get { return (IFeeType)GetReference("FeeType"); }
		}

		public IProcessStateStatusCheck ProcessStateStatusCheck
		{
			get { return (IProcessStateStatusCheck)GetReference("ProcessStateStatusCheck"); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateFeeStatusCheckCollection.
	/// </summary>
	public class ProcessStateFeeStatusCheckCollection : BusinessComponentCollection, IProcessStateFeeStatusCheckCollection
	{
		public int ProcessStateStatusCheck
		{
			// The owning check's key, as for the condition items.
			get { return GetFilter("ProcessStateStatusCheck"); }
			set { SetFilter("ProcessStateStatusCheck", value); }
		}

		public int FeeType
		{
			// Narrows the fee items to one fee type's key.
			get { return GetFilter("FeeType"); }
			set { SetFilter("FeeType", value); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateInspectionStatusCheck: an item of a status check.
	/// </summary>
	public class ProcessStateInspectionStatusCheck : BusinessComponent, IProcessStateInspectionStatusCheck
	{
		public int ProcessStateInspectionStatusCheckKey
		{
			get { return GetInt("ProcessStateInspectionStatusCheckKey"); }
			set { SetValue("ProcessStateInspectionStatusCheckKey", value); }
		}

		public IInspectionType InspectionType
		{
			// Read-only reference to the inspection type this item checks.
			get { return (IInspectionType)GetReference("InspectionType"); }
		}

		public IProcessStateStatusCheck ProcessStateStatusCheck
		{
			get { return (IProcessStateStatusCheck)GetReference("ProcessStateStatusCheck"); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateInspectionStatusCheckCollection.
	/// </summary>
	public class ProcessStateInspectionStatusCheckCollection : BusinessComponentCollection, IProcessStateInspectionStatusCheckCollection
	{
		public int ProcessStateStatusCheck
		{
			// Filters by the owning check's key only; no type filter is offered for inspection
			// items.
			get { return GetFilter("ProcessStateStatusCheck"); }
			set { SetFilter("ProcessStateStatusCheck", value); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateReviewStatusCheck: an item of a status check.
	/// </summary>
	public class ProcessStateReviewStatusCheck : BusinessComponent, IProcessStateReviewStatusCheck
	{
		public int ProcessStateReviewStatusCheckKey
		{
			get { return GetInt("ProcessStateReviewStatusCheckKey"); }
			set { SetValue("ProcessStateReviewStatusCheckKey", value); }
		}

		public IReviewType ReviewType
		{
			// Read-only reference to the review type this item checks.
			get { return (IReviewType)GetReference("ReviewType"); }
		}

		public IProcessStateStatusCheck ProcessStateStatusCheck
		{
			get { return (IProcessStateStatusCheck)GetReference("ProcessStateStatusCheck"); }
		}
	}

	/// <summary>
	/// Summary description for ProcessStateReviewStatusCheckCollection.
	/// </summary>
	public class ProcessStateReviewStatusCheckCollection : BusinessComponentCollection, IProcessStateReviewStatusCheckCollection
	{
		public int ProcessStateStatusCheck
		{
			// Filters by the owning check's key only; review items have no type filter here.
			get { return GetFilter("ProcessStateStatusCheck"); }
			set { SetFilter("ProcessStateStatusCheck", value); }
		}
	}
}
