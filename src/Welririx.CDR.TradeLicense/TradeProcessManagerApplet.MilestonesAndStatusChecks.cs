/*
 * Runs the milestone (process state) and status check screens of the trade process manager. It
 * checks and saves a license type's process states, opens and saves status checks, handles the
 * formula and check type popups, and binds check-type grid rows. The process state and status
 * check being edited live in the component list under m_TradeProcessState and
 * m_TradeProcessStateStatusCheck, and the handlers read and change them there. Before a popup
 * opens, the id of the control that opened it is stored in session under SessionPopupSource; the
 * matching closed handler reads that id back to know which field to fill. Modal edit views close
 * with the name of the handler to run next, such as "AddProcessState", "UpdateProcessState" or
 * "OnTradeProcessStateRefreshGrid". Database writes follow BeginTransaction, then Add, Update or
 * Delete, then a commit on success or a rollback on failure.
 */
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Search;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// TradeProcessManagerApplet : 
    /// Class dealing with the functionality of the trade process manager applet.
    /// </summary>
    public partial class TradeProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Private methods
        /// <summary>
        ///  Check process state flags. Must be unique for initial and final process states. 
        /// </summary>
        private bool CheckProcessStateFlags ()
        {
            // Starts as true and turns false only when a conflict is found. When there is no
            // current process state or no license type component can be created, the method
            // returns true and does not block the save.
            bool bContinue = true;

            // The process state being edited is the shared component kept in the component list
            // under m_TradeProcessState.
            ILicenseProcessState _currentProcessState = ( ILicenseProcessState ) CompList.GetByID(m_TradeProcessState);

            if (_currentProcessState != null)
            {
                // These are the Initial and Completed milestone checkboxes on the edit screen; the
                // loop below compares them against the states already stored for the license type.
                bool bInitProcessState = ( bool ) GetControlValue("cbInitialProcessState");
                bool bCompProcessState = ( bool ) GetControlValue("cbCompletedProcessState");

                int iLicenseTypeKey = _currentProcessState.LicenseType.LicenseTypeKey;

                // A separate license type component is loaded by key, so the loop sees the stored
                // process states of the type rather than the in-memory ones of the state being
                // edited.
                ILicenseType oLicenseType = Welririx.Core.ServerApplication.NewComponent(LicenseTypeMoniker, null, CurrentUser) as ILicenseType;
                if (oLicenseType == null)
                {
                    return bContinue;
                }
                Result oResult = Result.Success;

                oLicenseType.LicenseTypeKey = iLicenseTypeKey;
                // This is set before LoadByKey so that the load covers the type's collections,
                // which includes LicenseProcessStates read in the loop.
                oLicenseType.ProcessCollectionsRecursively = true;
                oResult = oLicenseType.LoadByKey();

                // Only a no-data result skips the check. Any other outcome of the load goes on to
                // the loop over whatever states were loaded.
                if (oResult.IsNoDataFound == false)
                {
                    foreach (ILicenseProcessState licenseProcessState in oLicenseType.LicenseProcessStates)
                    {
                        if (licenseProcessState.IsCompletedProcessState == true)
                        {
                            // Example: state A is stored as completed, and the user ticks
                            // Completed while editing state B. A's key differs from B's, so the
                            // message shows and the save is refused. Re-saving A itself with the
                            // box ticked passes, because the keys match.
                            if ((bCompProcessState == true) && ( licenseProcessState.ProcessStateKey != _currentProcessState.ProcessStateKey ))
                            {
                                OpenMessageBox("License Type already has a Completed Milestone");

                                bContinue = false;
                                // Stops at the first conflict so only one message box opens. The
                                // completed test runs before the initial test for each state.
                                break; 
                            }
                        }
                        if (licenseProcessState.IsInitialProcessState == true)
                        {
                            if ((bInitProcessState == true) && ( licenseProcessState.ProcessStateKey != _currentProcessState.ProcessStateKey ))
                            {
                                OpenMessageBox("License Type already has an Initial Milestone");
                                
                                bContinue = false;
                                break; //Exit ForEach
                            }
                        }
                    }//End ForEach
                }
            }

            return bContinue;
        }//CheckProcesStateFlags
        #endregion

        #region Public Methods
        public Result OnProcessStateSave()
        {
            // result is what the caller gets back and stays Success unless the duplicate-code
            // lookup or the close call replaces it. oResult only carries the status code
            // validation.
            Result result = Result.Success;

            Result oResult = Result.Success;

            try
            {
                ILicenseProcessState _currentProcessState = ( ILicenseProcessState ) CompList.GetByID(m_TradeProcessState);

                ////////////////////////////////////////////////////////////////////////////////////
                // This code is a bypass until such time the control can be instantiated to a non
                // applet checksum component.
                if (_currentProcessState != null)
                {
                    // This runs before validation, so the default next state is reloaded by ID
                    // within the current license type even when the save is later refused.
                    _currentProcessState.DefaultNextState.LicenseType = _currentProcessState.LicenseType;
                    _currentProcessState.DefaultNextState.LoadByID();
                }

                // The && order matters: CheckProcessStateFlags, which can open a message box, only
                // runs after the page controls have passed validation.
                if (_currentProcessState != null && ValidatePageControls() && CheckProcessStateFlags())
                {
                    // Copies the status code from the edit box onto the state's TradeStatus, then
                    // loads it if it is not yet loaded, before it is validated against the license
                    // type.
                    _currentProcessState.TradeStatus.Code = GetControlValue("ebLicenseStatus").ToString();

                    if (_currentProcessState.TradeStatus.IsLoaded == false)
                    {
                        _currentProcessState.TradeStatus.Load();
                    }
                    // An empty status code skips the license type validation, so oResult stays
                    // Success and the save goes on.
                    if (_currentProcessState.TradeStatus.Code.Length > 0)
                    {
                        oResult = _currentProcessState.LicenseType.ValidateStatusCode(_currentProcessState.TradeStatus);
                    }

                    // Check status validity before saving
                    if (oResult.IsSuccess == false )
                    {
                        // On a failed status code, the message is attached to the status edit box
                        // and the modal stays open. result is still Success when it is returned.
                        SetValidationMessage("ebLicenseStatus", oResult.Description);
                    }
                    else
                    {
                        if (_currentProcessState != null)
                        {
                            // When the licensed professional checkbox is ticked but its text box
                            // is empty, a message box opens and the method returns without closing
                            // the modal.
                            if ( ( ( bool ) GetControlValue("cbLicensedPro")) &&
                                 ( (( string ) GetControlValue("ebLicensedProfessional")) == "" ) )
                            {
                                OpenMessageBox("License Type must have a value.");
                                return result;
                            }
                            // An empty formula box clears the next state formula and sets its
                            // handler key to 1. The popup handlers only treat keys above 1 as a
                            // real selection.
                            if ((GetFormulaString("ebNextStateFormula")) == "")
                            {
                                _currentProcessState.NextStateFormula.Clear();
                                _currentProcessState.NextStateFormula.HandlerKey = 1;
                            }

                            // In the same way, an empty default next state is cleared and given
                            // process state key 1.
                            if (( (string) GetControlValue("ebDefaultNextState")) == "")
                            {
                                _currentProcessState.DefaultNextState.Clear();
                                _currentProcessState.DefaultNextState.ProcessStateKey = 1;
                            }
                        }

                        // "CurrentMode" is a state value. In Update mode, the modal closes
                        // straight away and names UpdateProcessState to run next. Any other mode
                        // goes through the duplicate-code check and then closes naming
                        // AddProcessState.
                        string sMode = (string) GetStateValue("CurrentMode");

                        if (sMode == "Update")
                        {
                            return CloseModalView("UpdateProcessState");
                        }

                        // The typed milestone code is trimmed before the lookup, so " Review " is
                        // checked as "Review".
                        string sProcessState = (string) GetControlValue("ebProcessState");
                        sProcessState        = sProcessState.Trim();

                        // If process state already exist do not close the modal view.
                        ILicenseProcessState _newProcessState = (ILicenseProcessState) Welririx.Core.ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                        // A throwaway component is loaded by code within the same license type. A
                        // success other than NoDataFound means a milestone with that code already
                        // exists, so a message shows and the modal stays open.
                        if (_newProcessState != null)
                        {
                            _newProcessState.Code = sProcessState;
                            _newProcessState.LicenseType = _currentProcessState.LicenseType;
                            result                = _newProcessState.LoadByID();

                            if ((result.IsSuccess == true ) && ( result != Result.NoDataFound ))
                            {
                                OpenMessageBox("Milestone " + sProcessState + " already exists.");
                                return result;
                            }
                        }

                        // The modal closes only for a new, non-duplicate code. AddProcessState is
                        // then run to write the state.
                        result                = CloseModalView("AddProcessState");
                    }
                }

            }

            catch (Exception ex)
            {
                // Any exception, including a failed cast of a control value, is shown in an error
                // box, and the result is returned as it stood.
                OpenErrorBox(ex);
            }

            return result;
        }//OnSave

        /// <summary>
        /// Handle an important event. In this case we want to refresh the gridstate 
        /// which holds the important events of a tradeProcessState when a modalview closes.
        /// </summary>
        /// <returns></returns>
        public Result OnTradeProcessStateRefreshGrid()
        {
            Result result = Result.Success;

            ILicenseProcessState _newProcessState = ( ILicenseProcessState)CompList.GetByID (m_TradeProcessState);

            // Skips the refresh when there is no current state, when its code is empty, or when
            // the code is exactly one space.
            if (_newProcessState != null && _newProcessState.Code.Length > 0 && _newProcessState.Code.CompareTo(" ")!= 0)
            {
                string sGridName = GetGridName("gTradeStatusChecks");//Get grid name.Browse for this name in the domain entry in controls table using SAF

                if (sGridName != null && sGridName.Length>0)
                {
                    // Reloads the state by key, and then its status checks, only if the reload
                    // succeeded. The returned result reflects the last load that ran.
                    result = _newProcessState.LoadByKey();  //Reload the object (for grid refresh)

                    if (result.IsSuccess == true)
                    {
                        result = _newProcessState.ProcessStateStatusChecks.Load();
                    }

                    // The grid refresh runs even when a load failed, so the grid is redrawn from
                    // whatever is in memory.
                    GridState            gGridState     = (GridState  ) GetControlValueContaining(sGridName);
                    if (gGridState != null)
                    {
                        gGridState.Refresh(true);
                    }
                }
            }

            return result;
        }//OnTradeProcessStateRefreshGrid

        /// <summary>
        /// Add process state to a license type.
        /// </summary>
        public Result AddProcessState()
        {
            Result result = Result.Success;

            try
            {
                // Without a tree selection, the method returns Success and nothing is added.
                TreeSelectionState _treeSelectionState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (_treeSelectionState == null)
                {
                    return result;
                }

                ILicenseProcessState _currentComponent = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);

                if (_currentComponent != null)
                {
                    // The license type key is the text between the fourth character and the first
                    // "@" of the action node id. For example, "IPS_17@PS" gives IndexOf("@") = 6,
                    // Substring(4, 2) = "17", so the key is 17. A non-numeric part throws, and the
                    // outer catch shows it.
                    _currentComponent.LicenseType.LicenseTypeKey = Int32.Parse (_treeSelectionState.ActionNodeId.Substring(4, _treeSelectionState.ActionNodeId.IndexOf("@")-4));

                    // The audit fields are set after the transaction has begun, so they are part
                    // of the same add.
                    _currentComponent.BeginTransaction();
                    _currentComponent.AddedBy       = CurrentUser.UserName;
                    _currentComponent.AddedDateTime = ServerApplication.GetDateNow();

                    try
                    {
                        _currentComponent.ProcessCollectionsRecursively = true;

                        // result is still Success here, so AddConstraints always runs. Add runs
                        // only when the constraints succeed.
                        if (result.IsSuccess)
                        {
                            result = _currentComponent.AddConstraints();
                        }
                        if (result.IsSuccess)
                        {
                            result = _currentComponent.Add();
                        }

                        if (result.IsSuccess)
                        {
                            // The commit comes before the tree repopulates the action node's
                            // children, so the new milestone is read back into the tree. Clearing
                            // the dirty flag follows.
                            _currentComponent.CommitTransaction();

                            result = PopulateChildNodes(_treeSelectionState.ActionNodeId);

                            // Reset data clean flag
                            IsClean = true;
                        }
                        else
                        {
                            // Any failed step rolls back, so constraints added without the state
                            // are not kept.
                            _currentComponent.RollBackTransaction();
                        }

                    }
                    catch (Exception ex)
                    {
                        // This inner catch covers exceptions after BeginTransaction and rolls
                        // back. The outer catch only covers errors before the transaction starts.
                        _currentComponent.RollBackTransaction();
                        OpenErrorBox(ex);
                    }
                }

                // Sends the view back to the tree page whether or not the add succeeded. An early
                // return for a missing tree selection skips this.
                SaveStateValue("CurrentPage", "TradeProcessManagerTree.aspx");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }//AddProcessState

        /// <summary>
        /// Update process state from a license type.
        /// </summary>
        public Result UpdateProcessState()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState _treeSelectionState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (_treeSelectionState == null)
                {
                    return result;
                }

                string sNodeId = _treeSelectionState.ActionNodeId;

                // Save current component
                ILicenseProcessState _currentComponent = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);

                if (_currentComponent != null)
                {
                    // Unlike the add, this path sets no audit fields before the update.
                    _currentComponent.BeginTransaction();

                    try
                    {
                        result = _currentComponent.Update();

                        if (result.IsSuccess)
                        {
                            _currentComponent.CommitTransaction();

                            // Repopulate child nodes
                            string newLastNodeId = "IPS_" + _currentComponent.LicenseType.LicenseTypeKey.ToString() + "@PS";
                            result = PopulateChildNodes(newLastNodeId);
                        }
                        else
                        {
                            // A failed update is rolled back, and its result is returned to the
                            // caller.
                            _currentComponent.RollBackTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        _currentComponent.RollBackTransaction();
                        OpenErrorBox(ex);
                    }
                }

                SaveStateValue("CurrentPage", "TradeProcessManagerTree.aspx");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }//Update processState

        /// <summary>
        /// Add a new trade process status check.
        /// </summary>
        public Result OnTradeStatusCheckAdd()
        {
            Result oResult = Result.Success;

            TreeSelectionState _treeSelectionState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (_treeSelectionState == null)
            {
                return oResult;
            }

            // Takes the last entry of the selected node ids as the process state node.
            string sNodeId = _treeSelectionState.SelectedNodeIds[_treeSelectionState.SelectedNodeIds.Count - 1];

            ILicenseProcessState _currentProcessState = (ILicenseProcessState)CompList.GetByID(m_TradeProcessState);

            // Everything after the ninth character is parsed as the process state key. For
            // example, a 12-character id ending in "205" gives key 205.
            int iProcessStateKey = Int32.Parse (sNodeId.Substring(9,sNodeId.Length-9));

            // Keys of 1 or less open nothing, matching the use of 1 as the cleared value elsewhere
            // in this class.
            if (iProcessStateKey > 1)
            {
                //Make new process state status check
                IProcessStateStatusCheck _newProcessStateStatusCheck = (IProcessStateStatusCheck ) CompList.GetByID(m_TradeProcessStateStatusCheck);

                if (_newProcessStateStatusCheck != null)
                {
                    // The shared status check is cleared and tied to the process state. The mode
                    // "Add" tells OnProcessStateStatusCheckSave to call Add rather than Update.
                    _newProcessStateStatusCheck.Clear();
                    _newProcessStateStatusCheck.ProcessState.ProcessStateKey = iProcessStateKey;
                    SaveStateValue("CurrentStatusCheckMode","Add");
                    SaveStateValue("CurrentPage", "TradeProcessManagerStatusCheck.aspx");
                    // Opens the status check page as a modal window. Its save later closes it with
                    // the grid refresh handler.
                    oResult             = OpenModalWindow(PagePath + "/TradeProcessManagerStatusCheck.aspx", 600, 836, "Status Check");
                }
            }
            return oResult;
        }//OnTradeStatusCheckAdd

        /// <summary>
        /// Handle both Add and Update
        /// </summary>
        /// <returns></returns>
        public Result OnStatusCheckClose()
        {
            Result result = Result.Success;

            // The close names OnTradeProcessStateRefreshGrid so the parent grid reloads. The close
            // call's own result is not returned; Success always is.
            CloseModalView("OnTradeProcessStateRefreshGrid");

            return result;
        }// OnSave


        /// <summary>
        /// Change an existing status check.
        /// </summary>
        public Result OnTradeStatusCheckChange (object key)
        {
            Result oResult = Result.Success;

            IProcessStateStatusCheck processStateStatusCheck = (IProcessStateStatusCheck ) CompList.GetByID(m_TradeProcessStateStatusCheck);

            // The key is cast to int, and keys of 1 or less are ignored without opening anything.
            if (processStateStatusCheck != null && (int) key > 1)
            {
                // Loads the chosen check into the shared status check component that the status
                // check page edits.
                processStateStatusCheck.ProcessStateStatusCheckKey = (int) key;

                oResult = processStateStatusCheck.LoadByKey();

                // The page opens in "Update" mode only when the check was found, so the later save
                // calls Update on it.
                if ((oResult.IsSuccess == true ) && ( oResult != Result.NoDataFound ))
                {
                    SaveStateValue("CurrentStatusCheckMode","Update");
                    SaveStateValue("CurrentPage", "TradeProcessManagerStatusCheck.aspx");
                    oResult             = OpenModalWindow(PagePath + "/TradeProcessManagerStatusCheck.aspx", 600, 836, "Status Check");
                }
            }

            return oResult;
        }//OnTradeStatusCheckChange
        /// <summary>
        /// Delete trade process status check of a process state
        /// </summary>
        public Result OnTradeStatusCheckDelete()
        {
            Result oResult = Result.Success;

            try
            {
                //Get the key in grid deleted keys, 

                GridState gTempGrid = (GridState) GetControlValueContaining("gTradeStatusChecks");

                // A missing grid or an empty deleted key list returns an error result without
                // deleting anything.
                if (gTempGrid == null || gTempGrid.DeletedKeys.Count == 0)
                {
                    return new Result (100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                }

                // Only the first deleted key is handled in this call.
                int iDeletedKey = (int) gTempGrid.DeletedKeys[0];

                // A fresh component created by name does the delete, so the shared status check
                // being edited is left untouched.
                IProcessStateStatusCheck processStateStatusCheck = (IProcessStateStatusCheck ) Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateStatusCheck", null, CurrentUser);

                if ( processStateStatusCheck != null)
                {
                    processStateStatusCheck.ProcessStateStatusCheckKey = iDeletedKey;
                    oResult =  processStateStatusCheck.LoadByKey();

                    if ((oResult.IsSuccess == true ) && ( oResult != Result.NoDataFound ))
                    {
                        // A failed BeginTransaction is returned as the result, and nothing is
                        // deleted.
                        oResult = processStateStatusCheck.BeginTransaction();
                        if ( oResult.IsSuccess == true)
                        {
                            try
                            {
                                oResult = processStateStatusCheck.Delete();
                                if ( oResult.IsSuccess == true)
                                {
                                    // After a successful commit, the check is also removed from
                                    // the current state's in-memory collection, so a grid bound to
                                    // it no longer lists the row.
                                    oResult = processStateStatusCheck.CommitTransaction();
                                    ILicenseProcessState _currentProcessState = ( ILicenseProcessState ) CompList.GetByID(m_TradeProcessState);

                                    if (_currentProcessState != null && oResult.IsSuccess)
                                    {
                                        _currentProcessState.ProcessStateStatusChecks.RemoveByKey(iDeletedKey);
                                    }
                                }
                                else
                                {
                                    // A failed delete is rolled back, and the failing result is
                                    // returned.
                                    processStateStatusCheck.RollBackTransaction();
                                }
                            }
                            catch (Exception ex)
                            {
                                processStateStatusCheck.RollBackTransaction();
                                OpenErrorBox(ex);
                            }
                        }
                    }
                    else
                    {
                        // Shown when the load failed or found no data for the deleted key.
                        OpenMessageBox("Couldn't find the selected status check in the system.")    ;
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult ;
        }//DeleteProcessStateStatusCheck

        /// <summary>
        /// Save a new or update an existing Process state status check.
        /// </summary>
        public Result OnProcessStateStatusCheckSave()
        {
            Result result = Result.Success;
            try
            {
                if (ValidatePageControls())
                {
                    // The mode comes from the state value set by OnTradeStatusCheckAdd ("Add") or
                    // OnTradeStatusCheckChange ("Update"). Any value other than "Update" takes the
                    // add path.
                    string sPSSCMode         = (string) GetStateValue("CurrentStatusCheckMode");
                    IProcessStateStatusCheck _newPSSC = ( IProcessStateStatusCheck ) CompList.GetByID(m_TradeProcessStateStatusCheck);

                    if (_newPSSC != null)
                    {
                        // An empty formula box clears CheckFormula. Otherwise, a handler key above
                        // 1 (set by OnFormulaTextChange or the formula popup) forces the check
                        // type to EvaluateEvent.
                        if ((GetFormulaString("ebTradeCheckFormula")) == "")
                        {
                            _newPSSC.CheckFormula.Clear();
                        }
                        else if (_newPSSC.CheckFormula.HandlerKey > 1)
                        {
                            _newPSSC.CheckType = TradeProcessStateCheckType.EvaluateEvent;
                        }

                        result = _newPSSC.BeginTransaction();
                        if ( result.IsSuccess == true)
                        {
                            if (sPSSCMode.CompareTo("Update")==0)
                            {
                                result   = _newPSSC.Update();
                            }
                            else
                            {
                                // Audit fields are set only on add, inside the transaction.
                                _newPSSC.AddedBy       = CurrentUser.UserName;
                                _newPSSC.AddedDateTime = ServerApplication.GetDateNow();
                                result                 = _newPSSC.Add();
                            }
                            if ( result.IsSuccess == true)
                            {
                                // The commit's result decides whether the modal closes. A failed
                                // commit leaves it open and is returned.
                                result = _newPSSC.CommitTransaction();
                                if (result.IsSuccess == true)
                                {
                                    //When the modal view window closes the refresh method 
                                    //is called to allow our parent window to refresh its gridstate
                                    result             = CloseModalView("OnTradeProcessStateRefreshGrid");
                                }
                            }
                            else
                            {
                                // Rolls back, then throws with the failure description, so the
                                // catch below shows it in an error box. The failed result is still
                                // returned.
                                _newPSSC.RollBackTransaction();
                                throw new Exception (result.Description);   
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result ;
        }//ProcessStateStatusCheckSave


        /// <summary>
        /// Open the formula popup for the next state formula or the check formula.
        /// </summary>
        public Result OnNextStateFormulaPopup()
        {
            Result result        = Result.Success;

            // These are the defaults for the next state formula. A source control id ending in
            // "CheckFormula" switches to the check formula type and its own set of three numbers,
            // passed on to the child applet.
            string sFormulaType  = "NextStateFormula";

            int iPopupId         = 47323;
            int iJSFunction      = 47324;
            int iScreenText      = 47325;

            // The id of the control that opened the popup is stored in session so
            // NextStateFormulaPopupClosed knows which control to fill.
            VContext.Session[SessionPopupSource]  = VContext.SourceID;

            if (VContext.SourceID.EndsWith("CheckFormula"))
            {
                sFormulaType = "CheckFormula";
                iPopupId     = 47327;
                iJSFunction  = 47328;
                iScreenText  = 47329;
            }

            // Opens the formula popup as a child applet. NextStateFormulaPopupClosed is the
            // callback that receives the selection.
            result = CallChildApplet(
                                    "Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
                                    new EventDelegate(NextStateFormulaPopupClosed),
                                    "Welririx.CDR.TradeLicense.TradeLicense",
                                    sFormulaType,
                                    "Formula Popup",
                                    iPopupId,
                                    iJSFunction,
                                    iScreenText
                                    );
            return result;
        }        // OnNextStateFormulaPopup


        /// <summary>
        /// Find the key of the typed check formula and set it on the status check.
        /// </summary>
        public Result OnFormulaTextChange()
        {
            string sFormula    = "";
            Result result      = Result.Success;
            int    formulaKey  = 0;
            string sFamilyName = "Welririx.CDR.TradeLicense.TradeLicense";
            string sCompName   = "CheckFormula";

            // A blank or whitespace-only entry does nothing and returns Success.
            if (!String.IsNullOrEmpty(GetControlValue(GetDecoratedName("ebTradeCheckFormula")).ToString().Trim()))
            {
                sFormula = GetControlValue(GetDecoratedName("ebTradeCheckFormula")).ToString().Trim();

                // Loads the event definition for the TradeLicense family and component with the
                // name "CheckFormula", then its associated handlers, to look the typed text up.
                IWelririxEvent search = (IWelririxEvent) Welririx.Core.ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, CurrentUser);

                search.ProductFamilyName = Moniker.GetFamilyName(sFamilyName);
                search.BusinessObjectName    = Moniker.GetCompName(sFamilyName);

                search.Name = sCompName;

                result  = search.Load();

                if (result.IsSuccess)
                {
                    search.AssociatedEvents.Load();

                    IEventHandlerCollection searchColl = search.AssociatedEvents;
                    foreach (IEventHandler formula in searchColl)
                    {
                        // Matches the typed text to a handler display name, ignoring case, and
                        // stops at the first match. For example, "fee total" matches a handler
                        // shown as "Fee Total".
                        if (formula.HandlerDisplayName.Equals(sFormula, StringComparison.InvariantCultureIgnoreCase))
                        {
                            formulaKey = formula.HandlerKey;
                            break;
                        }
                    }

                    // With no match, formulaKey stays 0 and nothing is set. A key of 1 is ignored
                    // too.
                    if (formulaKey > 1)
                    {
                        IProcessStateStatusCheck _newProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);
                        if (_newProcessStateStatusCheck != null)
                        {
                            _newProcessStateStatusCheck.CheckFormula.HandlerKey = formulaKey;
                        }
                    }
                }
            }

            return result;
        }        // OnFormula


        /// <summary>
        /// Set the selected formula on the next state or the status check when the formula popup closes.
        /// </summary>
        public Result NextStateFormulaPopupClosed(params object[] val)
        {
            string sControlName = "";

            ILicenseProcessState _currentComponent = ( ILicenseProcessState ) CompList.GetByID(m_TradeProcessState);

            // Reads the source control id and removes it from session, so a later popup does not
            // pick up a stale id. If nothing was stored, the name stays empty.
            if (VContext.Session[SessionPopupSource] != null)
            {
                sControlName = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Only a GridState passed as the first argument counts as a selection. Anything else
            // returns Success and changes nothing.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gGridState = val[0] as GridState;

                if (gGridState != null && gGridState.SelectedKey != null)
                {
                    // Parses the selected row's key. A non-numeric key throws.
                    int formulaKey    = Int32.Parse(gGridState.SelectedKey.ToString());

                    if (formulaKey > 1)
                    {
                        // The source control decides the target. An id ending in "CheckFormula"
                        // sets the status check's formula; any other id sets the current state's
                        // next state formula.
                        if (sControlName.EndsWith("CheckFormula"))
                        {
                            IProcessStateStatusCheck _newProcessStateStatusCheck = (IProcessStateStatusCheck ) CompList.GetByID(m_TradeProcessStateStatusCheck);
                            if (_newProcessStateStatusCheck != null)
                            {
                                _newProcessStateStatusCheck.CheckFormula.HandlerKey = formulaKey;
                            }
                        }
                        else
                        {
                            if (_currentComponent != null)
                            {
                                // OnSave will check to see if we should change
                                _currentComponent.NextStateFormula.HandlerKey = formulaKey;
                            }
                        }
                    }

                    // The display text from the first selected row's "dispName" cell is written to
                    // the source control even when the key was 1 or less. With no stored source,
                    // the name passed is empty.
                    if (sControlName != null)
                    {
                        return SetControlValue(sControlName, gGridState.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }

            return Result.Success;
        }//NextStateFormulaPopupClosed


        /// <summary>
        /// Get the formula key and obtain the string with it.
        /// </summary>
        /// <param name="sID"></param>
        /// <returns></returns>
        private string GetFormulaString (string sID)
        {
            /////////////////////////////////////////////////////////////////////////////////////
            // Currently, the checktype or with condition screen is instantiated as an applet.
            // This needs to change to allow for the control to appear in an ICE doweb.
            // The following code is a bypass for that until such a time that we can convert
            // the controls.

            string sFormula = "";
            // Scans every control value and returns the first one whose key ends with sID, so
            // decorated names with any prefix still match. Returns "" when none matches.
            string sKey     = null;

            System.Collections.IDictionaryEnumerator currentValueList = VContext.ControlValues.GetEnumerator();

            if(currentValueList != null)
            {
                while(currentValueList.MoveNext())
                {
                    sKey = currentValueList.Key.ToString();
                    if (sKey.EndsWith(sID))
                    {
                        sFormula = currentValueList.Value.ToString();
                        break;

                    }
                }
            }

            return sFormula;
        }//GetFormulaString


        /// <summary>
        /// Handle the checktype popup to handle how to appear later on.
        /// Extra step so select lookups only have 1 checkType popup which will 
        /// call the respective lookup depending on the checktype param value.
        /// </summary>
        public Result OnTradeLicenseProcessStateCheckTypesPopup()
        {
            Result result           = Result.Success;
            // Element 0 is always true. Element 1 is the current license type key, or null when
            // there is no current process state.
            object[] paramArray = new object [2];

            paramArray[0] = Boolean.Parse("true");

            ILicenseProcessState _currentComponent = ( ILicenseProcessState ) CompList.GetByID(m_TradeProcessState);

            if (_currentComponent != null)
            {
                paramArray[1] = _currentComponent.LicenseType.LicenseTypeKey;
            }

            // Stores the id of the opening control so AllCheckTypePopupClosed can write the chosen
            // code back to it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            IProcessStateStatusCheck _newProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);
            if (_newProcessStateStatusCheck != null)
            {
                // Picks the lookup popup from the status check's check type. Both condition types
                // share one popup. Other check types open nothing and return Success.
                if ((_newProcessStateStatusCheck.CheckType == TradeProcessStateCheckType.ConditionApproval) ||
                    (_newProcessStateStatusCheck.CheckType == TradeProcessStateCheckType.ConditionUnapproved))
                {
                    result = CallChildApplet(
                                 "Welririx.CDR.TradeLicense.TradeConditionTypePopupApplet",
                                 new EventDelegate(AllCheckTypePopupClosed),
                                 paramArray
                                 );
                }
                else if (_newProcessStateStatusCheck.CheckType == TradeProcessStateCheckType.ReviewApproval)
                {
                    result = CallChildApplet(
                                 "Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet",
                                 new EventDelegate(AllCheckTypePopupClosed),
                                 paramArray
                                 );
                }
                else if (_newProcessStateStatusCheck.CheckType == TradeProcessStateCheckType.InspectionResult)
                {
                    result = CallChildApplet(
                                 "Welririx.CDR.TradeLicense.TradeInspectionTypePopupApplet",
                                 new EventDelegate(AllCheckTypePopupClosed),
                                 paramArray[0],
                                 paramArray[1]
                                 );
                }
            }

            return result;
        }        // OnTradeLicenseProcessStateCheckTypesPopup

        /// <summary>
        /// Set the selected check type code and key when the check type popup closes.
        /// </summary>
        public Result AllCheckTypePopupClosed(params object[] val)
        {
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gGridState = (GridState)val[0];

                if (gGridState != null)
                {
                    // Acts only when at least one row is selected. The source id is then read from
                    // session and removed.
                    if (gGridState.SelectedRows.Count > 0)
                    {
                        string sControlName = (string)VContext.Session[SessionPopupSource];
                        VContext.Session.Remove(SessionPopupSource);

                        IProcessStateStatusCheck _currentComponent = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

                        if (_currentComponent != null)
                        {
                            // find column code field
                            int iCol = 0;
                            // Looks for the column with ID "gcCode" for the condition, review and
                            // inspection check types. iCol is the index where the loop stops.
                            for (iCol = 0; iCol < gGridState.Columns.Count; iCol++)
                            {
                                if ((_currentComponent.CheckType == TradeProcessStateCheckType.ConditionApproval) ||
                                    (_currentComponent.CheckType == TradeProcessStateCheckType.ConditionUnapproved))
                                {
                                    if (gGridState.Columns[iCol].ID == "gcCode")
                                        break;
                                }
                                else if (_currentComponent.CheckType == TradeProcessStateCheckType.ReviewApproval)
                                {
                                    if (gGridState.Columns[iCol].ID == "gcCode")
                                        break;
                                }
                                else if (_currentComponent.CheckType == TradeProcessStateCheckType.InspectionResult)
                                {
                                    if (gGridState.Columns[iCol].ID == "gcCode")
                                        break;
                                }
                            }

                            // Writes the code cell of the first selected row into the control that
                            // opened the popup.
                            SetControlValue(sControlName,
                                Converter.CastToString(gGridState.SelectedRows[0].Cells[iCol].Value));

                            // A selected key above 1 is stored in the first column of the
                            // "_EDITOR_RECORD_" row of the key grid that matches the check type.
                            int checkTypeKey = Int32.Parse(gGridState.SelectedKey.ToString());
                            if (checkTypeKey > 1)
                            {
                                GridState gsKeyGrid = null;

                                if ((_currentComponent.CheckType == TradeProcessStateCheckType.ConditionApproval) ||
                                    (_currentComponent.CheckType == TradeProcessStateCheckType.ConditionUnapproved))
                                {
                                    gsKeyGrid = FindGridState("gCheckTypeCond");
                                }
                                else if (_currentComponent.CheckType == TradeProcessStateCheckType.ReviewApproval)
                                {
                                    gsKeyGrid = FindGridState("gCheckTypeReview");
                                }
                                else if (_currentComponent.CheckType == TradeProcessStateCheckType.InspectionResult)
                                {
                                    gsKeyGrid = FindGridState("gCheckTypeInspection");
                                }

                                if (gsKeyGrid != null)
                                {
                                    gsKeyGrid.SetCellValue("_EDITOR_RECORD_", gsKeyGrid.Columns[0], gGridState.SelectedKey);
                                }
                            }
                        }
                    }
                }
            }

            return Result.Success;
        }//AllCheckTypePopupClosed


        /// <summary>
        /// Switch the grid to date page for the correct checktype.
        /// </summary>
        private Result CheckTypeSwap(TradeProcessStateCheckType nCheckType)
        {
            Result result        = Result.Success;

            // Each check type maps to its own user control, which is swapped into
            // "uccCheckTypeGridSwap". Any value not listed gets the empty grid control.
            switch (nCheckType)
            {
                case TradeProcessStateCheckType.ConditionApproval:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckConditionApproval.ascx");
                    break;
                case TradeProcessStateCheckType.ConditionUnapproved:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckConditionUnapproved.ascx");
                    break;
                case TradeProcessStateCheckType.CostingCode:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckFee.ascx");
                    break;
                case TradeProcessStateCheckType.InspectionResult:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckInspection.ascx");
                    break;
                case TradeProcessStateCheckType.ReviewApproval:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckReview.ascx");
                    break;
                case TradeProcessStateCheckType.EvaluateEvent:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckFormula.ascx");
                    break;
                case TradeProcessStateCheckType.NoCheck:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckNoneMessage.ascx");
                    break;
                case TradeProcessStateCheckType.Renewal:
                    result = SwapView("uccCheckTypeGridSwap", PagePath +  "/TradeProcessManagerStatusCheckRenewal.ascx");
                    break;
                    
                default:
                    result = SwapView("uccCheckTypeGridSwap", PagePath + "/TradeProcessManagerCheckTypeGridEmpty.ascx");
                    break;
            }
            // Set after whichever swap ran, for every check type.
            PerformToWindow = true;

            return result;
        }//CheckTypeSwap

        #endregion

        #region Protected Overridden Methods
        /// <summary>
        /// Put the added rows in the grid through AddGridRows.
        /// </summary>
        protected override Result BindAddedGridRows(GridState grid, out bool bContinue)
        {
            // bContinue is always true. The binding goes to AddGridRows with an empty component
            // name.
            bContinue = true;
            return AddGridRows (grid, "");
        }//BindAddedGridRows


        /// <summary>
        /// Put the updated rows in the grid through UpdateGridRows.
        /// </summary>
        protected override Result BindUpdatedGridRows(GridState grid, out bool bContinue)
        {
            // bContinue is always true. The binding goes to UpdateGridRows with an empty component
            // name.
            bContinue = true;
            return UpdateGridRows (grid, "");
        }        //BindUpdatedGridRows


        /// <summary>
        /// Add rows to the new and improved grid.
        /// </summary>
        protected override Result AddGridRows(GridState grid, string comp)
        {
            Result result              = Result.Success;


            // Chooses the grid handler from the shared status check's check type, passing true for
            // an add. EvaluateEvent, NoCheck, Renewal and other types call none and leave Success.
            IProcessStateStatusCheck _newpssc = ( IProcessStateStatusCheck ) CompList.GetByID(m_TradeProcessStateStatusCheck);

            if (_newpssc != null)
            {
                if ((_newpssc.CheckType == TradeProcessStateCheckType.ConditionApproval )||
                    (_newpssc.CheckType == TradeProcessStateCheckType.ConditionUnapproved))
                {
                    result = AddConditionCheckType(true);
                }
                else if (_newpssc.CheckType == TradeProcessStateCheckType.CostingCode)
                {
                    result = AddFeeCheckType(true);
                }
                else if (_newpssc.CheckType == TradeProcessStateCheckType.InspectionResult)
                {
                    result = AddInspectionCheckType(true);
                }
                else if (_newpssc.CheckType == TradeProcessStateCheckType.ReviewApproval)
                {
                    result = AddReviewCheckType(true);
                }
            }

            //Please note that the below code will automatically add the record to the addColl
            if (grid.Bind.EndsWith(m_ApProcessStateColl))
            {
                // When the grid is bound to m_ApProcessStateColl, this call's result replaces any
                // result from the check type branch above.
                result = OnTradeApTypeProcessStateAddUpdate(true);
            }
            return result;
        }//AddGridRows

        /// <summary>
        /// Update rows of the new and improved grid.
        /// </summary>
        protected override Result UpdateGridRows(GridState grid, string comp)
        {
            Result result              = Result.Success;


            // Same dispatch as AddGridRows, but passing false so each check-type handler treats
            // the rows as updates.
            IProcessStateStatusCheck _newpssc = ( IProcessStateStatusCheck ) CompList.GetByID(m_TradeProcessStateStatusCheck);

            if (_newpssc != null)
            {
                if ((_newpssc.CheckType == TradeProcessStateCheckType.ConditionApproval )||
                    (_newpssc.CheckType == TradeProcessStateCheckType.ConditionUnapproved))
                {
                    result = AddConditionCheckType(false);
                }
                else if (_newpssc.CheckType == TradeProcessStateCheckType.CostingCode)
                {
                    result = AddFeeCheckType(false);
                }
                else if (_newpssc.CheckType == TradeProcessStateCheckType.InspectionResult)
                {
                    result = AddInspectionCheckType(false);
                }
                else if (_newpssc.CheckType == TradeProcessStateCheckType.ReviewApproval)
                {
                    result = AddReviewCheckType(false);
                }
            }

            //Please note that the below code will automatically add the record to the addColl
            if (grid.Bind.EndsWith(m_ApProcessStateColl))
            {
                // When the grid is bound to m_ApProcessStateColl, this update call's result
                // replaces any earlier result.
                result = OnTradeApTypeProcessStateAddUpdate(false);
            }

            return result;
        }//UpdatedGridRows
    
        #endregion
    }   //TradeProcessManagerApplet
}   //Welririx.CDR.TradeLicense
