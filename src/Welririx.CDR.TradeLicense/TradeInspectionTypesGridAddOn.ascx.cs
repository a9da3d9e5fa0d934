/*
 * Lays out the inspection types grid, bound under moniker InspectionType and keyed by
 * InspectionTypeKey. Each referenced item (the milestone, the two fees and the formulas) gets a
 * display column plus a column bound to its key, so a row carries both what is shown and the key
 * behind it. Of the row actions, only updates are routed, to rule OnEditInspectionType.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the inspection types of a license type or of a milestone: their add-on milestone, maximum inspection fee (its fee code and description typed), formulas and re-inspection fee, picked with their popups; its add-on condition, maximum inspection formula and dates are shown. Rows are added and deleted by the grid itself and submitted to OnEditInspectionType.
	/// </summary>
	public class TradeInspectionTypesGridAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridInspectionTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcProcessState;
		/// <summary>
		/// Paired with gcProcessState: that column shows the milestone's code, and this one holds
		/// its ProcessStateKey.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcProcessStateKey;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeCode;
		protected Welririx.UI.Web.Controls.GridColumn gcMaxInspFee;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcAssignGroupFormula;
		protected Welririx.UI.Web.Controls.GridColumn gcAssignGroupFormulaKey;
		protected Welririx.UI.Web.Controls.GridColumn gcScheduleCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcScheduleConditionKey;
		protected Welririx.UI.Web.Controls.GridColumn gcAddOnCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcAddOnConditionKey;
		protected Welririx.UI.Web.Controls.GridColumn gcMaxInspFormula;
		protected Welririx.UI.Web.Controls.GridColumn gcMaxInspFormulaKey;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;
		protected Welririx.UI.Web.Controls.GridColumn gcReInspFeeFormula;
		protected Welririx.UI.Web.Controls.GridColumn gcReInspFeeFormulaKey;
		protected Welririx.UI.Web.Controls.GridColumn gcReInspFeeCode;
		protected Welririx.UI.Web.Controls.GridColumn gcReInspFee;
		protected Welririx.UI.Web.Controls.GridColumn gcReInspFeeKey;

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
		/// The order of Columns.Add is the cell index order. Inserting a column anywhere ahead of
		/// gcReInspFeeFormula shifts the re-inspection fee cells off their indexes; with one extra
		/// column, for example, the fee key would move from 22 to 23.
		/// </summary>
		private void InitializeComponent()
		{
			this.gridInspectionTypes.Moniker = "InspectionType";
			this.gridInspectionTypes.KeyColumn = "gcKey";
			this.gcKey.Bind = "InspectionTypeKey";
			this.gridInspectionTypes.Columns.Add(this.gcKey);
			this.gcType.Bind = "Code";
			this.gridInspectionTypes.Columns.Add(this.gcType);
			this.gcDescription.Bind = "Description";
			this.gridInspectionTypes.Columns.Add(this.gcDescription);
			this.gcProcessState.Bind = "AddOnProcessState.Code";
			this.gcProcessState.LookupRule = "OnApTypePopup";
			this.gridInspectionTypes.Columns.Add(this.gcProcessState);
			this.gcProcessStateKey.Bind = "AddOnProcessState.ProcessStateKey";
			this.gridInspectionTypes.Columns.Add(this.gcProcessStateKey);
			this.gcFeeCode.Bind = "MaximumInspectionFee.FeeCode";
			this.gridInspectionTypes.Columns.Add(this.gcFeeCode);
			this.gcMaxInspFee.Bind = "MaximumInspectionFee.FeeDescription";
			this.gridInspectionTypes.Columns.Add(this.gcMaxInspFee);
			this.gcFeeTypeKey.Bind = "MaximumInspectionFee.FeeTypeKey";
			this.gridInspectionTypes.Columns.Add(this.gcFeeTypeKey);
			this.gcAssignGroupFormula.Bind = "AssignmentGroupFormula.HandlerDisplayName";
			this.gcAssignGroupFormula.LookupRule = "OnInspectionAssignmentGroupFormulaPopup";
			this.gridInspectionTypes.Columns.Add(this.gcAssignGroupFormula);
			this.gcAssignGroupFormulaKey.Bind = "AssignmentGroupFormula.HandlerKey";
			this.gridInspectionTypes.Columns.Add(this.gcAssignGroupFormulaKey);
			this.gcScheduleCondition.Bind = "ScheduleConditionFormula.HandlerDisplayName";
			this.gcScheduleCondition.LookupRule = "OnScheduleConditionFormulaPopup";
			this.gridInspectionTypes.Columns.Add(this.gcScheduleCondition);
			this.gcScheduleConditionKey.Bind = "ScheduleConditionFormula.HandlerKey";
			this.gridInspectionTypes.Columns.Add(this.gcScheduleConditionKey);
			this.gcAddOnCondition.Bind = "AddOnConditionFormula.HandlerDisplayName";
			this.gridInspectionTypes.Columns.Add(this.gcAddOnCondition);
			this.gcAddOnConditionKey.Bind = "AddOnConditionFormula.HandlerKey";
			this.gridInspectionTypes.Columns.Add(this.gcAddOnConditionKey);
			this.gcMaxInspFormula.Bind = "MaximumInspectionFormula.HandlerDisplayName";
			this.gridInspectionTypes.Columns.Add(this.gcMaxInspFormula);
			this.gcMaxInspFormulaKey.Bind = "MaximumInspectionFormula.HandlerKey";
			this.gridInspectionTypes.Columns.Add(this.gcMaxInspFormulaKey);
			this.gcEffectiveDate.Bind = "EffectiveDate";
			this.gridInspectionTypes.Columns.Add(this.gcEffectiveDate);
			this.gcExpireDate.Bind = "ExpireDate";
			this.gridInspectionTypes.Columns.Add(this.gcExpireDate);
			// the applet sets the re-inspection fee's cells by index: its formula key is column 19, its fee 20 to 22
			this.gcReInspFeeFormula.Bind = "ReInspectionFeeFormula.HandlerDisplayName";
			this.gcReInspFeeFormula.LookupRule = "OnReInspectionFeeFormulaPopup";
			this.gridInspectionTypes.Columns.Add(this.gcReInspFeeFormula);
			this.gcReInspFeeFormulaKey.Bind = "ReInspectionFeeFormula.HandlerKey";
			this.gridInspectionTypes.Columns.Add(this.gcReInspFeeFormulaKey);
			this.gcReInspFeeCode.Bind = "ReInspectionFee.FeeCode";
			this.gcReInspFeeCode.LookupRule = "ReInspectionFeePopup";
			this.gridInspectionTypes.Columns.Add(this.gcReInspFeeCode);
			this.gcReInspFee.Bind = "ReInspectionFee.FeeDescription";
			this.gridInspectionTypes.Columns.Add(this.gcReInspFee);
			this.gcReInspFeeKey.Bind = "ReInspectionFee.FeeTypeKey";
			this.gridInspectionTypes.Columns.Add(this.gcReInspFeeKey);
			this.gridInspectionTypes.OnUpdateRuleId = "OnEditInspectionType";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
