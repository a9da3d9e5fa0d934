/*
 * Grid of review results linked to a group, over ReviewResultGroupLinkCollection, showing each
 * result's code and description; deleting names OnDeleteReviewResultGroupLink.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the review results linked to a group: a result is typed by its code, or looked up.
	/// </summary>
	public class TradeReviewResultGroupGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid grReviewResultGroupLink;
		/// <summary>
		/// The grid's key column, so a link row is identified by its result code; its lookup names
		/// OnReviewResPopup.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcReviewResult;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;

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
			this.grReviewResultGroupLink.Moniker = "ReviewResultGroupLinkCollection";
			this.grReviewResultGroupLink.KeyColumn = "gcReviewResult";
			this.gcReviewResult.Bind = "ReviewResult.Code";
			this.gcReviewResult.LookupRule = "OnReviewResPopup";
			this.grReviewResultGroupLink.Columns.Add(this.gcReviewResult);
			this.gcDescription.Bind = "ReviewResult.Description";
			this.grReviewResultGroupLink.Columns.Add(this.gcDescription);
			this.grReviewResultGroupLink.OnDeleteRuleId = "OnDeleteReviewResultGroupLink";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
