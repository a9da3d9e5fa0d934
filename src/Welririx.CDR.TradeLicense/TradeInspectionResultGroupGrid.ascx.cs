/*
 * Lays out a grid over InspectionResultGroupLinkCollection with the linked result's code and
 * description; only a delete rule is set, and the code column has lookup rule
 * "OnInspectionResPopup".
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the inspection results linked to a group: a result is typed by its code, or looked up.
	/// </summary>
	public class TradeInspectionResultGroupGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Keyed by the code column, so a row's key is the result code.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid grInspectionResultGroupLink;
		protected Welririx.UI.Web.Controls.GridColumn gcInspectionResult;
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
			this.grInspectionResultGroupLink.Moniker = "InspectionResultGroupLinkCollection";
			this.grInspectionResultGroupLink.KeyColumn = "gcInspectionResult";
			this.gcInspectionResult.Bind = "InspectionResult.Code";
			this.gcInspectionResult.LookupRule = "OnInspectionResPopup";
			this.grInspectionResultGroupLink.Columns.Add(this.gcInspectionResult);
			this.gcDescription.Bind = "InspectionResult.Description";
			this.grInspectionResultGroupLink.Columns.Add(this.gcDescription);
			this.grInspectionResultGroupLink.OnDeleteRuleId = "OnDeleteInspectionResultGroupLink";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
