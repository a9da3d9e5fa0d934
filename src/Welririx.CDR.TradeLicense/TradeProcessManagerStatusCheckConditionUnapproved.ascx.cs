using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The items of a status check on the condition types that must not be left unapproved: the grid of the
	/// condition approval check.
	/// </summary>
	public class TradeProcessManagerStatusCheckConditionUnapproved : TradeProcessManagerStatusCheckConditionApproval
	{
	}
}
