/*
 * Ties one edit box to the FeeType's MinimumBalance, typed directly with no lookup;
 * TradeFeeInitialDeposit loads it through uccMinBal.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The minimum balance of an initial deposit, as an amount.
	/// </summary>
	public class TradeFeeInitialValueMinBalanceQty : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebMinBalance;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Bindings are set before base.OnInit raises Init.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebMinBalance.Moniker = "FeeType";
			this.ebMinBalance.Bind = "MinimumBalance";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
