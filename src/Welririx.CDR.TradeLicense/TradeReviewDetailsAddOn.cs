/*
 * Sets up a grid of review detail types during initialisation. InitializeComponent gives the grid
 * its moniker and makes gridColumn1, bound to ReviewDetailTypeKey, the key column. It binds the
 * other added columns to the review type code, the description, the class name and the process
 * state code reached through the review type. Adding, double-clicking and deleting rows are each
 * tied to a named rule.
 */
namespace Welririx.CDR.TradeLicense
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
	///		Summary description for TradeReviewDetailsAddOn.
	/// </summary>

    public abstract class TradeReviewDetailsAddOn : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.GridColumn gcCondition;
        protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn13;
        /// <summary>
        /// Only gridColumn1 through gridColumn5 are added to this grid; rows are identified by the
        /// value bound in gridColumn1.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gridReviewDetails;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;

		private void Page_Load(object sender, System.EventArgs e)
		{
            base.OnPreRender(e);
		}
        #region Web Form Designer generated code
        override protected void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Bindings and rule names are set before the base initialisation continues.
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridReviewDetails.Moniker = "ReviewDetailTypes";
            this.gridReviewDetails.KeyColumn = "gridColumn1";
            this.gridColumn1.Bind = "ReviewDetailTypeKey";
            this.gridReviewDetails.Columns.Add(this.gridColumn1);
            this.gridColumn2.Bind = "ReviewType.Code";
            this.gridReviewDetails.Columns.Add(this.gridColumn2);
            this.gridColumn3.Bind = "Description";
            this.gridReviewDetails.Columns.Add(this.gridColumn3);
            this.gridColumn4.Bind = "ClassName";
            this.gridReviewDetails.Columns.Add(this.gridColumn4);
            this.gridColumn5.Bind = "ReviewType.AddOnProcessState.Code";
            this.gridReviewDetails.Columns.Add(this.gridColumn5);
            this.gridReviewDetails.OnAddRuleId = "OnCreateReviewDetailType";
            this.gridReviewDetails.OnDoubleClickRuleId = "OnEditReviewDetailType";
            this.gridReviewDetails.OnDeleteRuleId = "OnDeleteReviewDetailType";
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
