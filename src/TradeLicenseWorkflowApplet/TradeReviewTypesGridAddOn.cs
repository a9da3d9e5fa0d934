/*
 * Sets up a grid of review types when the control initialises. InitializeComponent gives the grid
 * its moniker and makes gcKey, bound to ReviewTypeKey, the key column. It binds each added column
 * to a property path on the review type and attaches popup lookup rules to the process state code
 * and assignment group formula columns. It also names the rule run when a row is updated. The
 * process state and the formula each get a second column bound to their key, beside the displayed
 * code or name.
 */
namespace TradeLicenseWorkflowApplet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    using Welririx.Core.Security;
    using Welririx.Core.Data;
    using Welririx.Core.Business;
    using Welririx.Library;


	/// <summary>
	///		Summary description for TradeReviewTypesGridAddOn.
	/// </summary>
    public class TradeReviewTypesGridAddOn : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Grid gridReviewTypes;
        protected Welririx.UI.Web.Controls.GridColumn gcIsDays;
        protected Welririx.UI.Web.Controls.GridColumn gcCondition;
        protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.GridColumn gcType;
        protected Welririx.UI.Web.Controls.GridColumn gcDescription;
        protected Welririx.UI.Web.Controls.GridColumn gcProcessState;
        protected Welririx.UI.Web.Controls.GridColumn gcProcessStateKey;
        protected Welririx.UI.Web.Controls.GridColumn gcAssignGroupFormula;
        protected Welririx.UI.Web.Controls.GridColumn gcAssignGroupFormulaKey;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        #region Web Form Designer generated code
        override protected void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the grid bindings and rule names are in place
            // before the base initialisation goes on.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridReviewTypes.Moniker = "ReviewType";
            this.gridReviewTypes.KeyColumn = "gcKey";
            this.gcKey.Bind = "ReviewTypeKey";
            this.gridReviewTypes.Columns.Add(this.gcKey);
            this.gcType.Bind = "Code";
            this.gridReviewTypes.Columns.Add(this.gcType);
            this.gcDescription.Bind = "Description";
            this.gridReviewTypes.Columns.Add(this.gcDescription);
            this.gcProcessState.Bind = "AddOnProcessState.Code";
            this.gcProcessState.LookupRule = "OnApTypePopup";
            this.gridReviewTypes.Columns.Add(this.gcProcessState);
            this.gcProcessStateKey.Bind = "AddOnProcessState.ProcessStateKey";
            this.gridReviewTypes.Columns.Add(this.gcProcessStateKey);
            this.gcAssignGroupFormula.Bind = "AssignmentGroupFormula.HandlerDisplayName";
            this.gcAssignGroupFormula.LookupRule = "OnAssignmentGroupFormulaPopup";
            this.gridReviewTypes.Columns.Add(this.gcAssignGroupFormula);
            this.gcAssignGroupFormulaKey.Bind = "AssignmentGroupFormula.HandlerKey";
            this.gridReviewTypes.Columns.Add(this.gcAssignGroupFormulaKey);
            this.gridReviewTypes.OnUpdateRuleId = "OnEditReviewType";
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
