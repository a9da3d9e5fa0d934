/*
 * Validates milestones (license process states) before they are added or updated, opens popups
 * that pick re-inspection fees, periodic inspection schedules and process states, and writes each
 * popup's selection back into a control, a grid's editor record or a cached component. Most
 * launchers store the calling control's SourceID in session under SessionPopupSource, and the
 * matching close handler reads and removes it to learn which control to fill. Tree node IDs built
 * by AddInspectionScheduleNode ("SCAT_…" or "SSL_<type>@<state>") are parsed back by
 * OnCreateInspectionSchedule and LoadInspectionSchedulesGrid. The schedule setup and its
 * collection are cached in CompList under fixed IDs, so the close handler
 * InspectionScheduleAppletClosed can reload the same collection and refresh the schedules grid.
 * The "PROCESSSTATE" state value saved here decides which close handler the process state popups
 * are given.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.OMA;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
    public partial class TradeProcessManagerApplet
            : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Check to see if the Initial State is being set for a different LicenseTypes
        /// </summary>
        /// <returns></returns>
        private bool OnTradeApTypeIsInitialCheck()
        {
            // Only LoadByKey assigns this; the method reports through fFailed, not through result.
            Result result = Result.Success;
            // True means validation failed; CheckBeforeAddOrUpdate negates it, so true here blocks
            // the save.
            bool fFailed = false;

            string trTradeGridName = GetGridName("gLicenseTypes");
            // Messages go to the gcType column of the license types grid, the same target
            // CheckBeforeAddOrUpdate uses, so every license type error shows in one place.
            string validationCtlName = trTradeGridName + "!gcType";

            ILicenseProcessState pTradeProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
            ILicenseProcessState pApProcessState = (ILicenseProcessState)CompList.GetByID(m_ApProcessState);

            // The check runs only when the trade process state has a real code (not empty and not
            // a single space) and the AP process state is cached. For example, a code of " " skips
            // everything and returns false, which lets the save go ahead.
            if (pTradeProcessState != null && pTradeProcessState.Code.Length > 0 && pTradeProcessState.Code.CompareTo(" ") != 0 && pApProcessState != null)
            {
                // A fresh license type component is used, so loading it does not change the
                // license type held by the cached process state components.
                ILicenseType pApType = (ILicenseType)NewComponent(LicenseTypeMoniker, CurrentUser);
                if (pApType != null)
                {
                    pApType.LicenseTypeKey = pApProcessState.LicenseType.LicenseTypeKey;
                    // Keys of 1 or less are treated as unset throughout this class, and only a
                    // state marked as initial needs the uniqueness check.
                    if (pApType.LicenseTypeKey > 1 && pApProcessState.IsInitialProcessState == true)
                    {
                        result = pApType.LoadByKey();
                        if (result.IsSuccess)
                        {
                            string strInitialState = "";
                            // CheckInitialState fills strInitialState through ref. The check fails
                            // only when an initial state exists and its code differs from this
                            // state's code. For example, if the existing initial code is "APP" and
                            // this one is "REV", the check fails; if the existing code is "REV",
                            // this is the same milestone and it passes.
                            if (pApType.CheckInitialState(ref strInitialState) == true && strInitialState.CompareTo(pApProcessState.Code) != 0)
                            {
                                SetValidationMessage(validationCtlName, "Another milestone is already an initial milestone for this License Type");
                                // The initial flag is cleared on the component itself, so the
                                // rejected state no longer claims to be initial if it is shown or
                                // saved again.
                                pApProcessState.IsInitialProcessState = false;
                                fFailed = true;
                            }
                        }
                    }
                }
            }
            return fFailed;
        }

        /// <summary>
        /// Surround Adding Or Updating milestone in this method to check condition and call OnTradeApTypeIsInitialCheck
        /// </summary>
        /// <param name="pObj"></param>
        /// <param name="bUpdate"></param>
        /// <returns></returns>
        private bool CheckBeforeAddOrUpdate(ILicenseProcessState pObj, bool bUpdate)
        {
            // Only LoadByID assigns this; it serves only to detect IsNoDataFound.
            Result result = Result.Success;
            bool bLicenseTypeok = true;

            string trTradeGridName = GetGridName("gLicenseTypes");
            string validationCtlName = trTradeGridName + "!gcType";

            // An empty license type text skips the existence check, and the flow goes straight to
            // the duplicate check.
            if (pObj != null && pObj.LicenseType.LicenseType.Length > 0)
            {
                result = pObj.LicenseType.LoadByID();
                // IsNoDataFound means the license type the user typed does not exist, so the
                // duplicate and initial checks are skipped.
                if (result.IsNoDataFound)
                {
                    SetValidationMessage(validationCtlName, "Invalid value for License Type");
                    bLicenseTypeok = false;
                }
            }

            if (bLicenseTypeok)
            {
                ILicenseProcessState pLicenseProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
                if (pLicenseProcessState != null)
                {
                    // Walks the process states of the cached trade process state's license type,
                    // looking for one whose license type key equals the key of the object being
                    // saved.
                    foreach (ILicenseProcessState applicationProcessState in pLicenseProcessState.LicenseType.LicenseProcessStates)
                    {
                        if (applicationProcessState.LicenseType.LicenseTypeKey == pObj.LicenseType.LicenseTypeKey)
                        {
                            // On update, a match with the same ProcessStateKey is the record being
                            // edited and is accepted. Any other match is a duplicate, and on add
                            // every match is a duplicate. For example, when updating state 42, a
                            // match with key 42 passes and a match with key 17 is rejected.
                            if (bUpdate == true)
                            {
                                if (applicationProcessState.ProcessStateKey == pObj.ProcessStateKey)
                                    break;
                                else
                                {
                                    SetValidationMessage(validationCtlName, "Found existing License Type");
                                    bLicenseTypeok = false;
                                }
                            }
                            else
                            {
                                SetValidationMessage(validationCtlName, "Found existing License Type");
                                bLicenseTypeok = false;
                            }
                            // Only the first match with the same license type is judged, whatever
                            // the outcome.
                            break;
                        }
                    }
                }
            }
            if (bLicenseTypeok)
            {
                // The initial-milestone check runs only after the earlier checks pass, so at most
                // one validation message is set per call; its true-on-failure result is inverted
                // here.
                bLicenseTypeok = OnTradeApTypeIsInitialCheck() != true;
            }
            return bLicenseTypeok;
        }

        /// <summary>
        /// Calls the Component Creation dialog.
        /// </summary>
        public Result OnReInspectionFeeFormulaPopup()
        {
            Result result = Result.Success;

            // Set a flag that indicates where the source came from, in case we want to have
            // another popup launching from this or another control.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // The close handler receives the popup's grid selection. The SourceID saved just above
            // tells it which control gets the chosen value.
            result = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
                    new EventDelegate(OnReInspectionFeeFormulaPopupClosed), true, "Welririx.CDR.TradeLicense.TradeLicense", "ReInspectionFeeFormula", -1, "Formula Popup", 0, 0, 0);
            return result;
        }

        /// <summary>
        /// Triggered when the ComponentListPopupApplet are act is Popup from OnReInspectionFeeFormulaPopup
        /// </summary>
        /// <param name="val"></param>
        /// <returns>Always Success.</returns>
        public Result OnReInspectionFeeFormulaPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            string ctlName = "";

            // The session entry is removed as soon as it is read, so a later popup cannot pick up
            // a stale source control.
            if (VContext.Session[SessionPopupSource] != null)
            {
                ctlName = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }
            // Nothing is written unless the popup returned a GridState and a source control was
            // recorded.
            if (val != null && val.Length > 0 && val[0] is GridState && ctlName != null && ctlName != "")
            {

                GridState GS = val[0] as GridState;
                if (GS != null)
                {
                    if (GS.SelectedKey != null)
                    {
                        // Int32.Parse throws on a non-numeric key, and a key of 1 or less is
                        // ignored, so a non-selection leaves both the control and the grid
                        // unchanged.
                        int feeKey = Int32.Parse(GS.SelectedKey.ToString());
                        if (feeKey > 1)
                        {
                            // The first cell of the first selected row goes into the source
                            // control. The numeric key goes into column index 19 of the row
                            // addressed as "_EDITOR_RECORD_" in the inspection types grid, so the
                            // grid's editor row carries the key.
                            SetControlValue(ctlName, GS.SelectedRows[0].Cells[0].Value);
                            GridState gridInspectionTypes = FindGridState("gridInspectionTypes");
                            if (gridInspectionTypes != null)
                            {
                                gridInspectionTypes.SetCellValue("_EDITOR_RECORD_", gridInspectionTypes.Columns[19], feeKey);
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Calls TradeFeeDescPopup Component Creation dialog.
        /// </summary>
        public Result ReInspectionFeePopup()
        {
            Result result = Result.Success;
            // A new fee type is created for the popup and given the license type of the cached
            // inspection type collection when that collection exists. If the fee type cannot be
            // created, no popup opens and Success is returned.
            IFeeType pFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeType", null, CurrentUser);
            if (pFeeType != null)
            {
                IInspectionTypeCollection pInspTypeColl = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
                if (pInspTypeColl != null)
                {
                    pFeeType.LicenseType.LicenseTypeKey = pInspTypeColl.LicenseType;
                }

                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeDescPopupApplet",
                        new EventDelegate(ReInspectionFeePopupClosed), pFeeType);
            }
            return result;
        }

        /// <summary>
        /// Retrieves the selected re-inspection fee values from the popup grid and places those values into the
        /// inspection type grid.
        /// </summary>
        /// <param name="val"></param>
        /// <returns>Always Success.</returns>
        public Result ReInspectionFeePopupClosed(params object[] val)
        {
            Result result = Result.Success;

            // The target grid is looked up once. If it is missing, the loops below still run but
            // every write is skipped.
            GridState GS = FindGridState("gridInspectionTypes");
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState SelGridState = val[0] as GridState;
                if (SelGridState != null)
                {
                    if (SelGridState.SelectedRows.Count > 0)
                    {
                        // Each cell of each selected row is matched by its Bind path. Key,
                        // description and code go to columns 22, 21 and 20 of the editor record,
                        // so with several rows selected the last row's values are the ones that
                        // remain.
                        foreach (GridState.GridRow gridRow in SelGridState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in gridRow.Cells)
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
                                    {
                                        // int.Parse throws on a non-numeric value, and keys of 1
                                        // or less are not written.
                                        int FeeKey = int.Parse(cell.Value.ToString());
                                        if (FeeKey > 1 && GS != null)
                                        {
                                            GS.SetCellValue("_EDITOR_RECORD_",
                                                GS.Columns[22],
                                                FeeKey);
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
                                    {
                                        string FeeDesc = cell.Value.ToString();
                                        if (FeeDesc != null && GS != null)
                                        {
                                            GS.SetCellValue("_EDITOR_RECORD_",
                                                GS.Columns[21],
                                                FeeDesc);
                                        }

                                    }
                                    else if (cell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
                                    {
                                        string FeeCode = cell.Value.ToString();
                                        if (FeeCode != null && GS != null)
                                        {
                                            GS.SetCellValue("_EDITOR_RECORD_",
                                                GS.Columns[20],
                                                FeeCode);
                                        }
                                    }

                                }
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Calls TradeInspectionScheduleEdit Component Creation dialog.
        /// </summary>
        public Result OnCreateInspectionSchedule()
        {
            Result result = Result.Success;
            bool bTreeSelected = false;
            // A value of 1 means that no specific process state was selected, so only the license
            // type is loaded below.
            int scheduleProcessStateKey = 1;
            int licenseTypeKey = 1;
            TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            // Without a tree selection, nothing happens and Success is returned.
            if (tss == null)
                return result;

            string actionNodeId = tss.ActionNodeId;
            // An ID such as "SCAT_12@AT" gives LastIndexOf("@AT") = 7, so Substring(5, 2) yields
            // license type 12. In this case bTreeSelected stays false.
            if (actionNodeId.StartsWith("SCAT_"))
            {
                licenseTypeKey = Int32.Parse(actionNodeId.Substring(5, actionNodeId.LastIndexOf("@AT") - 5));
            }
            else
            {
                bTreeSelected = true;
                // An ID such as "SSL_12@34" has '@' at index 6, so Substring(4, 2) gives type 12.
                // Because '@' is not the last character, the text after it gives state 34. With
                // "SSL_12@" the state stays 1.
                licenseTypeKey = Int32.Parse(actionNodeId.Substring(4, actionNodeId.LastIndexOf("@") - 4));
                if (actionNodeId.LastIndexOf("@") < (actionNodeId.Length - 1))
                {
                    scheduleProcessStateKey = Int32.Parse(actionNodeId.Substring(actionNodeId.LastIndexOf("@") + 1));
                }
            }

            // The cached setup is cleared and reused; if there is none, a new one is registered
            // under the same ID so that later calls find it.
            IPeriodicInspectionScheduleSetup pPISetup = (IPeriodicInspectionScheduleSetup)CompList.GetByID(m_InspectionScheduleSetupCompId);
            if (pPISetup != null)
                pPISetup.Clear();
            else
            {
                pPISetup = (IPeriodicInspectionScheduleSetup)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.PeriodicInspectionScheduleSetup", null, CurrentUser);
                CompList.Add(pPISetup, m_InspectionScheduleSetupCompId);
            }

            if (pPISetup != null)
            {
                pPISetup.LicenseType.LicenseTypeKey = licenseTypeKey;
                // If the license type fails to load, the editor is not opened and the failing
                // result is returned.
                result = pPISetup.LicenseType.Load(); //Force error if license type isn't found.
                // The process state is loaded only for a state-specific node, that is, for a key
                // greater than 1.
                if (result.IsSuccess && scheduleProcessStateKey > 1)
                {
                    pPISetup.AddOnProcessState.ProcessStateKey = scheduleProcessStateKey;
                    result = pPISetup.AddOnProcessState.Load(); //Force error if license process state isn't found.
                }
                // The editor gets the setup and the flag saying whether a state-level node was
                // selected; its close handler reloads the schedules grid.
                if (result.IsSuccess)
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeInspectionScheduleEditApplet",
                        new EventDelegate(InspectionScheduleAppletClosed), pPISetup, bTreeSelected);
            }

            return result;
        }

        /// <summary>
        /// Takes action once the the Inspection Schedule Applet has been successfully loaded.
        /// </summary>
        /// <param name="val"></param>
        /// <returns>The result of Load, or Success if the applet wasn't loaded.</returns>
        public Result InspectionScheduleAppletClosed(params object[] val)
        {
            Result result = Result.Success;
            // The arguments are ignored. The collection is the one that
            // LoadInspectionSchedulesGrid cached, and if it is not cached this returns Success
            // without changing anything.
            IPeriodicInspectionScheduleSetupCollection pISetupColl = (IPeriodicInspectionScheduleSetupCollection)CompList.GetByID(m_InspectionScheduleSetupCollCompId);
            if (pISetupColl != null)
            {
                result = pISetupColl.Load();
                if (result.IsSuccess)
                {
                    GridState GS = FindGridState("gridInspectionSchedules");
                    if (GS != null)
                    {
                        // The grid is refreshed only after a successful reload, so it never shows
                        // a half-loaded collection.
                        result = GS.Refresh(true);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Editing a schedule
        /// </summary>
        /// <param name="val"></param>
        /// <returns>The result of loading the schedule or calling the edit applet.</returns>
        public Result OnEditInspectionSchedule(params object[] val)
        {
            Result result = Result.Success;
            bool bTreeSelected = false;
            TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (tss == null)
                return result;

            string actionNodeId = tss.ActionNodeId;
            // Only the node prefix matters here, because the schedule is loaded by its key instead
            // of by values parsed from the node ID.
            if (!actionNodeId.StartsWith("SCAT_"))
                bTreeSelected = true;

            IPeriodicInspectionScheduleSetup pPISetup = (IPeriodicInspectionScheduleSetup)CompList.GetByID(m_InspectionScheduleSetupCompId);
            if (pPISetup != null)
                pPISetup.Clear();
            else
            {
                pPISetup = (IPeriodicInspectionScheduleSetup)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.PeriodicInspectionScheduleSetup", null, CurrentUser);
                CompList.Add(pPISetup, m_InspectionScheduleSetupCompId);
            }

            if (pPISetup != null && val.Length > 0)
            {
                // val[0] must be a boxed int holding the schedule key; any other type makes the
                // cast throw.
                pPISetup.PeriodicInspectionScheduleSetupKey = (int)val[0];
                result = pPISetup.LoadByKey();
                // The editor opens only when the load succeeded and found the record; otherwise
                // the load result is returned.
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeInspectionScheduleEditApplet",
                        new EventDelegate(InspectionScheduleAppletClosed), pPISetup, bTreeSelected);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the periodic inspection schedule node below the given tree node.
        /// </summary>
        ///
        private Result AddInspectionScheduleNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            Result result = Result.Success;
            try
            {
                // Without view access no node is added and Success is still returned.
                if (CurrentUser.HasAccess(nAccIDPeriodicSchedView))
                {
                    // A state key of 1 means the license type level. The new ID is "SCAT_"
                    // followed by the parent ID minus its first four characters, and dApTypeKey is
                    // not used in this branch.
                    if (dProcStateKey == 1)
                    {
                        //Periodic Inspection Schedule node for all process states.
                        TreeNodeWeb node = new TreeNodeWeb("SCAT_" + nodeID.Substring(4), "Periodic Inspection Schedules");
                        node.IconUrl = "none";
                        // Both branches queue the same pair of tree commands; they differ only in
                        // the new node's ID.
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "SCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        //Periodic Inspection Schedule node.
                        string strScheduleTreenodeId = "SSL_" + dApTypeKey + "@" + dProcStateKey;
                        TreeNodeWeb node = new TreeNodeWeb(strScheduleTreenodeId, "Periodic Inspection Schedules");
                        node.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, strScheduleTreenodeId));
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box instead of being rethrown, and the method
                // still returns Success.
                OpenErrorBox(ex);
                return result;
            }
        }

        /// <summary>
        /// Use this method to take additional action on a given node that was selected.
        /// </summary>
        /// <param name="nodeID">The node key that has been selected.</param>
        /// <param name="bHandled">Whether or not this node has been handled yet.</param>
        private void LoadInspectionSchedulesGrid(string nodeID, out bool bHandled)
        {
            // bHandled is set before any work, so it is true on every path, including when an
            // exception occurs.
            bHandled = true;
            try
            {
                // Only "SSL_" nodes show the schedules grid; every other node, including "SCAT_",
                // swaps back to the license types grid.
                if (nodeID.StartsWith("SSL_"))
                {
                    IPeriodicInspectionScheduleSetupCollection pPISetupColl = (IPeriodicInspectionScheduleSetupCollection)CompList.GetByID(m_InspectionScheduleSetupCollCompId);
                    if (pPISetupColl != null)
                        pPISetupColl.Clear();
                    else
                    {
                        pPISetupColl = (IPeriodicInspectionScheduleSetupCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.PeriodicInspectionScheduleSetupCollection", null, CurrentUser);
                        CompList.Add(pPISetupColl, m_InspectionScheduleSetupCollCompId);
                    }

                    if (pPISetupColl != null)
                    {
                        // This value is what ProcessStatePopup and OnProcessDefultMileStone switch
                        // on to choose their close handler.
                        SaveStateValue("PROCESSSTATE", m_InspectionScheduleSetupCompId);
                        // The trailing state key is parsed when present: "SSL_12@34" gives 34,
                        // while "SSL_12@" gives 1, the no-state value.
                        if (nodeID.LastIndexOf("@") < (nodeID.Length - 1))
                        {
                            pPISetupColl.AddOnProcessState = Int32.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
                        }
                        else
                            pPISetupColl.AddOnProcessState = 1;

                        // The Load result is not checked; the grid view is swapped in either way.
                        pPISetupColl.Load();

                        CmdSwapView cmdSwapView;
                        SwapView("uccTypes", PagePath + "/TradeInspectionSchedulesGrid.ascx", out cmdSwapView); // Show the child grid
                    }
                    else
                        OpenMessageBox("Failed to create PeriodicInspectionScheduleCollection component.");
                }
                else
                {
                    CmdSwapView cmdSwapView;	// helps us find the gridtemplate control
                    SwapView("uccTypes", PagePath + "/TradeLicenseTypesGrid.ascx", out cmdSwapView); // Show the child grid
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
        }


        /// <summary>
        /// Calls ProcessStateDefault applet.
        /// </summary>
        public Result OnProcessDefultMileStone()
        {
            Result result = Result.Success;
            // The popup arguments are true followed by the license type key. The key stays null
            // when either cached component is missing.
            object[] valLicTypePopUp = new object[2] { true, null };

            ILicenseType pApType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
            ILicenseProcessState pTradeProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);

            if (pTradeProcessState != null && pApType != null)
            {
                pApType.LicenseTypeKey = pTradeProcessState.LicenseType.LicenseTypeKey;
                valLicTypePopUp[1] = pApType.LicenseTypeKey;
                pApType.LoadByKey();
                // The cached license type is reloaded for the trade process state's license type,
                // and its process state collection is pointed at that same type.
                pApType.LicenseProcessStates.LicenseType = pTradeProcessState.LicenseType.LicenseTypeKey;
            }

            // The recorded source control is consumed by whichever close handler the switch below
            // chooses.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Every case opens the same applet, and only the close handler differs. There is no
            // "Inspections" case here, so that value and any other unmatched value open nothing
            // and return Success.
            switch ((string)GetStateValue("PROCESSSTATE"))
            {
                case "Reviews":
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(ReviewAddOnPopupClosed), valLicTypePopUp);
                    break;
                case "Conditions":
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(ConditionAddOnPopupClosed), valLicTypePopUp);
                    break;
                case "Fees":
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(FeeAddOnPopupClosed), valLicTypePopUp);
                    break;
                case m_DetailsGroupNodeDisplayText:
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(DetailsAddOnPopupClosed), valLicTypePopUp);
                    break;
                // When no PROCESSSTATE value is saved, the plain process state handler is used,
                // after the license type binding is repeated.
                case null:
                    if (pTradeProcessState != null)
                    {
                        pApType.LicenseTypeKey = pTradeProcessState.LicenseType.LicenseTypeKey;
                        valLicTypePopUp[1] = pApType.LicenseTypeKey;
                        pApType.LoadByKey();
                        pApType.LicenseProcessStates.LicenseType = pTradeProcessState.LicenseType.LicenseTypeKey;

                    }
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(ProcessStatePopupClosed), valLicTypePopUp);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Opens the process state popup.
        /// </summary>
        public void OnApTypePopup()
        {
            // The Result of ProcessStatePopup is discarded.
            ProcessStatePopup();
        }

        /// <summary>
        /// Calls ProcessStatePopup applet.
        /// </summary>
        public Result ProcessStatePopup()
        {
            Result result = Result.Success;
            object[] valLicTypePopUp = new object[2] { true, null };

            ILicenseType pApType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
            if (pApType != null)
            {
                // The license type is loaded only if it is not loaded yet, so an already bound key
                // is kept.
                if (!pApType.IsLoaded)
                    pApType.LoadByKey();
                valLicTypePopUp[1] = pApType.LicenseTypeKey;
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // This matches the switch in OnProcessDefultMileStone plus an "Inspections" case; an
            // unmatched value opens nothing.
            switch ((string)GetStateValue("PROCESSSTATE"))
            {
                case "Inspections":
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(InspectionAddOnPopupClosed), valLicTypePopUp);
                    break;
                case "Reviews":
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(ReviewAddOnPopupClosed), valLicTypePopUp);
                    break;
                case "Conditions":
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(ConditionAddOnPopupClosed), valLicTypePopUp);
                    break;
                case "Fees":
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(FeeAddOnPopupClosed), valLicTypePopUp);
                    break;
                case m_DetailsGroupNodeDisplayText:
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(DetailsAddOnPopupClosed), valLicTypePopUp);
                    break;
                case null:
                    // With no PROCESSSTATE value, the cached license type is rebound to the trade
                    // process state's license type before the popup opens.
                    ILicenseProcessState pTradeProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
                    if (pTradeProcessState != null)
                    {
                        pApType.LicenseTypeKey = pTradeProcessState.LicenseType.LicenseTypeKey;
                        valLicTypePopUp[1] = pApType.LicenseTypeKey;
                        pApType.LoadByKey();
                        pApType.LicenseProcessStates.LicenseType = pTradeProcessState.LicenseType.LicenseTypeKey;

                    }
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new EventDelegate(ProcessStatePopupClosed), valLicTypePopUp);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Triggered when the ComponentListPopupApplet for Inspection Addon after call from ProcessStatePopup
        /// </summary>
        public Result InspectionAddOnPopupClosed(params object[] info)
        {
            // An empty code means no matching cell was found, and the control is left unchanged.
            string strProcessStateCode = "";
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                // The session source is removed only when a GridState came back, so a cancelled
                // popup leaves it in place.
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string ctlName = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState GS = info[0] as GridState;
                    if (GS != null)
                    {
                        if (GS.SelectedRows.Count > 0)
                        {
                            foreach (GridState.GridRow gridRow in GS.SelectedRows)
                            {
                                // The break exits only the cell loop, so each selected row is
                                // scanned and the last selected row that has a code wins.
                                foreach (GridState.GridCell cell in gridRow.Cells)
                                    if (cell.Column.ID != null)
                                    {
                                        if (cell.Column.Bind.CompareTo("LicenseProcessState.Code") == 0)
                                        {
                                            strProcessStateCode = cell.Value.ToString();
                                            break;
                                        }
                                    }
                            }
                        }
                    }
                    if (strProcessStateCode != "")
                    {
                        // The result of SetControlValue is returned, so a failed write is reported
                        // to the caller.
                        return SetControlValue(ctlName, strProcessStateCode);
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Triggered when the ComponentListPopupApplet for Details Addon after call from ProcessStatePopup
        /// </summary>
        public Result DetailsAddOnPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string ctlName = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState GS = info[0] as GridState;
                    if (GS != null)
                    {
                        if (GS.SelectedRows.Count > 0)
                        {
                            foreach (GridState.GridRow gridRow in GS.SelectedRows)
                            {
                                foreach (GridState.GridCell cell in gridRow.Cells)
                                    if (cell.Column.ID != null)
                                    {
                                        // A key greater than 1 becomes the review type
                                        // collection's AddOnProcessState. The break leaves only
                                        // the cell loop, so a later selected row can overwrite it.
                                        if (cell.Column.Bind.CompareTo("LicenseProcessState.ProcessStateKey") == 0)
                                        {
                                            int processStateKey = Int32.Parse(cell.Value.ToString());
                                            if (processStateKey > 1)
                                            {
                                                IReviewTypeCollection pReviewTypeColl = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
                                                if (pReviewTypeColl != null)
                                                {
                                                    pReviewTypeColl.AddOnProcessState = processStateKey;
                                                }
                                                break;
                                            }
                                        }
                                    }
                            }
                        }
                    }
                    // The control gets the selected key as a string whether or not any row yielded
                    // a process state key.
                    if (GS.SelectedKey != null)
                    {
                        return SetControlValue(ctlName, Converter.CastToString(GS.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Triggered when the ComponentListPopupApplet for Review Addon after call from ProcessStatePopup
        /// </summary>
        public Result ReviewAddOnPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string ctlName = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState GS = info[0] as GridState;
                    // This handler only copies the selected key to the source control; no
                    // component is updated.
                    if (GS != null && GS.SelectedKey != null)
                    {
                        return SetControlValue(ctlName, Converter.CastToString(GS.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Triggered when the ComponentListPopupApplet for a process state after call from ProcessStatePopup
        /// </summary>
        public Result ProcessStatePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string ctlName = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState GS = info[0] as GridState;
                    // The selected key is written to the control that opened the popup, or Success
                    // is returned when there is nothing to write.
                    if (GS.SelectedKey != null)
                    {
                        return SetControlValue(ctlName, Converter.CastToString(GS.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Triggered when the ComponentListPopupApplet for License Condition after call from ProcessStatePopup
        /// </summary>
        public Result ConditionAddOnPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string ctlName = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState GS = info[0] as GridState;
                    // As with reviews, only the selected key is copied, and no cached component
                    // changes.
                    if (GS != null && GS.SelectedKey != null)
                    {
                        return SetControlValue(ctlName, Converter.CastToString(GS.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Triggered when the ComponentListPopupApplet for Fee Addon after call from ProcessStatePopup
        /// </summary>
        public Result FeeAddOnPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string ctlName = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState GS = info[0] as GridState;
                    if (GS != null)
                    {
                        if (GS.SelectedRows.Count > 0)
                        {
                            foreach (GridState.GridRow gridRow in GS.SelectedRows)
                            {
                                foreach (GridState.GridCell cell in gridRow.Cells)
                                    if (cell.Column.ID != null)
                                    {
                                        if (cell.Column.Bind.CompareTo("LicenseProcessState.ProcessStateKey") == 0)
                                        {
                                            // Int32.Parse throws on a non-numeric cell. A key
                                            // greater than 1 is set on the cached fee type's
                                            // AddOnProcessState, so that fee is tied to the chosen
                                            // milestone.
                                            int processStateKey = Int32.Parse(cell.Value.ToString());
                                            if (processStateKey > 1)
                                            {
                                                IFeeType pFeeType = (IFeeType)CompList.GetByID(m_FeeType);
                                                if (pFeeType != null)
                                                {
                                                    pFeeType.AddOnProcessState.ProcessStateKey = processStateKey;
                                                }
                                                break;
                                            }
                                        }
                                    }
                            }
                        }
                    }
                    // The selected key is written back whether or not a process state key was
                    // found in the rows.
                    if (GS.SelectedKey != null)
                    {
                        return SetControlValue(ctlName, Converter.CastToString(GS.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }
    }
}
