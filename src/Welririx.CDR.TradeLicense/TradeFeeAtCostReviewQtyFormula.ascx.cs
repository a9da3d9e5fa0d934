/*
 * Ties one edit box to the FeeType's QuantityFormula.HandlerDisplayName; its lookup runs rule
 * "OnFeeReviewQtyCalcIDPopup" to pick the formula.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The quantity of an at-cost fee on reviews, by a formula.
	/// </summary>
	public class TradeFeeAtCostReviewQtyFormula : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebReviewQtyCalcID;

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
			this.ebReviewQtyCalcID.Moniker = "FeeType";
			this.ebReviewQtyCalcID.Bind = "QuantityFormula.HandlerDisplayName";
			this.ebReviewQtyCalcID.LookupRule = "OnFeeReviewQtyCalcIDPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
