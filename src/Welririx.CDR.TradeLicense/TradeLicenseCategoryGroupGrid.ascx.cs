/*
 * Lays out the grid of license categories linked to a group, bound under moniker
 * LicenseCategoryGroupLinkCollection. Only a delete rule is set, OnDeleteLicenseCategoryGroupLink.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the license categories linked to a group: a category is typed by its code.
	/// </summary>
	public class TradeLicenseCategoryGroupGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid grLicenseCategoryGroupLink;
		/// <summary>
		/// This is also the key column, so rows are identified by category code rather than by a
		/// numeric key.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcLicenseCategory;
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
			this.grLicenseCategoryGroupLink.Moniker = "LicenseCategoryGroupLinkCollection";
			this.grLicenseCategoryGroupLink.KeyColumn = "gcLicenseCategory";
			this.gcLicenseCategory.Bind = "LicenseCategory.Code";
			this.grLicenseCategoryGroupLink.Columns.Add(this.gcLicenseCategory);
			this.gcDescription.Bind = "LicenseCategory.Description";
			this.grLicenseCategoryGroupLink.Columns.Add(this.gcDescription);
			this.grLicenseCategoryGroupLink.OnDeleteRuleId = "OnDeleteLicenseCategoryGroupLink";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
