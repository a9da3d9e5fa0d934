/*
 * Ties one edit box to the FeeType's ValueFormula.HandlerDisplayName; its lookup runs rule
 * "OnFeeReviewValueCalcIDPopup" to pick the formula.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The value of an at-cost fee on reviews, by a formula.
	/// </summary>
	public class TradeFeeAtCostReviewValueFormula : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebReviewValueCalcID;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Bindings are set before base.OnInit raises the Init event.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebReviewValueCalcID.Moniker = "FeeType";
			this.ebReviewValueCalcID.Bind = "ValueFormula.HandlerDisplayName";
			this.ebReviewValueCalcID.LookupRule = "OnFeeReviewValueCalcIDPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
