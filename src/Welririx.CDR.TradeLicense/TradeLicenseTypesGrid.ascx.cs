using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Grid of license types. KeyColumn names the column control "gcKey", not a data field, so the
	/// row key is whatever gcKey binds (LicenseTypeKey).
	/// </summary>
	public abstract class TradeLicenseTypesGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gLicenseTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;


		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must precede base.OnInit so the columns are added before the grid
		/// initialises.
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
			this.gLicenseTypes.Moniker = "LicenseTypes";
			this.gLicenseTypes.KeyColumn = "gcKey";
			this.gcKey.Bind = "LicenseTypeKey";
			this.gcType.Bind = "LicenseType";
			this.gcDescription.Bind = "Description";
			this.gLicenseTypes.Columns.Add(this.gcKey);
			this.gLicenseTypes.Columns.Add(this.gcType);
			this.gLicenseTypes.Columns.Add(this.gcDescription);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
