/*
 * Builds the Process Manager tree page: three root folders for license types, process states and
 * fee schedules. Expanding a node runs the LoadChildNodes rule and selecting one runs
 * DisplayNodeGrid. The license type and fee schedule folders carry context menu commands, each
 * guarded by a view access id. The process states folder has no menu of its own.
 */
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
	   /// <summary>
	   /// The tree's roots and rules are set up in InitializeComponent, before base.OnInit.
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
		base.HeaderTitle = "Process Manager";
		this.trProcessManagerTree.ExpandRule = "LoadChildNodes";
		this.trProcessManagerTree.SelectRule = "DisplayNodeGrid";
		TreeNodeWeb treeNodeLicenseTypes = new TreeNodeWeb("treeNodeLicenseTypes", "License Types");
		treeNodeLicenseTypes.IconUrl = "folder";
		MenuCommand mcCreateLicenseType = new MenuCommand("Create License Type", "OnCreateLicenseType");
		mcCreateLicenseType.ViewAccessId = 8607;
		treeNodeLicenseTypes.ContextMenu.Add(mcCreateLicenseType);
		MenuCommand mcCreateCategory = new MenuCommand("Create Category", "OnAddCategory");
		mcCreateCategory.ViewAccessId = 3034;
		treeNodeLicenseTypes.ContextMenu.Add(mcCreateCategory);
		this.trProcessManagerTree.AddRootNode(treeNodeLicenseTypes);
		TreeNodeWeb treeNodeProcessStates = new TreeNodeWeb("treeNodeProcessStates", "Process States");
		treeNodeProcessStates.IconUrl = "folder";
		this.trProcessManagerTree.AddRootNode(treeNodeProcessStates);
		TreeNodeWeb treeNodeFeeSchedules = new TreeNodeWeb("treeNodeFeeSchedules", "Fee Schedules");
		treeNodeFeeSchedules.IconUrl = "folder";
		mcCreateFeeGroup = new MenuCommand("Create a Fee Group", "OnAddFeeGroup");
		mcCreateFeeGroup.ViewAccessId = 8626;
		treeNodeFeeSchedules.ContextMenu.Add(mcCreateFeeGroup);
		this.trProcessManagerTree.AddRootNode(treeNodeFeeSchedules);
		this.Load += new System.EventHandler(this.Page_Load);

	  }
	  #endregion
	} // Class
}
