using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the license detail types of a milestone: the license type's grid, without the milestone column.
	/// </summary>
	public class TradeLicenseDetails : TradeLicenseDetailsAddOn
	{
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// gridColumn5 is the milestone column. It is hidden only after base.OnInit has bound
			// it and added it to the grid.
			this.gridColumn5.Visible = false;
		}
	}
}
