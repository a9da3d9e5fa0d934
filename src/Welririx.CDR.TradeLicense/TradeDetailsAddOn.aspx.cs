/*
 * Binds a "DetailType" record to the boxes and check box of an add-on detail page. During OnInit,
 * InitializeComponent sets each control's moniker and bound property, gives ClassName its lookup
 * rule, disables ebProcessState and attaches Page_Load, all before base.OnInit.
 */
using System;

namespace Welririx.CDR.TradeLicense 
{
	public class TradeDetailsAddOn : Welririx.UI.Web.Controls.InfoViewerPage 
	{
		/// <summary>
		/// ebConditionFormula, ebConditionFormulaKey, bSelectPage, nbDetail and Groupbox2 receive
		/// no moniker or bind in this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.CheckBox cbStartup;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		/// <summary>
		/// This is the only box given a LookupRule, set to "OnSelectPage".
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ClassName;
		protected Welririx.UI.Web.Controls.EditBox Path;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.Button bSelectPage;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;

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
			this.ebDescription.Moniker = "DetailType";
			this.ebDescription.Bind = "Description";
			this.ClassName.Moniker = "DetailType";
			this.ClassName.Bind = "ClassName";
			this.ClassName.LookupRule = "OnSelectPage";
			this.Path.Moniker = "DetailType";
			this.Path.Bind = "PagePath";
			this.ebOrderNo.Moniker = "DetailType";
			this.ebOrderNo.Bind = "DisplayOrder";
			this.ebEffectiveDate.Moniker = "DetailType";
			this.ebEffectiveDate.Bind = "EffectiveDate";
			this.ebExpireDate.Moniker = "DetailType";
			this.ebExpireDate.Bind = "ExpireDate";
			this.cbStartup.Moniker = "DetailType";
			this.cbStartup.Bind = "IsShownInStartLicense";
			this.ebProcessState.Moniker = "DetailType";
			this.ebProcessState.Bind = "AddOnProcessState.Code";
			this.ebProcessState.Enabled = false;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
