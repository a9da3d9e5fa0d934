using System;

namespace Welririx.CDR.TradeLicense 
{
	public class TradeDetails : Welririx.UI.Web.Controls.InfoViewerPage 
	{
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ClassName;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.CheckBox cbStartup;
		protected Welririx.UI.Web.Controls.EditBox Path;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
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
