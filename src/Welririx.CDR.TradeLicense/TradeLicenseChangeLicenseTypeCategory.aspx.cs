/*
 * Binds the page's two edit boxes to the same component under moniker LicenseType. One shows the
 * license type and is disabled, so it cannot be edited. The other shows the type's category name
 * and looks it up through rule OnCategoryPopup.
 */
using System;
using System.ComponentModel;
using System.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page that moves a license type to another category, picked with the category lookup.
	/// </summary>
	public class TradeLicenseChangeLicenseTypeCategory : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbChangeLicenseTypeCategory;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.EditBox ebCategory;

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
			this.ebLicenseType.Moniker = "LicenseType";
			this.ebLicenseType.Bind = "LicenseType";
			this.ebLicenseType.Enabled = false;
			this.ebCategory.Moniker = "LicenseType";
			this.ebCategory.Bind = "LicenseTypeCategory.CategoryName";
			this.ebCategory.LookupRule = "OnCategoryPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
