using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the inspection detail types of a milestone: the license type's grid, without the milestone column.
	/// </summary>
	public class TradeInspectionDetailTypes : TradeInspectionDetailsAddOn
	{
		override protected void OnInit(EventArgs e)
		{
			// Base first, so gridColumn5, the milestone column, stays bound and added, only
			// hidden.
			base.OnInit(e);
			this.gridColumn5.Visible = false;
		}
	}
}
