/*
 * Lists a milestone's status checks from LicenseProcessState.ProcessStateStatusChecks, with title,
 * check type, effective date and expire date, keyed by the status check key.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The status checks of a milestone: adding one, or opening one, opens the status check page.
	/// </summary>
	public class TradeProcessManagerTabStatusCheck : System.Web.UI.UserControl
	{
		/// <summary>
		/// Among the status check controls here, only this grid names add and double-click rules as
		/// well as a delete rule.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gTradeStatusChecks;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcTitle;
		protected Welririx.UI.Web.Controls.GridColumn gcCheckType;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;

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
			this.gTradeStatusChecks.Moniker = "LicenseProcessState.ProcessStateStatusChecks";
			this.gTradeStatusChecks.KeyColumn = "gcKey";
			this.gcKey.Bind = "ProcessStateStatusCheckKey";
			this.gTradeStatusChecks.Columns.Add(this.gcKey);
			this.gcTitle.Bind = "Title";
			this.gTradeStatusChecks.Columns.Add(this.gcTitle);
			this.gcCheckType.Bind = "CheckType";
			this.gTradeStatusChecks.Columns.Add(this.gcCheckType);
			this.gcEffectiveDate.Bind = "EffectiveDate";
			this.gTradeStatusChecks.Columns.Add(this.gcEffectiveDate);
			this.gcExpireDate.Bind = "ExpireDate";
			this.gTradeStatusChecks.Columns.Add(this.gcExpireDate);
			this.gTradeStatusChecks.OnAddRuleId = "OnTradeStatusCheckAdd";
			this.gTradeStatusChecks.OnDoubleClickRuleId = "OnTradeStatusCheckChange";
			this.gTradeStatusChecks.OnDeleteRuleId = "OnTradeStatusCheckDelete";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
