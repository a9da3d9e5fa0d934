/*
 * A page, not a user control, listing ReviewDetailTypes with key, review type code, description
 * and class name; double-clicking a row runs the OnSelect rule.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the review detail types popup: the review detail types that have a page.
	/// </summary>
	public class TradeReviewDetailsPopup : Page
	{
		protected Welririx.UI.Web.Controls.Grid DetailTypeGrid;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcClassName;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Runs before base.OnInit so the grid is configured and Page_Load attached before the
			// page loads.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.DetailTypeGrid.Moniker = "ReviewDetailTypes";
			this.DetailTypeGrid.KeyColumn = "gcKey";
			this.gcKey.Bind = "ReviewDetailTypeKey";
			this.DetailTypeGrid.Columns.Add(this.gcKey);
			this.gcReviewType.Bind = "ReviewType.Code";
			this.DetailTypeGrid.Columns.Add(this.gcReviewType);
			this.gcDescription.Bind = "Description";
			this.DetailTypeGrid.Columns.Add(this.gcDescription);
			this.gcClassName.Bind = "ReviewDetailType.ClassName";
			this.DetailTypeGrid.Columns.Add(this.gcClassName);
			this.DetailTypeGrid.OnDoubleClickRuleId = "OnSelect";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
