/*
 * Binds the grid to condition types, keyed by ConditionTypeKey; edits submit through
 * OnEditConditionType and deletions through OnDeleteConditionType. The milestone and the formula
 * each fill two columns from one reference, a shown name and a key.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the condition types of a license type or of a milestone: their add-on milestone and add-on condition formula, picked with their popups. Rows are added by the grid itself and submitted to OnEditConditionType.
	/// </summary>
	public class TradeConditionTypesGridAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridConditionTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		/// <summary>
		/// Shows the add-on milestone's code; its lookup rule OnApTypePopup picks one, and
		/// gcProcessStateKey carries that milestone's key.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcProcessState;
		protected Welririx.UI.Web.Controls.GridColumn gcProcessStateKey;
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;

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
			this.gridConditionTypes.Moniker = "ConditionType";
			this.gridConditionTypes.KeyColumn = "gcKey";
			this.gcKey.Bind = "ConditionTypeKey";
			this.gridConditionTypes.Columns.Add(this.gcKey);
			this.gcType.Bind = "Code";
			this.gridConditionTypes.Columns.Add(this.gcType);
			this.gcDescription.Bind = "Description";
			this.gridConditionTypes.Columns.Add(this.gcDescription);
			this.gcProcessState.Bind = "AddOnProcessState.Code";
			this.gcProcessState.LookupRule = "OnApTypePopup";
			this.gridConditionTypes.Columns.Add(this.gcProcessState);
			this.gcProcessStateKey.Bind = "AddOnProcessState.ProcessStateKey";
			this.gridConditionTypes.Columns.Add(this.gcProcessStateKey);
			this.gcCondition.Bind = "AddOnConditionFormula.HandlerDisplayName";
			this.gcCondition.LookupRule = "OnConditionFormulaRule";
			this.gridConditionTypes.Columns.Add(this.gcCondition);
			this.gcConditionKey.Bind = "AddOnConditionFormula.HandlerKey";
			this.gridConditionTypes.Columns.Add(this.gcConditionKey);
			this.gridConditionTypes.OnUpdateRuleId = "OnEditConditionType";
			this.gridConditionTypes.OnDeleteRuleId = "OnDeleteConditionType";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
