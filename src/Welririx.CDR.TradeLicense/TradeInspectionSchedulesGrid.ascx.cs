using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the periodic inspection schedules of a milestone: the license type's grid, on the milestone's collection.
	/// </summary>
	public class TradeInspectionSchedulesGrid : TradeInspectionSchedulesGridAddOn
	{
	}
}
