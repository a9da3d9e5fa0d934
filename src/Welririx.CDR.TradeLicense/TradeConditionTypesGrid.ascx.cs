using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the condition types of a milestone: the license type's grid, on the milestone's collection.
	/// </summary>
	public class TradeConditionTypesGrid : TradeConditionTypesGridAddOn
	{
	}
}
