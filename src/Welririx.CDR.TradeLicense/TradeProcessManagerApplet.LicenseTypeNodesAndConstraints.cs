/*
 * Builds the child nodes shown under a license type in the process manager tree, and loads the
 * review, condition and constraint grids that open when such nodes are selected. Expanding a node
 * starts at GetLicenseTypesChildNodes, which reads the tree selection and passes the node ID to
 * PopulateLicenseTypesChildNodes. A "TYPE_" node then goes to PopulateLicenseType, which adds the
 * Activities and Fees and Milestones branches; any other node is handed to
 * PopulateLicenseCategory. Node IDs carry their keys as a prefix, a number and an "@" suffix, and
 * every method recovers those keys with Substring and IndexOf. Constraint edits flow from the grid
 * through OnUpdateConstraint, which updates each edited row in its own transaction, spreads the
 * setting to later milestones through setCascadingMilestone, and reloads the grid through
 * LoadConstraintsGrid.
 */
using System;
using Welririx.Core.Business;
using Welririx.Core;
using System.Collections.Specialized;
using CDRSearchApplet;
using CDRCommonApplet;

namespace Welririx.CDR.TradeLicense
{
    public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
    {
        #region Populate Nodes

        //
        // Add ActivitiesFees Node
        //
        private Result AddActivitiesFeesNode(int key, string nodeID)
        {
            // Success is the starting value so that the first child in the chain below is always
            // attempted.
            Result result = Result.Success;

            try
            {
                // The first five characters of the parent ID are replaced with "CAF_", so
                // "TYPE_12@AT" becomes "CAF_12@AT". AddFeesNode later recognises that prefix.
                string newNodeID = "CAF_" + nodeID.Substring(5);

                Welririx.UI.Web.Controls.TreeNodeWeb newTreeNode = new Welririx.UI.Web.Controls.TreeNodeWeb(newNodeID, "Activities and Fees");
                newTreeNode.IconUrl = "none";
                // The Activities and Fees node is queued under the selected node before any of its
                // children, because every call below passes newNodeID as the parent.
                Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, newTreeNode, true));

                // Each child branch is added only while every earlier one succeeded, so the first
                // failing call stops the rest of the chain and its result is returned.
                if (result.IsSuccess)
                    result = AddInspectionCategoryNode(key, 1, newNodeID);

                if (result.IsSuccess)
                    result = AddInspectionScheduleNode(key, 1, newNodeID);

                if (result.IsSuccess)
                    result = AddPlanReviewCategoryNode(key, 1, newNodeID);

                if (result.IsSuccess)
                    result = AddConditionCategoryNode(key, 1, newNodeID);

                if (result.IsSuccess)
                    result = AddFeesNode(key, newNodeID, DetailsParentNodeType.LicenseTypeNode);

                if (result.IsSuccess)
                    result = AddConstraintsNode(key, 1, newNodeID);

                if (result.IsSuccess)
                    result = AddStatusCodeNode(key, newNodeID);

                if (result.IsSuccess)
                    result = AddDetailsGroupNode(key, DetailsParentNodeType.LicenseTypeNode, newNodeID);

                if (result.IsSuccess)
                    result = AddCodeViolationNode(key, 1, newNodeID);

                return result;
            }
            catch (Exception x)
            {
                // After an exception the method returns the last result it stored, so callers get
                // the outcome of the last step that finished rather than a failure for the
                // exception.
                OpenErrorBox(x);
                return result;
            }
        }

        //
        // Add Milestones Node
        //
        private Result AddProcessStatesNode(int key, string nodeID)
        {
            Result result = Result.Success;

            try
            {
                // Without this access right no node is added and the starting Success is returned.
                if (CurrentUser.HasAccess(4518) == true)
                {
                    // The milestone node ID keeps the text between the fifth character and the
                    // first "@", so "TYPE_12@AT" gives "IPS_12@PS". If there is no "@" at index 5
                    // or later, Substring throws and the catch below handles it.
                    Welririx.UI.Web.Controls.TreeNodeWeb newTreeNode = new Welririx.UI.Web.Controls.TreeNodeWeb("IPS_" + nodeID.Substring(5, nodeID.IndexOf("@") - 5) + "@PS", "Milestones");
                    newTreeNode.IconUrl = "none";
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, newTreeNode, true));

                    ILicenseProcessStateCollection oPSComp = (ILicenseProcessStateCollection)NewComponent("Welririx.CDR.TradeLicense.LicenseProcessStateCollection");
                    oPSComp.LicenseType = key;
                    // The milestones are loaded only to learn whether any exist. This result is
                    // also what the method returns to PopulateLicenseType.
                    result = oPSComp.Load();

                    // With no milestones, the Milestones node is marked as having no more child
                    // nodes, so it shows as a leaf.
                    if (result.IsNoDataFound)
                    {
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "IPS_" + nodeID.Substring(5, nodeID.IndexOf("@") - 5) + "@PS"));
                    }

                    Welririx.UI.Web.Controls.MenuCommandCollection oMenuCommands = new Welririx.UI.Web.Controls.MenuCommandCollection();
                    // The menu item names the page handler OnCreateProcessState, so the
                    // right-click menu can create a milestone even when the list is empty.
                    oMenuCommands.Add(new Welririx.UI.Web.Controls.MenuCommand("Create a Milestone", "OnCreateProcessState"));

                    Welririx.UI.Web.Controls.CmdAddTreeContextMenuCommands oCmd = new Welririx.UI.Web.Controls.CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, "IPS_" + nodeID.Substring(5, nodeID.IndexOf("@") - 5) + "@PS", true, oMenuCommands);
                    Page.AddCommand(oCmd);
                }
                // When the access check fails, result is still Success here.
                return result;
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
                return result;
            }
        }

        //
        // Add Fees Node
        //
        private Result AddFeesNode(int key, string nodeID, DetailsParentNodeType FeeNodeType)
        {
            // newNodeID starts empty so that it is still in scope for the catch.
            Result result = Result.Success;
            string newNodeID = "";

            try
            {
                // As with milestones, the whole Fees branch is skipped for users without this
                // access right.
                if (CurrentUser.HasAccess(4523) == true)
                {
                    // A parent from AddActivitiesFeesNode starts with "CAF", and stripping four
                    // characters keeps its key part ("CAF_12@AT" becomes "AF_12@AT"). Any other
                    // parent loses three characters and gains "*", the key and "@AT": with parent
                    // "ABC7" and key 12 the ID is "PF_7*12@AT".
                    if (nodeID.StartsWith("CAF"))
                    {
                        newNodeID = "AF_" + nodeID.Substring(4);
                    }
                    else
                    {
                        newNodeID = "PF_" + nodeID.Substring(3) + "*" + key.ToString() + "@AT";
                    }

                    Welririx.UI.Web.Controls.TreeNodeWeb newTreeNode = new Welririx.UI.Web.Controls.TreeNodeWeb(newNodeID, "Fees");
                    newTreeNode.IconUrl = "none";
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, newTreeNode, true));

                    // The Fees node is marked as having no more nodes to fetch, before the four
                    // fee categories are added with newNodeID as their parent.
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));

                    // Unlike the chain in AddActivitiesFeesNode, all four fee category nodes are
                    // attempted whatever the earlier results were, and their results are combined
                    // with +=.
                    result += AddInitialDepositNode(key, FeeNodeType, newNodeID);
                    result += AddAdditionalDepositNode(key, FeeNodeType, newNodeID);
                    result += AddAtCostNode(key, FeeNodeType, newNodeID);
                    result += AddRegularNode(key, FeeNodeType, newNodeID);
                }
                return result;
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
                return result;
            }
        }

        #endregion

        #region Helper Routines

        private Result PopulateLicenseType(string nodeID)
        {
            Result result = Result.Success;
            try
            {
                #region Determine key of selected type
                int key = -1;

                // The key lies between index 5 and the last "@AT": "TYPE_12@AT" gives "12", which
                // is parsed to 12. A non-numeric key makes int.Parse throw, which reaches the
                // catch.
                string keyString = nodeID.Substring(5,nodeID.LastIndexOf("@AT") - 5);
                key = int.Parse(keyString);
                #endregion Determine key of selected type

                #region Load application type
                // LicenseTypeMoniker together with CurrentUser selects the component, and a null
                // return is turned into an exception so the error box reports it.
                ILicenseType oLicenseType = (ILicenseType)NewComponent(LicenseTypeMoniker, CurrentUser);
                if (oLicenseType == null)
                {
                    throw new Exception("Failed to create LicenseType component.");
                }
                oLicenseType.LicenseTypeKey = key;
                result = oLicenseType.Load();
                // Both a failed load and NoDataFound stop population here, so no child nodes are
                // queued for a key that does not resolve.
                if (!result.IsSuccess || result == Result.NoDataFound)
                {
                    throw new ResultException("Unable to load application type for node", result);
                }
                #endregion Load application type

                // Activities and Fees is added before Milestones, so it appears first under the
                // type node. Both results are combined.
                result = AddActivitiesFeesNode(key, nodeID);
                result += AddProcessStatesNode(key, nodeID);

                return result;
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
                return result;
            }
        }

        /// <summary>
        /// Sends each expanded node either to the license type population or to
        /// PopulateLicenseCategory, according to the form of its ID.
        /// </summary>
        private Result PopulateLicenseTypesChildNodes(string nodeID)
        {
            Result result = Result.Success;

            try
            {
                // The reset is queued for every node before any child-node command is added,
                // including the "TYPE_" case that returns early.
                Page.AddCommand(new Welririx.UI.Web.Controls.CmdResetNode(m_PROCESSMANAGER_TREE_ID, nodeID));
                if (nodeID.StartsWith("TYPE_"))
                {
                    return PopulateLicenseType(nodeID);
                }

                int key;
                // The root license-types node has no key in its ID, so m_RootKey is used in its
                // place.
                if (nodeID == m_APPLICATIONTYPES_ID)
                {
                    key = m_RootKey; //All types
                }
                else
                {
                    // A category node ID has the form "<key>@AT", so "7@AT" gives key 7. Any text
                    // in front of the key would make int.Parse throw.
                    key = int.Parse(nodeID.Substring(0, nodeID.LastIndexOf("@AT")));
                }
                return PopulateLicenseCategory(key, nodeID);
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }
            // Reached only after an exception, and it returns the starting Success.
            return result;
        }

        #endregion Helper Routines

        #region Event Handlers

        // User has selected an Application Node of the tree
        public Result GetLicenseTypesChildNodes(string NodeId)
        {
            // Stays Success when the tree has no selection state, in which case no nodes are
            // populated.
            Result result = Result.Success;

            try
            {
                // get the tree state object
                Welririx.UI.Web.Controls.TreeSelectionState oState = (GetControlValue(m_PROCESSMANAGER_TREE_ID) as Welririx.UI.Web.Controls.TreeSelectionState);

                // The node to expand comes from the tree's selection state (ActionNodeId), not
                // from the NodeId argument.
                if (oState != null)
                {
                    //Retrieve node symbol from tree selection object.
                    string aNodeId = oState.ActionNodeId;

                    // populate the child nodes
                    result = PopulateLicenseTypesChildNodes(aNodeId);
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }
            return result;
        }

        /// <summary>
        /// bHandled is set before any work, so the caller treats the event as handled even when an
        /// error box is shown.
        /// </summary>
        public void LoadReviewsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;
            try
            {
                // Only "PSR_" review nodes load review types. Every other node shows the license
                // types grid instead.
                if (nodeID.StartsWith("PSR_"))
                {
                    #region Prepare component and grid
                    // This component is expected to be registered in CompList already. Its key is
                    // overwritten below so that it matches the review collection.
                    ILicenseType oApplTypeComp = (ILicenseType)CompList.GetByID(m_AppTypeCompId);

                    IReviewTypeCollection oTypesComp = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
                    // An existing collection in CompList is cleared and reused. Otherwise a new
                    // one is created and registered under m_ReviewTypeCollCompId so that later
                    // requests find it.
                    if (oTypesComp != null)
                    {
                        oTypesComp.Clear();
                    }
                    else
                    {
                        oTypesComp = (IReviewTypeCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewTypeCollection", null, CurrentUser);
                        CompList.Add(oTypesComp, m_ReviewTypeCollCompId);
                    }
                    #endregion

                    if (oTypesComp != null)
                    {
                        // Stores "Reviews" under PROCESSSTATE, which records which grid is shown.
                        SaveStateValue("PROCESSSTATE", "Reviews");

                        // The license type key lies between "PSR_" and the last "@": "PSR_12@3"
                        // gives 12.
                        oTypesComp.LicenseType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
                        // Text after the last "@" is read as the process state ("PSR_12@3" gives
                        // 3). When "@" is the last character, as in "PSR_12@", 1 is used instead.
                        if (nodeID.LastIndexOf("@") < nodeID.Length - 1)
                        {
                            oTypesComp.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
                        }
                        else
                        {
                            oTypesComp.AddOnProcessState = 1;
                        }

                        oApplTypeComp.LicenseTypeKey = oTypesComp.LicenseType;

                        // The collection is loaded before the view swap, so the grid control is
                        // filled from it when it appears.
                        oTypesComp.Load();

                        // swap the view
                        Welririx.UI.Web.Controls.CmdSwapView oCmd;
                        SwapView("uccTypes", PagePath + "/TradeReviewTypesGrid.ascx", out oCmd);
                    }
                    else
                    {
                        OpenMessageBox("Failed to create ReviewTypeCollection component.");
                    }
                }
                else
                {
                    // swap the view
                    Welririx.UI.Web.Controls.CmdSwapView oCmd;
                    SwapView("uccTypes", PagePath + "/TradeLicenseTypesGrid.ascx", out oCmd);
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }
        }

        /// <summary>
        /// Works like LoadReviewsGrid, but for "PSC_" condition nodes, whose process state follows
        /// a two-character tag after the "@".
        /// </summary>
        public void LoadConditionsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;
            try
            {
                if (nodeID.StartsWith("PSC_"))
                {
                    #region Prepare component and grid
                    ILicenseType oApplTypeComp = (ILicenseType)CompList.GetByID(m_AppTypeCompId);

                    // Reuses and clears the collection already in CompList, or creates one and
                    // registers it under m_ConditionTypeCollCompId.
                    IConditionTypeCollection oTypesComp = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
                    if (oTypesComp != null)
                    {
                        oTypesComp.Clear();
                    }
                    else
                    {
                        oTypesComp = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionTypeCollection", null, CurrentUser);
                        CompList.Add(oTypesComp, m_ConditionTypeCollCompId);
                    }
                    #endregion

                    if (oTypesComp != null)
                    {
                        // Stores "Conditions" under PROCESSSTATE in the same way the reviews grid
                        // stores "Reviews".
                        SaveStateValue("PROCESSSTATE", "Conditions");

                        // The key lies between "PSC_" and the last "@". For "PSC_12@PS4" the last
                        // "@" is at index 6, which gives 12.
                        oTypesComp.LicenseType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
                        // The process state starts three characters after the "@". For
                        // "PSC_12@PS4" (length 10), 6 < 7 holds and Substring(9) gives 4. For
                        // "PSC_12@PS" (length 9) the test fails and 1 is used.
                        if (nodeID.LastIndexOf("@") < nodeID.Length - 3)
                        {
                            oTypesComp.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
                        }
                        else
                        {
                            oTypesComp.AddOnProcessState = 1;
                        }
                        oApplTypeComp.LicenseTypeKey = oTypesComp.LicenseType;

                        oTypesComp.Load();

                        // swap the view
                        Welririx.UI.Web.Controls.CmdSwapView oCmd;
                        SwapView("uccTypes", PagePath + "/TradeConditionTypesGrid.ascx", out oCmd);
                    }
                    else
                    {
                        OpenMessageBox("Failed to create ConditionTypeCollection component.");
                    }
                }
                else
                {
                    // swap the view
                    Welririx.UI.Web.Controls.CmdSwapView oCmd;
                    SwapView("uccTypes", PagePath + "/TradeLicenseTypesGrid.ascx", out oCmd);
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }
        }
        #endregion

        #region Constraints //

        /// <summary>
        /// Fills a grid control that was just placed by a view swap, adding one row per constraint.
        /// The call does nothing when either argument is null.
        /// </summary>
        private void LoadConstraintsGridData(Welririx.UI.Web.Controls.Grid gConstraints, IConstraintCollection constraintsToLoad)
        {

            if (constraintsToLoad != null && gConstraints != null)
            {
                foreach (IConstraint oCon in constraintsToLoad)
                {
                    ListDictionary editOptions = new ListDictionary();
                    string sRowKey = gConstraints.AddRow();
                    gConstraints.SetCellData(sRowKey, "gcConstraint", oCon.ConstraintName);
                    gConstraints.SetCellData(sRowKey, "gcConstraintKey", oCon.ConstraintKey);
                    // The license type and milestone keys are written into the row because
                    // OnUpdateConstraint reads them back from these cells to reload the
                    // constraint.
                    gConstraints.SetCellData(sRowKey, "gcApplTypeKey", oCon.LicenseTypeKey.LicenseTypeKey);
                    gConstraints.SetCellData(sRowKey, "gcMilestoneKey", oCon.Milestone.ProcessStateKey);
                    // Callers always pass false here, so every row's setting list gets all four
                    // options.
                    SetEditOptions(ref editOptions, oCon, false);
                    // The drop-down for each row gets its own option list, with the constraint's
                    // current setting text as the selected value.
                    gConstraints.SetCellValueList(sRowKey, "gcSetting", editOptions, oCon.Setting.ToString());
                }
            }
        }

        /// <summary>
        /// Does the same as the Grid overload, but on the posted GridState of a grid that is
        /// already on screen. It is used when the view is not swapped.
        /// </summary>
        private void LoadConstraintsGridData(Welririx.UI.Web.Controls.GridState gsConstraints, IConstraintCollection constraintsToLoad)
        {

            if (constraintsToLoad != null && gsConstraints != null)
            {
                foreach (IConstraint oCon in constraintsToLoad)
                {
                    ListDictionary editOptions = new ListDictionary();
                    string sRowKey = gsConstraints.AddRow();
                    gsConstraints.SetCellData(sRowKey, "gcConstraint", oCon.ConstraintName);
                    gsConstraints.SetCellData(sRowKey, "gcConstraintKey", oCon.ConstraintKey);
                    gsConstraints.SetCellData(sRowKey, "gcApplTypeKey", oCon.LicenseTypeKey.LicenseTypeKey);
                    gsConstraints.SetCellData(sRowKey, "gcMilestoneKey", oCon.Milestone.ProcessStateKey);
                    SetEditOptions(ref editOptions, oCon, false);
                    gsConstraints.SetCellValueList(sRowKey, "gcSetting", editOptions, oCon.Setting.ToString());
                }
            }
        }

        /// <summary>
        /// Reads keys from the node ID, loads the matching constraints into the collection kept in
        /// CompList, and then fills either a freshly swapped grid or the existing grid's state.
        /// </summary>
        public void LoadConstraintsGrid(string nodeID, bool swapView, out bool bHandled)
        {
            bHandled = true;
            try
            {
                ////Prepare component and grid
                IConstraintCollection oTypesComp = (IConstraintCollection)CompList.GetByID(m_ConstraintsCollCompId);
                // Clears and reuses the collection registered under m_ConstraintsCollCompId, the
                // same ID OnUpdateConstraint reads. Otherwise it creates and registers a new one.
                if (oTypesComp != null)
                {
                    oTypesComp.Clear();
                }
                else
                {
                    oTypesComp = (IConstraintCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConstraintCollection", null, CurrentUser);
                    CompList.Add(oTypesComp, m_ConstraintsCollCompId);
                }

                if (nodeID.StartsWith("PSCS_"))
                {
                    if (oTypesComp != null)
                    {
                        //Set constraintsComponent attributes
                        oTypesComp.LicenseTypeKey = 1;
                        // For "PSCS_" nodes the license type key is fixed at 1 and the milestone
                        // is the number after the last "@", so "PSCS_XXXX@7" gives milestone 7
                        // whatever text sits before the "@".
                        oTypesComp.Milestone = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));

                        //Retrieve all constraints for defined Milestone
                        oTypesComp.Load();

                        // True when the user opens the node. False when OnUpdateConstraint
                        // refreshes a grid that is already displayed.
                        if (swapView == true)
                        {
                            // swap the view
                            Welririx.UI.Web.Controls.CmdSwapView oCmd;
                            SwapView("uccTypes", PagePath + "/TradeConstraintsGrid.ascx", out oCmd);

                            // set the grid object
                            Welririx.UI.Web.Controls.Grid gConstraints = (Welririx.UI.Web.Controls.Grid)FindControl("gConstraintsGrid");
                            if (gConstraints != null)
                            {
                                //Load Constraints into Grid
                                LoadConstraintsGridData(gConstraints, oTypesComp);

                                // New rows are sorted by constraint name, ascending.
                                gConstraints.SortColumn = "gcConstraint";
                                gConstraints.SortAscending = true;
                            }
                            else
                            {
                                OpenMessageBox("Failed to find Constraints grid.");
                            }
                        }
                        else
                        {
                            // Without a view swap, the grid's posted state is cleared first so
                            // that reloaded rows replace the old ones instead of being added after
                            // them.
                            Welririx.UI.Web.Controls.GridState gsConstraints = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining("gConstraintsGrid");
                            if (gsConstraints != null)
                            {
                                //Clear grid before loading
                                gsConstraints.ClearData();

                                //Load constraints into grid
                                LoadConstraintsGridData(gsConstraints, oTypesComp);
                            }
                            else
                            {
                                OpenMessageBox("Failed to find Constraints grid.");
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Failed to create ConstraintsCollection component.");
                    }
                }
                else
                {
                    if (oTypesComp != null)
                    {
                        // Other nodes carry the license type after a six-character prefix and
                        // before the last "@": "CSCAT_12@AT" gives "12". The milestone is fixed at
                        // 1.
                        string licTypeKey = nodeID.Substring(6, nodeID.LastIndexOf("@") - 6);
                        
                        //Set constraintsComponent attributes
                        oTypesComp.LicenseTypeKey = int.Parse(licTypeKey);
                        oTypesComp.Milestone = 1;

                        //Retrieve all constraints for defined Milestone
                        oTypesComp.Load();

                        if (swapView == true)
                        {
                            // swap the view
                            Welririx.UI.Web.Controls.CmdSwapView oCmd;
                            // Same grid handling as the "PSCS_" branch above.
                            SwapView("uccTypes", PagePath + "/TradeConstraintsGrid.ascx", out oCmd);

                            // set the grid object
                            Welririx.UI.Web.Controls.Grid gConstraints = (Welririx.UI.Web.Controls.Grid)FindControl("gConstraintsGrid");
                            if (gConstraints != null)
                            {
                                //Load Constraints into Grid
                                LoadConstraintsGridData(gConstraints, oTypesComp);

                                gConstraints.SortColumn = "gcConstraint";
                                gConstraints.SortAscending = true;
                            }
                            else
                            {
                                OpenMessageBox("Failed to find Constraints grid.");
                            }
                        }
                        else
                        {
                            // In this branch a missing grid state is passed over without a
                            // message.
                            Welririx.UI.Web.Controls.GridState gsConstraints = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining("gConstraintsGrid");
                            if (gsConstraints != null)
                            {
                                //Clear grid before loading
                                gsConstraints.ClearData();

                                //Load constraints into grid
                                LoadConstraintsGridData(gsConstraints, oTypesComp);
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Failed to create ConstraintsCollection component.");
                    }
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }
        }

        /// <summary>
        /// Fills the setting drop-down. The keys are the display text and the values are the codes
        /// that OnUpdateConstraint maps back to CDRConstraintsEnum.
        /// </summary>
        private void SetEditOptions(ref System.Collections.Specialized.ListDictionary _EditOptions, IConstraint oCon, bool bInStart)
        {
            CDRConstraintControlEnum CType = oCon.ConstraintControlType;
            // TradeRequirePermitPlacard constraints leave out "Not Present" only when bInStart is
            // true. Every other control type always gets all four options.
            if (CType == CDRConstraintControlEnum.TradeRequirePermitPlacard)
            {
                _EditOptions.Add("Default Available", "Default");
                _EditOptions.Add("Required", "Required");
                _EditOptions.Add("Display Only", "DisplayOnly");
                if (bInStart == false)
                {
                    _EditOptions.Add("Not Present", "NotPresent");
                }
            }
            else
            {
                _EditOptions.Add("Default Available", "Default");
                _EditOptions.Add("Required", "Required");
                _EditOptions.Add("Display Only", "DisplayOnly");
                _EditOptions.Add("Not Present", "NotPresent");
            }
        }

        /// <summary>
        /// Saves the settings of edited constraint rows from the posted grid state, one transaction
        /// per row, and then reloads the grid in place.
        /// </summary>
        public Result OnUpdateConstraint()
        {
            Result result = Result.Success;

            try
            {
                //// get the license type from the grid and constraint componnet
                IConstraintCollection types = (IConstraintCollection)CompList.GetByID(m_ConstraintsCollCompId);
                // Without the collection that LoadConstraintsGrid registered, no row can be saved,
                // and an error Result with code 100 is returned.
                if (types == null)
                {
                    return new Result(100L, ResultSeverity.Error,
                                    "Could not load Constraint Collection from component list.");
                }

                // One constraint component is reused for every updated row. Each row overwrites
                // its key fields before it is loaded.
                IConstraint constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Constraint", null, CurrentUser);
                if (constraint != null)
                {
                    Welririx.UI.Web.Controls.GridState gState = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining("gConstraintsGrid");
                    // An empty update list is reported with the same error code as a missing grid.
                    if (gState == null || gState.UpdatedRows.Count == 0)
                    {
                        return new Result(100L, ResultSeverity.Error,
                                        "Could not find grid or updated rows in control list");
                    }

                    try
                    {
                        foreach (Welririx.UI.Web.Controls.GridState.GridRow objRow in gState.UpdatedRows)
                        {
                            // After a row fails, the rest of the rows are skipped, but the refresh
                            // below still runs.
                            if (result.IsSuccess)
                            {
                                constraint.ConstraintName = objRow.Cells["gcConstraint"].Value.ToString();
                                constraint.ConstraintKey = int.Parse(objRow.Cells["gcConstraintKey"].Value.ToString());
                                constraint.LicenseTypeKey.LicenseTypeKey = int.Parse(objRow.Cells["gcApplTypeKey"].Value.ToString());
                                // The license type and the milestone are each loaded by the keys
                                // taken from the row, before the constraint itself is loaded by
                                // its key.
                                constraint.LicenseTypeKey.LoadByKey();
                                constraint.Milestone.ProcessStateKey = int.Parse(objRow.Cells["gcMilestoneKey"].Value.ToString());
                                constraint.Milestone.LoadByKey();
                                result = constraint.LoadByKey();

                                // The setting is changed and saved only when the constraint was
                                // found.
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    // constraint.Setting is gCSetting value.
                                    switch (objRow.Cells["gcSetting"].Value.ToString())
                                    {
                                        // These cases map the values stored by SetEditOptions back
                                        // to the enum. A value that matches no case leaves the
                                        // setting that was loaded.
                                        case "Default":
                                            constraint.Setting = CDRConstraintsEnum.DefaultAvailable;
                                            break;
                                        case "Available":
                                            constraint.Setting = CDRConstraintsEnum.Available;
                                            break;
                                        case "Required":
                                            constraint.Setting = CDRConstraintsEnum.Required;
                                            break;
                                        case "DisplayOnly":
                                            constraint.Setting = CDRConstraintsEnum.DisplayOnly;
                                            break;
                                        case "NotPresent":
                                            constraint.Setting = CDRConstraintsEnum.NotPresent;
                                            break;
                                    }


                                    // update constraint
                                    result = constraint.BeginTransaction("OnEditConstraint");
                                    if (result.IsSuccess)
                                    {
                                        result = constraint.Update();
                                        if (result.IsSuccess)
                                        {
                                            //check if floating milestone constraint
                                            if (constraint.Milestone.ProcessStateKey > 1 &&
                                                constraint.Milestone.DisplayOrder > 0)
                                            {
                                                // Only milestone keys above 1 with a positive
                                                // display order cascade to the milestones after
                                                // them.
                                                result = setCascadingMilestone(constraint);
                                            }

                                            if (result.IsSuccess)
                                                result = constraint.CommitTransaction("OnEditConstraint");
                                            else
                                            {
                                                constraint.RollBackTransaction("OnEditConstraint");
                                                OpenMessageBox("Update failed on cascading milestones. Constraint cannot be updated.");
                                            }
                                        }
                                        else
                                        {
                                            constraint.RollBackTransaction("OnEditConstraint");
                                            OpenMessageBox("Update failed. Constraint cannot be updated.");
                                        }
                                    }
                                }
                            }
                        }

                        // refresh the grid
                        result += types.Load();
                        bool bHandled;
                        // The refresh uses the last processed row. A license type key above 1
                        // rebuilds a "CSCAT_<key>@AT" ID, for example "CSCAT_12@AT". Otherwise a
                        // "PSCS_" ID is built whose "XXXX" filler is ignored, because only the
                        // text after the "@" is parsed.
                        if (constraint.LicenseTypeKey.LicenseTypeKey > 1)
                        {
                            LoadConstraintsGrid("CSCAT_" + constraint.LicenseTypeKey.LicenseTypeKey + "@AT", false, out bHandled);
                        }
                        else
                        {
                            LoadConstraintsGrid("PSCS_XXXX@" + constraint.Milestone.ProcessStateKey, false, out bHandled);
                        }
                    }
                    catch (Exception x)
                    {
                        // An exception while processing rows rolls back the open transaction and
                        // replaces the result with a critical Result carrying code 30138.
                        constraint.RollBackTransaction("OnEditConstraint");
                        result = new Result(30138, ResultSeverity.Critical, "Exception updating grid data", x);
                        OpenErrorBox(x);
                    }
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Copies the edited constraint's setting to every constraint of the same control type on
        /// milestones of the same license type whose display order is equal or higher. For display
        /// order 3, milestones with order 3, 4, 5 and so on are updated.
        /// </summary>
        public Result setCascadingMilestone(IConstraint oConstraintComp)
        {
            Result oResult = Result.Success;

            // If the collection cannot be created, Success is returned and nothing cascades.
            IConstraintCollection oConColl = (IConstraintCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConstraintCollection", CurrentUser);
            if (oConColl != null)
            {
                Welririx.Core.Data.DBOperativeCollection dbOps = new Welririx.Core.Data.DBOperativeCollection();

                dbOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("CDR.TradeLicense", "Constraint.Milestone.LicenseType.LicenseTypeKey", Core.Data.ComparisonOperator.Equals, oConstraintComp.Milestone.LicenseType.LicenseTypeKey));
                dbOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("CDR.TradeLicense", "Constraint.Milestone.DisplayOrder", Core.Data.ComparisonOperator.GreaterThanOrEquals, oConstraintComp.Milestone.DisplayOrder));
                // The control-type filter limits the cascade to constraints of the same kind as
                // the one edited.
                dbOps.Add(new Core.Data.IDOperativeByCommonID("CDR.TradeLicense", "Constraint.ConstraintControlType", Core.Data.ComparisonOperator.Equals, oConstraintComp.ConstraintControlType));

                oResult = oConColl.Load(dbOps);
                if (oResult.IsSuccess && !oResult.IsNoDataFound)
                {
                    foreach (IConstraint oToUpdate in oConColl)
                    {
                        oToUpdate.Setting = oConstraintComp.Setting;
                        // Each update result is combined with the previous ones, and every
                        // matching constraint is updated even after an earlier failure.
                        oResult = oResult + oToUpdate.Update();
                    }
                }
            }

            return oResult;
        }
    }
}
