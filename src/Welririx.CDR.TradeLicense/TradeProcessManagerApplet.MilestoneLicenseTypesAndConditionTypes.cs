using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Finance;
using Welririx.Diagnostics;
using Welririx.Threading;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using CDRCommonApplet;


namespace Welririx.CDR.TradeLicense
{
    public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /*
            * Procedure : ApTypePopupClosed
            * Purpose   : Called when Performit lookup button is closed after selecting a Performit
            *              
            */

        public Result ApTypePopupClosed(params object[] info)
        {
            //if user cancels without selecting record, return

            if (info != null && info.Length > 0 && typeof(Welririx.UI.Web.Controls.GridState).IsInstanceOfType(info[0]))
            {

                // The popup source is read once and then removed, so a later popup close cannot
                // reuse a stale control ID.
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sSourceControlID = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    GridState g = info[0] as GridState;

                    //get the selected Performit in the grid
                    if (g != null && g.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow gr in g.SelectedRows)
                        {
                            foreach (GridState.GridCell gcell in gr.Cells)
                            {
                                if (gcell.Column.ID != null && gcell.Column.Bind.CompareTo("LicenseProcessState.ProcessStateKey") == 0)
                                {
                                    int intValue = int.Parse(gcell.Value.ToString());
                                    if (intValue > 1) break;
                                }
                            }

                        }

                    }

                    //set the value and clear values in grid of hidden controls
                    if (g.SelectedKey != null)
                        return SetControlValue(sSourceControlID, Welririx.Core.Converter.CastToString(g.SelectedKey));
                }

            }

            // Reached on cancel or when no popup source was stored.
            return Result.Success;
        }

        /*
            *Procedure : OnTradeApTypeProcessStateAddUpdate
            *Purpose   : Called when Add/Update button is pressed.
            * Performs following tasks:
            *      1. Check if an Application Type and Process State is selected first
            *      2. Get the Application Type and Process State entered on the page.
            *      3. Add/Update License Workflow Milestones of Application Type:
            *          a) Check if Application Type and Process state exist and Description for Milestone is provided
            *          b) Add/update the off process state, saves it to database and refresh the grid if result returned is success.
            */
        private Result OnTradeApTypeProcessStateAddUpdate(bool bAdd)
        {
            Result oResult = Result.Success;
            bool isNewMilestone = true;

            // Get the grid and state object with information on selected rows
            GridState oGridState = FindGridState("gLicenseTypes");

            // Get the ProcessState on the master page.
            ILicenseProcessState oMasterState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
            // A code that is empty or a single space means no process state is selected on the
            // master, and nothing is saved. The refresh handler applies the same guard.
            if (oMasterState != null &&
                oMasterState.Code.Length > 0 &&
                oMasterState.Code.CompareTo(" ") != 0 &&
                oResult.IsSuccess)
            {
                try
                {
                    System.Collections.IEnumerator enumerator;
                    // The Add or Update button picks which set of grid rows to process. Each row
                    // gets its own transaction, so when the loop stops at the first failing row,
                    // the rows before it are already committed.
                    if (bAdd)
                        enumerator = oGridState.AddedRows.GetEnumerator();
                    else
                        enumerator = oGridState.UpdatedRows.GetEnumerator();

                    //Iterate through all the rows in the grid and update the row.
                    while (enumerator.MoveNext() && oResult.IsSuccess)
                    {
                        GridState.GridRow drObject = (GridState.GridRow)enumerator.Current;

                        // The same component is reused for every row. Clear wipes the previous
                        // row's values before the master's code is copied in.
                        ILicenseProcessState oLicenseProcessState = (ILicenseProcessState)this.CompList.GetByID("LicenseTypeProcessState");
                        if (oLicenseProcessState != null)
                        {
                            oLicenseProcessState.Clear();

                            // Set the license type for the off state using the master state.
                            oLicenseProcessState.Code = oMasterState.Code;

                            // Add the load by key step only to support updates.
                            int nProcessStateKey;
                            if (!bAdd)
                            {
                                // gcKey must hold an integer. A FormatException here is caught
                                // below and returned as result 30138.
                                nProcessStateKey = int.Parse(drObject.Cells["gcKey"].Value.ToString());


                                // Only a key above 1 is loaded from the database. With any other
                                // key, the grid values are set on the cleared component and then
                                // updated.
                                if (nProcessStateKey > 1)
                                {
                                    oLicenseProcessState.ProcessStateKey = nProcessStateKey;
                                    oResult = oLicenseProcessState.LoadByKey();
                                }
                            }

                            // Set all the attributes using the grid.
                            System.Collections.IEnumerator enumeratorColumn = drObject.Cells.GetEnumerator();
                            // Each cell's Bind is used as a property path on the component. The
                            // first SetProperty that fails stops the remaining cells and the save.
                            while (oResult.IsSuccess && enumeratorColumn.MoveNext())
                                oResult = oLicenseProcessState.SetProperty(((GridState.GridCell)enumeratorColumn.Current).Column.Bind, ((GridState.GridCell)enumeratorColumn.Current).Value);


                            // Perform the Add or Update.
                            if (oResult.IsSuccess)
                            {
                                // Do the checks.
                                isNewMilestone = CheckBeforeAddOrUpdate(oLicenseProcessState, !bAdd);
                                if (oResult.IsSuccess)
                                {
                                    // The add or update runs only when CheckBeforeAddOrUpdate
                                    // returns true. Its second argument is true for updates.
                                    if (isNewMilestone)
                                    {
                                        if (bAdd)
                                        {
                                            oResult = oLicenseProcessState.BeginTransaction();
                                            if (oResult.IsSuccess)
                                            {
                                                oResult = oLicenseProcessState.Add();
                                                if (oResult.IsSuccess)
                                                {
                                                    oResult = oLicenseProcessState.CommitTransaction();
                                                    if (oResult.IsSuccess)
                                                    {
                                                        // After an add, the new state is put into the
                                                        // master's in-memory list so the tree and grid see
                                                        // it without a reload. The update path reloads the
                                                        // master instead. AcceptEdits runs before Refresh so
                                                        // the pending edits are not replayed.
                                                        oMasterState.LicenseType.LicenseProcessStates.Add(oLicenseProcessState);
                                                        oGridState.AcceptEdits();
                                                        oGridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    // The failed Add result is combined with the
                                                    // rollback outcome, so the original failure is kept.
                                                    oResult += oLicenseProcessState.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            oResult = oLicenseProcessState.BeginTransaction();
                                            if (oResult.IsSuccess)
                                            {
                                                oResult = oLicenseProcessState.Update();
                                                if (oResult.IsSuccess)
                                                {
                                                    oResult = oLicenseProcessState.CommitTransaction();
                                                    if (oResult.IsSuccess)
                                                    {
                                                        oResult = oMasterState.LoadByKey();
                                                        oGridState.AcceptEdits();
                                                        oGridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    oResult += oLicenseProcessState.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while reading or saving rows, including a failed int.Parse,
                    // comes back as result 30138 with the exception message.
                    oResult = new Result(30138, ResultSeverity.Error, "Exception adding grid data. " + ex.Message, ex);
                }
            }

            return oResult;
        }

        /*
            * Procedure OnTradeApTypeProcessStateCancel
            * Purpose   : Closes the page, if cancel is pressed
            *              
            */
        public Result OnTradeApTypeProcessStateCancel()
        {
            return this.CloseView();
        }

        /*
            *Procedure OnTradeApTypeProcessStateDelete
            *Purpose   : Called when Delete button is pressed.
            * Performs following tasks:
            *      1. Get the ProcessState key of the deleted row from the grid
            *      2. Delete the off Process State and ProcessState:
            *Returns success, if Off process state/ ProcessState its state are deleted
            */
        public Result OnTradeApTypeProcessStateDelete()
        {
            // Initialize the variables.
            Result oResult;

            // Point to the default result.
            oResult = Result.Success;

            try
            {
                // Point to the grid object that holds list of rows.
                GridState oGridState = (GridState)GetControlValueContaining("gLicenseTypes");
                if (oGridState == null || oGridState.DeletedKeys.Count == 0)
                {
                    return new Result(100, ResultSeverity.Severe, "Could not find grid deleted keys in control list");
                }
                // Only the first deleted key is handled. The cast needs a boxed int; any other
                // type throws, and the outer catch shows it in an error box.
                int iDeletedRow = (int)oGridState.DeletedKeys[0];

                // Create a new Process State component.
                ILicenseProcessState oLicenseProcessState =
                    (ILicenseProcessState)this.NewComponent(ProcessStateMoniker, CurrentUser);

                //need to truly delete, so load.  If this is an updated row, then you need to complete before load to clear cache in performit
                if (oLicenseProcessState != null)
                {
                    oLicenseProcessState.ProcessStateKey = iDeletedRow;
                    oResult = oLicenseProcessState.LoadByKey();

                    // The explicit NoDataFound comparison shows that a load finding no record can
                    // still report success. Without it, a missing record would go on to Delete.
                    if (oResult.IsSuccess && oResult != Result.NoDataFound)
                    {

                        oResult = oLicenseProcessState.BeginTransaction();
                        if (oResult.IsSuccess)
                        {
                            try
                            {
                                oResult = oLicenseProcessState.Delete();
                                if (oResult.IsSuccess)
                                {
                                    oResult = oLicenseProcessState.CommitTransaction();
                                    // The key is removed from the in-memory list only after the
                                    // commit succeeds, so a failed delete leaves the list matching
                                    // the database.
                                    ILicenseProcessState oWFState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
                                    if (oWFState != null && oResult.IsSuccess)
                                    {
                                        oWFState.LicenseType.LicenseProcessStates.RemoveByKey(iDeletedRow);
                                    }
                                }
                                else
                                {
                                    oLicenseProcessState.RollBackTransaction();
                                }
                            }
                            catch (Exception e)
                            {
                                oLicenseProcessState.RollBackTransaction();
                                OpenErrorBox(e);
                            }
                        }
                    }
                    else
                    {
                        // A message is shown, and the result of LoadByKey is returned unchanged.
                        OpenMessageBox("Couldn't find the selected application type milestone in the system.");
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /*
            *Procedure OnTradeApTypeProcessStateSave
            *Purpose   : Called when Save button is pressed.
            * Performs following tasks:
            *      1. Get the Application Type ID and Process State key and fill the Process State Object.
            *      2. Create Application Type Obj
            *      3. Add/Update Application Type ProcessState Object
            *Returns success, if Application type is added/updated
            */
        public Result OnTradeApTypeProcessStateSave()
        {
            // Initialize the variables.
            Result oResult;

            // Point to the default result.
            oResult = Result.Success;

            try
            {
                // Validate the user controls
                if (ValidatePageControls())
                {
                    // Get the current mode.
                    string sMode = (string)GetStateValue("CurrentMode");

                    // Get the off State and License Type key.
                    ILicenseProcessState oOffState = (ILicenseProcessState)CompList.GetByID(m_ApProcessState);
                    if (oOffState != null)
                    {
                        // Create the core app type and load it using the code.
                        if(oOffState.LicenseType.LicenseType.Length > 0 &&
                            oOffState.LicenseType.LicenseTypeKey <= 1)
                        {
                            // The license type has a name but no real key (1 or less), so it is
                            // loaded by name to resolve the key. The key is copied back only when
                            // the lookup finds one above 1.
                            ILicenseType oLicenseType = (ILicenseType)ServerApplication.NewComponent(LicenseTypeMoniker, null, CurrentUser);
                            if (oLicenseType != null)
                            {
                                oLicenseType.LicenseType = oOffState.LicenseType.LicenseType;
                                oResult = oLicenseType.LoadByID();
                                if (oResult.IsSuccess && oLicenseType.LicenseTypeKey > 1)
                                    oOffState.LicenseType.LicenseTypeKey = oLicenseType.LicenseTypeKey;
                            }
                        }

                        // Check and validate.
                        if (oResult.IsSuccess)
                        {
                            ILicenseProcessState oOnState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
                            if (oOnState != null)
                            {
                                // Check to see if an applciation type already exists with that key.
                                foreach (ILicenseProcessState oProcessState in oOnState.LicenseType.LicenseProcessStates)
                                {
                                    // Duplicate check against the master's list. In Add mode, any
                                    // entry with the same license type key rejects the save. In
                                    // Update mode, a match is allowed only when it is the record
                                    // being edited.
                                    if (oProcessState.LicenseType.LicenseTypeKey == oOffState.LicenseType.LicenseTypeKey)
                                    {
                                        if (sMode == "Add")
                                        {
                                            // NoDataFound marks a rejected save. The add/update
                                            // step below checks for it explicitly, so a result
                                            // that still counts as success still skips the write.
                                            oResult = Result.NoDataFound;
                                            OpenMessageBox("Found existing License Type");
                                            break;
                                        }
                                        else
                                        {
                                            if (oProcessState.ProcessStateKey == oOffState.ProcessStateKey)
                                                break;
                                            else
                                            {
                                                oResult = Result.NoDataFound;
                                                OpenMessageBox("Found existing License Type");
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Perform the add or update.
                        if (oResult.IsSuccess && oResult != Result.NoDataFound)
                        {
                            oResult = oOffState.BeginTransaction();
                            if (oResult.IsSuccess)
                            {
                                if (sMode.CompareTo("Update") == 0)
                                    oResult = oOffState.Update();
                                else
                                {
                                    // The audit fields are filled only when adding. An update
                                    // leaves the stored values as they are.
                                    oOffState.AddedBy = CurrentUser.UserName;
                                    oOffState.AddedDateTime = ServerApplication.GetDateNow();
                                    oResult = oOffState.Add();
                                }
                                if (oResult.IsSuccess)
                                {
                                    oResult = oOffState.CommitTransaction();
                                    // The modal view closes with OnTradeApTypeRefreshGrid as its
                                    // callback, so the parent grid and master state reload once
                                    // the page is gone.
                                    this.CloseModalView("OnTradeApTypeRefreshGrid");
                                }
                                else
                                    oResult += oOffState.RollBackTransaction();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return oResult;
        }

        /*
            * Procedure OnTradeApTypeRefreshGrid
            * Purpose   : Called when slide page is closed to refresh data on the process manager details tab..
            *              
            */
        public Result OnTradeApTypeRefreshGrid()
        {
            Result oResult = Result.Success;
            ILicenseProcessState oTradeProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);
            if (
                oTradeProcessState != null && 
                oTradeProcessState.Code.Length > 0 &&
                oTradeProcessState.Code.CompareTo(" ") != 0)
            {
                string sGridName = GetGridName("gLicenseTypes");
                GridState oGrid = (GridState)this.GetControlValueContaining(sGridName);

                if (oGrid != null)
                    oGrid.Refresh(true);
                oResult = oTradeProcessState.LoadByKey();
            }

            return oResult;
        }

        /*
            * Procedure AddContractorLicenseNode
            * Purpose   : Adds the license sub tree node below a process state node of the process manager tree.
            *              
            */
        private Result AddContractorLicenseNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            Result oResult = Result.Success;
            try
            {
                // Nodes are added only for users who have this access right. Otherwise the method
                // returns success and adds nothing.
                if (CurrentUser.HasAccess(2783) == true)
                {
                    // Check if the main box or secondary box was added, of the main box then we do the special logic for contractor
                    // licenses.
                    if (dProcStateKey == 1)
                    {
                        // nodeID.Substring(4) drops the first four characters, so nodeID must be
                        // at least four long. For example, "ABCD17" gives "LCAT_17". A shorter ID
                        // throws, and the catch below shows the error and returns success.
                        TreeNodeWeb workflowNode = new TreeNodeWeb("LCAT_" + nodeID.Substring(4), "Required Licenses");
                        workflowNode.IconUrl = "none";
                        this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, workflowNode, true));
                        this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "LCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // For example, dApTypeKey 12 and dProcStateKey 5 give "PSL_12@5".
                        string sNodeID = "PSL_"+dApTypeKey.ToString()+"@"+dProcStateKey.ToString();
                        TreeNodeWeb workflowNode = new TreeNodeWeb(sNodeID, "Contractor Licenses");
                        workflowNode.IconUrl = "none";
                        this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, workflowNode, true));
                        this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodeID));
                    }
                }

                return oResult;

            }
            catch (Exception exception)
            {
                OpenErrorBox(exception);
                return oResult;
            }
        }


        /*
            * Procedure : OnNextRenewalDateFormulaPopup
            * Purpose   : Called when Next Renewal Formula Performit lookup button is pressed 
            *            
            *
            */
        public Result OnNextRenewalDateFormulaPopup()
        {
            // Initialize the variables.
            Result oResult;

            // Point to the default result.
            oResult = Result.Success;

            // Stored the current source id.
            string sSourceControlID = "NextRenewalDateFormula";
            // The ID of the control that was pressed is stored in the session.
            // OnNextRenewalDateFormulaPopupClosed reads it back and then removes it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // View to use.
            //
            // Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet
            oResult = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
                new EventDelegate(OnNextRenewalDateFormulaPopupClosed),
                new Object[] {
                    "Welririx.CDR.TradeLicense.TradeLicense",
                    sSourceControlID,
                    "Formula Popup",
                    SecurityActions.FEE_AP_RENEWAL_DATE_FORMULA_VIEW,
                    SecurityActions.FEE_AP_RENEWAL_DATE_FORMULA_ADD,
                    SecurityActions.FEE_AP_RENEWAL_DATE_FORMULA_UPDATE});

            return oResult;
        }

        /*
         *Procedure OnNextRenewalDateFormulaPopupClosed
         *Purpose   : Called when Performit lookup button is closed after selecting a Performit
         *              
         */

        public Result OnNextRenewalDateFormulaPopupClosed(params object[] val)
        {
            string sSourceControlID = "";
            ILicenseType oLicenseType = (ILicenseType)CompList.GetByID("LicenseType");

            // Refer to the source control ID that was saved on the button.
            if (VContext.Session[SessionPopupSource] != null)
            {
                sSourceControlID = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            //if user cancels without selecting lookup, return
            if (val != null && val.Length > 0 && typeof(Welririx.UI.Web.Controls.GridState).IsInstanceOfType(val[0]))
            {
                GridState g = val[0] as GridState;

                //get the selected CalcId in the grid
                if (g != null && g.SelectedKey != null)
                {
                    // SelectedKey must parse as an integer. This handler does not catch a
                    // FormatException.
                    int iKey = int.Parse(g.SelectedKey.ToString());
                    // Only a key above 1 is stored on the formula. The display text below is set
                    // either way.
                    if (iKey > 1)
                    {
                        oLicenseType.NextRenewalDateFormula.HandlerKey = iKey;
                    }

                    if (sSourceControlID != null)
                    {
                        // With a key selected, at least one row must be selected, because
                        // SelectedRows[0] is read.
                        return SetControlValue(sSourceControlID, g.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }

            return Result.Success;
        }



        /*
         * Procedure : OnExpireDateFormulaPopup
         * Purpose   : Called when Expiration Date Formula lookup button is pressed
         *              
         *
         */
        public Result OnExpireDateFormulaPopup()
        {
            // Initialize the variables.
            Result oResult;

            // Point to the default result.
            oResult = Result.Success;

            // Stored the current source id.
            string sSourceControlID = "ExpirationDateFormula";
            // The ID of the control that was pressed is stored in the session.
            // OnExpireDateFormulaPopupClosed reads it back and then removes it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // View to use.
            //
            // Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet
            oResult = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
                new EventDelegate(OnExpireDateFormulaPopupClosed),
                new Object[] {
                    "Welririx.CDR.TradeLicense.TradeLicense",
                    sSourceControlID,
                    "Formula Popup",
                    SecurityActions.FEE_AP_EXPIRE_DATE_FORMULA_VIEW,
                    SecurityActions.FEE_AP_EXPIRE_DATE_FORMULA_ADD,
                    SecurityActions.FEE_AP_EXPIRE_DATE_FORMULA_UPDATE});

            return oResult;
        }

        /*
         *Procedure OnExpireDateFormulaPopupClosed
         *Purpose   : Called when Performit lookup button is closed after selecting a Performit
         *              
         */

        public Result OnExpireDateFormulaPopupClosed(params object[] val)
        {
            string sSourceControlID = "";
            ILicenseType oLicenseType = (ILicenseType)CompList.GetByID("LicenseType");

            // Refer to the source control ID that was saved on the button.
            if (VContext.Session[SessionPopupSource] != null)
            {
                sSourceControlID = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            //if user cancels without selecting lookup, return
            if (val != null && val.Length > 0 && typeof(Welririx.UI.Web.Controls.GridState).IsInstanceOfType(val[0]))
            {
                GridState g = val[0] as GridState;

                //get the selected CalcId in the grid
                if (g != null && g.SelectedKey != null)
                {
                    // SelectedKey must parse as an integer. This handler does not catch a
                    // FormatException.
                    int iKey = int.Parse(g.SelectedKey.ToString());
                    // Only a key above 1 is stored on the formula. The display text below is set
                    // either way.
                    if (iKey > 1)
                    {
                        oLicenseType.ExpirationDateFormula.HandlerKey = iKey;
                    }

                    if (sSourceControlID != null)
                    {
                        // With a key selected, at least one row must be selected, because
                        // SelectedRows[0] is read.
                        return SetControlValue(sSourceControlID, g.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }

            return Result.Success;
        }


        /*
            * Procedure : OnDeleteConditionType
            * Purpose   : Called when a condition type is deleted in the grid, deletes it only if it is not in use
            *            
            *
            */

        public Result OnDeleteConditionType()
        {
            // Initialize the variables.
            Result oResult;

            // Point to the default result.
            oResult = Result.Success;

            try
            {
                // Point to the grid object that holds list of rows.
                GridState oGridState = (GridState)GetControlValueContaining("gridConditionTypes");
                if (oGridState == null || oGridState.DeletedKeys.Count == 0)
                {
                    return new Result(100, ResultSeverity.Severe, "Could not find grid or grids deleted keys in control list");
                }
                // Only the first deleted key is handled. It must be a boxed int, or the cast
                // throws into the outer catch.
                int iDeletedRow = (int)oGridState.DeletedKeys[0];

                // Point to the component.
                //
                // Welririx.CDR.TradeLicense.ConditionType
                IConditionType oConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionType", null, CurrentUser);

                // Point to the component.
                //
                // Welririx.CDR.TradeLicense.ConditionCollection
                IConditionCollection oCond = (IConditionCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionCollection", null, CurrentUser);

                // Point to the component.
                //
                // Welririx.CDR.TradeLicense.ProcessStateConditionStatusCheckCollection
                IProcessStateConditionStatusCheckCollection oProcess = (IProcessStateConditionStatusCheckCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateConditionStatusCheckCollection", null, CurrentUser);

                // Check to see the object was set.
                bool foundInUse = false;
                if (oConditionType != null && oCond != null && oProcess != null)
                {
                    // Get the condition type and do an inuse check on the collections to see if it is being
                    // referenced. Only allow deletion if it is not being used.
                    oConditionType.ConditionTypeKey = iDeletedRow;
                    oResult = oConditionType.LoadByKey();
                    // The in-use check reads conditions first. Status checks are read only when no
                    // conditions were found. NoDataFound counts as success, meaning not in use;
                    // any other failure stops the delete.
                    if (oResult.IsSuccess && oResult != Result.NoDataFound)
                    {
                        oCond.ConditionType = oConditionType.ConditionTypeKey;
                        oResult = oCond.Load();
                        if (oResult.IsSuccess && !(oResult.IsNoDataFound))
                        {
                            foundInUse = true;
                        }
                        else if (oResult.IsSuccess)
                        {
                            oProcess.ConditionType = oConditionType.ConditionTypeKey;
                            oResult = oProcess.Load();
                            if (oResult.IsSuccess && !(oResult.IsNoDataFound))
                            {
                                foundInUse = true;
                            }
                        }

                        // Only delete this if it is not being used.
                        if (foundInUse == false && oResult.IsSuccess)
                        {
                            oResult = oConditionType.BeginTransaction();
                            if (oResult.IsSuccess)
                            {
                                try
                                {
                                    oResult = oConditionType.Delete();
                                    if (oResult.IsSuccess)
                                    {
                                        oResult = oConditionType.CommitTransaction();
                                        IConditionTypeCollection oConditionTypeColl = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);

                                        //Used to refresh the Search Results window
                                        if (oConditionTypeColl != null && oResult.IsSuccess)
                                        {
                                            IsClean = true;
                                            // The removal from the collection happens only after
                                            // the commit succeeds.
                                            oResult = oConditionTypeColl.RemoveByKey(iDeletedRow);
                                        }
                                    }
                                    else
                                    {
                                        oConditionType.RollBackTransaction();
                                    }
                                }
                                catch (Exception e)
                                {
                                    oConditionType.RollBackTransaction();
                                    OpenErrorBox(e);
                                }
                            }
                        }
                        else
                        {
                            OpenMessageBox(oConditionType.Code + " is In Use.");
                            // The delete was refused, so the grid is refreshed to show that the
                            // record was kept.
                            oGridState.Refresh(true);
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected condition type in the system.");
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }


        /// <summary>
        /// Handles the close of the condition formula lookup. It sets the source control from the
        /// first cell of the selected row and writes the chosen key into the condition types grid.
        /// It returns success in every case.
        /// </summary>
        public Result ConditionFormulaPopupClosed(params object[] val)
        {
            string sSourceControlID = "";

            IConditionTypeCollection oConditionTypeColl = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
            Result oResult = Result.Success;

            if (VContext.Session[SessionPopupSource] != null)
            {
                sSourceControlID = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            //if user cancels without selecting lookup, return
            if (val != null && val.Length > 0 && typeof(Welririx.UI.Web.Controls.GridState).IsInstanceOfType(val[0]))
            {
                GridState g = val[0] as GridState;

                // Set the values.
                if (g != null && g.SelectedKey != null)
                {
                    int ikey = int.Parse(g.SelectedKey.ToString());
                    // A key of 1 or less leaves both the control and the grid untouched.
                    if (sSourceControlID != null && ikey > 1)
                    {
                        // Set the value.
                        SetControlValue(sSourceControlID, g.SelectedRows[0].Cells[0].Value);

                        // Ensure the parents components Add On Id component is also being set.
                        GridState oGridState = FindGridState("gridConditionTypes");
                        if (oGridState != null)
                        {
                            // The key is written to the editor record row, so the add-on key is
                            // saved together with the row being edited.
                            oGridState.SetCellValue("_EDITOR_RECORD_", oGridState.Columns["gcConditionKey"], ikey);
                        }
                    }
                }
            }

            return Result.Success;
        }


        /*
        *Procedure : OnConditionFormulaRule
        *Purpose   : Called when Performit lookup button is pressed
        */
        public Result OnConditionFormulaRule()
        {
            // Initialize the variables.
            Result oResult;

            // Point to the default result.
            oResult = Result.Success;

            // Stored the current source id.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // View to use.
            //
            // Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet
            oResult = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
                new EventDelegate(ConditionFormulaPopupClosed),
                new Object[] {
                    true,
                    "Welririx.CDR.TradeLicense.TradeLicense",
                    "AddOnCondition",
                    -1,
                    "Formula Popup",
                    SecurityActions.AP_CONDITION_TYPE_ADD_ON_RULE_VIEW,
                    SecurityActions.AP_CONDITION_TYPE_ADD_ON_RULE_ADD,
                    SecurityActions.AP_CONDITION_TYPE_ADD_ON_RULE_UPDATE});

            return oResult;
        }


        /*
            * Procedure : OnEditConditionType
            * Purpose   : Called when condition type rows are updated in the grid
            */

        public Result OnEditConditionType()
        {
            // Initialize the variables.
            Result oResult;

            // Point to the default result.
            oResult = Result.Success;

            try
            {
                // Get the license type collection component setup from the creation process.
                IConditionTypeCollection oCollection = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
                if (oCollection == null)
                {
                    return new Result(100, ResultSeverity.Severe, "Could not load Condition Type Collection from component list.");
                }

                // Get out the license type key, this is needed on some of the security checks.
                int iLicTypeKey = oCollection.LicenseType;

                // Point to the component.
                //
                // Welririx.CDR.TradeLicense.ConditionType
                IConditionType oConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionType", null, CurrentUser);

                // Check to see the object was set.
                if (oConditionType != null)
                {
                    // Point to the grid object that holds list of rows.
                    GridState oGridState = (GridState)GetControlValueContaining("gridConditionTypes");
                    if (oGridState == null || oGridState.UpdatedRows.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Severe, "Could not find grid or updated rows in control list");
                    }

                    // Iterate through all the rows in the grid and do an update.
                    try
                    {
                        bool foundNull = false;
                        System.Collections.IEnumerator enumerator = oGridState.UpdatedRows.GetEnumerator();
                        // The loop runs over every updated row, but after the first failure the
                        // check below skips the remaining rows. The collection is still reloaded
                        // afterwards.
                        while (enumerator.MoveNext())
                        {
                            // foundNull is reset for each row, so an empty display name on one row
                            // does not clear the formula on the next.
                            foundNull = false;
                            GridState.GridRow drCurrent = (GridState.GridRow)enumerator.Current;
                            if (oResult.IsSuccess)
                            {
                                // Point to the component.
                                //
                                // Welririx.CDR.TradeLicense.ConditionType
                                oConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionType", null, CurrentUser);
                                if (oResult.IsSuccess)
                                {
                                    // Load the current record in the grid using the key
                                    // so that we can populate / compare all the items on it.
                                    int conditionKey = int.Parse(drCurrent.Cells["gcKey"].Value.ToString());
                                    // Code, add-on process state key and license type are set
                                    // before the loads. Whether the row is applied depends only on
                                    // the result of LoadByKey.
                                    oConditionType.Code = (drCurrent.Cells["gcType"].Value.ToString());
                                    oConditionType.AddOnProcessState.ProcessStateKey = int.Parse(drCurrent.Cells["gcProcessStateKey"].Value.ToString());
                                    oConditionType.LicenseType.LicenseTypeKey = iLicTypeKey;
                                    oConditionType.LicenseType.LoadByKey();

                                    oResult = oConditionType.LoadByID();
                                    oConditionType.ConditionTypeKey = conditionKey;
                                    oResult = oConditionType.LoadByKey();
                                    if (oResult.IsSuccess)
                                    {
                                        // Set the description.
                                        oConditionType.Description = (drCurrent.Cells["gcDescription"].Value.ToString());

                                        // Iterate through all the columns for the selected row and set the properties.
                                        foreach (GridState.GridCell c in drCurrent.Cells)
                                        {
                                            // Check for this one separetly to set it up.
                                            string sBind = c.Column.Bind;
                                            if (sBind.EndsWith("HandlerDisplayName"))
                                            {
                                                // An empty display name does not clear the formula
                                                // here. It only sets foundNull, and the Clear runs
                                                // after every cell is applied, so a HandlerKey cell
                                                // handled later in the loop cannot bring the formula
                                                // back.
                                                if (c.Value.ToString().Trim() != "")
                                                    oConditionType.AddOnConditionFormula.HandlerDisplayName = (string)c.Value;
                                                else
                                                    foundNull = true;
                                            }
                                            else if (sBind.EndsWith("HandlerKey"))
                                            {
                                                // An empty HandlerKey cell keeps the key that was
                                                // loaded.
                                                if (c.Value.ToString().Length > 0)
                                                    oConditionType.AddOnConditionFormula.HandlerKey = int.Parse(c.Value.ToString());
                                            }
                                            else if (sBind == "AddOnProcessState.Code")
                                            {
                                                // Order of cells matters here. An empty code sets
                                                // the key to 1, and the ProcessStateKey branch below
                                                // skips any row whose key is already 1. This only
                                                // works when the Code column comes before the key
                                                // column. A key of 1 read from gcProcessStateKey
                                                // earlier also blocks the key cell.
                                                if (String.IsNullOrEmpty(c.Value.ToString().Trim()))
                                                    oConditionType.AddOnProcessState.ProcessStateKey = 1;
                                                else
                                                    oConditionType.AddOnProcessState.Code = (string)c.Value;
                                            }
                                            else if (sBind.EndsWith("AddOnProcessState.ProcessStateKey"))
                                            {
                                                if (oConditionType.AddOnProcessState.ProcessStateKey != 1
                                                    && c.Value.ToString().Length > 0)
                                                    oConditionType.AddOnProcessState.ProcessStateKey = int.Parse(c.Value.ToString());
                                            }
                                            else
                                            {
                                                oConditionType.SetProperty(sBind, c.Value);
                                            }
                                        }

                                        // Clear the event handler.
                                        if (foundNull)
                                            oConditionType.AddOnConditionFormula.Clear();

                                        // Verify the off process state.
                                        if (oConditionType.AddOnProcessState.Code.Length > 0)
                                        {
                                            // The process state is loaded only when it has a code.
                                            // The license type key is set and loaded first. With
                                            // no code, the add-on process state is cleared.
                                            oConditionType.AddOnProcessState.LicenseType.LicenseTypeKey = iLicTypeKey;
                                            oConditionType.AddOnProcessState.LicenseType.LoadByKey();
                                            oConditionType.AddOnProcessState.Load();
                                        }
                                        else
                                            oConditionType.AddOnProcessState.Clear();

                                        // Update the particular record.
                                        oResult = oConditionType.BeginTransaction();
                                        if (oResult.IsSuccess)
                                            oResult = oConditionType.Update();
                                        if (oResult.IsSuccess)
                                        {
                                            // Each row commits on its own, so rows updated earlier
                                            // stay saved when a later row fails.
                                            oResult = oConditionType.CommitTransaction();
                                        }
                                        else
                                        {
                                            oConditionType.RollBackTransaction();
                                            OpenMessageBox(oResult.Description);
                                        }
                                    }
                                }
                            }
                        }

                        // Load once again so that we have the correct collection on the parent.
                        oResult += oCollection.Load();
                        // The grid refresh runs after the collection reload, so it shows the saved
                        // values.
                        oGridState.Refresh(true);
                    }
                    catch (Exception ex)
                    {
                        OpenErrorBox(ex);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            // Return the result.
            return oResult;
        }
    }
}
