using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of an initial deposit fee type: the TradeFeeInitialDepositSetup page, under the name that the applet opens it by, with its fee library code; the delinquency exemption is hidden while "CDR Billing" is not licensed.
	/// </summary>
	public class TradeFeeInitialDeposit : TradeFeeInitialDepositSetup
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
			base.OnInit(e);
		}

		/// <summary>
		/// The minimum balance drop-down gets two choices, a decimal value and a calculation ID.
		/// Its swap starts on the amount control.
		/// </summary>
		private void InitializeComponent()
		{
			FeeTypePageControls.Initialize(this.ebFeeCode, this.ebFeeDescription, this.ebFeeGroup, this.ebEffectiveDate, this.ebExpireDate,
				this.ebProcessState, this.ebConditionFormula, this.ddbFeeQty, this.ddbFeeValue);
			this.ddMinBalance.AddItem(FeeTypePageControls.Item("QtyDecimalValue"));
			this.ddMinBalance.AddItem(FeeTypePageControls.Item("QtyCalculationID"));
			this.ddbFeeQty.ChangeRule = "OnFeeQtySelect";
			this.ddbFeeValue.ChangeRule = "OnFeeValueSelect";
			this.ddMinBalance.ChangeRule = "OnFeeMinBalanceSelect";
			this.uccQtySwap.Src = "TradeFeeSetupQty.ascx";
			this.uccValueSwap.Src = "TradeFeeSetupValue.ascx";
			this.uccMinBal.Src = "TradeFeeInitialValueMinBalanceQty.ascx";
			this.cbDelinquencyExempt.Visible = false;
			FeeTypePageControls.Bind(this.edAdditionalMilestone, "AdditionalDepositMilestone.Code", "OnProcessStateInitialFeePopup");
			FeeTypePageControls.Bind(this.ebPayFeeMilestone, "PayFeeMilestone.Code", "OnProcessStateInitialFeePopup");
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
