using System;
using System.ComponentModel;
using System.Diagnostics;

using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Core.Data;
using Welririx.Exceptions;

namespace Welririx.CDR.TradeLicense
{
	public class TradeProcessManagerTree : Page
	{
	  #region ControlDeclarations
	  protected NavigationBar nbTradeProcessManager;
	  protected Tree trProcessManagerTree;
	  protected MenuCommand mcCreateFeeGroup;
	  protected MenuCommand mcCreateFeeType;
	  protected TreeNodeWeb treeNodePermitSetup;
	  protected GroupBox GroupBox1;
	  protected GroupBox GroupBox2;
	  protected Welririx.UI.Web.Controls.Splitter Splitter1;
	  protected UserControlContainer uccTypes;
	   #endregion
   private void Page_Load(object sender, System.EventArgs e)
	{

	}

	  #region Web Form Designer generated code
	   protected override void OnInit(EventArgs e)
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
		base.HeaderTitle = "Process Manager";
		this.Load += new System.EventHandler(this.Page_Load);

	  }
	  #endregion
	} // Class
}
