/*
 * Pairs with the quantity formula control: one edit box shows the value formula's display name
 * from the FeeType moniker, and OnFeeValueCalcIDPopup is raised to look one up.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The value of an at-cost fee on inspections, by a formula.
	/// </summary>
	public class TradeFeeAtCostInspectionValueFormula : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebValueCalcID;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebValueCalcID.Moniker = "FeeType";
			this.ebValueCalcID.Bind = "ValueFormula.HandlerDisplayName";
			this.ebValueCalcID.LookupRule = "OnFeeValueCalcIDPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
