/*
 * Grid of a license type's status codes over StatusCodes, keyed by code; a code cell's lookup runs
 * OnStatusCodePopup, and add and delete each name a rule.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The status codes of a license type.
	/// </summary>
	public class TradeStatusCodesGrid : System.Web.UI.UserControl
	{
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
			this.gStatusCodes.Moniker = "StatusCodes";
			this.gStatusCodes.KeyColumn = "gcCode";
			this.gcCode.Bind = "TradeStatusCode.Code";
			this.gcCode.LookupRule = "OnStatusCodePopup";
			this.gStatusCodes.Columns.Add(this.gcCode);
			this.gcDescription.Bind = "TradeStatusCode.Description";
			this.gStatusCodes.Columns.Add(this.gcDescription);
			this.gStatusCodes.OnAddRuleId = "OnAddStatusCode";
			this.gStatusCodes.OnDeleteRuleId = "OnDeleteStatusCode";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
