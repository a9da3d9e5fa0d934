/*
 * Backs the trade status code grid page. It keeps one status code collection in CompList under
 * m_STATUSCODECOL, loads it on first display, and turns grid adds, edits and deletes into database
 * changes. Each status code owns an access item whose name mirrors the code. Every virtual access
 * group whose SourceGroupKey is DUPLICATESTATUSNODEID holds a copy of that item, pointing back to
 * it through SourceId. Each grid handler therefore runs a status transaction that also adds,
 * renames or removes the access item and its copies. It commits only when every step succeeds and
 * rolls back otherwise, and exceptions are shown through OpenErrorBox instead of being rethrown.
 */
using System;
using System.Collections;
namespace Welririx.CDR.TradeLicense
{
    public class TradeLicenseStatusCodeApplet : Welririx.UI.Web.VisualApplet
    {
        /// <summary>
        /// Key of the access group that new status access items are placed in. It is also the
        /// SourceGroupKey value that marks the virtual groups holding copies of those items.
        /// GetDuplicateGroupNodeId, AddVirtualNodes and UpdateVirtualNodes all read it.
        /// </summary>
        private const int DUPLICATESTATUSNODEID = 5292;
        /// <summary>
        /// Id under which SetDefaultValues registers the status code collection in CompList. Every
        /// handler finds the collection again through this id, and each one checks for null in case
        /// it was never registered.
        /// </summary>
        private const string m_STATUSCODECOL = "TradeStatusCode";
        private const string m_Moniker_StatusCode = "Welririx.CDR.TradeLicense.TradeStatusCode";
        private const string m_Moniker_StatusCodeCollection = "Welririx.CDR.TradeLicense.TradeStatusCodeCollection";
        private const string m_Moniker_AccessItem = "Welririx.Core.AccessControl.AccessItem";
        private const string m_Moniker_AccessItemCollection = "Welririx.Core.AccessControl.AccessItemCollection";
        private const string m_Moniker_AccessGroup = "Welririx.Core.AccessControl.AccessGroup";
        private const string m_Moniker_AccessGroupCollection = "Welririx.Core.AccessControl.AccessGroupCollection";
        /// <summary>
        /// Page that InitView shows, relative to PagePath.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath+"/TradeLicenseStatusCode.aspx";
            }
        }
        #region APPLET METHODS
        /// <summary>
        /// Runs the base defaults first and creates the collection for the current user only if
        /// they succeed. If NewComponent returns null nothing is registered, and later GetByID
        /// lookups return null. An exception is shown in an error box, and the last result is still
        /// returned.
        /// </summary>
        protected override Welririx.Core.Result SetDefaultValues()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try
            {
                result = base.SetDefaultValues();
                if (result.IsSuccess)
                {
                    ITradeStatusCodeCollection oStatusCodes = (ITradeStatusCodeCollection)this.NewComponent(m_Moniker_StatusCodeCollection, this.CurrentUser);
                    if (oStatusCodes != null)
                        this.CompList.Add(oStatusCodes, m_STATUSCODECOL);
                }
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }
        public override Welririx.Core.Result InitView()
        {
            return this.SetViewPage(this.PageUrl);
        }
        /// <summary>
        /// Loads the status codes only after the base load succeeds, so the grid has rows on first
        /// display.
        /// </summary>
        protected override Welririx.Core.Result InitialLoad()
        {
            Welririx.Core.Result result = base.InitialLoad();
            if (result.IsSuccess)
            {
                result = this.LoadStatusCodes();
            }
            return result;
        }
        public Welririx.Core.Result OnCloseStatusCode()
        {
            return this.CloseView();
        }

        /// <summary>
        /// The component name is ignored: every grid update on this applet is handled as the status
        /// code grid.
        /// </summary>
        protected override Welririx.Core.Result UpdateGridRows(Welririx.UI.Web.Controls.GridState grid, string comp)
        {
            return UpdateGridRows(grid);
        }

        /// <summary>
        /// Handles only the first updated row. gcKey holds the status's current access name and
        /// gcStatus the edited code. When they are equal, only the dates and description change;
        /// otherwise the code is renamed. A blank gcStatus or an unmatched key changes nothing and
        /// returns Success. DateTime.Parse runs before any transaction opens, so an unparsable date
        /// throws, ends in the error box, and leaves nothing saved.
        /// </summary>
        protected override Welririx.Core.Result UpdateGridRows(Welririx.UI.Web.Controls.GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try
            {
                if (grid.UpdatedRows.Count > 0)
                {
                    ITradeStatusCode oStatus = null;
                    string sKey = grid.UpdatedRows[0].Cells["gcKey"].Value.ToString();
                    string sStatus = grid.UpdatedRows[0].Cells["gcStatus"].Value.ToString();
                    string sDescription = grid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
                    string sEffFromDate = grid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
                    string sEffToDate = grid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();
                    
                    if (sStatus.Length > 0)
                    {
                        ITradeStatusCodeCollection oStatusCodes = (ITradeStatusCodeCollection)this.CompList.GetByID(m_STATUSCODECOL);
                        if (oStatusCodes != null)
                        {
                            // Matches on AccessItem.AccessName, not Code, because the gcKey cell
                            // carries the access name. UpdateAccessItem keeps that name equal to
                            // Code.
                            foreach (ITradeStatusCode o in oStatusCodes)
                            {
                                if (o.AccessItem.AccessName == sKey)
                                {
                                    oStatus = o;
                                    break;
                                }
                            }
                        }
                        
                        if (oStatus != null)
                        {
                            // Save Active Date and Description Changes
                            
                            if (sEffFromDate.Length > 0)
                                oStatus.EffectiveDate = System.DateTime.Parse(sEffFromDate);
                            // As with the effective date, an empty expire cell keeps the stored
                            // value instead of clearing it.
                            if (sEffToDate.Length > 0)
                                oStatus.ExpireDate = System.DateTime.Parse(sEffToDate);

                            // The description is always overwritten, so an empty cell clears it.
                            oStatus.Description = sDescription;

                            // Unchanged code: the status is updated and UpdateVirtualNodes runs
                            // with bUpdate false. That only adds copies missing from a virtual
                            // group and leaves the names of existing copies alone.
                            if (oStatus.AccessItem.AccessName == sStatus)
                            {
                                if (result.IsSuccess)
                                {
                                    result = oStatus.BeginTransaction("UpdateStatus");
                                    if (result.IsSuccess)
                                    {
                                        result = oStatus.Update();
                                        if (result.IsSuccess)
                                        {
                                            // Save New Virtual Nodes
                                            result = UpdateVirtualNodes(oStatus, false);
                                            if (result.IsSuccess)
                                            {
                                                // The commit result is combined into the success
                                                // result, and the grid is refreshed only after the
                                                // commit.
                                                result += oStatus.CommitTransaction("UpdateStatus");
                                                grid.Refresh(true);
                                            }
                                            else
                                                result += oStatus.RollBackTransaction("UpdateStatus");
                                        }
                                        else
                                            result += oStatus.RollBackTransaction("UpdateStatus");
                                    }
                                }
                            }
                            else
                            {
                                // Changed code: the status row, its access item name and the names
                                // of its virtual copies must change together, so every step runs
                                // inside the UpdateStatus transaction. Example: editing OPEN to
                                // ACTIVE sets Code to ACTIVE, then UpdateAccessItem sets
                                // AccessName to ACTIVE. UpdateVirtualNodes(true) then renames each
                                // copy whose SourceId equals the item's AccessId.
                                result = oStatus.BeginTransaction("UpdateStatus");
                                if (result.IsSuccess)
                                {
                                    oStatus.Code = sStatus;
                                    result = oStatus.Update();
                                    if (result.IsSuccess)
                                    {
                                        // Save New Access Node
                                        result = UpdateAccessItem(oStatus);
                                        if (result.IsSuccess)
                                        {
                                            // Save New Virtual Nodes
                                            result = UpdateVirtualNodes(oStatus, true);
                                            if (result.IsSuccess)
                                            {
                                                result += oStatus.CommitTransaction("UpdateStatus");
                                                grid.Refresh(true);
                                            }
                                            else
                                                result += oStatus.RollBackTransaction("UpdateStatus");
                                        }
                                        else
                                            result += oStatus.RollBackTransaction("UpdateStatus");
                                    }
                                    else
                                        result += oStatus.RollBackTransaction("UpdateStatus");
                                }
                                else
                                    result += oStatus.RollBackTransaction("UpdateStatus");
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// The component name is ignored; deletes always target the status code collection.
        /// </summary>
        protected override Welririx.Core.Result DeleteGridRows(Welririx.UI.Web.Controls.GridState grid, string comp)
        {
            return DeleteGridRows(grid);
        }

        /// <summary>
        /// Deletes only the first deleted key, matched against each status's Code. Inside the
        /// DeleteStatus transaction it removes the virtual copies first, then the status, then its
        /// access item. Only after the commit is the status removed from the cached collection.
        /// </summary>
        protected override Welririx.Core.Result DeleteGridRows(Welririx.UI.Web.Controls.GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try
            {
                ITradeStatusCodeCollection oStatusCodes = (ITradeStatusCodeCollection)this.CompList.GetByID(m_STATUSCODECOL);
                if (grid.DeletedKeys.Count > 0 && oStatusCodes != null)
                {
                    string sCode = grid.DeletedKeys[0].ToString();
                    if (sCode.Length > 0)
                    {
                        ITradeStatusCode oStatus = null;
                        foreach (ITradeStatusCode o in oStatusCodes)
                        {
                            // Matches by Code here, while UpdateGridRows matches by access name.
                            // The two agree because UpdateAccessItem copies Code into AccessName.
                            if (o.Code == grid.DeletedKeys[0].ToString())
                            {
                                oStatus = o;
                                break;
                            }
                        }
                        if (oStatus != null)
                        {
                            result = oStatus.BeginTransaction("DeleteStatus");
                            if (result.IsSuccess)
                            {
                                // A separate access item carrying only the AccessId is built
                                // before anything is deleted. DeleteAccessItem can then reload it
                                // by key and delete it after the status row is gone.
                                Welririx.Core.AccessControl.IAccessItem oItem = (Welririx.Core.AccessControl.IAccessItem)this.NewComponent(m_Moniker_AccessItem);
                                if (oItem != null)
                                {
                                    oItem.AccessId = oStatus.AccessItem.AccessId;
                                
                                    // Copies are removed first; each one references the status's
                                    // access item through SourceId.
                                    result = RemoveVirtualItems(oStatus);
                                    if (result.IsSuccess)
                                    {
                                        result = oStatus.Delete();
                                        if (result.IsSuccess)
                                        {
                                            // Remove the AccessItem for this object.
                                            result = DeleteAccessItem(oItem);
                                            if (result.IsSuccess)
                                            {
                                                result += oStatus.CommitTransaction("DeleteStatus");
                                                result += oStatusCodes.Remove(oStatus);
                                                grid.Refresh(true);
                                            }
                                            else
                                                result += oStatus.RollBackTransaction("DeleteStatus");
                                        }
                                        else
                                        {
                                            result += oStatus.RollBackTransaction("DeleteStatus");
                                            // After the rollback result is combined in, a result
                                            // code of 6012 is replaced by an Information result
                                            // carrying the CannotDelete local string.
                                            if (result.Code == 6012)
                                                result = new Welririx.Core.Result(StatusCodeAppletError.CANNOTDELETE,Welririx.Core.ResultSeverity.Information,this.LoadLocalString("CannotDelete"));
                                        }
                                    }
                                    else
                                        result += oStatus.RollBackTransaction("DeleteStatus");
                                }
                                else
                                    result += oStatus.RollBackTransaction("DeleteStatus");
                            }
                        }
                    }
                    // The grid is refreshed whenever a deleted key was posted, even when the key
                    // was empty or no status matched.
                    grid.Refresh(true);
                }
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// The component name is ignored; adds always target the status code grid.
        /// </summary>
        protected override Welririx.Core.Result AddGridRows(Welririx.UI.Web.Controls.GridState grid, string comp)
        {
            return AddGridRows(grid);
        }

        /// <summary>
        /// Adds only the first new row. A row that fails ValidateStatusCode gets a validation
        /// message on the gcStatus column, and nothing is written. Otherwise, inside the AddStatus
        /// transaction, the access item is added, then the status, then its virtual copies. The
        /// method returns resultTransBegin. On success, or on a failure not about duplicates, it
        /// holds the final result. When the failure text contains "Record already exists.", it
        /// stays Success and the duplicate is shown only as a column message.
        /// </summary>
        protected override Welririx.Core.Result AddGridRows(Welririx.UI.Web.Controls.GridState grid)
        {
            Welririx.Core.Result resultTransBegin = Welririx.Core.Result.Success;
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // Validation messages are addressed as the grid's control-value key plus "!gcStatus".
            // Example: a key ctl0_gStatusCode gives ctl0_gStatusCode!gcStatus; with no matching
            // key the target is just "!gcStatus".
            string sGrid = this.GetGridName("gStatusCode");
            string sGridCol = sGrid + "!gcStatus";
            string sMessage = "";
            try
            {
                if (grid.AddedRows.Count > 0)
                {
                    string sStatus = grid.AddedRows[0].Cells["gcStatus"].Value.ToString();
                    string sDescription = grid.AddedRows[0].Cells["gcDescription"].Value.ToString();
                    string sEffFromDate = grid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
                    string sEffToDate = grid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
                    // An empty code passes the length test, so the length check after this keeps
                    // blank rows from being added.
                    if (!ValidateStatusCode(sStatus, ref sMessage))
                    {
                        this.SetValidationMessage(sGridCol, sMessage);
                    }
                    else if (sStatus.Length > 0)
                    {
                        ITradeStatusCode oStatus = (ITradeStatusCode)this.NewComponent(m_Moniker_StatusCode);
                        if (oStatus != null)
                        {
                            oStatus.Code = sStatus;
                            if (sEffFromDate.Length > 0)
                                oStatus.EffectiveDate = System.DateTime.Parse(sEffFromDate);
                            if (sEffToDate.Length > 0)
                                oStatus.ExpireDate = System.DateTime.Parse(sEffToDate);
                            oStatus.Description = sDescription;
                            // AddVirtualNodes copies oStatus.AccessItem.AccessId into each copy's
                            // SourceId, so it runs only after AddAccessItem and oStatus.Add have
                            // succeeded.
                            result = oStatus.BeginTransaction("AddStatus");
                            if (result.IsSuccess)
                                result = AddAccessItem(oStatus);
                            if (result.IsSuccess)
                            {
                                result = oStatus.Add();
                                if (result.IsSuccess)
                                {
                                    // Save New Virtual Nodes
                                    result = AddVirtualNodes(oStatus);
                                    if (result.IsSuccess)
                                    {
                                        result += oStatus.CommitTransaction("AddStatus");
                                        ITradeStatusCodeCollection oStatusCodes = (ITradeStatusCodeCollection)this.CompList.GetByID(m_STATUSCODECOL);
                                        if (oStatusCodes != null)
                                        {
                                            // The status joins the cached collection only after
                                            // the commit, so later ValidateStatusCode calls see it
                                            // as a duplicate.
                                            result += oStatusCodes.Add(oStatus);
                                            grid.Refresh(true);

                                        }
                                        resultTransBegin = result;
                                    }
                                    else
                                    {
                                        result += oStatus.RollBackTransaction("AddStatus");
                                        // A duplicate-record failure becomes a column validation
                                        // message and leaves resultTransBegin at Success; any
                                        // other failure is returned to the caller.
                                        if (result.Description.IndexOf("Record already exists.") >= 0)
                                        {
                                            sMessage = StatusCodeAppletErrorMsg.STATUSCODEDUP;
                                            this.SetValidationMessage(sGrid + "!gcStatus", sMessage);
                                        }
                                        else
                                            resultTransBegin = result;
                                    }
                                }
                                else
                                {
                                    // Same duplicate handling when oStatus.Add fails.
                                    result += oStatus.RollBackTransaction("AddStatus");
                                    if (result.Description.IndexOf("Record already exists.") >= 0)
                                    {
                                        sMessage = StatusCodeAppletErrorMsg.STATUSCODEDUP;
                                        this.SetValidationMessage(sGrid + "!gcStatus", sMessage);
                                    }
                                    else
                                        resultTransBegin = result;
                                }
                            }
                            else
                            {
                                // Same handling when BeginTransaction or AddAccessItem fails,
                                // which includes the NOGROUPKEY result.
                                result += oStatus.RollBackTransaction("AddStatus");
                                if (result.Description.IndexOf("Record already exists.") >= 0)
                                {
                                    sMessage = StatusCodeAppletErrorMsg.STATUSCODEDUP;
                                    this.SetValidationMessage(sGrid + "!gcStatus", sMessage);
                                }
                                else
                                    resultTransBegin = result;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return resultTransBegin;
        }

        #endregion APPLET METHODS

        #region PRIVATE PROCEDURES
        /// <summary>
        /// Returns false, with a message, for a code longer than ten characters or one already in
        /// the collection. Example: an eleven-character code fails on length alone. For the vendor
        /// string compared below, both sides are upper-cased, so "open" clashes with "OPEN". For
        /// other vendors CompareTo is case-sensitive, so the two can coexist. If the collection is
        /// missing, only the length is checked.
        /// </summary>
        private bool ValidateStatusCode(string StatusCode, ref string Message)
        {
            bool valid = true;
            string strVendor = this.CurrentUser.GetProvider().PlatformVendor.ToString();

            if (StatusCode.Length > 10)
            {
                valid = false;
                Message = StatusCodeAppletErrorMsg.STATUSCODELEN;
            }
            else
            {
                ITradeStatusCodeCollection oCodes = (ITradeStatusCodeCollection)this.CompList.GetByID(m_STATUSCODECOL);
                if (oCodes != null)
                {
                    string sTest = StatusCode;
                    if (strVendor == "Oracle")
                        sTest = StatusCode.ToUpper();
                    // The collection is loaded on demand, so the duplicate check works even if
                    // InitialLoad has not run.
                    if (!oCodes.IsLoaded)
                        oCodes.Load();
                    string sCode;
                    foreach (ITradeStatusCode o in oCodes)
                    {
                        sCode = o.Code;
                        if (strVendor == "Oracle")
                            sCode = o.Code.ToUpper();
                        if (sCode.CompareTo(sTest) == 0)
                        {
                            valid = false;
                            Message = StatusCodeAppletErrorMsg.STATUSCODEDUP;
                            break;
                        }
                    }
                }
            }
            return valid;
        }
        /// <summary>
        /// Walks the posted control values and returns the first key the enumerator yields that
        /// ends with sName, as the whole key. With no match it returns an empty string.
        /// </summary>
        private string GetGridName(string sName)
        {
            string sGrid = "";
            string sKey = "";
            System.Collections.IDictionaryEnumerator dict = this.VContext.ControlValues.GetEnumerator();
            if (dict != null)
            {
                while (dict.MoveNext())
                {
                    sKey = dict.Key.ToString();
                    if (sKey.EndsWith(sName))
                    {
                        sGrid = sKey;
                        break;
                    }
                }
            }
            return sGrid;
        }
        /// <summary>
        /// Loads the cached collection. If it was never registered, Success is returned without
        /// loading.
        /// </summary>
        private Welririx.Core.Result LoadStatusCodes()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try
            {
                ITradeStatusCodeCollection oStatusCodes = (ITradeStatusCodeCollection)this.CompList.GetByID(m_STATUSCODECOL);
                if (oStatusCodes != null)
                    result = oStatusCodes.Load();
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }
        /// <summary>
        /// Returns the key of the access group keyed by DUPLICATESTATUSNODEID. It falls back to 1
        /// when the component can't be created or the group isn't found, and AddAccessItem treats a
        /// value of 1 or less as "no group".
        /// </summary>
        private int GetDuplicateGroupNodeId()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            int iGroupKey = 1;

            Welririx.Core.AccessControl.IAccessGroup oGroup = (Welririx.Core.AccessControl.IAccessGroup)this.NewComponent(m_Moniker_AccessGroup);
            if (oGroup != null)
            {
                oGroup.AccessGroupKey = DUPLICATESTATUSNODEID;
                result = oGroup.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    iGroupKey = oGroup.AccessGroupKey;
                }
            }
            return iGroupKey;
        }
        /// <summary>
        /// Reloads the item by its AccessId and deletes it in its own nested transaction. If the
        /// item isn't found, the load result is returned and nothing is deleted.
        /// </summary>
        private Welririx.Core.Result DeleteAccessItem(Welririx.Core.AccessControl.IAccessItem oItem)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            result = oItem.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                result = oItem.BeginTransaction("DeleteStatusAccess");
                if (result.IsSuccess)
                {
                    result = oItem.Delete();
                    if (result.IsSuccess)
                        result = oItem.CommitTransaction("DeleteStatusAccess");
                    else
                        result += oItem.RollBackTransaction("DeleteStatusAccess");
                }
            }
            return result;
        }
        /// <summary>
        /// Renames the status's access item to the current Code in its own transaction.
        /// UpdateGridRows calls it after Code has been changed and the status updated.
        /// </summary>
        private Welririx.Core.Result UpdateAccessItem(ITradeStatusCode oStatus)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            oStatus.AccessItem.AccessName = oStatus.Code;
            result = oStatus.AccessItem.BeginTransaction("UpdateStatusAccess");
            if (result.IsSuccess)
            {
                result = oStatus.AccessItem.Update();
                if (result.IsSuccess)
                    result = oStatus.AccessItem.CommitTransaction("UpdateStatusAccess");
                else
                    result += oStatus.AccessItem.RollBackTransaction("UpdateStatusAccess");
            }
            return result;
        }
        /// <summary>
        /// Puts the access item in the group from GetDuplicateGroupNodeId, named after the code and
        /// without group permission. When that lookup falls back to 1, nothing is added and a
        /// NOGROUPKEY error is returned, which makes AddGridRows roll back.
        /// </summary>
        private Welririx.Core.Result AddAccessItem(ITradeStatusCode oStatus)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            oStatus.AccessItem.AccessGroup.AccessGroupKey = GetDuplicateGroupNodeId();
            if (oStatus.AccessItem.AccessGroup.AccessGroupKey > 1)
            {
                oStatus.AccessItem.AccessName = oStatus.Code;
                oStatus.AccessItem.GroupPermission = false;
                result = oStatus.AccessItem.BeginTransaction("AddStatusAccess");
                if (result.IsSuccess)
                    result = oStatus.AccessItem.Add();
                if (result.IsSuccess)
                {
                    result = oStatus.AccessItem.CommitTransaction("AddStatusAccess");
                }
                else
                {
                    result += oStatus.AccessItem.RollBackTransaction("AddStatusAccess");

                }
            }
            else
            {
                result = new Welririx.Core.Result(oStatus.AccessItem,StatusCodeAppletError.NOGROUPKEY, Welririx.Core.ResultSeverity.Error, StatusCodeAppletErrorMsg.NOGROUPKEY);
            }
            return result;
        }
        /// <summary>
        /// Creates one copy of the status's access item in oGroup, with the same name, SourceId set
        /// to the original AccessId and no group permission. It is added in its own transaction. If
        /// NewComponent returns null, Success is returned and no copy is made.
        /// </summary>
        private Welririx.Core.Result AddVirtualItem(Welririx.Core.AccessControl.IAccessGroup oGroup, ITradeStatusCode oStatus)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            Welririx.Core.AccessControl.IAccessItem oItem = (Welririx.Core.AccessControl.IAccessItem)this.NewComponent(m_Moniker_AccessItem);
            if (oItem != null)
            {
                oItem.AccessGroup = oGroup;
                oItem.SourceId = oStatus.AccessItem.AccessId;
                oItem.AccessName = oStatus.AccessItem.AccessName;
                oItem.GroupPermission = false;
                result = oItem.BeginTransaction("AddGroupItem");
                if (result.IsSuccess)
                {
                    result = oItem.Add();
                    if (result.IsSuccess)
                        result = oItem.CommitTransaction("AddGroupItem");
                    else
                        result += oItem.RollBackTransaction("AddGroupItem");
                }
            }
            return result;
        }
        /// <summary>
        /// Loads every virtual group sourced from DUPLICATESTATUSNODEID and adds a copy of the
        /// status's access item to each, stopping at the first failure. Example: with three such
        /// groups, three items are added, each with SourceId equal to the status's AccessId.
        /// </summary>
        private Welririx.Core.Result AddVirtualNodes(ITradeStatusCode oStatus)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            Welririx.Core.AccessControl.IAccessGroupCollection oColl = (Welririx.Core.AccessControl.IAccessGroupCollection)this.NewComponent(m_Moniker_AccessGroupCollection);
            if (oColl != null)
            {
                Welririx.Core.Data.DBOperativeCollection oOps = new Welririx.Core.Data.DBOperativeCollection();
                // Both filters apply: the source group key must match and the IsVirtual flag must
                // be "Y".
                oOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("Core.AccessControl","AccessGroup.SourceGroupKey", Welririx.Core.Data.ComparisonOperator.EqualsOperator,DUPLICATESTATUSNODEID));
                oOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("Core.AccessControl","AccessGroup.IsVirtual",Welririx.Core.Data.ComparisonOperator.EqualsOperator,"Y"));
                result = oColl.Load(oOps);
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    foreach (Welririx.Core.AccessControl.IAccessGroup oGroup in oColl)
                    {
                        result = AddVirtualItem(oGroup, oStatus);
                        if (!result.IsSuccess)
                            break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Loads the items of one group and looks for the copy whose SourceId is the status's
        /// AccessId. A missing copy is added whatever bUpdate is. A found copy is renamed to the
        /// access item's name only when bUpdate is true. If the group has no items at all, the load
        /// reports no data and no copy is added.
        /// </summary>
        private Welririx.Core.Result UpdateVirtualItem(Welririx.Core.AccessControl.IAccessGroup oGroup, ITradeStatusCode oStatus, bool bUpdate)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            Welririx.Core.AccessControl.IAccessItemCollection oColl = (Welririx.Core.AccessControl.IAccessItemCollection)this.NewComponent(m_Moniker_AccessItemCollection);
            if (oColl != null)
            {
                Welririx.Core.AccessControl.IAccessItem oFoundItem = null;
                bool bAddItem = true;
                Welririx.Core.Data.DBOperativeCollection oOps = new Welririx.Core.Data.DBOperativeCollection();
                // Filters by this group's key only; the SourceId match is made in memory below.
                oOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("Core.AccessControl", "AccessItem.AccessGroup.AccessGroupKey", Welririx.Core.Data.ComparisonOperator.EqualsOperator, oGroup.AccessGroupKey));
                result = oColl.Load(oOps);
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    foreach (Welririx.Core.AccessControl.IAccessItem oItem in oColl)
                    {
                        if (oItem.SourceId == oStatus.AccessItem.AccessId)
                        {
                            bAddItem = false;
                            oFoundItem = oItem;
                            break;
                        }
                    }
                    if (bAddItem)
                        result = AddVirtualItem(oGroup, oStatus);
                    else if (bUpdate && oFoundItem != null)
                    {
                        oFoundItem.AccessName = oStatus.AccessItem.AccessName;
                        result = oFoundItem.BeginTransaction("UpdateGroupItem");
                        if (result.IsSuccess)
                        {
                            result = oFoundItem.Update();
                            if (result.IsSuccess)
                                result = oFoundItem.CommitTransaction("UpdateGroupItem");
                            else
                                result += oFoundItem.RollBackTransaction("UpdateGroupItem");
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Uses the same virtual-group query as AddVirtualNodes but runs UpdateVirtualItem for each
        /// group, stopping at the first failure. bUpdate decides whether existing copies are
        /// renamed.
        /// </summary>
        private Welririx.Core.Result UpdateVirtualNodes(ITradeStatusCode oStatus, bool bUpdate)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            Welririx.Core.AccessControl.IAccessGroupCollection oColl = (Welririx.Core.AccessControl.IAccessGroupCollection)this.NewComponent(m_Moniker_AccessGroupCollection);
            if (oColl != null)
            {
                Welririx.Core.Data.DBOperativeCollection oOps = new Welririx.Core.Data.DBOperativeCollection();
                oOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("Core.AccessControl", "AccessGroup.SourceGroupKey", Welririx.Core.Data.ComparisonOperator.EqualsOperator, DUPLICATESTATUSNODEID));
                oOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("Core.AccessControl", "AccessGroup.IsVirtual", Welririx.Core.Data.ComparisonOperator.EqualsOperator, "Y"));
                result = oColl.Load(oOps);
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    foreach (Welririx.Core.AccessControl.IAccessGroup oGroup in oColl)
                    {
                        result = UpdateVirtualItem(oGroup, oStatus, bUpdate);
                        if (!result.IsSuccess)
                            break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Finds every access item whose SourceId is the status's AccessId and deletes each in its
        /// own transaction, all inside an outer RemoveGroupItem transaction on the collection. The
        /// first failure stops the loop and rolls back the outer transaction; otherwise it commits.
        /// With no matching items, the load result is returned as it is.
        /// </summary>
        private Welririx.Core.Result RemoveVirtualItems(ITradeStatusCode oStatus)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            Welririx.Core.AccessControl.IAccessItemCollection oColl = (Welririx.Core.AccessControl.IAccessItemCollection)this.NewComponent(m_Moniker_AccessItemCollection);
            if (oColl != null)
            {
                Welririx.Core.Data.DBOperativeCollection oOps = new Welririx.Core.Data.DBOperativeCollection();
                oOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("Core.AccessControl","AccessItem.SourceId", Welririx.Core.Data.ComparisonOperator.EqualsOperator,oStatus.AccessItem.AccessId));
                result = oColl.Load(oOps);
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    bool bRollback = false;
                    result = oColl.BeginTransaction("RemoveGroupItem");
                    if (result.IsSuccess)
                    {
                        foreach (Welririx.Core.AccessControl.IAccessItem oItem in oColl)
                        {
                            result = oItem.BeginTransaction("RemoveVirtualItem");
                            if (result.IsSuccess)
                            {
                                result = oItem.Delete();
                                if (result.IsSuccess)
                                    result += oItem.CommitTransaction("RemoveVirtualItem");
                                else
                                    result += oItem.RollBackTransaction("RemoveVirtualItem");
                            }

                            if (!result.IsSuccess)
                            {
                                bRollback = true;
                                break;
                            }

                        }
                        if (bRollback)
                            result += oColl.RollBackTransaction("RemoveGroupItem");
                        else
                            result += oColl.CommitTransaction("RemoveGroupItem");
                    }
                }
            }
            return result;
        }
        #endregion PRIVATE PROCEDURES
    }
}
