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
		int ProcessStateStatusCheckKey { get; set; }
		ILicenseProcessState ProcessState { get; }
		TradeProcessStateCheckType CheckType { get; set; }
		IEventHandler CheckFormula { get; }
		string AddedBy { set; }
		DateTime AddedDateTime { set; }
		IComponentCollection ProcessStateConditionStatusChecks { get; }
		IComponentCollection ProcessStateFeeStatusChecks { get; }
		IComponentCollection ProcessStateInspectionStatusChecks { get; }
		IComponentCollection ProcessStateReviewStatusChecks { get; }
	}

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
}
