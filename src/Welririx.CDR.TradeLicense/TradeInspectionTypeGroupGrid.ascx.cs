/*
 * Lays out the grid of inspection types linked to a group, bound under moniker
 * InspectionTypeGroupLinkCollection. Adding a row goes to rule OnInspectionTypePopup and deleting
 * one goes to OnDeleteInspectionTypeGroupLink.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the inspection types linked to a group: adding picks them in the inspection type popup.
	/// </summary>
	public class TradeInspectionTypeGroupGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid grInspectionTypeGroupLink;
		/// <summary>
		/// Bound to the linked inspection type's key rather than to a link key, so each row is
		/// identified by its inspection type.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcInspectionType;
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
			this.grInspectionTypeGroupLink.Moniker = "InspectionTypeGroupLinkCollection";
			this.grInspectionTypeGroupLink.KeyColumn = "gcKey";
			this.gcKey.Bind = "InspectionType.InspectionTypeKey";
			this.grInspectionTypeGroupLink.Columns.Add(this.gcKey);
			this.gcInspectionType.Bind = "InspectionType.Code";
			this.grInspectionTypeGroupLink.Columns.Add(this.gcInspectionType);
			this.gcDescription.Bind = "InspectionType.Description";
			this.grInspectionTypeGroupLink.Columns.Add(this.gcDescription);
			this.grInspectionTypeGroupLink.OnAddRuleId = "OnInspectionTypePopup";
			this.grInspectionTypeGroupLink.OnDeleteRuleId = "OnDeleteInspectionTypeGroupLink";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
