/*
 * Binds the grid to the fee type's review types, reading code and description through each row's
 * ReviewType and keying rows by ReviewTypeKey; adding raises OnFeeReviewTypePopup, and no update
 * or delete rule is set.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The review types that an at-cost fee type is charged for: adding one picks it in the review type popup.
	/// </summary>
	public class TradeFeeAtCostReviewGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridFeeTypeReview;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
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
			this.gridFeeTypeReview.Moniker = "FeeType.ReviewTypes";
			this.gridFeeTypeReview.KeyColumn = "gcKey";
			this.gcKey.Bind = "ReviewType.ReviewTypeKey";
			this.gridFeeTypeReview.Columns.Add(this.gcKey);
			this.gcType.Bind = "ReviewType.Code";
			this.gridFeeTypeReview.Columns.Add(this.gcType);
			this.gcDescription.Bind = "ReviewType.Description";
			this.gridFeeTypeReview.Columns.Add(this.gcDescription);
			this.gridFeeTypeReview.OnAddRuleId = "OnFeeReviewTypePopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
