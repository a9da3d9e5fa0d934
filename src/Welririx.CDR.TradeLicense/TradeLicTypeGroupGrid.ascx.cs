using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the license types linked to a group, keyed by each license type's key. Rows can
	/// only be deleted here, through OnDeleteLicTypeGroupLink; there is no add rule or lookup.
	/// </summary>
	public class TradeLicTypeGroupGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid grLicTypeGroupLink;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLicType;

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
			this.grLicTypeGroupLink.Moniker = "LicTypeGroupLinkCollection";
			this.grLicTypeGroupLink.KeyColumn = "gcKey";
			this.gcKey.Bind = "LicenseType.LicenseTypeKey";
			this.grLicTypeGroupLink.Columns.Add(this.gcKey);
			this.gcLicType.Bind = "LicenseType.LicenseType";
			this.grLicTypeGroupLink.Columns.Add(this.gcLicType);
			this.grLicTypeGroupLink.OnDeleteRuleId = "OnDeleteLicTypeGroupLink";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
