/*
 * Sets up the review items grid of a status check over its ProcessStateReviewStatusChecks, with
 * type key, code and description, keyed by gcKey and deleting through OnCheckTypeGridDelete.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The items of a status check on the review types that must be approved; the first column takes the key of the type picked in the popup.
	/// </summary>
	public class TradeProcessManagerStatusCheckReview : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gCheckTypeReview;
		/// <summary>
		/// Bound to the review type's key, so it follows the type set through gcType's lookup;
		/// gcKey, not this column, identifies the row.
		/// </summary>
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
			this.gCheckTypeReview.Moniker = "ProcessStateStatusCheck.ProcessStateReviewStatusChecks";
			this.gCheckTypeReview.KeyColumn = "gcKey";
			this.gcTypeKey.Bind = "ReviewType.ReviewTypeKey";
			this.gCheckTypeReview.Columns.Add(this.gcTypeKey);
			this.gcType.Bind = "ReviewType.Code";
			this.gcType.LookupRule = "OnTradeLicenseProcessStateCheckTypesPopup";
			this.gCheckTypeReview.Columns.Add(this.gcType);
			this.gcDescription.Bind = "ReviewType.Description";
			this.gCheckTypeReview.Columns.Add(this.gcDescription);
			this.gcKey.Bind = "ProcessStateReviewStatusCheckKey";
			this.gCheckTypeReview.Columns.Add(this.gcKey);
			this.gCheckTypeReview.OnDeleteRuleId = "OnCheckTypeGridDelete";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
