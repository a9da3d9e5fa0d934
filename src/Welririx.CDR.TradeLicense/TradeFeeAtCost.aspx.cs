using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of an at-cost fee type: the TradeFeeAtCostSetup page, under the name that the applet opens it by, with its fee library code; what it is charged for (AmtInspection or AmtReview) swaps in the inspection or review types it is charged for.
	/// </summary>
	public class TradeFeeAtCost : TradeFeeAtCostSetup
	{
		protected Welririx.UI.Web.Controls.EditBox ebFeeCode;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			// The controls are set up before the base setup page initializes.
			base.OnInit(e);
		}

		/// <summary>
		/// The quantity and value drop-downs share one change rule. The swaps load the decimal
		/// controls by file name.
		/// </summary>
		private void InitializeComponent()
		{
			FeeTypePageControls.Initialize(this.ebFeeCode, this.ebFeeDescription, this.ebFeeGroup, this.ebEffectiveDate, this.ebExpireDate,
				this.ebProcessState, this.ebConditionFormula, this.ddbFeeQty, this.ddbFeeValue);
			this.ddbFeeQty.ChangeRule = "OnAtCostFeeQtyValueSwap";
			this.ddbFeeValue.ChangeRule = "OnAtCostFeeQtyValueSwap";
			this.uccQtySwap.Src = "TradeFeeAtCostQtyDecimal.ascx";
			this.uccValueSwap.Src = "TradeFeeAtCostValueDecimal.ascx";
			this.ebUsedFor.Moniker = "FeeType";
			this.ebUsedFor.Bind = "UsedFor";
			this.ebUsedFor.ChangeRule = "SwapAtCostSetup";
			this.ebDPDescription.LookupRule = "OnAtCostFeeTypePopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
