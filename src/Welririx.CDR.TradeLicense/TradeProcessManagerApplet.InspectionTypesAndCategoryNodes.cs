/*
 * Copies a fee chosen in a popup into the inspection-type grid, saves edited inspection-type rows,
 * and builds nodes in the license-type navigation tree. When the popup closes, the fee key,
 * description and code from its selected row are written into the editor row of the
 * inspection-type grid. When that grid is submitted, each updated row is rebuilt into a fresh
 * inspection-type component, checked for a duplicate code and saved in its own transaction, and
 * then the collection and grid are reloaded. Tree nodes are sent as queued page commands:
 * PopulateLicenseCategory adds a category's subcategory nodes first and its license-type nodes
 * second, each with a context menu. The Conditions, Reviews and Inspections helpers add
 * access-gated nodes under a given parent, and OnCreateLicenseType prepares the shared
 * license-type component and opens the add page in a modal window.
 */
using System;
using System.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

using Welririx.CDR;
using CDRCommonApplet;

namespace Welririx.CDR.TradeLicense
{
	public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
	{
        /// <summary>
        /// Set the Fee Library Type Key when a new Max Insp Fee has been selected.
        /// </summary>
        /// <param name="val"> An array of objects </param>
        /// <returns> The result of the operation.</returns>
        public Result MaxInspFeePopupClosed(params Object[] val)
        {
            // The method returns Result.Success whatever happens below, so a caller cannot tell
            // from it whether any cell was copied.
            Result result   = Result.Success;

            // The target is the inspection-type grid. If it is not found, the writes are skipped
            // but the popup cells are still scanned.
            GridState grid =  FindGridState("gridInspectionTypes");

            if (val != null && val.Length > 0)
            {
                // Only a GridState in the first argument is read, and any further arguments are
                // ignored.
                if (val[0] is GridState )
                {
                    GridState temp = val[0] as GridState;
                    if (temp != null && temp.SelectedRows.Count > 0)
                    {
                        // Every selected row is walked, so when several rows are selected the
                        // values left in the editor row come from the last one.
                        foreach (GridState.GridRow row in temp.SelectedRows)
                        {
                            foreach ( GridState.GridCell cell in
                                row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    // Cells are matched by their bound property path, and a cell
                                    // whose bind matches none of the three paths is skipped.
                                    if (cell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
                                    {
                                        // Nothing here catches an exception, so a null or
                                        // non-numeric key throws out of this handler. Keys of 1 or
                                        // less are not copied: a key of 7 is written to
                                        // gcFeeTypeKey, while a key of 1 leaves that editor cell
                                        // unchanged.
                                        int nFeeKey = int.Parse(cell.Value.ToString()) ;
                                        if ( nFeeKey > 1 && grid != null )
                                        {
                                            // Values go to the row addressed as _EDITOR_RECORD_
                                            // rather than to a numbered row.
                                            grid.SetCellValue("_EDITOR_RECORD_",
                                                grid.Columns["gcFeeTypeKey"], nFeeKey);
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
                                    {
                                        // The description and code have no key check, so they are
                                        // copied even when the fee key in the same row was 1 or
                                        // less.
                                        string  strDescription = cell.Value.ToString();
                                        if (strDescription != null && grid != null)
                                        {
                                            grid.SetCellValue("_EDITOR_RECORD_",
                                                grid.Columns["gcMaxInspFee"], strDescription);
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
                                    {
                                        string  strFeeCode = cell.Value.ToString();
                                        if (strFeeCode != null && grid != null)
                                        {
                                            grid.SetCellValue("_EDITOR_RECORD_",
                                                grid.Columns["gcFeeCode"], strFeeCode);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }


            }
           
            return Result.Success;
        }

        #region MaintainWidgets

        /// <summary>
        /// OnEditInspectionType - Handler called when the grid is submitted
        /// </summary>
        /// <returns>Result</returns>
        public Result OnEditInspectionType()
        {
            // result holds the outcome of the latest step. It is what the method returns, and a
            // failure recorded in it stops processing of the rows that follow.
            Result result = Result.Success;
            // sExpression and sDesc collect a row's maximum-fee code and description. Both must be
            // non-empty for the fee library lookup after the cell loop.
            string sExpression = "";
            string sDesc = "";

            try
            {
                // The inspection-type collection in the component list supplies the license type
                // key for every row, and it is reloaded after the loop.
                IInspectionTypeCollection collection = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);

                if (collection == null)
                    return new Result(100, ResultSeverity.Error,
                        "Could not load Inspection Type Collection from component list." );

                int nAppTypeKey    = collection.LicenseType;
                // This component only serves as a creation check. Each row below gets its own
                // fresh component, so no values carry over from one row to the next.
                IInspectionType searchInspType  = (IInspectionType)ServerApplication.NewComponent(
                                "Welririx.CDR.TradeLicense.InspectionType", null, CurrentUser);

                if ( searchInspType != null)
                {
                    // Only rows the grid reports as updated are processed. A grid with none is
                    // reported as an error and nothing is saved.
                    GridState gridActivity = (GridState)GetControlValueContaining("gridInspectionTypes");
                    if ( gridActivity == null || gridActivity.UpdatedRows.Count == 0 )
                        return new Result(100, ResultSeverity.Error, "Could not find grid or updated rows in control list");

                    try
                    {
                        bool bAssignmentGroupFormula = false;
                        bool bScheduleConditionFormula = false;
                        bool bAddOnConditionFormula = false;
                        bool bMaxInspFormula = false;
                        bool bMaxInspFee = false;
                        bool bIsNewType = true;

                        foreach (GridState.GridRow aRow in gridActivity.UpdatedRows)
                        {
                            // Flags and fee strings are reset for each row. Each flag records that
                            // a cell was blank, so the matching part can be cleared once all cells
                            // have been applied.
                            bAssignmentGroupFormula = bScheduleConditionFormula = bAddOnConditionFormula = false;
                            bMaxInspFormula = bMaxInspFee = false;
                            bIsNewType = true;
                            sExpression = sDesc = "";
                            // A failure left by the previous row ends the loop before this row
                            // starts. An example is a LoadByID error that was handled as a
                            // duplicate.
                            if (!result.IsSuccess)
                                break;

                            searchInspType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionType", null, CurrentUser);

                            if (!result.IsSuccess)
                                break;

                            // int.Parse throws on a non-numeric key. That exception goes to the
                            // inner catch, which also skips the collection reload and grid refresh
                            // that follow the loop.
                            int nKey = int.Parse(aRow.Cells["gcKey"].Value.ToString());
                            searchInspType.Code = aRow.Cells["gcType"].Value.ToString();
                            searchInspType.Description = aRow.Cells["gcDescription"].Value.ToString();
                            searchInspType.AddOnProcessState.ProcessStateKey = int.Parse(aRow.Cells["gcProcessStateKey"].Value.ToString());
                                
                            // The license type is set and loaded before LoadByID, so the lookup by
                            // code runs with this row's license type already in place.
                            searchInspType.LicenseType.LicenseTypeKey = nAppTypeKey;
                            searchInspType.LicenseType.LoadByKey();

                            // Any outcome other than no-data-found, including an error, counts as
                            // a duplicate when the loaded key differs from the row's key. Example:
                            // the row has key 15 and code A1, and A1 loads as key 9, so the
                            // message is shown and the row is skipped. If A1 loads as key 15, the
                            // match is the row's own record and processing continues.
                            result = searchInspType.LoadByID();
                            if (!result.IsNoDataFound
                                && nKey != searchInspType.InspectionTypeKey)
                            {
                                OpenMessageBox("Inspection Type already exists");
                                bIsNewType = false;
                            }

                            if(bIsNewType)
                            {

                                // The row's own key is restored and the record is reloaded by key,
                                // so the cell values below are laid over the stored record rather
                                // than over the lookup result.
                                searchInspType.InspectionTypeKey = nKey;
                                result = searchInspType.LoadByKey();
                                if (!result.IsSuccess)
                                    break;

                                // Cells are applied in grid order. Formula, fee and process-state
                                // binds get special handling, and every other bind goes through
                                // SetProperty.
                                foreach (GridState.GridCell aCell in aRow.Cells)
                                {
                                    string bind = aCell.Column.Bind;
                                    if (bind.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                    {
                                        // A blank display name does not clear the formula at once.
                                        // The flag defers the clear until after the loop, so a
                                        // blank name wins over a HandlerKey cell no matter which
                                        // of the two comes first.
                                        if (aCell.Value.ToString().Trim() != "")
                                            searchInspType.AddOnConditionFormula.HandlerDisplayName = (string)aCell.Value;
                                        else
                                            bAddOnConditionFormula = true;
                                    }
                                    else if (bind.EndsWith("AddOnConditionFormula.HandlerKey"))
                                    {
                                        // An empty handler key cell leaves the key loaded from the
                                        // record unchanged.
                                        if (aCell.Value.ToString().Length > 0)
                                            searchInspType.AddOnConditionFormula.HandlerKey = int.Parse(aCell.Value.ToString());
                                    }
                                    else if (bind == "AddOnProcessState.Code")
                                    {
                                        // An empty process-state code sets the key to 1. The
                                        // ProcessStateKey branch below skips its update while the
                                        // key is 1, so the key ends as 1 whichever of the two
                                        // cells comes first.
                                        if ((string)aCell.Value == "")
                                            searchInspType.AddOnProcessState.ProcessStateKey = 1;
                                        else
                                            searchInspType.AddOnProcessState.Code = (string)aCell.Value;
                                    }
                                    else if (bind.EndsWith("MaximumInspectionFormula.HandlerKey"))
                                    {
                                        if (aCell.Value.ToString().Length > 0)
                                            searchInspType.MaximumInspectionFormula.HandlerKey = int.Parse(aCell.Value.ToString());
                                    }
                                    else if (bind.EndsWith("MaximumInspectionFormula.HandlerDisplayName"))
                                    {
                                        if (aCell.Value.ToString().Trim() != "")
                                            searchInspType.MaximumInspectionFormula.HandlerDisplayName = (string)aCell.Value;
                                        else
                                            bMaxInspFormula = true;
                                    }
                                    else if (bind.EndsWith("MaximumInspectionFee.FeeTypeKey"))
                                    {
                                        // An empty fee key cell leaves the stored fee key
                                        // unchanged.
                                        if (aCell.Value.ToString().Length > 0)
                                            searchInspType.MaximumInspectionFee.FeeTypeKey = int.Parse(aCell.Value.ToString());
                                    }
                                    else if (bind.EndsWith("MaximumInspectionFee.FeeCode"))
                                    {
                                        // The code is stored on the fee and also kept in
                                        // sExpression for the lookup. A blank code sets
                                        // bMaxInspFee instead.
                                        if (aCell.Value.ToString().Length > 0)
                                        {
                                            ((IFeeTypeCommon)searchInspType.MaximumInspectionFee).FeeCode = (string)aCell.Value;
                                            sExpression = (string)aCell.Value;
                                        }
                                        else
                                            bMaxInspFee = true;
                                    }
                                    else if (bind.EndsWith("MaximumInspectionFee.FeeDescription"))
                                    {
                                        // A blank description also sets bMaxInspFee, and a
                                        // non-blank one is kept in sDesc for the lookup.
                                        if (aCell.Value.ToString().Length > 0)
                                        {
                                            ((IFeeTypeCommon)searchInspType.MaximumInspectionFee).FeeDescription = (string)aCell.Value;
                                            sDesc = (string)aCell.Value;
                                        }
                                        else
                                            bMaxInspFee = true;
                                    }
                                    else if (bind.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                    {
                                        if (aCell.Value.ToString().Trim() != "")
                                            searchInspType.AssignmentGroupFormula.HandlerDisplayName = (string)aCell.Value;
                                        else
                                            bAssignmentGroupFormula = true;
                                    }
                                    else if (bind.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                    {
                                        if (aCell.Value.ToString().Length > 0)
                                            searchInspType.AssignmentGroupFormula.HandlerKey = int.Parse(aCell.Value.ToString());
                                    }
                                    else if (bind.EndsWith("ScheduleConditionFormula.HandlerDisplayName"))
                                    {
                                        if (aCell.Value.ToString().Trim() != "")
                                            searchInspType.ScheduleConditionFormula.HandlerDisplayName = (string)aCell.Value;
                                        else
                                            bScheduleConditionFormula = true;
                                    }
                                    else if (bind.EndsWith("ScheduleConditionFormula.HandlerKey"))
                                    {
                                        if (aCell.Value.ToString().Length > 0)
                                            searchInspType.ScheduleConditionFormula.HandlerKey = int.Parse(aCell.Value.ToString());
                                    }
                                    else if (bind.EndsWith("AddOnProcessState.ProcessStateKey"))
                                    {
                                        // This update is skipped whenever the key is already 1,
                                        // whether that came from an empty code cell or from the
                                        // stored record.
                                        if (searchInspType.AddOnProcessState.ProcessStateKey != 1 &&
                                            aCell.Value.ToString().Length > 0)
                                            searchInspType.AddOnProcessState.ProcessStateKey = int.Parse(aCell.Value.ToString());
                                    }
                                    else 
                                        searchInspType.SetProperty(bind, aCell.Value);
                                }

                                // The AssignmentGroup and ScheduleCondition formulas are cleared
                                // before the process-state and fee lookups. The AddOn and
                                // MaximumInspection formulas and the fee are cleared after them.
                                if (bAssignmentGroupFormula)
                                    searchInspType.AssignmentGroupFormula.Clear();

                                if (bScheduleConditionFormula)
                                    searchInspType.ScheduleConditionFormula.Clear();

                                // A non-empty code is resolved within the row's license type, and
                                // no-data-found sets the key to -1. An empty code clears the
                                // process state entirely. BeginTransaction later overwrites
                                // result, so a failed lookup here does not stop the row from being
                                // saved.
                                if (searchInspType.AddOnProcessState.Code.Length > 0)
                                {
                                    searchInspType.AddOnProcessState.LicenseType.LicenseTypeKey = nAppTypeKey;
                                    result = searchInspType.AddOnProcessState.LicenseType.LoadByKey();
                                    result += searchInspType.AddOnProcessState.Load();
                                    if (result == Result.NoDataFound)
                                        searchInspType.AddOnProcessState.ProcessStateKey = -1;
                                }
                                else
                                    searchInspType.AddOnProcessState.Clear();


                                // The fee library entry is looked up by code and description in
                                // the LICENSE product family after its key is reset to 0. The
                                // results of these loads are not assigned to result, so the row
                                // continues whatever they return.
                                if (sExpression.Length > 0 && sDesc.Length > 0)
                                {
                                    searchInspType.MaximumInspectionFee.LicenseType.LicenseTypeKey = nAppTypeKey;
                                    searchInspType.MaximumInspectionFee.LicenseType.LoadByKey();
                                    searchInspType.MaximumInspectionFee.FeeLibraryType.CDRProductFamily = CDRProductFamily.LICENSE;
                                    searchInspType.MaximumInspectionFee.FeeLibraryType.FeeCode = sExpression;
                                    searchInspType.MaximumInspectionFee.FeeLibraryType.FeeDescription = sDesc;
                                    searchInspType.MaximumInspectionFee.FeeLibraryType.FeeTypeKey = 0;
                                    searchInspType.MaximumInspectionFee.FeeLibraryType.LoadByID();
                                    searchInspType.MaximumInspectionFee.LoadByID();
                                }

                                if (bAddOnConditionFormula)
                                    searchInspType.AddOnConditionFormula.Clear();

                                if (bMaxInspFormula)
                                    searchInspType.MaximumInspectionFormula.Clear();
                                // This flag is set only when a code or description cell was blank.
                                // In that case the lookup above did not run, so clearing and
                                // lookup never both happen for a row.
                                if (bMaxInspFee)
                                    searchInspType.MaximumInspectionFee.Clear();

                                // Each row saves in its own transaction, in this order: access
                                // group update, then record update. Either failure rolls back and
                                // exits the loop, and rows committed before that stay committed.
                                result = searchInspType.BeginTransaction("OnEditInspectionType");
                                if (!result.IsSuccess)
                                    break;

                                // The component is passed by ref, so this call may replace the
                                // component that Update then saves.
                                result = UpdateInspectionTypeAccessGroup(ref searchInspType);

                                if (!result.IsSuccess)
                                {
                                    result += searchInspType.RollBackTransaction("OnEditInspectionType");
                                    break;
                                }

                                result = searchInspType.Update();

                                if (!result.IsSuccess)
                                {
                                    result += searchInspType.RollBackTransaction("OnEditInspectionType");
                                    break;
                                }

                                // IsClean is set before the commit runs. A failed commit result is
                                // kept in result and ends the loop at the next row's check.
                                IsClean = true;
                                result = searchInspType.CommitTransaction("OnEditInspectionType");

                            }

                        }

                        // ok load the list 
                        result += collection.Load();

                        // refresh controls
                        gridActivity.Refresh(true);
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the row loop are shown here and skip the reload and
                        // refresh. result keeps the value it had when the exception was thrown.
                        OpenErrorBox(e);
                    }
                }
            }
            catch (Exception e)
            {
                // The outer catch covers failures before the grid is read, such as a failed cast
                // of the component-list entry.
                OpenErrorBox(e);
            }
            // Returns an early error result, or the last row's outcome combined with the
            // collection reload.
            return result;
        }

        #endregion

        #region License Type navigation tree


        /// <summary>
        /// Handler called to create a new License Type record
        /// </summary>
        /// <returns></returns>
        public Result OnCreateLicenseType()
        {
            Result result = Result.Success;

            try
            {
                // The license type component stored in the component list under m_AppTypeCompId is
                // reused and cleared if it is present, or created if it is not. In both cases it
                // is then added under that ID.
                ILicenseType ltLicenseType           = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
                if (ltLicenseType != null)
                    ltLicenseType.Clear();
                else
                    ltLicenseType = (ILicenseType)ServerApplication.NewComponent(
						LicenseTypeMoniker, null, CurrentUser);

                if (ltLicenseType != null)
                    CompList.Add( ltLicenseType, m_AppTypeCompId);


               // bill type
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing" ))
                {
                    // The bill type is cleared only for users whose server license includes CDR
                    // Billing, and only if one is already in the component list. No new bill type
                    // is created.
                    Welririx.Billing.IBillType billType  = (Welririx.Billing.IBillType)CompList.GetByID(m_BillTypeCompId );
                    if ( billType != null)
                        billType.Clear( );
                }

                ltLicenseType.DynamicPORTALDisplayLevel = DPLevel.NEW;


                // Page and mode are saved in state before the modal window opens. The add page is
                // then opened with Mode=Add at 635 by 726.
                SaveStateValue("CurrentPage", LicenseCurrentPage.LicenseType);
                SaveStateValue("CurrentMode", LicensePageMode.Add);

                result = OpenModalWindow(PagePath + "/TradeLicenseTypeData.aspx?Mode=Add", 
								635, 726, "License Type" );
            }
            catch (System.Exception e)
            {
                // Errors are shown to the user and the method still returns result, which is
                // Success unless OpenModalWindow had already run.
                OpenErrorBox(e);
            }
            return result;
        }


        /// <summary>
        /// Returns true when the category at nodeKey has at least one subcategory or, failing that,
        /// at least one license type. The license type query runs only when no subcategory was
        /// found. A load that fails or reports no-data-found counts as having no children, while a
        /// failure to create a component throws instead of returning false.
        /// </summary>
        private bool CategoryHasChildNodes(int nodeKey)
        {
            bool bChild = false;
            ILicenseTypeCategoryCollection iltcCategory = 
                (ILicenseTypeCategoryCollection)NewComponent(
                "Welririx.CDR.TradeLicense.LicenseTypeCategoryCollection", CurrentUser);
            if ( iltcCategory == null )
                throw new System.Exception(
                    "Failed to create LicenseTypeCategoryCollection component.");

            iltcCategory.ParentCategory = nodeKey;
            Result result = iltcCategory.Load();
            if (result.IsSuccess && result != Result.NoDataFound)
                bChild = true;
            else
            {
                ILicenseTypeCollection iltLicenseTypes = 
                    (ILicenseTypeCollection)NewComponent(
                    "Welririx.CDR.TradeLicense.LicenseTypeCollection", CurrentUser);
                if ( iltLicenseTypes == null )
                    throw new System.Exception(
                        "Failed to create LicenseTypeCollection component.");

                iltLicenseTypes.LicenseTypeCategory = nodeKey;
                result = iltLicenseTypes.Load();
                if (result.IsSuccess && result != Result.NoDataFound)
                bChild = true;
            }

            return bChild;
        }

        /// Add License Type nodes in specified license type category node
        private Result AddAppTypeNodes(int key, string nodeID)
        {
            // Returns the result of the collection load or of the last license type's Load. A
            // failed Load on an earlier license type only skips that node. If the collection
            // cannot be created, a message is shown and Success is returned.
            Result result   = Result.Success;

            try
            {
                ILicenseTypeCollection iltAppType 
                    = (ILicenseTypeCollection)NewComponent(
                    "Welririx.CDR.TradeLicense.LicenseTypeCollection", CurrentUser);
                if (iltAppType == null)
                {
                    OpenMessageBox("Failed to create LicenseTypeCollection component.");
                    return result;
                }

                iltAppType.LicenseTypeCategory = key;

                result = iltAppType.Load();

                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    foreach (ILicenseType iltApp in iltAppType)
                    {
                        result = iltApp.Load();
                        if (result.IsSuccess)
                        {
                            // Node IDs have the form TYPE_<key>@AT, so license type 42 becomes
                            // TYPE_42@AT. The same ID is used to attach the context menu.
                            string appType = iltApp.LicenseType;
                            int nLicenseTypeKey = iltApp.LicenseTypeKey;
                            MenuCommandCollection mcCol  = new MenuCommandCollection();

                            // Each menu entry is gated by an access ID. The clone entry's text
                            // ends with the license type name.
                            AddPopupMenuCommand(ref mcCol, "Open License Type", "OnOpenLicenseType", EditLicenseTypeAccessID);
                            AddPopupMenuCommand(ref mcCol, CloneLicenseTypeDisplayText + iltApp.LicenseType, 
                                CloneLicenseTypeHandler, CreateLicenseTypeAccessID);
                            AddPopupMenuCommand(ref mcCol, ChangeCategoryDisplayText, 
                                ChangeLicenseTypeCategoryHandler, EditLicenseTypeAccessID);
                            AddPopupMenuCommand(ref mcCol, "Delete License Type", "OnDeleteLicenseType", 8609);
                            
                            // The menu command is built here but queued after the tree node it
                            // targets.
                            CmdAddTreeContextMenuCommands contextCmd =
                                new CmdAddTreeContextMenuCommands(
                                m_PROCESSMANAGER_TREE_ID,"TYPE_" + nLicenseTypeKey + "@AT",
                                true,
                                mcCol);

                            Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,
                                nodeID, "TYPE_" + nLicenseTypeKey + "@AT",
                                appType + " - " + iltApp.Description, "page"));
                                Page.AddCommand(contextCmd);
                            
                        }
                    }
                }
                return result;
            }
            catch (System.Exception f)
            {
                OpenErrorBox(f);
                return result;
            }
        }


        /// Add License Type Category nodes in specified license type category node
        private Result AddAppCategoryNodes(int key, string nodeID)
        {
            // A category that fails to load stops the walk and returns its failure. Later
            // categories are not added, and PopulateLicenseCategory then does not go on to add
            // license types.
            Result result   = Result.Success;

            try
            {
                ILicenseTypeCategoryCollection iltcCategory = 
                    (ILicenseTypeCategoryCollection)NewComponent(
                    "Welririx.CDR.TradeLicense.LicenseTypeCategoryCollection", CurrentUser);
                if ( iltcCategory == null )
                {
                    OpenMessageBox(
                        "Failed to create LicenseTypeCategoryCollection component.");
                    return result;
                }
                iltcCategory.ParentCategory = key;
                result = iltcCategory.Load();
                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    foreach (ILicenseTypeCategory iltCategory in iltcCategory)
                    {
                        result = iltCategory.Load();
                        if (result.IsSuccess)
                        {
                            int nCategoryKey = iltCategory.LicenseTypeCategoryKey;
                            string aName   = iltCategory.CategoryName;
                            // Category node keys are <key>@AT with no prefix, so category 12
                            // becomes 12@AT. License type nodes carry the TYPE_ prefix instead.
                            string nodeKey = nCategoryKey.ToString() + "@AT" ;
                            TreeNodeWeb aTreeNode = new TreeNodeWeb( nodeKey, aName);
                            // Each category gets four menu entries, and each entry is gated by its
                            // own access ID.
                            MenuCommand menuCmd = new MenuCommand("Create License Type", "OnCreateLicenseType");
                            menuCmd.ViewAccessId = CreateLicenseTypeAccessID;
                            aTreeNode.ContextMenu.Add(menuCmd);
                            menuCmd = new MenuCommand("Create Category", "OnAddCategory");
                            menuCmd.ViewAccessId = 3034;
                            aTreeNode.ContextMenu.Add(menuCmd);
                            menuCmd = new MenuCommand("Rename Category", "OnUpdateCategory");
                            menuCmd.ViewAccessId = 3035;
                            aTreeNode.ContextMenu.Add(menuCmd);
                            menuCmd = new MenuCommand("Delete Category", "OnDeleteCategory");
                            menuCmd.ViewAccessId = 3036;
                            aTreeNode.ContextMenu.Add(menuCmd);
                            aTreeNode.IconUrl = "folder";
                            aTreeNode.IsSortedByText = true;

                            result += Page.AddCommand(new CmdAddTreeNode(
                                m_PROCESSMANAGER_TREE_ID, nodeID, aTreeNode));
                            // Each category can trigger up to two more collection loads here. A
                            // category with neither subcategories nor license types gets a
                            // CmdNoMoreTreeNodes command for its key. CategoryHasChildNodes can
                            // throw, and that exception lands in the catch below.
                            if (!CategoryHasChildNodes(nCategoryKey))
                                Page.AddCommand(new CmdNoMoreTreeNodes(
                                    m_PROCESSMANAGER_TREE_ID, nodeKey));
                        }
                        else
                            return result;
                    }
                }
                return result;
            }
            catch (System.Exception f)
            {
                OpenErrorBox(f);
                return result;
            }
        }


        /// Add license type categories and license type nodes below the specified 
        /// license type category accordingly.
        private Result PopulateLicenseCategory(int key, string nodeID)
        {
            // Subcategories are added before license types under the same parent node. License
            // types are added only if adding the categories succeeded; otherwise the category
            // failure is returned.
            Result result = Result.Success;

            try
            {
                result = AddAppCategoryNodes(key, nodeID);
                if (result.IsSuccess)
                    return AddAppTypeNodes(key, nodeID);
                return result;
            }
            catch (System.Exception f)
            {
                OpenErrorBox(f);
                return result;
            }
        }

        /// Add Condition Category nodes in specified license type category node
        private Result AddConditionCategoryNode(int dApTypeKey, int dProcStateKey, 
            string nodeID)
        {
            // result is never reassigned in this helper, so Success is returned even when the
            // catch has shown an error.
            Result result   = Result.Success;

            try
            {
                // Users without access 4510 get no node at all.
                if (CurrentUser.HasAccess(4510))
                {
                    // A process state key of 1 builds the ID from nodeID minus its first four
                    // characters, so nodeID ABCD7@X gives CCAT_7@X. A nodeID shorter than four
                    // characters throws, and the catch shows that error. Any other state key
                    // builds PSC_<type>@PS<state>, so type 5 with state 3 gives PSC_5@PS3.
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb treenodeCon = new TreeNodeWeb(
                            "CCAT_" + nodeID.Substring(4),
                            "Conditions");
                        treenodeCon.IconUrl = "none";
                        // The node is added with the extra true argument and is followed at once
                        // by a CmdNoMoreTreeNodes command for the same ID.
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, 
                            nodeID, treenodeCon, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(
                            m_PROCESSMANAGER_TREE_ID,
                            "CCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        string aNodeKey = "PSC_" + 
                            dApTypeKey.ToString() + @"@PS" + dProcStateKey.ToString() ;
                        TreeNodeWeb aTreeNodeCon = new TreeNodeWeb(
                            aNodeKey, "Conditions");
                        aTreeNodeCon.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID,
                            nodeID, aTreeNodeCon, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes( 
                            m_PROCESSMANAGER_TREE_ID, aNodeKey));
                    }
                }
                return result;
            }
            catch (System.Exception f)
            {
                OpenErrorBox(f);
                return result;
            }
        }

        /// Add Plan Review Category nodes in specified license type category node
        private Result AddPlanReviewCategoryNode(int dApTypeKey, int dProcStateKey, 
            string nodeID)
        {
            // As with Conditions, Success is returned whether or not a node was added or an error
            // was shown.
            Result result   = Result.Success;

            try
            {
                // This node is gated by access 4514.
                if (CurrentUser.HasAccess(4514))
                {
                    // The key-1 branch uses the PCAT_ prefix on nodeID minus its first four
                    // characters. The other branch joins type and state with @ alone, so type 5
                    // with state 3 gives PSR_5@3 rather than the @PS form used by the other two
                    // helpers.
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb treenodeReview = new TreeNodeWeb(
												"PCAT_" + nodeID.Substring(4), 
												"Reviews");
                        treenodeReview.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, 
													nodeID, treenodeReview, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(
														m_PROCESSMANAGER_TREE_ID,
														"PCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        string aNodeKey = "PSR_" + 
							dApTypeKey.ToString() + @"@" + dProcStateKey.ToString() ;
                        TreeNodeWeb aTreeNodeReview = new TreeNodeWeb(
							aNodeKey, "Reviews");
                        aTreeNodeReview.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID,
                            nodeID, aTreeNodeReview, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes( 
                            m_PROCESSMANAGER_TREE_ID, aNodeKey));
                    }
                }
                return result;
            }
            catch (System.Exception f)
            {
                OpenErrorBox(f);
                return result;
            }
        }

        /// Add Inspection Category nodes in specified license type category node
        private Result AddInspectionCategoryNode(int dApTypeKey, int dProcStateKey, 
            string nodeID)
        {
            // Success is returned in every path, including after the catch.
            Result result = Result.Success;

            try
            {
                // This node is gated by access 37254.
                if (CurrentUser.HasAccess( 37254 ))
                {
                    // The key-1 branch uses the ICAT_ prefix on nodeID minus its first four
                    // characters. The other branch builds PSI_<type>@PS<state>, so type 5 with
                    // state 3 gives PSI_5@PS3.
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb treenodeInsp = new TreeNodeWeb(
                            "ICAT_" + nodeID.Substring(4),
                            "Inspections");
                        treenodeInsp.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, 
                            nodeID, treenodeInsp, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(
                            m_PROCESSMANAGER_TREE_ID,
                            "ICAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        string aNodeKey = "PSI_" + 
                            dApTypeKey.ToString() + @"@PS" + dProcStateKey.ToString() ;
                        TreeNodeWeb aTreeNodeInsp = new TreeNodeWeb(
                            aNodeKey, "Inspections");
                        aTreeNodeInsp.IconUrl = "none";
                        // As in the other two helpers, the node is immediately followed by a
                        // CmdNoMoreTreeNodes command for its own ID.
                        Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID,
                            nodeID, aTreeNodeInsp, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes( 
                            m_PROCESSMANAGER_TREE_ID, aNodeKey));                        
                    }
                }
                return result;
            }
            catch (System.Exception f)
            {
                OpenErrorBox(f);
                return result;
            }
        }

        #endregion
    }
}
