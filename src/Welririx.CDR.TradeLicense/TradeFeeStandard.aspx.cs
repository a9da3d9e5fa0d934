using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of a standard fee type: the TradeFeeSetup page, under the name that the applet opens it by, with its fee library code and the billing fields, hidden while "CDR Billing" is not licensed.
	/// </summary>
	public class TradeFeeStandard : TradeFeeSetup
	{
		protected Welririx.UI.Web.Controls.EditBox ebFeeCode;
		protected Welririx.UI.Web.Controls.EditBox ebPenaltyAssessmentCode;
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
		/// The fields inherited from TradeFeeSetup are wired first, then the select rules and the
		/// swap sources for quantity and value. Penalty assessment and delinquency fields always
		/// start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			FeeTypePageControls.Initialize(this.ebFeeCode, this.ebFeeDescription, this.ebFeeGroup, this.ebEffectiveDate, this.ebExpireDate,
				this.ebProcessState, this.ebConditionFormula, this.ddbFeeQty, this.ddbFeeValue);
			this.ddbFeeQty.ChangeRule = "OnFeeQtySelect";
			this.ddbFeeValue.ChangeRule = "OnFeeValueSelect";
			this.uccQtySwap.Src = "TradeFeeSetupQty.ascx";
			this.uccValueSwap.Src = "TradeFeeSetupValue.ascx";
			this.ebPenaltyAssessmentCode.Visible = false;
			this.cbDelinquencyExempt.Visible = false;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
