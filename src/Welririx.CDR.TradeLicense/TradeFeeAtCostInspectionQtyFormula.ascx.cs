/*
 * Binds one edit box, on the FeeType moniker, to the display name of the quantity formula; its
 * lookup rule, OnFeeQtyCalcIDPopup, is how a formula is picked.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The quantity of an at-cost fee on inspections, by a formula.
	/// </summary>
	public class TradeFeeAtCostInspectionQtyFormula : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebQtyCalcID;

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
			this.ebQtyCalcID.Moniker = "FeeType";
			this.ebQtyCalcID.Bind = "QuantityFormula.HandlerDisplayName";
			this.ebQtyCalcID.LookupRule = "OnFeeQtyCalcIDPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
