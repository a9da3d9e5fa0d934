/*
 * Lays out a grid over InspectionDetailTypes keyed by InspectionDetailTypeKey, showing inspection
 * type code, description, class name and the inspection type's milestone, with create, edit and
 * delete rules.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the inspection detail types of a license type, with the milestone of each one's inspection type.
	/// </summary>
	public class TradeInspectionDetailsAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridInspectionDetails;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcInspType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcClassName;
		/// <summary>
		/// Holds the milestone column; TradeInspectionDetailTypes hides it after base.OnInit has
		/// added it.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;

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
			this.gridInspectionDetails.Moniker = "InspectionDetailTypes";
			this.gridInspectionDetails.KeyColumn = "gcKey";
			this.gcKey.Bind = "InspectionDetailTypeKey";
			this.gridInspectionDetails.Columns.Add(this.gcKey);
			this.gcInspType.Bind = "InspectionType.Code";
			this.gridInspectionDetails.Columns.Add(this.gcInspType);
			this.gcDescription.Bind = "Description";
			this.gridInspectionDetails.Columns.Add(this.gcDescription);
			this.gcClassName.Bind = "ClassName";
			this.gridInspectionDetails.Columns.Add(this.gcClassName);
			this.gridColumn5.Bind = "InspectionType.AddOnProcessState.Code";
			this.gridInspectionDetails.Columns.Add(this.gridColumn5);
			this.gridInspectionDetails.OnAddRuleId = "OnCreateInspectionDetailType";
			this.gridInspectionDetails.OnDoubleClickRuleId = "OnEditInspectionDetailType";
			this.gridInspectionDetails.OnDeleteRuleId = "OnDeleteInspectionDetailType";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
