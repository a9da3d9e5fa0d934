using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of an additional deposit fee type: the TradeFeeAdditionalSetup page, under the name that the applet opens it by, with its fee library code and the initial deposit it adds to; the delinquency exemption is hidden while "CDR Billing" is not licensed.
	/// </summary>
	public class TradeFeeAdditionalDeposit : TradeFeeAdditionalSetup
	{
		protected Welririx.UI.Web.Controls.EditBox ebFeeCode;
		protected Welririx.UI.Web.Controls.CheckBox cbDelinquencyExempt;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			// The controls are set up before the base page initializes.
			base.OnInit(e);
		}

		/// <summary>
		/// Quantity and value name the same change rule, so a change to either drop-down is handled
		/// the same way.
		/// </summary>
		private void InitializeComponent()
		{
			FeeTypePageControls.Initialize(this.ebFeeCode, this.ebFeeDescription, this.ebFeeGroup, this.ebEffectiveDate, this.ebExpireDate,
				this.ebProcessState, this.ebConditionFormula, this.ddbFeeQty, this.ddbFeeValue);
			this.ddbFeeQty.ChangeRule = "OnAdditionalDepositQtyValueSwap";
			this.ddbFeeValue.ChangeRule = "OnAdditionalDepositQtyValueSwap";
			this.uccQtySwap.Src = "TradeFeeSetupQty.ascx";
			this.uccValueSwap.Src = "TradeFeeSetupValue.ascx";
			this.cbDelinquencyExempt.Visible = false;
			FeeTypePageControls.Bind(this.ebInitialDeposit, "InitialDepositFeeLibraryType.FeeDescription", "OnInitialDepositFeeTypePopup");
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
