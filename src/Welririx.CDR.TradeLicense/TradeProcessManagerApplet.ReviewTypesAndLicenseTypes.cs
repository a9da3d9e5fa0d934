/*
 * Saves edits from the review-types grid, fills grid cells from formula popups, and opens, clones,
 * re-categorises, updates and deletes license types and license type categories chosen in the
 * process manager tree. The handlers share components kept in CompList under
 * m_ReviewTypeCollCompId, m_AppTypeCompId and m_CatTypeCompId, so the component a page works on
 * stays available to the handler that later saves it. Formula popups are a two-step round trip:
 * the opener stores VContext.SourceID in the session under SessionPopupSource, and the close
 * callback reads and removes it to know which control and grid row to fill. Deletes are also
 * two-step: the On... handler checks for dependants, stores the key in state value "Key" and shows
 * a Yes/No box, and the confirm callback calls the private delete method, which reads "Key" back.
 * Tree node ids for license types carry a five-character prefix before the key and end in "@AT",
 * while category ids are just the key followed by "@AT".
 */
using System;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;

using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Components;
using Welririx.UI.Web.Layout;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using CDRCommonApplet;
using Common;
using Common.Workflow;

namespace Welririx.CDR.TradeLicense
{
    public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Saves the current review types grid to the Trade License database
        /// </summary>
        /// <returns></returns>
        public Result OnEditReviewType()
        {
            // The result carries over from one grid row to the next, so once a row ends with a
            // non-success result, every remaining row is skipped while the loop still runs.
            Result result = Result.Success;

            try
            {
                // This collection supplies the license type key that every row is saved under, and
                // it is reloaded from the database after all rows are processed.
                IReviewTypeCollection reviewCollection = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
                if (reviewCollection == null)
                {
                    // Returns error code 100 before the grid is read, so nothing is saved.
                    return new Result(100L, ResultSeverity.Error,
                        "Could not load Review Type Collection from component list.");
                }

                int licenseType = reviewCollection.LicenseType;

                // Each row creates its own fresh component below, so this instance only decides
                // whether the grid is processed at all.
                IReviewType reviewTypeComp = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewType", null, CurrentUser);

                if (reviewTypeComp != null)
                {
                    // get state of the grid that contains the data to save
                    GridState reviewTypesGrid = (GridState)GetControlValueContaining("gridReviewTypes");
                    // Only rows in UpdatedRows are saved, and a grid with no edited rows is
                    // reported as an error rather than as a successful no-op.
                    if (reviewTypesGrid == null || reviewTypesGrid.UpdatedRows.Count == 0)
                    {
                        return new Result(100L, ResultSeverity.Error,
                            "Could not find grid or updated rows in control list");
                    }

                    try
                    {
                        // iterate through updated rows
                        bool AddOnConditionClear = false;
                        // These flags are set when a formula's display name cell is blank. They
                        // are applied only after the whole row has been read, so the clear takes
                        // effect even when a handler key cell in the same row sets a key.
                        bool AssignmentGroupClear = false;

                        // Turned off when another review type with the same code already exists,
                        // which stops this row from being saved without setting an error result.
                        bool bAllowSave = true;
                        foreach (Welririx.UI.Web.Controls.GridState.GridRow aRow in reviewTypesGrid.UpdatedRows)
                        {
                            AddOnConditionClear = false;
                            AssignmentGroupClear = false;
                            // The flags are reset for each row so that a clear or a refusal from
                            // the previous row does not carry over.
                            bAllowSave = true;
                            //If error prior, only continue checking the rest of errors but not doing save.
                            if (result.IsSuccess)
                            {
                                //  Create a new temporary interface.
                                reviewTypeComp = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewType", null, CurrentUser);

                                if (result.IsSuccess)
                                {
                                    // gcKey and gcProcessStateKey must hold numeric text.
                                    // int.Parse throws otherwise, and the catch below then ends
                                    // the loop and skips the reload and refresh after it.
                                    int key = int.Parse(aRow.Cells["gcKey"].Value.ToString());
                                    reviewTypeComp.Code = aRow.Cells["gcType"].Value.ToString();
                                    reviewTypeComp.Description = aRow.Cells["gcDescription"].Value.ToString();
                                    // This seeds the add-on process state key from the hidden
                                    // column. The cell loop below can overwrite it, except after
                                    // it has been forced to 1.
                                    reviewTypeComp.AddOnProcessState.ProcessStateKey = int.Parse(aRow.Cells["gcProcessStateKey"].Value.ToString());
                                    // Code and license type are filled in before LoadByID so that
                                    // the duplicate check below looks for this code within this
                                    // license type.
                                    reviewTypeComp.LicenseType.LicenseTypeKey = licenseType;
                                    reviewTypeComp.LicenseType.LoadByKey();

                                    // check for existing data - only allow unique Review Type within License Type
                                    result = reviewTypeComp.LoadByID();
                                    // A match whose key differs from the row's key is another
                                    // record with the same code. For example, if row key 12 has
                                    // code X and LoadByID finds key 7, the row is refused; if it
                                    // finds key 12, the row is editing itself and is allowed.
                                    if (!result.IsNoDataFound && key != reviewTypeComp.ReviewTypeKey)
                                    {
                                        OpenMessageBox("Review Type already exists");
                                        bAllowSave = false;
                                    }

                                    if (bAllowSave)
                                    {
                                        // LoadByID may have replaced ReviewTypeKey with the
                                        // matched record's key, so the row's own key is restored
                                        // before loading the record to edit.
                                        reviewTypeComp.ReviewTypeKey = key;

                                        // load the review type
                                        result = reviewTypeComp.LoadByKey();
                                        if (result.IsSuccess)
                                        {
                                            foreach (GridState.GridCell aCell in aRow.Cells)
                                            {
                                                // The column's bind path decides how a cell is
                                                // applied. EndsWith lets prefixed bind paths match,
                                                // while the add-on process state code must match
                                                // exactly.
                                                string cellBind = aCell.Column.Bind;

                                                if (cellBind.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                                {
                                                    // A blank display name does not overwrite the
                                                    // formula; it marks the formula to be cleared once
                                                    // all cells are read.
                                                    if (aCell.Value.ToString().Trim() != "")
                                                        reviewTypeComp.AddOnConditionFormula.HandlerDisplayName = (string)aCell.Value;
                                                    else
                                                        AddOnConditionClear = true;
                                                }
                                                else if (cellBind.EndsWith("AddOnConditionFormula.HandlerKey"))
                                                {
                                                    // An empty handler key cell leaves the loaded
                                                    // handler key unchanged.
                                                    if (aCell.Value.ToString().Length > 0)
                                                        reviewTypeComp.AddOnConditionFormula.HandlerKey = int.Parse(aCell.Value.ToString());
                                                }
                                                else if (cellBind == "AddOnProcessState.Code")
                                                {
                                                    // A blank code forces the process state key to 1,
                                                    // which the ProcessStateKey branch below treats as
                                                    // "do not overwrite". That guard only works when
                                                    // this column is read before the ProcessStateKey
                                                    // column.
                                                    if ((string)aCell.Value == "")
                                                        reviewTypeComp.AddOnProcessState.ProcessStateKey = 1;
                                                    else
                                                        reviewTypeComp.AddOnProcessState.Code = (string)aCell.Value;
                                                }
                                                else if (cellBind.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                                {
                                                    // As with the add-on condition, a blank assignment
                                                    // group display name only marks that formula for
                                                    // clearing.
                                                    if (aCell.Value.ToString().Trim() != "")
                                                        reviewTypeComp.AssignmentGroupFormula.HandlerDisplayName = (string)aCell.Value;
                                                    else
                                                        AssignmentGroupClear = true;
                                                }
                                                else if (cellBind.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                                {
                                                    // An empty assignment group key cell keeps the
                                                    // loaded key.
                                                    if (aCell.Value.ToString().Length > 0)
                                                        reviewTypeComp.AssignmentGroupFormula.HandlerKey = int.Parse(aCell.Value.ToString());
                                                }
                                                else if (cellBind.EndsWith("AddOnProcessState.ProcessStateKey"))
                                                {
                                                    // A key already set to 1 is kept. For example, a
                                                    // blank code sets 1, and a later ProcessStateKey
                                                    // cell holding 5 is then ignored.
                                                    if (reviewTypeComp.AddOnProcessState.ProcessStateKey != 1 && aCell.Value.ToString().Length > 0)
                                                        reviewTypeComp.AddOnProcessState.ProcessStateKey = int.Parse(aCell.Value.ToString());
                                                }
                                                else
                                                {
                                                    // Every other bound column is written through
                                                    // SetProperty using its bind path and the raw cell
                                                    // value.
                                                    reviewTypeComp.SetProperty(cellBind, aCell.Value);
                                                }
                                            }

                                            // Clearing runs after the cell loop, so it overrides
                                            // any handler key the same row supplied.
                                            if (AddOnConditionClear)
                                            {
                                                reviewTypeComp.AddOnConditionFormula.Clear();
                                            }

                                            if (AssignmentGroupClear)
                                            {
                                                reviewTypeComp.AssignmentGroupFormula.Clear();
                                            }

                                            // When the add-on process state still has a code, it
                                            // is scoped to this row's license type and loaded.
                                            // Otherwise the whole process state is cleared.
                                            if (reviewTypeComp.AddOnProcessState.Code.Length > 0)
                                            {
                                                reviewTypeComp.AddOnProcessState.LicenseType.LicenseTypeKey = licenseType;
                                                reviewTypeComp.AddOnProcessState.LicenseType.LoadByKey();

                                                result = reviewTypeComp.AddOnProcessState.Load();
                                            }
                                            else
                                            {
                                                reviewTypeComp.AddOnProcessState.Clear();
                                            }


                                            // Each row gets its own transaction, so rows already
                                            // committed stay saved if a later row fails.
                                            result = reviewTypeComp.BeginTransaction("OnEditReviewType");
                                            if (result.IsSuccess)
                                            {
                                                // set the permission through this module.
                                                result = UpdateReviewTypeAccessGroup(ref reviewTypeComp);

                                                if (result.IsSuccess)
                                                {
                                                    result = reviewTypeComp.Update();
                                                    if (result.IsSuccess)
                                                    {
                                                        // The applet is marked clean before the commit runs,
                                                        // so this flag does not reflect whether the commit
                                                        // succeeded.
                                                        IsClean = true;
                                                        result = reviewTypeComp.CommitTransaction("OnEditReviewType");
                                                    }
                                                    else
                                                    {
                                                        reviewTypeComp.RollBackTransaction("OnEditReviewType");
                                                    }
                                                }
                                                else
                                                {
                                                    reviewTypeComp.RollBackTransaction("OnEditReviewType");
                                                }
                                            }
                                        } // review type key found
                                    } //bAllowSave
                                }
                            } // if (result.IsSuccess)
                        }

                        //  Now reload from the database and set state to clean...
                        result += reviewCollection.Load();
                        // Refreshes the grid so it shows the reloaded collection instead of the
                        // edited rows.
                        reviewTypesGrid.Refresh(true);
                    }
                    catch (System.Exception ex)
                    {
                        // An exception in any row ends processing of the remaining rows and skips
                        // the reload and refresh above.
                        this.OpenErrorBox(ex);
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            // Returns an error only from the early checks, the last processed row, or the reload;
            // an exception is reported in an error box instead.
            return result;
        }


        #region Methods

        /// <summary>
        /// Finds the grid to populate with the result of the InspectionAssignmentGroupFormula formula popup
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result AssignmentGroupFormulaPopupClosed(params object[] val)
        {
            //  Get the selected object from the formula popup
            //  --- 
            Result result = Result.Success;

            // The stored source id is removed as soon as it is read, so a later popup cannot pick
            // up a stale control id.
            string saveableControl = "";
            if (VContext.Session[SessionPopupSource] != null)
            {
                saveableControl = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Nothing is written unless the popup returned a GridState selection and a source
            // control was stored by the opener.
            if (val != null && val.Length > 0 && val[0] is GridState && saveableControl != null && saveableControl != "")
            {
                //  Set the result of the Formula Popup to a Grid 
                string gridControlID = "";
                string gridFormulaKey = "";

                // The source control id is matched by substring to pick the target grid and its
                // formula-key column. If neither grid name appears, both ids stay empty.
                if (saveableControl.IndexOf("gridInspectionTypes") > -1)
                {
                    gridControlID = "gridInspectionTypes";
                    gridFormulaKey = "gcAssignGroupFormulaKey";
                }
                else if (saveableControl.IndexOf("gridReviewTypes") > -1)
                {
                    gridControlID = "gridReviewTypes";
                    gridFormulaKey = "gcAssignGroupFormulaKey";
                }

                GridState state = val[0] as GridState;

                if (state != null && state.SelectedKey != null)
                {
                    // SelectedKey must be numeric text, or int.Parse throws out of this callback.
                    int key = int.Parse(state.SelectedKey.ToString());
                    //  The formula popup has a none option with the key value = 1
                    if (key > 1)
                    {
                        // For example, with a selected key of 5, the originating control receives
                        // the first cell of the first selected row, and the editor row's
                        // gcAssignGroupFormulaKey cell receives 5. A key of 1 changes nothing.
                        SetControlValue(saveableControl, state.SelectedRows[0].Cells[0].Value);

                        GridState targetGrid = FindGridState(gridControlID);
                        if (targetGrid != null)
                        {
                            // Writes the key into the row with id "_EDITOR_RECORD_" of the chosen
                            // grid, in the formula-key column.
                            targetGrid.SetCellValue("_EDITOR_RECORD_", targetGrid.Columns[gridFormulaKey], key);
                        }
                    }
                }
            }

            // Always reports success, even when nothing was written.
            return Result.Success;
        }

        /// <summary>
        /// Opens the inspection assignment group formula popup
        /// </summary>
        /// <returns></returns>
        public Result OnInspectionAssignmentGroupFormulaPopup()
        {
            // Shares AssignmentGroupFormulaPopupClosed with OnAssignmentGroupFormulaPopup; that
            // callback tells the two apart by the stored source control id.
            Result result = Result.Success;

            // save the control id so we know where to set the value later
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // open the Formula Popup, handling the return itself
            result = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet", 
                new EventDelegate(AssignmentGroupFormulaPopupClosed),
                "Welririx.CDR.TradeLicense.TradeLicense", "InspectionAssignmentGroup", "Formula Popup", 37265, 37267, 37266);

            // Returns the result of opening the child applet. The grid is filled later, in the
            // close callback.
            return result;
        }

        /// <summary>
        /// Opens the assignment group formula popup
        /// </summary>
        /// <returns></returns>
        public Result OnAssignmentGroupFormulaPopup()
        {
            // Same popup and callback as the inspection variant, but with the "AssignmentGroup"
            // argument and its own numeric arguments.
            Result result = Result.Success;

            // save the control id so we know where to set the value later
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // open the Formula Popup, handling the return itself
            result = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
                new EventDelegate(AssignmentGroupFormulaPopupClosed),
                "Welririx.CDR.TradeLicense.TradeLicense", "AssignmentGroup", "Formula Popup", 3774, 3775, 3776);

            // Returns the result of opening the child applet.
            return result;
        }

        /// <summary>
        /// Finds the grid to populate with the result of the InspectionScheduleCondition formula popup
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result ScheduleConditionFormulaPopupClosed(params object[] val)
        {
            //  Get the selected object from the formula popup
            //  --- 
            Result result = Result.Success;
            // The stored source id is read and removed at once, as in
            // AssignmentGroupFormulaPopupClosed.
            string saveableControl = "";
            if (VContext.Session[SessionPopupSource] != null)
            {
                saveableControl = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Requires a GridState selection from the popup and a stored source control, as in the
            // assignment group callback.
            if (val != null && val.Length > 0 && val[0] is GridState && saveableControl != null && saveableControl != "")
            {

                //  Set the result of the Formula Popup to a Grid 
                string gridControlID = "gridInspectionTypes";

                // Unlike the assignment group callback, the target is always the inspection types
                // grid.
                GridState state = val[0] as GridState;

                if (state != null && state.SelectedKey != null)
                {
                    // SelectedKey must parse as an integer, and keys of 1 or less leave the
                    // controls unchanged.
                    int key = int.Parse(state.SelectedKey.ToString());
                    //  The formula popup has a none option with the key value = 1
                    if (key > 1)
                    {
                        SetControlValue(saveableControl, state.SelectedRows[0].Cells[0].Value);

                        GridState targetGrid = FindGridState(gridControlID);
                        if (targetGrid != null)
                        {
                            // The formula key column is found by bind path rather than by a fixed
                            // column id. The first column whose bind contains the handler key path
                            // receives the value.
                            foreach (GridColumn aColumn in targetGrid.Columns)
                            {
                                if (aColumn.Bind.IndexOf("ScheduleConditionFormula.HandlerKey") != -1)
                                {
                                    targetGrid.SetCellValue("_EDITOR_RECORD_", targetGrid.Columns[aColumn.ID], key);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Always reports success, even when no column matched.
            return Result.Success;
        }

        /// <summary>
        /// Opens the schedule condition formula popup
        /// </summary>
        /// <returns></returns>
        public Result OnScheduleConditionFormulaPopup()
        {
            // This call passes extra popup options, a boolean and -1, that the assignment group
            // openers do not pass, and it uses ScheduleConditionFormulaPopupClosed as the close
            // callback.
            Result result = Result.Success;

            // save the control id so we know where to set the value later
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // open the Formula Popup, handling the return itself
            result = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
                new EventDelegate(ScheduleConditionFormulaPopupClosed),
                //Popup options
                true,
                "Welririx.CDR.TradeLicense.TradeLicense", "InspectionScheduleCondition",
                -1,
                "Formula Popup",    //title of popup window
                // grid column headers
                37268,
                37270, 37269
                );

            // Returns the result of opening the child applet. The grid is filled later, in the
            // close callback.
            return result;
        }
        /// <summary>
        /// Updates or creates a licensed type.
        /// </summary>
        /// <param name="obj">optional flag telling whether the update runs as background work</param>
        /// <returns>result</returns>
        public Result UpdateLicenseType(params object[] obj)
        {
            Result result = Result.Success;
            // An optional first argument of type bool marks background work. An argument of any
            // other type is ignored.
            bool isBackgroundWork = false;
            try
            {
                // With no arguments, params gives an empty array and the default of false applies.
                if (obj.Length > 0)
                {
                    if (obj[0] is bool)
                        isBackgroundWork = (bool)obj[0];
                }

                // Get the license type component
                ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);

                // If the component is missing, nothing is saved, but CurrentPage is still set
                // below.
                if (licenseType != null)
                {
                    // If the transaction cannot start, only a message is shown and no rollback is
                    // attempted.
                    result = licenseType.BeginTransaction("UpdateLicenseType");

                    if (result.IsSuccess)
                    {
                        // set the permission through this module.
                        result = UpdateLicenseTypeAccessGroup(ref licenseType);

                        if (result.IsSuccess)
                        {
                            result = licenseType.Update();

                            if (result.IsSuccess)
                            {
                                // The commit happens before the tree is refreshed, so the
                                // refreshed nodes show the saved data.
                                licenseType.CommitTransaction();

                                int appCatType = licenseType.LicenseTypeCategory.LicenseTypeCategoryKey;
                                // A license type in the root category, or any background update,
                                // refreshes the root license-types node. Otherwise the category
                                // node is refreshed, for example "14@AT" for category 14.
                                if (appCatType == m_RootKey || isBackgroundWork)
                                {
                                    //the change is made on the root node.
                                    result = PopulateLicenseTypesChildNodes(m_APPLICATIONTYPES_ID);
                                }
                                else
                                {
                                    result = PopulateLicenseTypesChildNodes(appCatType + "@AT");
                                }
                            }
                            else
                            {
                                licenseType.RollBackTransaction("UpdateLicenseType");
                                // warn the user about the failed update
                                OpenMessageBox("Failed to update the specified application type.");
                            }
                        }
                        else
                        {
                            licenseType.RollBackTransaction("UpdateLicenseType");
                            // warn the user about the failed update
                            OpenMessageBox("Failed to update the specified application type.");
                        }

                    }
                    else
                    {
                        // warn the user about the failed update
                        OpenMessageBox("Failed to update the specified application type.");
                    }
                }

                // Runs on every path that throws no exception, including the failure paths.
                SaveStateValue("CurrentPage", LicenseCurrentPage.LicenseType);
            }
            catch (System.Exception exc)
            {
                this.OpenErrorBox(exc);
            }
            // Returns the last step's result. The result of PopulateLicenseTypesChildNodes
            // replaces the Update result.
            return result;
        }
        /// <summary>
        /// Opens an existing License Type for update
        /// </summary>
        /// <returns>Result</returns>
        public Result OnOpenLicenseType()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState appTypeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                // With no tree selection, the method returns success and does nothing.
                if (appTypeState == null) return result;

                string nodeId = appTypeState.ActionNodeId;
                // The key is the text between a five-character prefix and the last "@AT". For a
                // node id whose prefix is followed by "42@AT", LastIndexOf returns 7 and
                // Substring(5, 2) yields 42. Ids without "@AT" make Substring throw.
                int appTypeKey = int.Parse(nodeId.Substring(5, (nodeId.LastIndexOf("@AT") - 5)));

                // An existing component is cleared and reused. Otherwise a new one is created and
                // registered under m_AppTypeCompId, where UpdateLicenseType and the clone and
                // delete handlers later look for it.
                ILicenseType appType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
                if (appType != null) 
                    appType.Clear();
                else
                {
                    appType = (ILicenseType)ServerApplication.NewComponent(LicenseTypeMoniker, null, CurrentUser);
                    CompList.Add(appType, m_AppTypeCompId);
                }

                if (appType != null)
                {
                    appType.LicenseTypeKey = appTypeKey;
                    result = appType.Load();
                    // Requires both success and data found before the page opens.
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // These state values tell the data page to edit in update mode. A null
                        // Action tells this path apart from a clone.
                        SaveStateValue("CurrentPage", LicenseCurrentPage.LicenseType);
                        SaveStateValue("CurrentMode", LicensePageMode.Update);
                        SaveStateValue("Action", null);
                        // Opens the license type data page as a modal window with fixed
                        // dimensions.
                        result = OpenModalWindow(PagePath + "/TradeLicenseTypeData.aspx?Mode=Update", 635, 726, "License Type");
                    }
                    else
                    {
                        OpenMessageBox("Failed to open the selected application type.");
                    }
                }
            }
            catch (System.Exception exc)
            {
                this.OpenErrorBox(exc);
            }
            return result;
        }
        /// <summary>
        /// Clone the selected license type. This will open the license type data page in "Update" mode and will not close the parent level applet page.
        /// </summary>
        /// <returns>result</returns>
        public Result OnCloneLicenseType()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState licenseTypeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (licenseTypeState != null)
                {
                    string nodeId = licenseTypeState.ActionNodeId;
                    // Uses the same prefix-and-suffix parsing as OnOpenLicenseType.
                    int licenseTypeKey = int.Parse(nodeId.Substring(5,(nodeId.LastIndexOf("@AT") - 5)));

                    ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
                    if (licenseType != null)
                    {
                        // Results are accumulated with +=, so a failing Clear stops the clone
                        // before anything is loaded.
                        result += licenseType.Clear();
                        if (result.IsSuccess)
                        {
                            // load the license type from database, and open the license type edit page.
                            licenseType.LicenseTypeKey = licenseTypeKey;
                            result += licenseType.LoadByKey();
                            if (result.IsSuccess && result != Result.NoDataFound)
                            {
                                // Name and description are blanked so the copy starts without the
                                // source's identifiers. The key is set back to the source's key.
                                licenseType.LicenseType = NullDefault.StringDefault;
                                licenseType.Description = NullDefault.StringDefault;
                                licenseType.LicenseTypeKey = licenseTypeKey;

                                //store the category key in state because it will be changed in the page
                                SaveStateValue("CategoryKey", licenseType.LicenseTypeCategory.LicenseTypeCategoryKey);
                                // Unlike OnOpenLicenseType, CurrentPage holds the page file name
                                // here rather than a LicenseCurrentPage value.
                                SaveStateValue("CurrentPage", "TradeLicenseTypeData.aspx");
                                SaveStateValue("CurrentMode", LicensePageMode.Update);
                                // Action "Clone" is what distinguishes this open from a plain
                                // update of the same page.
                                SaveStateValue("Action", "Clone");

                                // Opens the same data page as OnOpenLicenseType, also in update
                                // mode.
                                result = OpenModalWindow(PagePath + "/TradeLicenseTypeData.aspx?Mode=Update", 635, 726, "Application Type");
                            }
                            else
                            {
                                OpenMessageBox("Failed to open the selected License type.");
                            }
                        }
                    }
                    else
                    {
                        // Unlike OnOpenLicenseType, a missing component is not created here. The
                        // method returns an error result and shows no message.
                        result += new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error,
                            "Failed to retrive LicenseType object from Complist in OnCloneLicenseType()");
                    }
                }
                else
                {
                    // A missing tree selection is an error here, while OnOpenLicenseType returns
                    // success in that case.
                    result += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error,
                        "Failed to get Tree State in OnCloneLicenseType()");
                }
            }
            catch (System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Opens the popup that changes the license type category for the selected license type.
        /// </summary>
        /// <returns></returns>
        public Result OnChangeLicenseTypeCategory()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState licenseTypeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (licenseTypeState != null)
                {
                    string nodeId = licenseTypeState.ActionNodeId;
                    // Uses the same node id parsing as the open and clone handlers.
                    int licenseTypeKey = int.Parse(nodeId.Substring(5, (nodeId.LastIndexOf("@AT") - 5)));

                    ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
                    if (licenseType != null)
                    {
                        // load the license type from database, and open the license type change popup.
                        licenseType.LicenseTypeKey = licenseTypeKey;
                        // Loads into the shared component, so the category popup works on that
                        // license type.
                        result += licenseType.LoadByKey();
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            SaveStateValue("CurrentPage", "TradeLicenseChangeLicenseTypeCategory.aspx");
                            // The popup's save goes through OnSaveChangeLicenseTypeCategory below.
                            result += OpenModalWindow(PagePath + "/TradeLicenseChangeLicenseTypeCategory.aspx?Mode=Update", 400, 236, "License Type Category");
                        }
                        else
                        {
                            OpenMessageBox("Failed to open the selected License type.");
                        }
                    }
                    else
                    {
                        result += new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error,
                            "Failed to retrive LicenseType object from Complist in OnChangeLicenseTypeCategory()");
                    }
                }
                else
                {
                    result += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error,
                        "Failed to get Tree State in OnChangeLicenseTypeCategory()");
                }
            }
            catch (System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Closes the category popup, passing the name UpdateLicenseType, which matches the update
        /// handler in this class, and true.
        /// </summary>
        public Result OnSaveChangeLicenseTypeCategory()
        {
            return this.CloseModalView("UpdateLicenseType", true);
        }

        /// <summary>
        /// Returns whether or not the specified App Type has any licenses associated with it.
        /// </summary>
        /// <returns></returns>
        private Boolean AppTypeHasLicenseNodes(int appKey)
        {
            // Builds a license collection filtered by the license type key. A successful load with
            // data means licenses still use the type.
            ITradeLicenseCollection compLics = (ITradeLicenseCollection)
                ServerApplication.NewComponent("Welririx.CDR.TradeLicense.TradeLicenseCollection", null, CurrentUser);

            // The exception propagates to the caller. OnDeleteLicenseType catches it and shows an
            // error box.
            if (compLics == null)
                throw new System.Exception("Failed to create TradeLicense License collection component for validation.");

            compLics.LicenseType = appKey;

            Result result = compLics.Load();

            // Any failed load, as well as no data, counts as no licenses.
            if (result.IsSuccess && result != Result.NoDataFound)
                return true;
            else
                return false;
        } //end of method

        /// <summary>
        /// Determines whether or not the specified license type has any review types or condition types.
        /// </summary>
        /// <param name="nodeKey"></param>
        /// <returns></returns>
        private Boolean AppTypeHasChildNodes(int nodeKey)
        {
            Boolean found = false;
            Result result = Result.Success;

            // Review types are checked first. Condition types are loaded only when no review types
            // are found.
            IReviewTypeCollection col = (IReviewTypeCollection)base.NewComponent("Welririx.CDR.TradeLicense.ReviewTypeCollection", CurrentUser);
            if (col == null) throw new System.Exception("Failed to create ReviewTypeCollection component.");

            // Both collections are filtered by the license type key.
            col.LicenseType = nodeKey;
            result = col.Load();
            // A failed load counts as no review types, so the check falls through to condition
            // types.
            if (result.IsSuccess && result != Result.NoDataFound)
            {
                found = true;
            }
            else // check the condition types if review types do not exist
            {
                IConditionTypeCollection conditionCol = (IConditionTypeCollection)base.NewComponent("Welririx.CDR.TradeLicense.ConditionTypeCollection", CurrentUser);
                if (conditionCol == null) throw new System.Exception("Failed to create ConditionTypeCollection component.");

                conditionCol.LicenseType = nodeKey;
                // As with review types, a failed load counts as no condition types.
                result = conditionCol.Load();
                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    found = true;
                }
            }

            // True when either collection has rows for this license type.
            return found;
        } //end of method
        /// <summary>
        /// Deletes the specified License Type
        /// </summary>
        /// <returns></returns>
        public Result OnDeleteLicenseType()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState nodeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (nodeState == null) return result;
                string nodeId = nodeState.ActionNodeId;
                // Uses the same node id parsing as the open handler. A malformed id throws and is
                // reported in an error box.
                int appTypeKey = int.Parse(nodeId.Substring(5, (nodeId.LastIndexOf("@AT") - 5)));

                // save the app type key to state for use in confirm method
                SaveStateValue("Key", appTypeKey);

                // check for child nodes
                if (AppTypeHasChildNodes(appTypeKey))
                {
                    OpenMessageBox("Remove child nodes before deleting this application type.");
                    return result;
                }

                // check for licenses of specified app type
                if (AppTypeHasLicenseNodes(appTypeKey))
                {
                    // Licenses that use the type also block the delete.
                    OpenMessageBox("Unable to delete the record.  TradeLicense Licenses are currently using this type.");
                    return result;
                }

                string str = NullDefault.StringDefault;
                // The confirmation text comes from the local string "DeleteLicenseType". If it
                // fails to load, no dialog appears and nothing is deleted.
                result += this.LoadLocalString(ref str, "DeleteLicenseType");
                if (result.IsSuccess)
                {
                    // Nothing is deleted here. The delete only runs from
                    // OnConfirmDeleteLicenseType when the user answers Yes.
                    result += this.OpenMessageBox(str, CmdShowMessageBox.MessageBoxType.Exclamation, OnConfirmDeleteLicenseType, CmdShowMessageBox.MessageBoxButton.YesNo);
                }
            }
            catch (System.Exception exc)
            {
                this.OpenErrorBox(exc);
            }
            return result;
        }
        /// <summary>
        /// Deletes the selected License Type
        /// </summary>
        /// <returns></returns>
        private Result DeleteLicenseType()
        {
            Result result = Result.Success;
            try
            {
                ILicenseType appType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
                if (appType != null)
                {
                    // Cleared first so no fields from an earlier load remain before loading the
                    // stored key.
                    appType.Clear();
                    if (!GetStateValue("Key").Equals(null))
                    {
                        // The key comes from the state value saved by OnDeleteLicenseType.
                        appType.LicenseTypeKey = Converter.CastToInt(GetStateValue("Key"));
                        result = appType.LoadByKey();
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            int categoryKey = appType.LicenseTypeCategory.LicenseTypeCategoryKey; // category key is needed for updating parent node refresh
                            // The name is read before the delete because it is needed to find the
                            // access group afterwards.
                            string appTypeName = appType.LicenseType;

                            // Delete the access group along with the license type.
                            appType.BeginTransaction("OnDeleteLicenseType");
                            result = appType.Delete();
                            if (result.IsSuccess)
                            {
                                // The access group's name is built from a fixed path plus the
                                // license type name.
                                string groupName = "CDR/Trade License/License Types/" + appTypeName;
                                // GetGroupId reports failure through the ref result. A missing
                                // group skips the access group delete and rolls back the license
                                // type delete.
                                int groupKey = CurrentUser.GetGroupId(groupName, ref result);
                                if (result.IsSuccess)
                                {

                                    IAccessGroup accessGroup = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                                    // The access group is deleted in its own component call, and
                                    // the license type transaction commits only if this succeeds.
                                    result = accessGroup.DeleteAccessGrp(groupKey);
                                }
                                
                                if (result.IsSuccess)
                                {
                                    // The commit happens before the tree is refreshed, and the
                                    // component is cleared so no deleted data remains in it.
                                    appType.CommitTransaction("OnDeleteLicenseType");
                                    appType.Clear();

                                    // repopulate the parent node
                                    if (categoryKey == m_RootKey) // the parent node to refresh is the app types root node
                                    {
                                        result = PopulateLicenseTypesChildNodes(m_APPLICATIONTYPES_ID);
                                    }
                                    else // the parent node is a category node
                                    {
                                        result = PopulateLicenseTypesChildNodes(categoryKey.ToString() + "@AT");
                                    }
                                } else {
                                    // An access group failure rolls back the license type delete,
                                    // so the two are removed together or not at all.
                                    appType.RollBackTransaction("OnDeleteLicenseType");
                                    OpenMessageBox("Failed to delete the selected application type.");
                                }
                            } else {
                                // A failed delete rolls back and shows the same message as the
                                // access group failure.
                                appType.RollBackTransaction("OnDeleteLicenseType");
                                OpenMessageBox("Failed to delete the selected application type.");
                            }
                        }
                        else
                        {
                            // Shown when the stored key no longer loads a record.
                            OpenMessageBox("Couldn't find the selected application type in the system.");
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                this.OpenErrorBox(exc);
            }

            // Returns the last step's result; an exception is reported in an error box instead.
            return result;
        }
        /// <summary>
        /// Confirms the deletion of License Type
        /// </summary>
        /// <returns>result </returns>
        public Result OnConfirmDeleteLicenseType(params object[] obj)
        {
            Result result = Result.Success;
            // Only the exact answer "Yes" triggers the delete; any other answer, or no argument,
            // does nothing.
            if ((obj.Length > 0) && (Converter.CastToString(obj[0]).Equals("Yes")))
            {
                // The private delete reads the key that OnDeleteLicenseType stored in state.
                result += this.DeleteLicenseType();
            }

            return result;
        }
        /// <summary>
        /// Deletes the selected License Category
        /// </summary>
        /// <returns></returns>
        public Result OnDeleteCategory()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState licenseTypeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                // With no tree selection, the method returns success and does nothing.
                if (licenseTypeState == null) return result;
                string nodeId = licenseTypeState.ActionNodeId;
                // Category ids have no prefix, so the key is everything before the last "@AT". For
                // example, "14@AT" gives Substring(0, 2), which is 14.
                int licenseCategoryKey = int.Parse(nodeId.Substring(0, (nodeId.LastIndexOf("@AT"))));

                //  Save the License Category key to state for use in confirm method
                SaveStateValue("Key", licenseCategoryKey);

                //  check for child nodes
                if (CategoryHasChildNodes(licenseCategoryKey))
                {
                    // A category with child nodes cannot be deleted.
                    OpenMessageBox("Remove child nodes before deleting this category.");
                    return result;
                }

                string str = NullDefault.StringDefault;
                // The confirmation text comes from the local string "DeleteCategory". If it fails
                // to load, no dialog is shown.
                result += this.LoadLocalString(ref str, "DeleteCategory");
                if (result.IsSuccess)
                {
                    // The delete itself runs only from OnConfirmDeleteCategory on a Yes answer.
                    result += this.OpenMessageBox(str, CmdShowMessageBox.MessageBoxType.Exclamation, OnConfirmDeleteCategory, CmdShowMessageBox.MessageBoxButton.YesNo);
                }
            }
            catch (System.Exception exc)
            {
                this.OpenErrorBox(exc);
            }
            return result;
        }
        /// <summary>
        /// Deletes the selected License Category
        /// </summary>
        /// <returns></returns>
        private Result DeleteCategory()
        {
            Result result = Result.Success;
            try
            {
                // The category component must already be in CompList; this method does not create
                // one.
                ILicenseTypeCategory appCategory = (ILicenseTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if ((appCategory != null) && (!GetStateValue("Key").Equals(null)))
                {
                    // The key comes from the state value saved by OnDeleteCategory.
                    appCategory.LicenseTypeCategoryKey = Converter.CastToInt(GetStateValue("Key"));
                    result = appCategory.Load();
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // The parent key is read before the delete and Clear, because it decides
                        // which tree node to refresh.
                        int parentCategoryKey = appCategory.ParentCategory.LicenseTypeCategoryKey;
                        // Unlike the license type delete, there is no access group to remove, so
                        // the transaction covers only the category delete.
                        appCategory.BeginTransaction();
                        result = appCategory.Delete();
                        if (result.IsSuccess)
                        {
                            appCategory.CommitTransaction();
                            appCategory.Clear();

                            // repopulate the parent node
                            if (parentCategoryKey == m_RootKey) // the parent node to refresh is the app types root node
                            {
                                // Deleting a category directly under the root refreshes the root
                                // license-types node. Otherwise the parent category's node, for
                                // example "3@AT", is refreshed.
                                result = PopulateLicenseTypesChildNodes(m_APPLICATIONTYPES_ID);
                            }
                            else // the parent node is a category node
                            {
                                result = PopulateLicenseTypesChildNodes(parentCategoryKey.ToString() + "@AT");
                            }
                        }
                        else
                        {
                            // A failed delete is rolled back before the message is shown.
                            appCategory.RollBackTransaction();
                            OpenMessageBox("Failed to delete the selected application type.");
                        }
                    }
                    else
                    {
                        // Shown when the stored key no longer loads a category.
                        OpenMessageBox("Couldn't find the selected application type category in the system.");
                    }
                }
            }
            catch (System.Exception exc)
            {
                this.OpenErrorBox(exc);
            }
            // Returns the last step's result; an exception is reported in an error box instead.
            return result;
        }
        /// <summary>
        /// Confirms the deletion of License Category
        /// </summary>
        /// <returns>result </returns>
        public Result OnConfirmDeleteCategory(params object[] obj)
        {
            Result result = Result.Success;
            // Only the exact answer "Yes" triggers the delete; any other answer, or no argument,
            // does nothing.
            if ((obj.Length > 0) && (Converter.CastToString(obj[0]).Equals("Yes")))
            {
                // The private delete reads the key that OnDeleteCategory stored in state.
                result += this.DeleteCategory();
            }

            return result;
        }
        #endregion



    } //end of class
}  //end of namespace
