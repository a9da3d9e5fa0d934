/*
 * Search view of status codes over StatusCodeLink: ebCode filters by code, and the grid shows code
 * and description, keyed by code, running OnSelect on double-click.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The search view of a license type's status codes: by code, in force today only unless unchecked.
	/// </summary>
	public class TradeStatusCodePopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebCode;
		/// <summary>
		/// Set checked on every init and given no Bind, unlike ebCode.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbEffectiveOnly;
		protected Welririx.UI.Web.Controls.Grid gStatusCodes;
		protected Welririx.UI.Web.Controls.GridColumn gcCode;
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
			this.ebCode.Bind = "StatusCodeLink.TradeStatusCode.Code";
			this.cbEffectiveOnly.Checked = true;
			this.gStatusCodes.Moniker = "Welririx.CDR.TradeLicense.StatusCodeLink";
			this.gStatusCodes.KeyColumn = "gcCode";
			this.gcCode.Bind = "StatusCodeLink.TradeStatusCode.Code";
			this.gStatusCodes.Columns.Add(this.gcCode);
			this.gcDescription.Bind = "StatusCodeLink.TradeStatusCode.Description";
			this.gStatusCodes.Columns.Add(this.gcDescription);
			this.gStatusCodes.OnDoubleClickRuleId = "OnSelect";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
