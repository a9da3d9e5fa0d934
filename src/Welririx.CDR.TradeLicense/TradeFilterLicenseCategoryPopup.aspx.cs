/*
 * Lays out the filtered code popup: code and description edit boxes, an effective-only check box,
 * and a grid over FilterCodeCollection with inline add, update and delete rules and double-click
 * "OnSelect".
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the filtered code popup: the code and description to search by, "effective only", and the codes found, edited inline.
	/// </summary>
	public class TradeFilterLicenseCategoryPopup : Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebCode;
		protected Welririx.UI.Web.Controls.EditBox ebDesc;
		protected Welririx.UI.Web.Controls.CheckBox cbEffectiveOnly;
		/// <summary>
		/// Keyed by gcCode, so a row's key is its Code; TradeFilterInspectionResultPopup and
		/// TradeFilterReviewResultPopup inherit this layout unchanged.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFilterCodePopup;
		protected Welririx.UI.Web.Controls.GridColumn gcCode;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;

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
			this.gFilterCodePopup.Moniker = "FilterCodeCollection";
			this.gFilterCodePopup.KeyColumn = "gcCode";
			this.gcCode.Bind = "Code";
			this.gFilterCodePopup.Columns.Add(this.gcCode);
			this.gcDescription.Bind = "Description";
			this.gFilterCodePopup.Columns.Add(this.gcDescription);
			this.gcEffectiveDate.Bind = "EffectiveDate";
			this.gFilterCodePopup.Columns.Add(this.gcEffectiveDate);
			this.gcExpireDate.Bind = "ExpireDate";
			this.gFilterCodePopup.Columns.Add(this.gcExpireDate);
			this.gFilterCodePopup.OnAddRuleId = "OnRowAdd";
			this.gFilterCodePopup.OnUpdateRuleId = "OnRowChange";
			this.gFilterCodePopup.OnDeleteRuleId = "OnRowDelete";
			this.gFilterCodePopup.OnDoubleClickRuleId = "OnSelect";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
