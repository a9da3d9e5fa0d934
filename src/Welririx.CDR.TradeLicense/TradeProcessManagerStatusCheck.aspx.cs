/*
 * Sets up the form for one process state status check, binding its title, dates and check type to
 * the ProcessStateStatusCheck moniker. The check type drop-down gets one item for each name in the
 * TradeProcessStateCheckType enum, using the name as id, text and value. Because the box posts
 * back as soon as the selection changes, the server can react right away.
 */
using System;
using System.ComponentModel;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Exceptions;
using Welririx.UI.Web.Controls;
using Welririx.CDR.TradeLicense;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	public class TradeProcessManagerStatusCheck : Page
	{
	  #region ControlDeclarations
	  protected EditBox ebTradeCheckTitle;
	  protected EditBox ebEffectiveDate;
	  protected GroupBox GroupBox1;
	  protected NavigationBar nbTradeProcessStateStatusCheck;
	  protected DropDownBox ddbStatusChecks;
	  protected UserControlContainer uccCheckTypeGridSwap;
	  protected GroupBox GroupBox4;
	  protected GroupBox GroupBox3;
	  protected HTMLComments HTMLComments1;
	  protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
	  protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
	  #endregion
   private void Page_Load(object sender, System.EventArgs e)
   {
	
   }

   #region Web Form Designer generated code
   /// <summary>
   /// The drop-down items are added in InitializeComponent, so they exist before base.OnInit runs.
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
	  this.ebTradeCheckTitle.Moniker = "ProcessStateStatusCheck";
	  this.ebTradeCheckTitle.Bind = "Title";
	  this.ebEffectiveDate.Moniker = "ProcessStateStatusCheck";
	  this.ebEffectiveDate.Bind = "EffectiveDate";
	  this.ebExpireDate.Moniker = "ProcessStateStatusCheck";
	  this.ebExpireDate.Bind = "ExpireDate";
	  this.ddbStatusChecks.Moniker = "ProcessStateStatusCheck";
	  this.ddbStatusChecks.Bind = "CheckType";
	  this.ddbStatusChecks.AutoPostBack = true;
	  foreach (string sCheckType in Enum.GetNames(typeof(TradeProcessStateCheckType)))
	  {
	  	DropDownItem ddItem = new DropDownItem();
	  	ddItem.ID = sCheckType;
	  	ddItem.Text = sCheckType;
	  	ddItem.Value = sCheckType;
	  	this.ddbStatusChecks.AddItem(ddItem);
	  }
	  this.Load += new System.EventHandler(this.Page_Load);
   }
   #endregion
  } // Class
}
