/*
 * Manages a license type's status-code links through the "gStatusCodes" grid (validation, add,
 * delete, popup search) and builds the process manager tree beneath each milestone (process
 * state), along with commands to create, edit and delete milestones. Components are shared between
 * requests through CompList under the IDs m_AppTypeCompId, m_TradeProcessState and "StatusCode".
 * The session entry SessionPopupSource holds the ID of the control that opened a popup, so the
 * matching close callback can write the selected key back into that control. Tree node IDs carry
 * database keys inside them, such as "PS@42", "PSAPTYPE_PS@42" and "PSSTACHK_42", and later
 * handlers recover those keys by fixed substring positions, so the ID formats and the parsers must
 * change together.
 */
namespace Welririx.CDR.TradeLicense
{
  using System;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  using CDRCommonApplet;
  using Welririx.CDR.TradeLicense;
  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.Core.Data;
  using Welririx.Core.Rules;
  using Welririx.Core.UserAdmin;
  using Welririx.UI.Web.Commands;
  using Welririx.UI.Web.Controls;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Rules;

  public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
  {
    #region Status Code Logic

    /// <summary>
    /// Validate status code before adding it to the list
    /// </summary>
    /// <param name="grid"></param>
    /// <returns></returns>
    private bool ValidateStatusCode(GridState grid, out ITradeStatusCode oStatus, IStatusCodeLinkCollection statusCodes)
    {
      // bSuccess starts false, so if NewComponent returns null the method returns false and sets
      // no validation message.
      Result reslt = Result.Success;
      bool bSuccess = false;
      // The message is attached to the code column of this grid, so the error shows against the
      // cell the user typed into.
      string controlID = grid.ID + "!gcCode";
      // The out parameter always receives a new component here, and it replaces whatever value the
      // caller passed in.
      oStatus = (ITradeStatusCode)NewComponent("Welririx.CDR.TradeLicense.TradeStatusCode");
      if (!(oStatus == null))
      {
          // Only the first added row is read, so AddedRows must hold at least one row when this
          // runs.
          oStatus.Code = (string)grid.AddedRows[0].Cells["gcCode"].Value;
          reslt = oStatus.Load();
          // A load that succeeds but finds no data means the code is unknown, so it falls to the
          // INVALIDSTATUSCODE branch just like a failed load.
          if (reslt.IsSuccess && !reslt.IsNoDataFound)
          {
              bSuccess = true;
              // A null or empty link collection has nothing to clash with, so any code that exists
              // passes.
              if (!(statusCodes == null))
              {
                  if (statusCodes.Count > 0)
                      foreach (IStatusCodeLink link in statusCodes)
                          if (link.TradeStatusCode.Code == oStatus.Code)
                          {
                              bSuccess = false;
                              SetValidationMessage(controlID, STATUSCODEEXISTS);
                              break;
                          }
              }
          }
          else SetValidationMessage(controlID, INVALIDSTATUSCODE);
      }
      return bSuccess;
    }

    /// <summary>
    /// Add a new status code
    /// </summary>
    /// <returns></returns>
    public Result OnAddStatusCode()
    {
      // If any precondition or validation fails, Success is returned unchanged, and the validation
      // message set by ValidateStatusCode is the only feedback.
      Result result = Result.Success;

      // The license type being edited was stored earlier in CompList under m_AppTypeCompId.
      ILicenseType ltype = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
      // This instance only has to pass the null check below, because ValidateStatusCode replaces
      // it through its out parameter.
      ITradeStatusCode oTradeStatus = (ITradeStatusCode)NewComponent("Welririx.CDR.TradeLicense.TradeStatusCode");
      GridState grid = (GridState)this.GetControlValue(this.GetDecoratedName("gStatusCodes"));
      // The && chain short-circuits, so ValidateStatusCode runs only once the grid, license type
      // and component all exist.
      if (grid != null && ltype != null && oTradeStatus != null && ValidateStatusCode(grid, out oTradeStatus, ltype.StatusCodes))
      {
        IStatusCodeLink link = (IStatusCodeLink)NewComponent("Welririx.CDR.TradeLicense.StatusCodeLink");
        if (oTradeStatus != null && link != null)
        {
          oTradeStatus.Code = (string)grid.AddedRows[0].Cells["gcCode"].Value;
          // The link's license type and status code sub-components get their keys first and are
          // then loaded, so the link holds full records before it is saved.
          link.LicenseTypeKey.LicenseTypeKey = ltype.LicenseTypeKey;
          link.LicenseTypeKey.LoadByKey();
          link.TradeStatusCode.Code = oTradeStatus.Code;
          link.TradeStatusCode.LoadByID();
          // The link is saved before it is added to the in-memory collection, so StatusCodes only
          // gains links whose save succeeded.
          result += link.AddStatusLink();
          if (result.IsSuccess)
          {
            // Add the link to the license type's status codes
            result += ltype.StatusCodes.Add(link);
            // The grid is refreshed only after both steps succeed, so a failed add leaves the grid
            // showing what the user entered.
            if (result.IsSuccess)
              grid.Refresh(true);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Delete a status code
    /// </summary>
    /// <returns></returns>
    public Result OnDeleteStatusCode()
    {
      // Success is returned when the grid or license type is missing or when no link matches, so
      // nothing is deleted in those cases.
      Result result = Result.Success;

      ILicenseType ltype = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
      GridState grid = (GridState)this.GetControlValue(this.GetDecoratedName("gStatusCodes"));
      IStatusCodeLink removeLink = null;
      if (grid != null && ltype != null)
      {
        foreach (IStatusCodeLink link in ltype.StatusCodes)
        {
          // Only the first deleted key is handled, and it is cast to string to match the code
          // column. DeletedKeys must hold at least one entry.
          if (link.TradeStatusCode.Code == (string)grid.DeletedKeys[0])
          {
            removeLink = link;
            break;
          }
        }
        if (removeLink != null)
        {
          // The stored link is deleted before it is removed from the collection, so the collection
          // stays unchanged if the delete fails.
          result = removeLink.DeleteStatusLink();
          if (result.IsSuccess)
          {
            result = ltype.StatusCodes.Remove(removeLink);
          }
        }
      }
      // Unlike the add path, the grid is refreshed whatever the outcome, so a deleted row that
      // failed to delete is shown again.
      if (grid != null)
        grid.Refresh(true);
      return result;
    }

    /// <summary>
    /// Called on return from the StatusCode popup search
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public Result StatusCodePopupClosed(params object[] val)
    {
      Result result = Result.Success;
      // Acts only when the popup returned a GridState and OnStatusCodePopup left a source control
      // ID in the session. The session entry is left in place here.
      if (val != null && VContext.Session[SessionPopupSource] != null && val.Length > 0 && val[0] is GridState)
      {
        GridState grid = val[0] as GridState;
        // With no selection, the popup closes without changing the source control.
        if (grid.SelectedKey != null)
          SetControlValue((string)VContext.Session[SessionPopupSource], grid.SelectedKey.ToString());
      }
      return result;
    }

    /// <summary>
    /// Open a popup for searching for StatusCodes
    /// </summary>
    /// <returns></returns>
    public Result OnStatusCodePopup()
    {
      Result result = Result.Success;
      // Stores the control that raised this event so StatusCodePopupClosed knows where to put the
      // chosen code.
      VContext.Session[SessionPopupSource] = VContext.SourceID;
      // The search component is reused across popups under the ID "StatusCode". An existing one is
      // cleared so earlier criteria do not carry over, and a new one is registered for later
      // calls.
      ITradeStatusCode oTradeStatus = (ITradeStatusCode)CompList.GetByID("StatusCode");
      if (oTradeStatus == null)
      {
        oTradeStatus = (ITradeStatusCode)NewComponent("Welririx.CDR.TradeLicense.TradeStatusCode");
        CompList.Add(oTradeStatus, "StatusCode");
      }
      else
        result = oTradeStatus.Clear();
      // The popup opens only when the component exists and Clear succeeded. StatusCodePopupClosed
      // is passed as the callback.
      if (oTradeStatus != null && result.IsSuccess)
        result = SystemPopupSearch("Welririx.CDR.TradeLicense.TradeStatusCode", "TradeStatusCode.Code", new EventDelegate(this.StatusCodePopupClosed));
      return result;
    }

    #endregion Status Code Logic

    /// <summary>
    /// Called by the status transition grid to open the status code search
    /// </summary>
    /// <returns></returns>
    public Result OnRuleStatusSearch()
    {
      Result result = Result.Success;
      // Uses the milestone currently held under m_TradeProcessState. If none is there, no search
      // opens and Success is returned.
      ILicenseProcessState processState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
      if (processState != null)
      {
        // The milestone is loaded only when needed, because its LicenseType key is passed to the
        // child applet below.
        if (!processState.IsLoaded) 
        {
          processState.LoadByKey();
        }

        VContext.Session[SessionPopupSource] = VContext.SourceID;
        // The child search applet gets true and the license type key as arguments, and reports
        // back to OnRuleStatusSearchClose.
        result = CallChildApplet(ComponentMonikers.c_TradeStatusCodeSearch, new EventDelegate(OnRuleStatusSearchClose), new object[] { true, processState.LicenseType.LicenseTypeKey });

      }

      return result;
    }

    /// <summary>
    /// Called on return from the RuleStatus popup search
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public Result OnRuleStatusSearchClose(params object[] info)
    {
      // Needs a GridState result and a source control recorded by OnRuleStatusSearch. Otherwise it
      // falls through to Success.
      if (info != null && info.Length > 0 && info[0] is GridState &&  this.VContext.Session[this.SessionPopupSource] != null)
      {
        string control = (string) this.VContext.Session[this.SessionPopupSource];
        // The session entry is removed before use, so a later popup cannot write into this control
        // by mistake.
        this.VContext.Session.Remove(this.SessionPopupSource);

        GridState grid = info[0] as GridState;
        if (grid.SelectedKey != null)
        {
          // SetControlValue's result is passed back to the caller. When nothing is selected, the
          // method returns Success without changing anything.
          return this.SetControlValue(control, Converter.CastToString(grid.SelectedKey));
        }
      }

      return Result.Success;
    }

    /// <summary>
    /// Adds the popup commands to the process state node in the tree
    /// </summary>
    /// <param name="oPS"> Current process state to be used </param>
    /// <param name="sNodeId"> Tree node ID of the process state </param>
    /// <returns></returns>
    private string AddProcessStateCommands (ILicenseProcessState oPS, string sNodeId)
    {
      // Milestone node IDs have the form "PS@" plus the key, so key 42 gives "PS@42".
      // PopulateProcessStateNode reads the key back from position 3 on.
      string psNode = "PS@" + oPS.ProcessStateKey.ToString();

      MenuCommandCollection popupCmds = new MenuCommandCollection();
      // The milestone context menu offers open and delete, routed to OnEditProcessState and
      // OnDeleteProcessState. The numbers passed with them are kept as given.
      AddPopupMenuCommand(ref popupCmds, "Open Milestone", "OnEditProcessState",4518);
      AddPopupMenuCommand(ref popupCmds, "Delete Milestone", "OnDeleteProcessState",4516);
      CmdAddTreeContextMenuCommands psPopupCmds = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, psNode,true,popupCmds);

      // The node is added under the parent with the milestone Code as its label, and its
      // context-menu command is queued after it.
      this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, psNode, oPS.Code, "page"));      
      this.Page.AddCommand(psPopupCmds);
      return psNode;
    }

    /// <summary>
    /// Loads the process state of the requested node and creates its child nodes.
    /// </summary>
    /// <param name="strNodeId">
    /// ID of the process state node for which this method should populate child nodes.
    /// </param>
    /// <returns></returns>
    private Result PopulateProcessStateNode(string strNodeId)
    {
      Result reslt = Result.Success;

      // An empty ID is ignored and returns Success. A non-numeric key after "PS@" makes
      // Int32.Parse throw, and this method does not catch it.
      if (strNodeId.Length>0)
      {
        int nProcessStateKey = Int32.Parse(strNodeId.Substring(3,strNodeId.Length - 3));        
        // A new component is loaded for each expansion, so the shared m_TradeProcessState
        // component is not touched.
        ILicenseProcessState tradeProcessState = (ILicenseProcessState)NewComponent(ProcessStateMoniker);
        if (tradeProcessState != null)
        {
          tradeProcessState.ProcessStateKey = nProcessStateKey;
          reslt = tradeProcessState.LoadByKey();
          if (reslt.IsSuccess)
          {
            // Child nodes are queued in this fixed order. All of them use the loaded milestone's
            // license type key and milestone key.
            AddInspectionCategoryNode(tradeProcessState.LicenseType.LicenseTypeKey, tradeProcessState.ProcessStateKey, strNodeId);
            AddInspectionScheduleNode(tradeProcessState.LicenseType.LicenseTypeKey, tradeProcessState.ProcessStateKey, strNodeId);
            AddPlanReviewCategoryNode(tradeProcessState.LicenseType.LicenseTypeKey, tradeProcessState.ProcessStateKey, strNodeId);
            AddConditionCategoryNode(tradeProcessState.LicenseType.LicenseTypeKey, tradeProcessState.ProcessStateKey, strNodeId);
            AddFeesNode(tradeProcessState.LicenseType.LicenseTypeKey, strNodeId, DetailsParentNodeType.ProcessStateNode);
            AddConstraintsNode(tradeProcessState.LicenseType.LicenseTypeKey, tradeProcessState.ProcessStateKey, strNodeId);
            AddDetailsGroupNode(tradeProcessState.ProcessStateKey, DetailsParentNodeType.ProcessStateNode, strNodeId);
            AddStatusChecksNode(tradeProcessState.ProcessStateKey, strNodeId);
            AddLicenseTypesNode(strNodeId);
          }
        }
      }

      return reslt;
    }

    /// <summary>
    /// Builds a node for each process state
    /// </summary>
    /// <param name="strNodeId"></param>
    /// <returns></returns>
    private Result PopulateProcessStates(string strNodeId)
    {
      Result rslt = Result.Success;

      try
      {
        // The node's existing children are reset first, so expanding it again does not add
        // duplicate milestone nodes.
        this.Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));
        ILicenseProcessStateCollection processCol = (ILicenseProcessStateCollection)NewComponent("Welririx.CDR.TradeLicense.LicenseProcessStateCollection", CurrentUser);
        // If the collection cannot be created, the user sees a message and the method returns
        // Success.
        if (processCol == null)
        {
          OpenMessageBox("Failed to create LicenseProcessStateCollection component.");
          return rslt;
        }
        else
          processCol.LicenseType = Int32.Parse(strNodeId.Substring(4, strNodeId.IndexOf("@") - 4));
        processCol.SetOrderBy("DisplayOrder", OrderByDirection.Ascend);
        rslt = processCol.Load();
        // Milestones are listed in ascending DisplayOrder. A NoDataFound result adds no nodes.
        if (rslt.IsSuccess && rslt != Result.NoDataFound)
        {
          foreach (ILicenseProcessState processState in processCol)
          {
            // Each milestone is loaded on its own, and one that fails is skipped. rslt keeps only
            // the last milestone's result, so an earlier failure can be hidden by a later success.
            rslt = processState.Load();
            if (rslt.IsSuccess)
            {
              AddProcessStateCommands(processState, strNodeId);
            }
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return rslt;
    }

    /// <summary>
    /// Add the LicenseType folder node (license types on the left)
    /// </summary>
    /// <param name="sNodeId"></param>
    /// <returns></returns>
    private Result AddLicenseTypesNode(string sNodeId)
    {
       Result rslt = Result.Success;

      try
      {
        // The ID is "PSAPTYPE_" plus the parent ID, so "PS@42" gives "PSAPTYPE_PS@42".
        // LoadLicenseTypesForProcessState reads 42 from after the '@'.
        TreeNodeWeb licenseTypesNode = new TreeNodeWeb("PSAPTYPE_" + sNodeId, "License Types");
        licenseTypesNode.IconUrl = "page";
        this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, licenseTypesNode));
        // The new ID is followed by CmdNoMoreTreeNodes, as with the other leaf-style nodes here.
        this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSAPTYPE_" + sNodeId));
        return rslt;
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
        return rslt;
      }
    }

    /// <summary>
    /// This method loads up the license types associated with the corresponding 
    /// process state.
    /// </summary>
    /// <param name="sProcessState">
    /// node ID of the process state whose license types are to be loaded up.
    /// </param>
    /// <param name="bHandled">
    /// set by this method to determine whether the view switching operation needs
    /// to continue without this view switching if the method has successfully 
    /// updated the screen.
    /// </param>
    /// <returns>
    /// Result containing the success or failure of the operation. If 
    /// PSAPTYPE_x is the node ID then the view will be switched to 
    /// the applicable grid for update.
    /// </returns>
    private Result LoadLicenseTypesForProcessState(string sProcessState, out bool bHandled)
    {
      Result reslt = Result.Success;
      CmdSwapView cmd;
      // bHandled is always set true, even when no view is swapped.
      bHandled = true;
      ILicenseProcessState oAppState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);

      // The shared milestone component is cleared when it exists. Otherwise one is created and
      // registered under m_TradeProcessState for the swapped-in grid to use.
      if (oAppState != null)
        oAppState.Clear();
      else
      {
        oAppState = (ILicenseProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
        CompList.Add(oAppState, m_TradeProcessState);
      }
      if (oAppState != null)
      {
        // Key 1 is used as the "nothing to load" value. A node without the "PSAPTYPE_" prefix, or
        // one that ends in "@1", loads nothing and keeps the current view.
        int nProcessStateKey = 1;

        if( sProcessState.StartsWith("PSAPTYPE_"))
        {
          // For "PSAPTYPE_PS@42", IndexOf("@") + 1 points just past the '@', so the key is 42.
          // Text after the '@' that is not a number makes Int32.Parse throw.
          nProcessStateKey = Int32.Parse(sProcessState.Substring(sProcessState.IndexOf("@") + 1));
        }
        if (nProcessStateKey != 1)
        {
          oAppState.ProcessStateKey = nProcessStateKey;
          reslt = oAppState.LoadByKey();
          if (reslt.IsSuccess)
          {
            // The view switches to the license type grid only after the milestone loads
            // successfully. The cmd out value is not used.
            SwapView("uccTypes", PagePath + "/TradeProcessManagerAppTypeGrid.ascx", out cmd);
          }
        }
      }
      return reslt;
    }

    /// <summary>
    /// Build the tree node for the status checks.
    /// </summary>
    /// <param name="ProcStateKey"> used to determine nodeid</param>
    /// <param name="sNodeId"> where the node needs to be added </param>
    /// <returns></returns>
    private Result AddStatusChecksNode(int ProcStateKey, string sNodeId)
    {
       Result rslt = Result.Success;
      // Add options only if the user has access to this option
      try
      {
        // The node is added only for users who have access right 4505. Otherwise the method still
        // returns Success.
        if (CurrentUser.HasAccess(4505))
        {
          // "PSSTACHK_" has nine characters, and LoadStatusChecksForProcessState strips them with
          // Substring(9) to get the milestone key back.
          TreeNodeWeb statusChecksNode = new TreeNodeWeb("PSSTACHK_" + ProcStateKey.ToString(), "Status Checks");
          statusChecksNode.IconUrl = "none";
          this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, statusChecksNode));
          this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSSTACHK_" + ProcStateKey.ToString()));
        }
        return rslt;
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
        return rslt;
      }
    }

    private Result AddDetailsGroupNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
    {

      Result rslt = Result.Success;

      try
      {
        string newNodeID = null;

        // The group node appears when the user has any one of the three rights. Each child helper
        // then checks its own right, so the group may show only some children.
        if (CurrentUser.HasAccess(4488) || 
          CurrentUser.HasAccess(4493) ||
          CurrentUser.HasAccess(37290) )
        {
          // For each parent type the ID is prefix + key + suffix. For any other parent type,
          // newNodeID stays null.
          if (parentNodeType == DetailsParentNodeType.ProcessStateNode)  
            newNodeID = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
          else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
            newNodeID = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;

          TreeNodeWeb detailsGroupNode = new TreeNodeWeb(newNodeID, m_DetailsGroupNodeDisplayText);
          detailsGroupNode.IconUrl = "none";
          this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, detailsGroupNode));
          // The child results are combined with Result's + operator, in the order license,
          // inspection, review.
          rslt = rslt 
            + AddLicenseDetailsNode(parentNodeKey, parentNodeType, newNodeID)
            + AddInspectionDetailsNode(parentNodeKey, parentNodeType, newNodeID)
            + AddReviewDetailsNode(parentNodeKey, parentNodeType, newNodeID);
        }  
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return rslt;
    }

    private Result AddLicenseDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
    {

      Result rslt = Result.Success;

      try
      {
        // Needs right 4488, the same right AddDetailsGroupNode checks for this child.
        if (CurrentUser.HasAccess(4488))
        {

          string newNodeID = null;

          // Uses the same prefix + key + suffix ID scheme as the group node, with this node's own
          // prefix, so process state and license type parents get different IDs.
          if (parentNodeType == DetailsParentNodeType.ProcessStateNode)  
            newNodeID = m_LicenseDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
          else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
            newNodeID = m_LicenseDetailsNodePrefix + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;

          TreeNodeWeb licenseDetailsNode = new TreeNodeWeb(newNodeID, m_LicenseDetailsNodeDisplayText);
          licenseDetailsNode.IconUrl = "none";        
          // The node is sent with false as the fourth argument. Later commands refer to it by
          // newNodeID.
          this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, licenseDetailsNode, false));

          this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
        } // if good permissions for node
      }  // try
      catch (Exception ex)
      {
        OpenErrorBox(ex);   
      }
      return rslt;

    } // AddLicenseDetailsNode

     private Result AddReviewDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
    {
      Result rslt = Result.Success;

      try
      {
        // Needs right 4493, which is one of the three rights that admit the parent group.
        if (CurrentUser.HasAccess(4493))
        {
          string newNodeID = null;

          // Uses the same ID scheme as the sibling detail nodes, with the review prefix.
          if (parentNodeType == DetailsParentNodeType.ProcessStateNode)  
            newNodeID = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
          else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
            newNodeID = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;

          TreeNodeWeb reviewDetailsNode = new TreeNodeWeb(newNodeID, m_ReviewDetailsNodeDisplayText);
          reviewDetailsNode.IconUrl = "none";        
          this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, reviewDetailsNode, false));

          this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
        }  // if permissions ok
      }  // try
      catch (Exception ex)
      {
        OpenErrorBox(ex);   
      }
      return rslt;

    } // AddReviewDetailsNode


    private Result AddInspectionDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
    {
      Result rslt = Result.Success;

      try
      {
        // Needs right 37290, which is one of the three rights that admit the parent group.
        if (CurrentUser.HasAccess(37290))
        {
          string newNodeID = null;

          // Uses the same ID scheme as the sibling detail nodes, with the inspection prefix.
          if (parentNodeType == DetailsParentNodeType.ProcessStateNode)  
            newNodeID = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
          else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
            newNodeID = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;

          TreeNodeWeb inspectionDetailsNode = new TreeNodeWeb(newNodeID, m_InspectionDetailsNodeDisplayText);
          inspectionDetailsNode.IconUrl = "none";        
          this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, inspectionDetailsNode, false));
          this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
        } // if good permissions for node
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);   
      }
      return rslt;
    } // AddInspectionDetailsNode

    /// <summary>
    /// Builds constraints node
    /// </summary>
    /// <param name="nodeID"></param>
    /// <returns></returns>
    private Result AddConstraintsNode (int dApTypeKey, int dProcStateKey, string nodeID)
    {
      Result rslt = Result.Success;

      // Add options only if the user has access to this option
      try
      {
        // Constraints nodes appear only for users with right 33360.
        if (CurrentUser.HasAccess(33360))
        {
          // Milestone key 1, marked as the default, takes its ID from the parent ID after position
          // 4. Any other key builds "PSCS_" + type + "@" + milestone, so type 7 and milestone 42
          // give "PSCS_7@42".
          if (dProcStateKey == 1) // Default
          {
            // m_ConstraintsCollCompId is used as the node's display text.
            TreeNodeWeb constraintsNode = new TreeNodeWeb("CSCAT_" + nodeID.Substring(4), m_ConstraintsCollCompId);
            constraintsNode.IconUrl = "none";
            this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, constraintsNode, true));
            this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CSCAT_" + nodeID.Substring(4)));
          }
          else
          {
            string nodeName = "PSCS_" + dApTypeKey.ToString() + "@" + dProcStateKey.ToString();
            TreeNodeWeb constraintsNode = new TreeNodeWeb(nodeName, m_ConstraintsCollCompId);
            constraintsNode.IconUrl = "none";
            this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, constraintsNode, true));
            this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeName));
          }
        }
        return rslt;
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
        return rslt;
      }
    }

    /// <summary>
    /// Builds status nodes
    /// </summary>
    /// <param name="nodeID"></param>
    /// <returns></returns>
    private Result AddStatusCodeNode (int dLicTypeKey, string nodeID)
    {
      Result rslt = Result.Success;

      // Add options only if the user has access to this option
      try
      {
        // The Status Codes node is added only for users with right 17317.
        if (CurrentUser.HasAccess(17317))
        {
          // The ID is "CSAT_" plus the parent ID with its first four characters removed.
          TreeNodeWeb statusCodesNode = new TreeNodeWeb("CSAT_" + nodeID.Substring(4), "Status Codes");
          statusCodesNode.IconUrl = "none";
          this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, statusCodesNode, true));
          this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CSAT_" + nodeID.Substring(4)));
        }
        return rslt;
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
        return rslt;
      }
    }

    /// <summary>
    /// This method loads up the Status Check components
    /// </summary>
    /// <param name="sProcessState"></param>
    /// <returns></returns>
    private Result LoadStatusChecksForProcessState (string sProcessState, out bool bHandled)
    {
      Result reslt = Result.Success;
      CmdSwapView cmd;
      // This uses the same clear-or-create pattern and the same key-1 rule as
      // LoadLicenseTypesForProcessState, but switches to the status check tab.
      bHandled = true;
      ILicenseProcessState oAppState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);

      if (oAppState != null)
        oAppState.Clear();
      else
      {
        oAppState = (ILicenseProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
        CompList.Add(oAppState, m_TradeProcessState);
      }
      if (oAppState != null)
      {
        int nProcessStateKey = 1;

        if( sProcessState.StartsWith("PSSTACHK_"))
        {
          // "PSSTACHK_42".Substring(9) gives "42". Any other prefix keeps the key at 1, and then
          // nothing loads.
          nProcessStateKey = Int32.Parse(sProcessState.Substring(9));
        }

        if (nProcessStateKey != 1)
        {
          oAppState.ProcessStateKey = nProcessStateKey;
          reslt = oAppState.LoadByKey();
          if (reslt.IsSuccess)
          {
            // The view swaps only after the milestone loads successfully. The cmd out value is not
            // used.
            SwapView("uccTypes", PagePath + "/TradeProcessManagerTabStatusCheck.ascx", out cmd);
          }
        }
      }

      return reslt;
    }

    public Result OnCreateProcessState()
    {
      Result reslt = Result.Success;
      TreeSelectionState selectionState = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
      // With no tree selection, nothing opens and the method returns Success.
      if (selectionState == null)
      {
        return reslt;
      }
      string sNodeId = selectionState.ActionNodeId;

      try
      {
        // Prepares the shared m_TradeProcessState component with only the license type key set,
        // and the milestone page opens in Add mode.
        ILicenseProcessState tradeProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
        if (tradeProcessState != null)
        {
          tradeProcessState.Clear();
        }
        else
        {
          tradeProcessState = (ILicenseProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
          CompList.Add(tradeProcessState, m_TradeProcessState);
        }

        // The license type key is read from between position 4 and the first '@' of the action
        // node ID. An ID without '@' gives a negative length, and the exception goes to the catch
        // below.
        tradeProcessState.LicenseType.LicenseTypeKey = Int32.Parse(sNodeId.Substring(4, sNodeId.IndexOf("@") - 4));

        this.ClearStateValue("PROCESSSTATE");
        this.SaveStateValue("CurrentPage", "TradeProcessManagerProcessState.aspx");
        this.SaveStateValue("CurrentMode", "Add");
        // The saved CurrentPage and CurrentMode state values are set before the 800 by 616 modal
        // "Milestone" window opens.
        reslt = OpenModalWindow(PagePath + "/TradeProcessManagerProcessState.aspx", 800, 616, "Milestone");
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return reslt;
    }

    public Result OnEditProcessState()
    {
      Result reslt = Result.Success;

      try
      {
        TreeSelectionState selectionState = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
        if (selectionState == null)
        {
          return reslt;
        }

        string sNodeId = selectionState.ActionNodeId;
        
        // Editing uses only the shared component already held in CompList. If it is missing,
        // nothing happens and the method returns Success.
        ILicenseProcessState tradeProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);

        if (tradeProcessState != null)
        {
          // A milestone node ID such as "PS@42" splits into "PS" and "42", so the key comes from
          // the second part. An ID without '@' throws IndexOutOfRangeException, which is caught
          // below.
          string[] idArray = sNodeId.Split('@');
          tradeProcessState.Clear();
          tradeProcessState.ProcessStateKey = Int32.Parse(idArray[1]);
          reslt = tradeProcessState.LoadByKey();
          // A successful load that finds no data is handled as a failure, so it shows a message
          // instead of opening the window.
          if (reslt.IsSuccess && reslt != Result.NoDataFound)
          {

            if (reslt.IsSuccess)
            {
              this.ClearStateValue("PROCESSSTATE");
              this.SaveStateValue("CurrentPage", "TradeProcessManagerProcessState.aspx");
              this.SaveStateValue("CurrentMode", "Update");
              reslt = OpenModalWindow(PagePath + "/TradeProcessManagerProcessState.aspx", 800, 616, "Milestone");
            }
          }
          else
          {
            OpenMessageBox("Failed to load the selected milestone");
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return reslt;
    }

    public Result OnDeleteProcessState()
    {
      Result reslt = Result.Success;

      try
      {
        TreeSelectionState selectionState = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
        if (selectionState == null)
        {
          return reslt;
        }

        string sNodeId = selectionState.ActionNodeId;
        // Deletion uses a new component instead of the shared one, so an open edit in
        // m_TradeProcessState is not cleared.
        ILicenseProcessState tradeProcessState = (ILicenseProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
        if (tradeProcessState != null)
        {
          string[] idArray = sNodeId.Split('@');
          tradeProcessState.ProcessStateKey = Int32.Parse(idArray[1]);
          reslt = tradeProcessState.LoadByKey();
          if (reslt.IsSuccess && reslt != Result.NoDataFound)
          {
            // The delete runs inside a transaction. The tree node is removed only after the
            // commit, so a failed delete leaves the tree unchanged.
            tradeProcessState.BeginTransaction();
            reslt = tradeProcessState.Delete();
            if (reslt.IsSuccess)
            {
              tradeProcessState.CommitTransaction();
              this.Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, sNodeId));
            }
            else
            {
              tradeProcessState.RollBackTransaction();
              // Result code 6012 is reported as the milestone being used as a default. The result
              // is reset to Success so the message is the only response, while other failures keep
              // their failing result.
              if (reslt.Code == 6012)
              {
                this.OpenMessageBox("Milestone is being used as a default milestone.");
                reslt = Result.Success;
              }
              else
              {
                this.OpenMessageBox("Failed to delete the selected milestone.");
              }
            }
          }
          else
          {
            this.OpenMessageBox("Milestone not found.");
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return reslt;
    }

    public Result OnProcessStateCancel()
    {
      // Closes the current view and returns CloseView's result.
      return this.CloseView();
    }
  }
}
