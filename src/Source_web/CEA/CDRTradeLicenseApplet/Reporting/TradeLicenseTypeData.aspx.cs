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
		protected Welririx.UI.Web.Controls.DropDownBox ddbDPDisplayLevel;
		protected Welririx.UI.Web.Controls.HTMLComments htmlcStdOpProc;
		protected Welririx.UI.Web.Controls.GroupBox gbStdOpProc;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDateFormula;
		protected Welririx.UI.Web.Controls.EditBox ebExpDateFormulaHidden;
		protected Welririx.UI.Web.Controls.EditBox ebNextRenewalFormula;
		protected Welririx.UI.Web.Controls.EditBox ebNextRenewalFormulaHidden;
		protected Welririx.UI.Web.Controls.DropDownBox ddlBillType;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
