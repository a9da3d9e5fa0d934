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

		private static DropDownItem Item(string sValue)
		{
			DropDownItem ddItem = new DropDownItem();
			ddItem.ID = sValue;
			ddItem.Text = sValue;
			ddItem.Value = sValue;
			return ddItem;
		}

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
			this.ebFeeCode.Moniker = "FeeType";
			this.ebFeeCode.Bind = "FeeLibraryType.FeeCode";
			this.ebFeeCode.LookupRule = "OnFeeLibraryPopup";
			this.ebFeeDescription.Moniker = "FeeType";
			this.ebFeeDescription.Bind = "FeeLibraryType.FeeDescription";
			this.ebFeeGroup.Moniker = "FeeType";
			this.ebFeeGroup.Bind = "FeeGroup";
			this.ebEffectiveDate.Moniker = "FeeType";
			this.ebEffectiveDate.Bind = "EffectiveDate";
			this.ebExpireDate.Moniker = "FeeType";
			this.ebExpireDate.Bind = "ExpireDate";
			this.ebProcessState.Moniker = "FeeType";
			this.ebProcessState.Bind = "AddOnProcessState.Code";
			this.ebProcessState.LookupRule = "OnProcessDefultMileStone";
			this.ebConditionFormula.Moniker = "FeeType";
			this.ebConditionFormula.Bind = "AddOnConditionFormula.HandlerDisplayName";
			this.ebConditionFormula.LookupRule = "OnFeeConditionFormulaPopup";
			this.ddbFeeQty.AddItem(Item("QtyDecimalValue"));
			this.ddbFeeQty.AddItem(Item("QtyCalculationID"));
			this.ddbFeeValue.AddItem(Item("ValDecimalValue"));
			this.ddbFeeValue.AddItem(Item("ValCalculationID"));
			this.ddbFeeQty.ChangeRule = "OnAdditionalDepositQtyValueSwap";
			this.ddbFeeValue.ChangeRule = "OnAdditionalDepositQtyValueSwap";
			this.uccQtySwap.Src = "TradeFeeSetupQty.ascx";
			this.uccValueSwap.Src = "TradeFeeSetupValue.ascx";
			this.cbDelinquencyExempt.Visible = false;
			this.ebInitialDeposit.Moniker = "FeeType";
			this.ebInitialDeposit.Bind = "InitialDepositFeeLibraryType.FeeDescription";
			this.ebInitialDeposit.LookupRule = "OnInitialDepositFeeTypePopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
