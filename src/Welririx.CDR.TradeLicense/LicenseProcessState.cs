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
	/// What the milestone collections share: the license type they load for.
	/// </summary>
	public interface ILicenseProcessStateCollectionBase
	{
		int LicenseType { get; set; }
	}

	/// <summary>
	/// The milestones of a license type.
	/// </summary>
	public interface ILicenseProcessStateCollection : IComponentCollection, ILicenseProcessStateCollectionBase
	{
		void SetOrderBy(string column, OrderByDirection direction);
	}
}
