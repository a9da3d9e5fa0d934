/*
 * Ties one edit box to the FeeType's MinimumBalanceFormula.HandlerDisplayName; its lookup runs
 * rule "OnFeeMinBalanceValueCalcIDPopup".
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The minimum balance of an initial deposit, by a formula.
	/// </summary>
	public class TradeFeeInitialValueMinBalanceFormula : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebMinBalanceCalcID;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Bindings are set before base.OnInit raises the Init event, and the Load handler is
			// attached before Load can fire.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebMinBalanceCalcID.Moniker = "FeeType";
			this.ebMinBalanceCalcID.Bind = "MinimumBalanceFormula.HandlerDisplayName";
			this.ebMinBalanceCalcID.LookupRule = "OnFeeMinBalanceValueCalcIDPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
