/*
 * Sets up the web form for editing one license process state. Its main fields bind to the
 * LicenseProcessState moniker by property path. Dotted paths such as DefaultNextState.Code reach
 * into related objects. Three edit boxes name lookup rules that run when the user looks up the
 * default next state, the next state formula or the trade status. Page_Load does nothing, so the
 * form relies on this binding setup.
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
	public class TradeProcessManagerProcessState : Page
	{
	  #region ControlDeclarations
	  protected NavigationBar nbTradeProcessManagerProcessState;
	  protected EditBox ebProcessState;
	  protected GroupBox GroupBox1;
	  protected EditBox ebNextStateFormula;
	  protected EditBox ebDefaultNextState;
	  protected EditBox ebLicenseStatus;
	  protected EditBox ebEffectiveDate;
	  protected EditBox ebNextStateFormulaHidden;
	  protected DropDownItem ddiStatusNone;
	  protected DropDownBox ddbLicenseStatusDate;
	  protected CheckBox cbSetStatusDate;
	  protected HTMLComments hcComments;
	  protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
	  protected CheckBox cbCalcExpireDate;
	  protected Welririx.UI.Web.Controls.GroupBox Groupbox3;
	  protected CheckBox CheckBox1;
	  protected CheckBox cbInitialProcessState;
	  protected CheckBox cbCompletedProcessState;
	  protected EditBox ebDisplayOrder;
	  protected CheckBox cbLicensedPro;
	  protected Welririx.UI.Web.Controls.EditBox ebLicensedProfessional;
	  protected Welririx.UI.Web.Controls.CheckBox cbCalcNextRenewalDate;
	  protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
	  #endregion

	  private void Page_Load(object sender, System.EventArgs e)
		{

		}

	  #region Web Form Designer generated code
	  /// <summary>
	  /// InitializeComponent must run before base.OnInit, so that monikers, binds and lookup rules
	  /// are set before the base page initialises its controls.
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
		this.ebProcessState.Moniker = "LicenseProcessState";
		this.ebProcessState.Bind = "Code";
		this.ebDisplayOrder.Moniker = "LicenseProcessState";
		this.ebDisplayOrder.Bind = "DisplayOrder";
		this.ebEffectiveDate.Moniker = "LicenseProcessState";
		this.ebEffectiveDate.Bind = "EffectiveDate";
		this.ebExpireDate.Moniker = "LicenseProcessState";
		this.ebExpireDate.Bind = "ExpireDate";
		this.cbInitialProcessState.Moniker = "LicenseProcessState";
		this.cbInitialProcessState.Bind = "IsInitialProcessState";
		this.cbCompletedProcessState.Moniker = "LicenseProcessState";
		this.cbCompletedProcessState.Bind = "IsCompletedProcessState";
		this.ebDefaultNextState.Moniker = "LicenseProcessState";
		this.ebDefaultNextState.Bind = "DefaultNextState.Code";
		this.ebDefaultNextState.LookupRule = "OnProcessDefultMileStone";
		this.ebNextStateFormula.Moniker = "LicenseProcessState";
		this.ebNextStateFormula.Bind = "NextStateFormula.HandlerDisplayName";
		this.ebNextStateFormula.LookupRule = "OnNextStateFormulaPopup";
		this.ebLicenseStatus.Moniker = "LicenseProcessState";
		this.ebLicenseStatus.Bind = "TradeStatus.Code";
		this.ebLicenseStatus.LookupRule = "OnRuleStatusSearch";
		this.Load += new System.EventHandler(this.Page_Load);
	  }
	  #endregion
	} // Class
}
