/*
 * Handles the trade license process manager applet's actions for saving fee groups, picking a fee
 * from the fee library, and linking inspection or review types to code violation groups. Each
 * popup action stores the calling control's source ID in session under SessionPopupSource, opens a
 * child applet and names a callback. The callback reads the returned GridState, removes that
 * session entry, and writes the chosen values into controls or into a component cached in
 * CompList. The add and update actions take the single changed grid row, validate the type and the
 * group, reject duplicate links, commit or roll back a transaction, and reload the collection
 * behind the grid. The state values "CurrentPage" and "AppTypeKey" carry context between requests.
 */
#region Using directives
using System;
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.DAC;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.CDR.TradeLicense;
#endregion

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	///	A UI Applet for administering License Type Workflow Process Managers
	/// </summary>
	public partial class TradeProcessManagerApplet:CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Create/Delete Methods

        /// <summary>
        /// Saves the fee group cached in CompList under m_FeeGroup inside its own transaction, then
        /// swaps its tree node for one carrying the new label. When the tree has no selection it
        /// returns Success at once and does not touch the fee group or the CurrentPage state. A
        /// failed Update is rolled back and its Result is returned. An exception is shown in an
        /// error box, and whatever result was last assigned is returned.
        /// </summary>
        public Result UpdateFeeGroup()
        {
            Result result = Result.Success;
            try
            {
                // The action node id is captured before the update so the old node can be deleted
                // by id once the save commits.
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode == null)
                    return result;//Nothing more to do
                string nodeId = selectedNode.ActionNodeId; //Get the node id
                IFeeGroup feeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
                if (feeGroup != null) 
                {
                    feeGroup.BeginTransaction();
                    result = feeGroup.Update();
                    if (result.IsSuccess)
                    {
                        feeGroup.CommitTransaction();
                        // The delete command is queued first, and the label and code are then
                        // handed to AddFeeGroupTreeCommands, so the tree shows the saved values.
                        Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, nodeId));
                        string name = "";
                        // The label is "code - description", or the code alone when the
                        // description is empty. For example, code "F1" with description "Filing"
                        // gives "F1 - Filing", and with an empty description gives "F1".
                        if (feeGroup.Description.Length > 0) 
                        {
                            name = feeGroup.Code + " - " + feeGroup.Description;
                        }
                        else
                        {
                            name = feeGroup.Code;
                        }
                        AddFeeGroupTreeCommands(name, feeGroup.Code);
                        // Set only after a successful commit. A rolled-back save leaves the
                        // applet's clean flag as it was.
                        IsClean = true;
                    }
                    else
                    {
                        feeGroup.RollBackTransaction();
                        OpenMessageBox("Failed to update the fee group");
                    }
                }
                // Reached whether or not the fee group was found or saved. GetFeeTypeClass later
                // reads this key, and this page name maps to Undefined there.
                SaveStateValue("CurrentPage","TradeFeeScheduleTree.aspx");
            }
            catch (Exception exe)
            {
                OpenErrorBox(exe);
            }

            return result;
        }


        /// <summary>
        /// Maps the page name stored under "CurrentPage" to a fee class, using exact string
        /// equality (CompareTo returning 0). Any other name, including "TradeFeeScheduleTree.aspx"
        /// set by UpdateFeeGroup, gives ApplicationFeeType.Undefined.
        /// </summary>
        private ApplicationFeeType GetFeeTypeClass()
        {
            ApplicationFeeType feeClass = ApplicationFeeType.Undefined;
            string pageName = (string)GetStateValue("CurrentPage");
            if (pageName.CompareTo("TradeFeeStandard.aspx") == 0)
            {
                feeClass = ApplicationFeeType.Standard;
            }
            else if (pageName.CompareTo("TradeFeeAtCost.aspx") == 0)
            {
                feeClass = ApplicationFeeType.AtCost;
            }
            else if (pageName.CompareTo("TradeFeeInitialDeposit.aspx") == 0)
            {
                feeClass = ApplicationFeeType.InitialDeposit;
            }
            else if (pageName.CompareTo("TradeFeeAdditionalDeposit.aspx") == 0)
            {
                feeClass = ApplicationFeeType.AdditionalDeposit;
            }
            return feeClass;
        }
        #endregion

        #region Set Applet Methods

        /// <summary>
        /// Opens the fee library popup for the Trade product family and the fee class of the
        /// current page, passing the code and description already typed so the popup can start from
        /// them. The method returns only the result of opening the popup. The chosen fee arrives
        /// later in OnFeeLibraryPopupClosed.
        /// </summary>
        public Result OnFeeLibraryPopup()
        {
            Result result = Result.Success;
            string feeCode = "";
            string feeDesc = "";

            ApplicationFeeType feeTypeClass = GetFeeTypeClass();

            feeCode = (string)GetControlValContaining("ebFeeCode");
            feeDesc = (string)GetControlValContaining("ebFeeDescription");

            result = CallChildApplet("Welririx.CDR.FeeLibraryPopupApplet", 
                new EventDelegate(OnFeeLibraryPopupClosed),
				CDRProductFamily.Trade, 
                feeTypeClass,
                feeCode,
                feeDesc);
            return result;
        }

        // If user selects a unique fee, we load the details and fill in the module fields on the frame (ebFeeCode, ebFeeDescription).

        public Result OnFeeLibraryPopupClosed(params object[] val)
        {
            // Uses two cached components: the library fee type under m_FeeTypeLib, which is loaded
            // by the selected key, and the fee being created under m_FeeType, which gets that
            // library type attached. The session popup source entry is removed before the
            // arguments are checked, so a cancelled popup also clears it.
            Result result = Result.Success;
            Welririx.CDR.IFeeType feeType = (Welririx.CDR.IFeeType)CompList.GetByID(m_FeeTypeLib);  // Fee Type from Fee Library
            IFeeType thisFee = (IFeeType)CompList.GetByID(m_FeeType);  // Fee Type being created

            if (VContext.Session[this.SessionPopupSource] != null)
            {
                VContext.Session.Remove(this.SessionPopupSource);
            }

            // Acts only when the first argument is a GridState with a selected key. Any other call
            // returns Success and changes nothing.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gState = val[0] as GridState;
                if (gState != null)
                {
                    if (gState.SelectedKey != null)
                    {
                        // The key goes through ToString and int.Parse. A key that is not an
                        // integer throws FormatException, and nothing in this method catches it.
                        feeType.FeeTypeKey = int.Parse(gState.SelectedKey.ToString());
                        feeType.LoadByKey();
                        result += this.SetControlValue("ebFeeCode", feeType.FeeCode);
                        // The description box is filled only if filling the code box succeeded.
                        // Both results are folded into result with +=.
                        if (result.IsSuccess)
                        {
                            result += this.SetControlValue("ebFeeDescription", feeType.FeeDescription);
                        }

                        // The library type is attached even when setting the controls failed.
                        thisFee.FeeLibraryType = feeType;

                        // An at-cost fee also runs SwapAtCostSetup, and its result is added to the
                        // returned one.
                        if (thisFee.FeeClass == ApplicationFeeType.AtCost)
                        {
                            result += SwapAtCostSetup();
                        }
                    }
                }
            }

            return result;


        }

        #endregion

        #region Inspection Type insert/update grid "button/link" Methods

        /// <summary>
        /// Opens the multi-select inspection type popup for the license type cached under
        /// m_AppTypeCompId. Before the call, VContext.SourceID is stored in session.
        /// CVInspTypePopupClosed uses that value as the name of the control to fill, and it ignores
        /// the callback when the entry is absent. Without a license type component, only a message
        /// is shown and Success is returned.
        /// </summary>
        public Result CVInspTypePopup()
        {
            Result result = Result.Success;
            ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
            if (licenseType != null)
            {
                int licenseTypeKey = licenseType.LicenseTypeKey;

                //Storing current popup page source name
                VContext.Session[this.SessionPopupSource] = VContext.SourceID;
                result = base.CallChildApplet("Welririx.CDR.TradeLicense.TradeInspectionTypePopupApplet",
                    new EventDelegate(CVInspTypePopupClosed),
                    true,//Is multi select popup page
                    licenseTypeKey);
            }
            else
            {
                OpenMessageBox("Unable to load LicenseType component.");
            }
            return result;
        }

        /// <summary>
        /// Handles the inspection type popup result only when the first argument is a GridState and
        /// the popup source is still in session. The entry is removed before processing, so a popup
        /// result is applied once. For each selected row, a cell bound to "InspectionType.Code"
        /// fills the calling control when its name ends in "gcInspType". A cell whose bind ends in
        /// "TypeKey" sets the inspection type key on the link component cached under
        /// m_InspTypeCVGroupId. With several rows, the key of the last row processed remains.
        /// </summary>
        public Result CVInspTypePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[this.SessionPopupSource] != null)
            {
                string ctlName = (string)VContext.Session[this.SessionPopupSource];
                VContext.Session.Remove(this.SessionPopupSource);
                GridState gState = info[0] as GridState;
                if (gState != null)
                {
                    if (gState.SelectedRows.Count > 0)
                    {
                        // If nothing is cached under m_InspTypeCVGroupId, a new link component is
                        // created. It is cached only when a key cell is met below.
                        IInspectionTypeCodeViolationGroup inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);

                        if (inspTypeCVGroup == null)
                        {
                            inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)this.NewComponent(
                                "Welririx.CDR.TradeLicense.InspectionTypeCodeViolationGroup", CurrentUser);
                        }

                        if (inspTypeCVGroup != null)
                        {
                            // Clearing first keeps values from earlier popups or grid actions out
                            // of the new selection.
                            inspTypeCVGroup.Clear();
                            foreach (GridState.GridRow grdRow in gState.SelectedRows)
                            {
                                foreach (GridState.GridCell grdCell in grdRow.Cells)
                                {
                                    if (grdCell.Column.ID != null)
                                    {
                                        // Cells with a null column ID are skipped. The code column
                                        // is written back only when the control name ends in
                                        // "gcInspType", so another calling control gets no code
                                        // from this branch.
                                        if (grdCell.Column.Bind.CompareTo("InspectionType.Code") == 0 && ctlName.EndsWith("gcInspType"))
                                        {
                                            this.SetControlValue(ctlName, grdCell.Value.ToString());
                                        }
                                        else if (grdCell.Column.Bind.EndsWith("TypeKey"))
                                        {
                                            // The suffix test matches any bind ending in
                                            // "TypeKey". The cell value is parsed as an integer,
                                            // so a non-numeric value throws.
                                            inspTypeCVGroup.InspectionType.InspectionTypeKey = int.Parse(grdCell.Value.ToString());
                                            // Re-adding under the same ID keeps the component
                                            // reachable by later requests. It runs once per key
                                            // cell.
                                            CompList.Add(inspTypeCVGroup, m_InspTypeCVGroupId);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            OpenMessageBox("Could not load InspectionTypeCodeViolationGroup component.");
                        }
                    }
                }
                else
                {
                    if(gState.SelectedKey != null)
                        return this.SetControlValue(ctlName, Converter.CastToString(gState.SelectedKey));
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Saves one new link between an inspection type and a code violation group from the row
        /// just added to grid "grInspTypeCVGrps". Exactly one added row is required, otherwise a
        /// message is shown. The row's dates are copied through the columns' bind paths. The
        /// inspection type is validated for the license type in "AppTypeKey", the group is loaded
        /// by code, and an existing link for the same pair blocks the Add. Commit or rollback
        /// depends on the final result, and the grid is reloaded either way.
        /// </summary>
        public Result InspCVGrpAdd()
        {
            Result result = Result.Success;
            IInspectionTypeCodeViolationGroup inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)CompList.GetByID
                (m_InspTypeCVGroupId);
            if (inspTypeCVGroup == null)
            {
                inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)this.NewComponent(
                    "Welririx.CDR.TradeLicense.InspectionTypeCodeViolationGroup", CurrentUser);
            }
            IInspectionTypeCodeViolationGroupCollection collInspTypeCVGroup = (IInspectionTypeCodeViolationGroupCollection)
                CompList.GetByID(m_InspTypeCVGroupCollId);
            // A fresh group component, used only to check that the code typed in gcCVGrp exists.
            ICodeViolationGroup cvGrp = (ICodeViolationGroup)NewComponent(
                "Welririx.CDR.TradeLicense.CodeViolationGroup", CurrentUser);
            if (inspTypeCVGroup != null && collInspTypeCVGroup != null && cvGrp != null)
            {
                // The license type key both scopes the inspection type lookup and reloads the
                // collection afterwards.
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                try
                {
                    GridState cvGroupsGrid = (GridState)GetControlValueContaining("grInspTypeCVGrps");
                    // Requiring a count of exactly one means the loop below runs once. Zero or
                    // several added rows get the message instead.
                    if (cvGroupsGrid != null && cvGroupsGrid.AddedRows.Count == 1)
                    {
                        inspTypeCVGroup.BeginTransaction();

                        try
                        {
                            foreach (GridState.GridRow gridRow in cvGroupsGrid.AddedRows)
                            {
                                //Setting eff date
                                string bindField = gridRow.Cells["gcEffDate"].Column.Bind;
                                // Each date is set on whatever property the column's Bind names,
                                // so the grid column definitions decide the target. The first
                                // result is assigned and the second added, so a failure in either
                                // is kept.
                                result = inspTypeCVGroup.SetProperty(bindField, gridRow.Cells["gcEffDate"].Value);
                                //Setting exp date
                                bindField = gridRow.Cells["gcExpDate"].Column.Bind;
                                result += inspTypeCVGroup.SetProperty(bindField, gridRow.Cells["gcExpDate"].Value);
                                //Setting insp type
                                inspTypeCVGroup.InspectionType.Code =
                                    (string)gridRow.Cells["gcInspType"].Value;

                                inspTypeCVGroup.InspectionType.LicenseType.LicenseTypeKey = appTypeKey;

                                // When NewComponent returns an object, insType is switched to the
                                // link's own InspectionType. Validation then works on the object
                                // that already carries the code and license type key set above.
                                IInspectionType insType = (IInspectionType)ServerApplication.NewComponent
                                    ("Welririx.CDR.TradeLicense.InspectionType", null, CurrentUser);

                                if (insType != null)
                                {
                                    insType = inspTypeCVGroup.InspectionType;
                                }

                                // Validation runs only if the dates were set. It takes insType by
                                // ref and may replace it, and a NoDataFound result from it shows
                                // the message below.
                                if (result.IsSuccess)
                                    result = ValidateInspectionType(ref insType, 
                                        inspTypeCVGroup.InspectionType.LicenseType, false,"");
                                // If validation did not report NoDataFound, the link takes
                                // insType, including the case where validation was skipped.
                                if (result.IsNoDataFound)
                                {
                                    OpenMessageBox("Unable to find " + gridRow.Cells["gcInspType"].Value.ToString()
                                                 + " Inspection type in this License type or Inspection type has expired.");
                                }
                                else
                                {
                                    inspTypeCVGroup.InspectionType = insType;
                                }

                                //Setting code violation grp
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    cvGrp.Code = gridRow.Cells["gcCVGrp"].Value.ToString();
                                    result = cvGrp.Load();
                                    // An unknown group code leaves result as success with
                                    // NoDataFound, which sends the transaction to rollback below.
                                    if (result.IsSuccess && result.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find Code Violation Group " 
                                            + (string)gridRow.Cells["gcCVGrp"].Value + ".");
                                    }
                                    else if (result.IsSuccess)
                                    {
                                        inspTypeCVGroup.CodeViolationGroup.Code = (string)gridRow.Cells["gcCVGrp"].Value;
                                        //Only add when the link does not exist yet.
                                        int nExistingLinkKey = doesInspLinkExist
                                            (inspTypeCVGroup.InspectionType.InspectionTypeKey,
                                            inspTypeCVGroup.CodeViolationGroup.Code);
                                        if (nExistingLinkKey == 0)
                                        {
                                            result = inspTypeCVGroup.Add();
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to add Inspsection Type. The Inspection Type "
                                                + (string)gridRow.Cells["gcInspType"].Value + 
                                                " already exist in Code Violation Group " +
                                                (string)gridRow.Cells["gcCVGrp"].Value + ".");
                                        }
                                    }
                                }
                            }
                            // Decided by the last result of the row.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                inspTypeCVGroup.CommitTransaction();
                            }
                            else
                            {
                                inspTypeCVGroup.RollBackTransaction();
                            }
                            // The collection is reloaded for the license type and the grid
                            // refreshed after both commit and rollback, so the grid is rebuilt
                            // from what is stored.
                            collInspTypeCVGroup.Clear();
                            collInspTypeCVGroup.LoadByAppType(appTypeKey);
                            cvGroupsGrid.Refresh(true);
                        }
                        catch (Exception exe)
                        {
                            // Covers failures after BeginTransaction. The outer catch handles
                            // those before it, such as reading the grid, where no transaction is
                            // open.
                            inspTypeCVGroup.RollBackTransaction();
                            OpenErrorBox(exe);
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to find grid or rows to add to grid.");
                    }
                }
                catch (Exception exe)
                {
                    OpenErrorBox(exe);
                }
                // The cached link component is cleared after every attempt, including failed ones,
                // so no row values carry into the next grid action.
                inspTypeCVGroup.Clear();
            }
            else
            {
                OpenMessageBox("Unable to load all components.");
            }
            return result;
        }
        /// <summary>
        /// Saves the single row edited in grid "grInspTypeCVGrps". The flow mirrors InspCVGrpAdd,
        /// except that the stored link is first loaded by the key in gcKey and the duplicate check
        /// accepts the row's own key. A missing record shows "Record not found." and leaves
        /// NoDataFound in result, so the transaction rolls back. The value returned is the result
        /// of the commit or rollback.
        /// </summary>
        public Result InspCVGrpUpdate()
        {
            Result result = Result.Success;
            IInspectionTypeCodeViolationGroup inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)CompList.GetByID
                (m_InspTypeCVGroupId);
            if (inspTypeCVGroup == null)
            {
                inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)this.NewComponent(
                    "Welririx.CDR.TradeLicense.InspectionTypeCodeViolationGroup", CurrentUser);
            }
            IInspectionTypeCodeViolationGroupCollection collInspTypeCVGroup = (IInspectionTypeCodeViolationGroupCollection)
                CompList.GetByID(m_InspTypeCVGroupCollId);
            ICodeViolationGroup cvGrp = (ICodeViolationGroup)NewComponent(
                "Welririx.CDR.TradeLicense.CodeViolationGroup", CurrentUser);
            if (inspTypeCVGroup != null && collInspTypeCVGroup != null && cvGrp != null)
            {
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                try
                {
                    GridState cvGroupsGrid = (GridState)GetControlValueContaining("grInspTypeCVGrps");
                    if (cvGroupsGrid != null && cvGroupsGrid.UpdatedRows.Count == 1)
                    {
                        inspTypeCVGroup.BeginTransaction();

                        try
                        {
                             foreach(GridState.GridRow gridRow in cvGroupsGrid.UpdatedRows)
                              {
                                // Clearing before setting the key makes Load find the record by
                                // key alone, not by leftover values.
                                inspTypeCVGroup.Clear();

                                //setting key
                                string bindField = gridRow.Cells["gcKey"].Column.Bind;
                                // The key's SetProperty result is overwritten by Load's, so only
                                // the load outcome decides whether the row is processed.
                                result = inspTypeCVGroup.SetProperty(bindField, 
                                    gridRow.Cells["gcKey"].Value);
                                result = inspTypeCVGroup.Load();
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //Setting eff date
                                    bindField = gridRow.Cells["gcEffDate"].Column.Bind;
                                    result = inspTypeCVGroup.SetProperty(bindField, 
                                        gridRow.Cells["gcEffDate"].Value);
                                    //Setting exp date
                                    bindField = gridRow.Cells["gcExpDate"].Column.Bind;
                                    result += inspTypeCVGroup.SetProperty(bindField, 
                                        gridRow.Cells["gcExpDate"].Value);
                                    //Setting insp type
                                    inspTypeCVGroup.InspectionType.Code = (string)gridRow.Cells["gcInspType"].Value;
                                    inspTypeCVGroup.InspectionType.LicenseType.LicenseTypeKey = appTypeKey;

                                    IInspectionType insType = (IInspectionType)ServerApplication.NewComponent
                                        ("Welririx.CDR.TradeLicense.InspectionType", null, CurrentUser);

                                    if (insType != null)
                                    {
                                        insType = inspTypeCVGroup.InspectionType;
                                    }

                                    if (result.IsSuccess)
                                        result = ValidateInspectionType(ref insType, 
                                            inspTypeCVGroup.InspectionType.LicenseType, false, "");

                                    if (result.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find " + 
                                            (string)gridRow.Cells["gcInspType"].Value + 
                                            " Inspection type in this License type. Or Inspection Type is expired.");
                                    }
                                    else
                                    {
                                        inspTypeCVGroup.InspectionType = insType;
                                    }

                                    //Setting code violation grp
                                    if (result.IsSuccess && !result.IsNoDataFound)
                                    {
                                        cvGrp.Code = (string)gridRow.Cells["gcCVGrp"].Value;
                                        result = cvGrp.Load();
                                        if (result.IsSuccess && result.IsNoDataFound)
                                        {
                                            OpenMessageBox("Unable to find Code Violation Group " +
                                                (string)gridRow.Cells["gcCVGrp"].Value + ".");
                                        }
                                        else if (result.IsSuccess)
                                        {
                                            inspTypeCVGroup.CodeViolationGroup.Code = (string)gridRow.Cells["gcCVGrp"].Value;
                                            int nExistingLinkKey = doesInspLinkExist
                                                (inspTypeCVGroup.InspectionType.InspectionTypeKey,
                                                inspTypeCVGroup.CodeViolationGroup.Code);
                                            // The update is allowed when no link has this pair or
                                            // the one that does is this record. For example, with
                                            // row key 42, a lookup result of 42 or 0 proceeds,
                                            // while 57 means another record already holds the pair
                                            // and the update is refused. The cast needs the cell
                                            // value to be a boxed int.
                                            if (nExistingLinkKey == (int)gridRow.Cells["gcKey"].Value 
                                                || nExistingLinkKey == 0)
                                            {
                                                result = inspTypeCVGroup.Update();
                                            }
                                            else
                                            {
                                                OpenMessageBox("Unable to update Inspsection Type. The Inspection Type "
                                                    + (string)gridRow.Cells["gcInspType"].Value +
                                                    " already exist in Code Violation Group " +
                                                    (string)gridRow.Cells["gcCVGrp"].Value + ".");
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    OpenMessageBox("Record not found.");
                                }
                            }
                             
                            //Doing the changes
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                // The transaction outcome replaces result here, so a failed commit
                                // is what the caller sees.
                                result = inspTypeCVGroup.CommitTransaction();
                            }
                            else
                            {
                                result = inspTypeCVGroup.RollBackTransaction();
                            }
                            //Refreshing grid
                            collInspTypeCVGroup.Clear();
                            collInspTypeCVGroup.LoadByAppType(appTypeKey);
                            cvGroupsGrid.Refresh(true);
                        }
                        catch (Exception exe)
                        {
                            inspTypeCVGroup.RollBackTransaction();
                            OpenErrorBox(exe);
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to find grid, or row to add to grid.");
                    }
                }
                catch (Exception exe)
                {
                    OpenErrorBox(exe);
                }
                inspTypeCVGroup.Clear();
            }
            else
            {
                OpenMessageBox("Unable to load all components.");
            }
            return result;
        }

        //This method is used to check if the link exists in the database.
        //It returns the key of the link for the combination (insp type key + Cv grp code),
        //so an existing combination cannot be added again or given to another record.
        public int doesInspLinkExist(int typeKey, string cvGroup)
        {
            // Builds a fresh link component, sets the group code and inspection type key, each
            // assigned back through its property setter, then calls LoadByID. The result of
            // LoadByID is not checked. The method returns whatever key the component holds
            // afterwards, and its callers treat 0 as no existing link.
            IInspectionTypeCodeViolationGroup inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)NewComponent(
                "Welririx.CDR.TradeLicense.InspectionTypeCodeViolationGroup", CurrentUser);

            inspTypeCVGroup.CodeViolationGroup.Code = cvGroup;
            inspTypeCVGroup.CodeViolationGroup = inspTypeCVGroup.CodeViolationGroup;

            inspTypeCVGroup.InspectionType.InspectionTypeKey = typeKey;
            inspTypeCVGroup.InspectionType = inspTypeCVGroup.InspectionType;

            inspTypeCVGroup.LoadByID();

            return inspTypeCVGroup.InspectionTypeCodeViolationGroupKey;

        }
        #endregion

        #region Review Type insert/update grid "button/link" Methods
        /// <summary>
        /// Review type version of CVInspTypePopup. It stores the source ID in session and opens the
        /// multi-select review type popup for the cached license type's key, with
        /// CVReviewTypePopupClosed as the callback.
        /// </summary>
        public Result CVReviewTypePopup()
        {
            Result result = Result.Success;
            ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
            if (licenseType != null)
            {
                int licenseTypeKey = licenseType.LicenseTypeKey;

                //Storing current popup page source name
                VContext.Session[this.SessionPopupSource] = VContext.SourceID;
                result = base.CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet",
                    new EventDelegate(CVReviewTypePopupClosed),
                    true,//Is multi select popup page
                    licenseTypeKey);
            }
            else
            {
                OpenMessageBox("Unable to load LicenseType component.");
            }
            return result;
        }

        /// <summary>
        /// Mirrors CVInspTypePopupClosed for review types. A "ReviewType.Code" cell fills the
        /// calling control only when its name ends in "gcReviewType". A bind ending in "TypeKey"
        /// sets the review type key on the link cached under m_ReviewTypeCVGroupId, and with
        /// several rows the last key remains.
        /// </summary>
        public Result CVReviewTypePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[this.SessionPopupSource] != null)
            {
                string ctlName = (string)VContext.Session[this.SessionPopupSource];
                VContext.Session.Remove(this.SessionPopupSource);
                GridState gState = info[0] as GridState;
                if (gState != null)
                {
                    if (gState.SelectedRows.Count > 0)
                    {
                        IReviewTypeCodeViolationGroup reviewTypeCVGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);

                        if (reviewTypeCVGroup == null)
                        {
                            reviewTypeCVGroup = (IReviewTypeCodeViolationGroup)this.NewComponent(
                                "Welririx.CDR.TradeLicense.ReviewTypeCodeViolationGroup", CurrentUser);
                        }

                        if (reviewTypeCVGroup != null)
                        {
                            // Clears earlier values before the new selection's key is written.
                            reviewTypeCVGroup.Clear();
                            foreach (GridState.GridRow grdRow in gState.SelectedRows)
                            {
                                foreach (GridState.GridCell grdCell in grdRow.Cells)
                                {
                                    if (grdCell.Column.ID != null)
                                    {
                                        if (grdCell.Column.Bind.CompareTo("ReviewType.Code") == 0 && ctlName.EndsWith("gcReviewType"))
                                        {
                                            this.SetControlValue(ctlName, grdCell.Value.ToString());
                                        }
                                        else if (grdCell.Column.Bind.EndsWith("TypeKey"))
                                        {
                                            reviewTypeCVGroup.ReviewType.ReviewTypeKey = int.Parse(grdCell.Value.ToString());
                                            // Re-adds the component under m_ReviewTypeCVGroupId
                                            // each time a key cell is met.
                                            CompList.Add(reviewTypeCVGroup, m_ReviewTypeCVGroupId);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            OpenMessageBox("Could not load ReviewTypeCodeViolationGroup component.");
                        }
                    }
                }
                else
                {
                    if (gState.SelectedKey != null)
                        return this.SetControlValue(ctlName, Converter.CastToString(gState.SelectedKey));
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Adds one review type to code violation group link from the single added row of grid
        /// "grReviewTypeCVGrps", following the same steps as InspCVGrpAdd. It checks duplicates
        /// with doesReviewLinkExist. Like the inspection version, it commits only on success
        /// without NoDataFound, and reloads the collection and grid in either case.
        /// </summary>
        public Result ReviewCVGrpAdd()
        {
            Result result = Result.Success;
            IReviewTypeCodeViolationGroup reviewTypeCVGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID
                (m_ReviewTypeCVGroupId);
            if (reviewTypeCVGroup == null)
            {
                reviewTypeCVGroup = (IReviewTypeCodeViolationGroup)this.NewComponent(
                    "Welririx.CDR.TradeLicense.ReviewTypeCodeViolationGroup", CurrentUser);
            }
            IReviewTypeCodeViolationGroupCollection collReviewTypeCVGroup = (IReviewTypeCodeViolationGroupCollection)
                CompList.GetByID(m_ReviewTypeCVGroupCollId);
            ICodeViolationGroup cvGrp = (ICodeViolationGroup)NewComponent(
                "Welririx.CDR.TradeLicense.CodeViolationGroup", CurrentUser);
            if (reviewTypeCVGroup != null && collReviewTypeCVGroup != null && cvGrp != null)
            {
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                try
                {
                    GridState cvGroupsGrid = (GridState)GetControlValueContaining("grReviewTypeCVGrps");
                    if (cvGroupsGrid != null && cvGroupsGrid.AddedRows.Count == 1)
                    {
                        reviewTypeCVGroup.BeginTransaction();

                        try
                        {
                            foreach (GridState.GridRow gridRow in cvGroupsGrid.AddedRows)
                            {
                                //Setting eff date
                                string bindField = gridRow.Cells["gcEffDate"].Column.Bind;
                                // The date cells are written through their columns' bind paths,
                                // and the two SetProperty results are combined.
                                result = reviewTypeCVGroup.SetProperty(bindField, gridRow.Cells["gcEffDate"].Value);
                                //Setting exp date
                                bindField = gridRow.Cells["gcExpDate"].Column.Bind;
                                result += reviewTypeCVGroup.SetProperty(bindField, gridRow.Cells["gcExpDate"].Value);
                                //Setting Review type
                                reviewTypeCVGroup.ReviewType.Code =
                                    (string)gridRow.Cells["gcReviewType"].Value;
                                //Setting license type key
                                reviewTypeCVGroup.ReviewType.LicenseType.LicenseTypeKey = appTypeKey;
                                //Getting Selected Review Type tcc code
                                IReviewType reviewType = (IReviewType)ServerApplication.NewComponent
                                    ("Welririx.CDR.TradeLicense.ReviewType", null, CurrentUser);

                                // When NewComponent returns an object, reviewType is switched to
                                // the link's own ReviewType, which already holds the code and
                                // license type key.
                                if (reviewType != null)
                                {
                                    reviewType = reviewTypeCVGroup.ReviewType;
                                }

                                if (result.IsSuccess)
                                    result = ValidateReviewType(ref reviewType, 
                                        reviewTypeCVGroup.ReviewType.LicenseType, false, "");
                                // Unlike the inspection version, the validated review type is
                                // attached only on success, and the not-found message is checked
                                // afterwards.
                                if (result.IsSuccess)
                                {
                                    reviewTypeCVGroup.ReviewType = reviewType;
                                }
                                if (result.IsNoDataFound)
                                {
                                    OpenMessageBox("Unable to find " + (string)gridRow.Cells["gcReviewType"].Value + 
                                        " Review type in this License type. Or Review Type is expired.");
                                }
                                //Setting code violation grp
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    cvGrp.Code = gridRow.Cells["gcCVGrp"].Value.ToString();
                                    result = cvGrp.Load();
                                    // A missing group code leaves NoDataFound in result, so the
                                    // transaction is rolled back.
                                    if (result.IsSuccess && result.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find Code Violation Group " + 
                                            (string)gridRow.Cells["gcCVGrp"].Value + ".");
                                    }
                                    else if (result.IsSuccess)
                                    {
                                        reviewTypeCVGroup.CodeViolationGroup.Code = (string)gridRow.Cells["gcCVGrp"].Value;
                                        //Only add when the link does not exist yet.
                                        int nExistingLinkKey = doesReviewLinkExist
                                            (reviewTypeCVGroup.ReviewType.ReviewTypeKey,
                                            reviewTypeCVGroup.CodeViolationGroup.Code);
                                        // 0 from doesReviewLinkExist means the pair is not linked
                                        // yet. Otherwise a message is shown and result stays
                                        // successful, so the commit adds nothing.
                                        if (nExistingLinkKey == 0)
                                        {
                                            result = reviewTypeCVGroup.Add();
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to add Review Type. The Review Type " + 
                                                (string)gridRow.Cells["gcReviewType"].Value + 
                                                " already exist in Code Violation Group " +
                                                (string)gridRow.Cells["gcCVGrp"].Value + ".");
                                        }
                                    }
                                }
                            }
                            // Commit or rollback follows the last result, and the grid is rebuilt
                            // from the reloaded collection either way.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                reviewTypeCVGroup.CommitTransaction();
                            }
                            else
                            {
                                reviewTypeCVGroup.RollBackTransaction();
                            }
                            collReviewTypeCVGroup.Clear();
                            collReviewTypeCVGroup.LoadByAppType(appTypeKey);
                            cvGroupsGrid.Refresh(true);
                        }
                        catch (Exception exe)
                        {
                            reviewTypeCVGroup.RollBackTransaction();
                            OpenErrorBox(exe);
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to find grid or rows to add to grid.");
                    }
                }
                catch (Exception exe)
                {
                    OpenErrorBox(exe);
                }
                // The cached review link component is cleared after each attempt so the next
                // action starts empty.
                reviewTypeCVGroup.Clear();
            }
            else
            {
                OpenMessageBox("Unable to load all components.");
            }
            return result;
        }
        #endregion
	}
}
