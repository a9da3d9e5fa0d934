/*
 * Manages license detail types and fee nodes in the process manager tree. It edits, creates and
 * deletes detail types through a child applet and the details grids. It adds the four fee category
 * child nodes under a license type or process state node, and loads the matching fee type grid
 * when such a node is chosen. Tree node IDs carry their keys as text, so the node builders and the
 * grid loaders must agree on two layouts: prefix + key + license-type suffix, or prefix + process
 * state key + "*" + license type key + process-state suffix. State passes between calls through
 * CompList components and saved state values such as "CurrentMode" and "DtlTypeNode".
 */
using System;
using Welririx.Common;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Collections;
using System.Web.UI;
using CDRCommonApplet;

namespace Welririx.CDR.TradeLicense
{
    public partial class TradeProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Opens the detail applet in update mode for the entry in the detail type collection
        /// component whose key equals detailTypeKey. If no entry matches, nothing opens; Success is
        /// returned either way, including when the tree has no selection.
        /// </summary>
        public Result OnEditDetailType(int detailTypeKey)
        {
            Result result = Result.Success;

            bool bLoadDetail = false;

            // The mode is saved before the lookup, so it reads "Update" even when no matching
            // detail type is found.
            SaveStateValue("CurrentMode", "Update");

            ILicenseDetailTypeCollection parentDetailTypes = (ILicenseDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);

            ILicenseDetailType detailTypeSelected = null;

            // Linear scan; the first entry with a matching key wins and the loop stops there.
            foreach (ILicenseDetailType detailType in parentDetailTypes)
            {
                if (detailType.LicenseDetailTypeKey == detailTypeKey)
                {
                    detailTypeSelected = detailType;
                    bLoadDetail = true;
                    break;
                }
            }

            if (bLoadDetail)
            {
                // The child applet receives the collection, the selected item and the mode string
                // in this order, wrapped together with a flag saying whether the action node is a
                // process state node.
                ArrayList parameters = new ArrayList();
                bool bIsProcessStateNode = false;

                parameters.Add(parentDetailTypes);

                parameters.Add(detailTypeSelected);
                parameters.Add("Update");

                TreeSelectionState selection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                // With no tree selection the method returns before the child applet is called.
                if (selection == null)
                    return result;

                string nodeID = selection.ActionNodeId;

                // The suffix alone decides whether the detail is treated as belonging to a process
                // state or to a license type.
                bIsProcessStateNode = nodeID.EndsWith(m_ProcessStateNodeSuffix);

                // UpdateDetailsGrid is handed over as the callback, so the license details grid is
                // refreshed through it.
                CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailApplet", new EventDelegate(UpdateDetailsGrid), new object[] { parameters, bIsProcessStateNode });
            }
            return result;
        }

        /// <summary>
        /// Creates a fresh detail type and opens the detail applet in add mode, keyed to a tree
        /// node. The node is the action node when NodeTypeMatch reports a detail node, otherwise
        /// the node ID saved under "DtlTypeNode"; with neither, error 21 "Invalid Node Selection"
        /// is added to the result and nothing opens.
        /// </summary>
        public Result OnCreateDetailType()
        {
            Result result = Result.Success;

            SaveStateValue("CurrentMode", "Add");

            TreeSelectionState selection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

            if (selection != null)
            {
                string detailNodeID = "";

                bool isDetail = false;

                // If NodeTypeMatch itself fails, isDetail is not used and its failing result is
                // returned unchanged.
                result = NodeTypeMatch(selection, "gridLicenseDetails", "gridColumn5", m_LicenseDetailsNodePrefix, out isDetail);

                if (result.IsSuccess)
                {
                    if (isDetail)
                        detailNodeID = selection.ActionNodeId;
                    else if (GetStateValue("DtlTypeNode") != null)
                        detailNodeID = GetStateValue("DtlTypeNode").ToString();

                    if (detailNodeID.Length == 0)
                        result += new Result(21L, ResultSeverity.Error, "Invalid Node Selection");
                    else
                    {
                        ILicenseDetailTypeCollection parentDetailTypes = (ILicenseDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);

                        // Any detail type still registered under this ID from an earlier add is
                        // removed so the new component can take the same ID.
                        if (CompList.GetByID(m_DETAILTYPE_ID) != null)
                            CompList.RemoveByID(m_DETAILTYPE_ID);

                        ILicenseDetailType detailType = (ILicenseDetailType)NewComponent("Welririx.CDR.TradeLicense.LicenseDetailType");

                        if (detailType != null)
                            CompList.Add(detailType, m_DETAILTYPE_ID);

                        ArrayList parameters = new ArrayList();

                        parameters.Add(parentDetailTypes);
                        parameters.Add(detailType);
                        parameters.Add("Add");

                        // In both branches the key is the text between the first "_" and the first
                        // "@": an ID containing "_57@" yields 57. Int32.Parse throws if that text
                        // is not numeric.
                        if (detailNodeID.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            // For a process state node the parsed number is a process state key;
                            // the state is loaded so its license type key can be copied onto the
                            // new detail type.
                            detailType.AddOnProcessState.ProcessStateKey = Int32.Parse(detailNodeID.Substring(detailNodeID.IndexOf("_") + 1, detailNodeID.IndexOf("@") - detailNodeID.IndexOf("_") - 1));
                            detailType.AddOnProcessState.LoadByKey();
                            detailType.LicenseType.LicenseTypeKey = detailType.AddOnProcessState.LicenseType.LicenseTypeKey;
                            CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailApplet", new EventDelegate(UpdateDetailsGrid), new object[]{parameters,true});
                        }
                        else
                        {
                            // For any other node the same text is taken directly as the license
                            // type key.
                            detailType.LicenseType.LicenseTypeKey = Int32.Parse(detailNodeID.Substring(detailNodeID.IndexOf("_") + 1, detailNodeID.IndexOf("@") - detailNodeID.IndexOf("_") - 1));
                            CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailApplet", new EventDelegate(UpdateDetailsGrid), new object[] { parameters, false });
                        }
                    }
                }
            }    
            return result;
        }

        /// <summary>
        /// Callback for the detail applet; it ignores its arguments and refreshes the license
        /// details grid, when that grid state is found, so added or edited rows show.
        /// </summary>
        public Result UpdateDetailsGrid(params object[] val)
        {
            Result res = Result.Success;

            GridState detailsGridState = this.FindGridState("gridLicenseDetails");

            if (detailsGridState != null)
            {
                detailsGridState.Refresh(true);
            }

            return res;
        }

        /// <summary>
        /// Deletes the rows marked in the review details grid, then deletes the access group
        /// belonging to the first deleted key. Only DeletedKeys[0] is loaded, so the grid is
        /// expected to report at least one deleted key.
        /// </summary>
        public Result OnDeleteReviewDetailType(params object[] obj)
        {
            Result result = Result.Success;

            GridState reviewDetailsGridState = (GridState)GetControlValueContaining("gridReviewDetails");

            if (reviewDetailsGridState != null)
            {
                IReviewDetailType reviewDetail = (IReviewDetailType)NewComponent(ReviewDetailTypeMoniker);

                IAccessGroup accessGrp = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

                if (reviewDetail != null && accessGrp != null)
                {
                    // The record is loaded and its access group key read before the rows are
                    // deleted, while the record can still be loaded by key.
                    reviewDetail.PrimaryKey = reviewDetailsGridState.DeletedKeys[0];
                    reviewDetail.LoadByKey();

                    int accessGroupKey = reviewDetail.AccessItem.AccessGroup.AccessGroupKey;

                    result = this.DeleteGridRows(reviewDetailsGridState, m_REVIEWDETAILTYPECOLLECTION_ID);

                    // The access group is deleted only after the row deletion succeeds, so a
                    // failed row delete leaves it in place.
                    if (result.IsSuccess)
                    {
                        result = accessGrp.DeleteAccessGrp(accessGroupKey);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same sequence as OnDeleteReviewDetailType, applied to the license details grid and the
        /// detail type collection component.
        /// </summary>
        public Result OnDeleteDetailType(params object[] obj)
        {
            Result result = Result.Success;

            GridState detailsGridState = (GridState)GetControlValueContaining("gridLicenseDetails");

            if (detailsGridState != null)
            {
                ILicenseDetailType tradeDetail = (ILicenseDetailType)NewComponent("Welririx.CDR.TradeLicense.LicenseDetailType");

                IAccessGroup accessGrp = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

                if (tradeDetail != null && accessGrp != null)
                {
                    tradeDetail.PrimaryKey = detailsGridState.DeletedKeys[0];
                    tradeDetail.LoadByKey();

                    int accessGroupKey = tradeDetail.AccessItem.AccessGroup.AccessGroupKey;

                    result = this.DeleteGridRows(detailsGridState, m_DETAILTYPECOLLECTION_ID);

                    if (result.IsSuccess)
                    {
                        result = accessGrp.DeleteAccessGrp(accessGroupKey);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds an initial deposit child node under a license type or process state node, only for
        /// users with access right 4523, which all four node builders check. Exceptions are shown
        /// in an error box, and Success is returned regardless.
        /// </summary>
        private Result AddInitialDepositNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(4523))
                {
                    string newNodeID = null;

                    // A process state parent ID holds the process state key from character 3 up to
                    // the first "*", and the license type key from there up to the first "@". For
                    // a parent ID of three characters, then "12*34", then "@" and the rest,
                    // processStateKey is 12 and licenseTypeKey is 34. The new ID is then
                    // m_INITIALDEPOSITPREFIX + "12*34" + m_ProcessStateNodeSuffix.
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        int processStateKey = Int32.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));

                        int index = parentNodeID.IndexOf("*") + 1;

                        int licenseTypeKey = Int32.Parse(parentNodeID.Substring(index, parentNodeID.IndexOf("@") - index));

                        newNodeID = m_INITIALDEPOSITPREFIX + processStateKey.ToString() + "*" + licenseTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
                    {
                        // A license type parent uses parentNodeKey directly; for any other parent
                        // type newNodeID stays null.
                        newNodeID = m_INITIALDEPOSITPREFIX + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;
                    }

                    TreeNodeWeb newNode = new TreeNodeWeb(newNodeID, m_InitialDeposit);
                    newNode.IconUrl = "none";

                    // The second command refers to the new node by its ID, so it is queued after
                    // the command that adds that node.
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, newNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Same steps as AddInitialDepositNode with the additional deposit prefix and caption; the
        /// ID layout must stay in step with LoadAdditionalDepositFeeGrid.
        /// </summary>
        private Result AddAdditionalDepositNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(4523))
                {
                    string newNodeID = null;

                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        int processStateKey = Int32.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));

                        int index = parentNodeID.IndexOf("*") + 1;

                        int licenseTypeKey = Int32.Parse(parentNodeID.Substring(index, parentNodeID.IndexOf("@") - index));

                        newNodeID = m_ADDITIONALDEPOSITPREFIX + processStateKey.ToString() + "*" + licenseTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
                    {
                        newNodeID = m_ADDITIONALDEPOSITPREFIX + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;
                    }

                    TreeNodeWeb newNode = new TreeNodeWeb(newNodeID, m_AdditionalDeposit);
                    newNode.IconUrl = "none";

                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, newNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Same steps as AddInitialDepositNode with the at-cost prefix and caption; the ID layout
        /// must stay in step with LoadAtCostFeeGrid.
        /// </summary>
        private Result AddAtCostNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(4523))
                {
                    string newNodeID = null;

                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        int processStateKey = Int32.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));

                        int index = parentNodeID.IndexOf("*") + 1;

                        int licenseTypeKey = Int32.Parse(parentNodeID.Substring(index, parentNodeID.IndexOf("@") - index));

                        newNodeID = m_ATCOSTPREFIX + processStateKey.ToString() + "*" + licenseTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
                    {
                        newNodeID = m_ATCOSTPREFIX + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;
                    }

                    TreeNodeWeb newNode = new TreeNodeWeb(newNodeID, m_AtCost);
                    newNode.IconUrl = "none";

                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, newNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Same steps as AddInitialDepositNode with the regular prefix and caption; the ID layout
        /// must stay in step with LoadRegularFeeGrid.
        /// </summary>
        private Result AddRegularNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(4523))
                {
                    string newNodeID = null;

                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        int processStateKey = Int32.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));

                        int index = parentNodeID.IndexOf("*") + 1;

                        int licenseTypeKey = Int32.Parse(parentNodeID.Substring(index, parentNodeID.IndexOf("@") - index));

                        newNodeID = m_REGULARPREFIX + processStateKey.ToString() + "*" + licenseTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.LicenseTypeNode)
                    {
                        newNodeID = m_REGULARPREFIX + parentNodeKey.ToString() + m_LicenseTypeNodeSuffix;
                    }

                    TreeNodeWeb newNode = new TreeNodeWeb(newNodeID, m_Regular);
                    newNode.IconUrl = "none";

                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, newNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Loads the fee types for an initial deposit node into the shared license type component
        /// and swaps the matching grid into "uccTypes". A license type node gets the plain grid and
        /// a process state node the milestone grid. bHandled ends true on every path, including
        /// errors and IDs with neither suffix.
        /// </summary>
        private void LoadInitialDepositFeeGrid(string nodeID, out bool bHandled)
        {
            try
            {
                ILicenseType licenseType = (ILicenseType)this.CompList.GetByID(m_AppTypeCompId);

                if (licenseType != null)
                {
                    // Clearing first keeps values from a previously selected node out of this
                    // load.
                    licenseType.Clear();

                    if (nodeID.EndsWith(m_LicenseTypeNodeSuffix))
                    {
                        // The key is the text between prefix and suffix: with a 3-character
                        // prefix, a 2-character suffix and a 9-character ID, Substring(3, 4) takes
                        // the four characters in between.
                        int key = Int32.Parse(nodeID.Substring(m_INITIALDEPOSITPREFIX.Length, (nodeID.Length - m_INITIALDEPOSITPREFIX.Length - m_LicenseTypeNodeSuffix.Length)));

                        licenseType.LicenseTypeKey = key;
                        licenseType.LoadByKey();
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;

                        SwapView("uccTypes", PagePath + "/TradeInitialDepositTypesGrid.ascx", out cmdSwapView);

                        bHandled = true;
                    }

                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        // The process state key runs from the end of the prefix to the first "*",
                        // and the license type key from after "*" to the first "@", matching the
                        // IDs built by AddInitialDepositNode.
                        int processStateKey = Int32.Parse(nodeID.Substring(m_INITIALDEPOSITPREFIX.Length, nodeID.IndexOf("*") - m_INITIALDEPOSITPREFIX.Length));

                        int index = (nodeID.IndexOf("*") + 1);

                        int licenseTypeKey = Int32.Parse(nodeID.Substring(index, (nodeID.IndexOf("@") - index)));

                        licenseType.LicenseTypeKey = licenseTypeKey;
                        licenseType.Load();
                        // The process state is set on the fee type collection before its Load, so
                        // that load runs with the process state already in place.
                        licenseType.FeeTypes.AddOnProcessState = processStateKey;
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;

                        SwapView("uccTypes", PagePath + "/TradeInitialDepositTypesGridMileStone.ascx", out cmdSwapView);

                        bHandled = true;
                    }

                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            // The catch path leaves bHandled unassigned, and C# requires an out parameter to be
            // assigned before the method returns; this line does that and marks the node handled
            // even after an error.
            bHandled = true;
        }

        /// <summary>
        /// Additional deposit counterpart of LoadInitialDepositFeeGrid, with its own prefix and its
        /// own plain and milestone grid controls.
        /// </summary>
        private void LoadAdditionalDepositFeeGrid(string nodeID, out bool bHandled)
        {
            try
            {
                ILicenseType licenseType = (ILicenseType)this.CompList.GetByID(m_AppTypeCompId);

                if (licenseType != null)
                {
                    licenseType.Clear();

                    if (nodeID.EndsWith(m_LicenseTypeNodeSuffix))
                    {
                        int key = Int32.Parse(nodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length, (nodeID.Length - m_ADDITIONALDEPOSITPREFIX.Length - m_LicenseTypeNodeSuffix.Length)));

                        licenseType.LicenseTypeKey = key;
                        licenseType.LoadByKey();
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;
                        SwapView("uccTypes", PagePath + "/TradeAdditionalDepositFeeTypeGrid.ascx", out cmdSwapView);

                        bHandled = true;
                    }
                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        int processStateKey = Int32.Parse(nodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length, nodeID.IndexOf("*") - m_ADDITIONALDEPOSITPREFIX.Length));

                        int index = (nodeID.IndexOf("*") + 1);

                        int licenseTypeKey = Int32.Parse(nodeID.Substring(index, (nodeID.IndexOf("@") - index)));

                        licenseType.LicenseTypeKey = licenseTypeKey;
                        licenseType.Load();
                        licenseType.FeeTypes.AddOnProcessState = processStateKey;
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;

                        SwapView("uccTypes", PagePath + "/TradeAdditionalDepositFeeTypeGridMileStone.ascx", out cmdSwapView);

                        bHandled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            bHandled = true;
        }

        /// <summary>
        /// At-cost counterpart of LoadInitialDepositFeeGrid, with its own prefix and its own plain
        /// and milestone grid controls.
        /// </summary>
        private void LoadAtCostFeeGrid(string nodeID, out bool bHandled)
        {
            try
            {
                ILicenseType licenseType = (ILicenseType)this.CompList.GetByID(m_AppTypeCompId);

                if (licenseType != null)
                {
                    licenseType.Clear();

                    if (nodeID.EndsWith(m_LicenseTypeNodeSuffix))
                    {
                        int key = Int32.Parse(nodeID.Substring(m_ATCOSTPREFIX.Length, (nodeID.Length - m_ATCOSTPREFIX.Length - m_LicenseTypeNodeSuffix.Length)));

                        licenseType.LicenseTypeKey = key;
                        licenseType.LoadByKey();
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;
                        SwapView("uccTypes", PagePath + "/TradeAtCostFeeTypeGrid.ascx", out cmdSwapView);

                        bHandled = true;
                    }
                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        int processStateKey = Int32.Parse(nodeID.Substring(m_ATCOSTPREFIX.Length, nodeID.IndexOf("*") - m_ATCOSTPREFIX.Length));

                        int index = (nodeID.IndexOf("*") + 1);

                        int licenseTypeKey = Int32.Parse(nodeID.Substring(index, (nodeID.IndexOf("@") - index)));

                        licenseType.LicenseTypeKey = licenseTypeKey;
                        licenseType.Load();
                        licenseType.FeeTypes.AddOnProcessState = processStateKey;
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;

                        SwapView("uccTypes", PagePath + "/TradeAtCostFeeTypeGridMileStone.ascx", out cmdSwapView);

                        bHandled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            bHandled = true;
        }

        /// <summary>
        /// Regular fee counterpart of LoadInitialDepositFeeGrid, with its own prefix and its own
        /// plain and milestone grid controls.
        /// </summary>
        private void LoadRegularFeeGrid(string nodeID, out bool bHandled)
        {
            try
            {
                ILicenseType licenseType = (ILicenseType)this.CompList.GetByID(m_AppTypeCompId);

                if (licenseType != null)
                {
                    licenseType.Clear();

                    if (nodeID.EndsWith(m_LicenseTypeNodeSuffix))
                    {
                        int key = Int32.Parse(nodeID.Substring(m_REGULARPREFIX.Length, (nodeID.Length - m_REGULARPREFIX.Length - m_LicenseTypeNodeSuffix.Length)));

                        licenseType.LicenseTypeKey = key;
                        licenseType.LoadByKey();
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;
                        SwapView("uccTypes", PagePath + "/TradeRegularFeeTypeGrid.ascx", out cmdSwapView);

                        bHandled = true;
                    }
                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        int processStateKey = Int32.Parse(nodeID.Substring(m_REGULARPREFIX.Length, nodeID.IndexOf("*") - m_REGULARPREFIX.Length));

                        int index = (nodeID.IndexOf("*") + 1);

                        int licenseTypeKey = Int32.Parse(nodeID.Substring(index, (nodeID.IndexOf("@") - index)));

                        licenseType.LicenseTypeKey = licenseTypeKey;
                        licenseType.Load();
                        licenseType.FeeTypes.AddOnProcessState = processStateKey;
                        licenseType.FeeTypes.Load();

                        CmdSwapView cmdSwapView;

                        SwapView("uccTypes", PagePath + "/TradeRegularFeeTypeGridMileStone.ascx", out cmdSwapView);

                        bHandled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            bHandled = true;
        }

        /// <summary>
        /// Reacts to the minimum balance dropdown by swapping the quantity or formula control into
        /// "uccMinBal". Only the first control value whose key ends with "ddMinBalance" is read,
        /// and any other value leaves the current view in place.
        /// </summary>
        public void OnFeeMinBalanceSelect()
        {
            string key = null;
            string value = null;

            IDictionaryEnumerator controlValueEnumerator = VContext.ControlValues.GetEnumerator();

            if (controlValueEnumerator != null)
            {
                while (controlValueEnumerator.MoveNext())
                {
                    key = controlValueEnumerator.Key.ToString();

                    if (key.EndsWith("ddMinBalance"))
                    {
                        value = controlValueEnumerator.Value.ToString();

                        if (value.CompareTo("QtyDecimalValue") == 0)
                        {
                            SwapView("uccMinBal", PagePath + "/TradeFeeInitialValueMinBalanceQty.ascx");
                        }
                        else if (value.CompareTo("QtyCalculationID") == 0)
                        {
                            SwapView("uccMinBal", PagePath + "/TradeFeeInitialValueMinBalanceFormula.ascx");
                        }

                        // The loop stops at the first matching key whether or not its value
                        // selected a view.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the initial deposit fee page: in milestone mode it locks the process state box,
        /// and when the named server licence has been purchased it shows the delinquency exemption
        /// checkbox. The checkbox is looked up on the page as a TradeFeeInitialDeposit, so this is
        /// meant for that page.
        /// </summary>
        private Result InitialLoadInitialDepositFeeSetup(bool bAddOn)
        {
            Result res = Result.Success;

            res += this.DisableAddOn();

            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                TradeFeeInitialDeposit page = this.Page as TradeFeeInitialDeposit;

                CheckBox cbDelinquencyExempt =(CheckBox)page.FindControl("cbDelinquencyExempt");
                if (cbDelinquencyExempt != null)
                {
                    cbDelinquencyExempt.Visible = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Prepares the additional deposit fee page the same way, with the page expected to be a
        /// TradeFeeAdditionalDeposit.
        /// </summary>
        private Result InitialLoadAdditionalFeeSetup(bool bAddOn)
        {
            Result res = Result.Success;

            res += this.DisableAddOn();

            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                TradeFeeAdditionalDeposit page = this.Page as TradeFeeAdditionalDeposit;

                CheckBox cbDelinquencyExempt = (CheckBox)page.FindControl("cbDelinquencyExempt");
                if (cbDelinquencyExempt != null)
                {
                    cbDelinquencyExempt.Visible = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Prepares the at-cost fee page: it locks the process state box in milestone mode, then
        /// shows the inspection or review grid for the current fee type; both results are combined.
        /// </summary>
        private Result InitialLoadAtCostFeeSetup(bool bAddOn)
        {
            Result res = Result.Success;

            res += this.DisableAddOn();
            res += this.SwapAtCostSetup();
            return res;
        }

        /// <summary>
        /// In milestone mode, disables the process state edit box when it is found, so the process
        /// state shown cannot be edited. It always returns Success.
        /// </summary>
        private Result DisableAddOn()
        {
            Result res = Result.Success;

            if (IsMileStone)
            {
                EditBox ebProcessState = (EditBox)FindControl("ebProcessState");

                if (ebProcessState != null)
                {
                    ebProcessState.Enabled = false;
                }
            }

            return res;

        }

        /// <summary>
        /// Writes the fee type's UsedFor into "ebUsedFor" and, from that value, swaps the
        /// inspection grid or the review grid into "uccSwapInspectionReview". For any other UsedFor
        /// value, or with no fee type component, the view is left as it is.
        /// </summary>
        public Result SwapAtCostSetup()
        {
            Result res = Result.Success;

            IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);
            
            if (feeType != null)
            {
                res += SetControlValue("ebUsedFor", feeType.UsedFor);
                if (feeType.UsedFor == FeeTypeUsedFor.AmtInspection)
                {
                    SwapView("uccSwapInspectionReview", PagePath + "/TradeFeeAtCostInspectionGrid.ascx");
                }
                else if (feeType.UsedFor == FeeTypeUsedFor.AmtReview)
                {
                    SwapView("uccSwapInspectionReview", PagePath + "/TradeFeeAtCostReviewGrid.ascx");
                }
            }
            
            return res;
        }

        /// <summary>
        /// Opens the inspection type popup for the current license type, passing true and the
        /// license type key, with OnFeeInspectionReviewPopupClose as the callback. Without a
        /// license type component nothing opens and Success is returned.
        /// </summary>
        public Result OnFeeInspectionTypePopup()
        {
            Result result = Result.Success;
            object[] arguments = new object[2];
            arguments[0] = true;

            ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);

            if (licenseType != null)
            {
                licenseType.Load();

                arguments[1] = licenseType.LicenseTypeKey;

                // The current source ID is saved in session under SessionPopupSource before the
                // child applet is called.
                VContext.Session[this.SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet("Welririx.CDR.TradeLicense.TradeInspectionTypePopupApplet", new EventDelegate(this.OnFeeInspectionReviewPopupClose), arguments);
            }

            return result;
        }

        /// <summary>
        /// Review type counterpart of OnFeeInspectionTypePopup; both popups pass the same two
        /// arguments and share OnFeeInspectionReviewPopupClose as their callback.
        /// </summary>
        public Result OnFeeReviewTypePopup()
        {
            Result result = Result.Success;
            object[] arguments = new object[2];
            arguments[0] = true;

            ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);

            if (licenseType != null)
            {
                licenseType.Load();

                arguments[1] = licenseType.LicenseTypeKey;

                VContext.Session[this.SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet", new EventDelegate(this.OnFeeInspectionReviewPopupClose), arguments);
            }

            return result;
        }
    }
}
