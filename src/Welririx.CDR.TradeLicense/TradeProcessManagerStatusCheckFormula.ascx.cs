/*
 * Binds one edit box to the handler display name of the status check's formula; its lookup names
 * the OnNextStateFormulaPopup rule.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The formula of a status check that evaluates an event.
	/// </summary>
	public class TradeProcessManagerStatusCheckFormula : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebTradeCheckFormula;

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
			this.ebTradeCheckFormula.Moniker = "ProcessStateStatusCheck";
			this.ebTradeCheckFormula.Bind = "CheckFormula.HandlerDisplayName";
			this.ebTradeCheckFormula.LookupRule = "OnNextStateFormulaPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
