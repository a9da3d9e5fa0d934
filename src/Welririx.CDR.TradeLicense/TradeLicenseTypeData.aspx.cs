/*
 * Code-behind for the license type edit page. Its edit boxes and drop-down are bound by Moniker
 * and Bind to properties of the LicenseType component, including nested paths such as the formula
 * handler display names. Lookup rules name the handlers that open popups for category, formulas
 * and bill type. The category, bill type and responsible account holder controls are hidden.
 */
using System;
using System.ComponentModel;
using System.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	public class TradeLicenseTypeData : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbCreateTradeApplType;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.EditBox ebCategory;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebAPNoPrefix;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		/// <summary>
		/// Filled in InitializeComponent with one item per DPLevel name, using that name as ID,
		/// text and value. The bound DynamicPORTALDisplayLevel therefore receives the enum name as
		/// a string.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbDPDisplayLevel;
		protected Welririx.UI.Web.Controls.HTMLComments htmlcStdOpProc;
		protected Welririx.UI.Web.Controls.GroupBox gbStdOpProc;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDateFormula;
		protected Welririx.UI.Web.Controls.EditBox ebExpDateFormulaHidden;
		protected Welririx.UI.Web.Controls.EditBox ebNextRenewalFormula;
		protected Welririx.UI.Web.Controls.EditBox ebNextRenewalFormulaHidden;
		protected Welririx.UI.Web.Controls.DropDownBox ddlBillType;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebBillType;
		protected Welririx.UI.Web.Controls.DropDownBox ddbRespAccountHolder;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ebLicenseType.Moniker = "LicenseType";
			this.ebLicenseType.Bind = "LicenseType";
			this.ebCategory.Moniker = "LicenseType";
			this.ebCategory.Bind = "LicenseTypeCategory.CategoryName";
			this.ebCategory.LookupRule = "OnCategoryPopup";
			this.ebCategory.Visible = false;
			this.ebDescription.Moniker = "LicenseType";
			this.ebDescription.Bind = "Description";
			this.ebAPNoPrefix.Moniker = "LicenseType";
			this.ebAPNoPrefix.Bind = "NumberPrefix";
			this.ebEffectiveDate.Moniker = "LicenseType";
			this.ebEffectiveDate.Bind = "EffectiveDate";
			this.ebExpireDate.Moniker = "LicenseType";
			this.ebExpireDate.Bind = "ExpireDate";
			this.ddbDPDisplayLevel.Moniker = "LicenseType";
			this.ddbDPDisplayLevel.Bind = "DynamicPORTALDisplayLevel";
			foreach (string sLevel in Enum.GetNames(typeof(DPLevel)))
			{
				Welririx.UI.Web.Controls.DropDownItem ddItem = new Welririx.UI.Web.Controls.DropDownItem();
				ddItem.ID = sLevel;
				ddItem.Text = sLevel;
				ddItem.Value = sLevel;
				this.ddbDPDisplayLevel.AddItem(ddItem);
			}
			this.ebExpireDateFormula.Moniker = "LicenseType";
			this.ebExpireDateFormula.Bind = "ExpirationDateFormula.HandlerDisplayName";
			this.ebExpireDateFormula.LookupRule = "OnExpireDateFormulaPopup";
			this.ebNextRenewalFormula.Moniker = "LicenseType";
			this.ebNextRenewalFormula.Bind = "NextRenewalDateFormula.HandlerDisplayName";
			this.ebNextRenewalFormula.LookupRule = "OnNextRenewalDateFormulaPopup";
			this.ebBillType.LookupRule = "OnBillTypePopup";
			this.ebBillType.Visible = false;
			this.ddbRespAccountHolder.Visible = false;
			this.ddlBillType.Visible = false;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
