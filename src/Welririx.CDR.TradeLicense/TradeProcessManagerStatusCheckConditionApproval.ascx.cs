/*
 * Code-behind for a grid bound to the condition status checks of ProcessStateStatusCheck, showing
 * each condition type's key, code and description, with the check's own key as grid key. Picking a
 * code runs a lookup rule, and deleting a row runs OnCheckTypeGridDelete.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The items of a status check on the condition types that must be approved; the first column takes the key of the type picked in the popup.
	/// </summary>
	public class TradeProcessManagerStatusCheckConditionApproval : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gCheckTypeCond;
		protected Welririx.UI.Web.Controls.GridColumn gcTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;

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
			this.gCheckTypeCond.Moniker = "ProcessStateStatusCheck.ProcessStateConditionStatusChecks";
			this.gCheckTypeCond.KeyColumn = "gcKey";
			this.gcTypeKey.Bind = "ConditionType.ConditionTypeKey";
			this.gCheckTypeCond.Columns.Add(this.gcTypeKey);
			this.gcType.Bind = "ConditionType.Code";
			this.gcType.LookupRule = "OnTradeLicenseProcessStateCheckTypesPopup";
			this.gCheckTypeCond.Columns.Add(this.gcType);
			this.gcDescription.Bind = "ConditionType.Description";
			this.gCheckTypeCond.Columns.Add(this.gcDescription);
			this.gcKey.Bind = "ProcessStateConditionStatusCheckKey";
			this.gCheckTypeCond.Columns.Add(this.gcKey);
			this.gCheckTypeCond.OnDeleteRuleId = "OnCheckTypeGridDelete";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
