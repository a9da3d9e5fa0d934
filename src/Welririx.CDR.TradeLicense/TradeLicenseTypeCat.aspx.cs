using System;
using System.ComponentModel;
using System.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Edit page for a license type category. Its only field is the category name, bound through
	/// the LicenseTypeCategory moniker. Page_Load is empty, so all setup happens in
	/// InitializeComponent.
	/// </summary>
	public class TradeLicenseTypeCat : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebCatName;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the binding and the Load handler are in
		/// place before the Init event and Load fire.
		/// </summary>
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
			this.ebCatName.Moniker = "LicenseTypeCategory";
			this.ebCatName.Bind = "CategoryName";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
