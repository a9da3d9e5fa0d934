using System;
using System.ComponentModel;
using System.Web.Security;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Exceptions;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	public class TradeProcessManagerAllCheckTypesPopup : Page
	{
  #region ControlDeclarations
	  protected EditBox ebCode;
	  protected EditBox ebDescription;
	  protected NavigationBar nbPopup;
	  protected Grid gAllCheckTypes;
	  protected EditBox ebEffDate;
	  protected EditBox ebExpDate;
  #endregion
	private void Page_Load(object sender, System.EventArgs e)
	{

	}

  #region Web Form Designer generated code
	/// <summary>
	/// Page_Load is attached before base.OnInit raises Init. Page_Load is empty, so this page adds
	/// no load-time logic of its own.
	/// </summary>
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
	  this.Load += new System.EventHandler(this.Page_Load);

  }
 #endregion
  } // Class
}
