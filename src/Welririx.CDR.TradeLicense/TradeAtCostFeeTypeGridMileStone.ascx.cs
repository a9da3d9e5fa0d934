using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the at-cost fee types of a milestone: the license type's grid, without the milestone column.
	/// </summary>
	public class TradeAtCostFeeTypeGridMileStone : TradeAtCostFeeTypeGrid
	{
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// After base.OnInit, so the column is set up and added first.
			this.gcProcess1.Visible = false;
		}
	}
}
