/*
 * Grid of review types linked to a group, over ReviewTypeGroupLinkCollection, showing code and
 * description, keyed by the linked review type's key.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the review types linked to a group: adding picks them in the review type popup.
	/// </summary>
	public class TradeReviewTypeGroupGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Adding runs the OnReviewTypePopup rule; no column has a lookup, so that popup is the
		/// only way to pick a type here.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid grReviewTypeGroupLink;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewType;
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
			this.grReviewTypeGroupLink.Moniker = "ReviewTypeGroupLinkCollection";
			this.grReviewTypeGroupLink.KeyColumn = "gcKey";
			this.gcKey.Bind = "ReviewType.ReviewTypeKey";
			this.grReviewTypeGroupLink.Columns.Add(this.gcKey);
			this.gcReviewType.Bind = "ReviewType.Code";
			this.grReviewTypeGroupLink.Columns.Add(this.gcReviewType);
			this.gcDescription.Bind = "ReviewType.Description";
			this.grReviewTypeGroupLink.Columns.Add(this.gcDescription);
			this.grReviewTypeGroupLink.OnAddRuleId = "OnReviewTypePopup";
			this.grReviewTypeGroupLink.OnDeleteRuleId = "OnDeleteReviewTypeGroupLink";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
