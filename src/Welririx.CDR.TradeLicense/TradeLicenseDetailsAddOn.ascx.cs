/*
 * Lays out the detail types grid, bound under moniker DetailTypes and keyed by
 * LicenseDetailTypeKey. Adding a row goes to rule OnCreateDetailType, double-clicking goes to
 * OnEditDetailType and deleting goes to OnDeleteDetailType.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the license detail types of a license type, with the milestone of each.
	/// </summary>
	public class TradeLicenseDetailsAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridLicenseDetails;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcClassName;
		/// <summary>
		/// The milestone code column. The milestone subclass hides it after base.OnInit has added
		/// it.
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
			this.gridLicenseDetails.Moniker = "DetailTypes";
			this.gridLicenseDetails.KeyColumn = "gcKey";
			this.gcKey.Bind = "LicenseDetailTypeKey";
			this.gridLicenseDetails.Columns.Add(this.gcKey);
			this.gcDescription.Bind = "Description";
			this.gridLicenseDetails.Columns.Add(this.gcDescription);
			this.gcClassName.Bind = "ClassName";
			this.gridLicenseDetails.Columns.Add(this.gcClassName);
			this.gridColumn5.Bind = "AddOnProcessState.Code";
			this.gridLicenseDetails.Columns.Add(this.gridColumn5);
			this.gridLicenseDetails.OnAddRuleId = "OnCreateDetailType";
			this.gridLicenseDetails.OnDoubleClickRuleId = "OnEditDetailType";
			this.gridLicenseDetails.OnDeleteRuleId = "OnDeleteDetailType";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
