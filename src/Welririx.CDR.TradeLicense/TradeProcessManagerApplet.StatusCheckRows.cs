/*
 * Saves and deletes the grid rows of a process-state status check in the trade license applet,
 * covering condition, fee, inspection and review checks. OnCheckTypeGridDelete reads the current
 * status check from CompList through m_TradeProcessStateStatusCheck. It picks the grid that
 * matches the check's CheckType and passes the first deleted key to one of four delete helpers.
 * The four Add...CheckType methods walk the added or updated rows of their grid, copy each row's
 * cells into a status-check component, validate it and store it. Both paths branch on IsLoaded: a
 * loaded status check has each change written inside a transaction on the child component, while
 * an unloaded one only has its child collections changed in memory. Each method returns
 * Result.Success without doing anything when the status check is not found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CDRCommonApplet;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.CDR.TradeLicense;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense

{
    public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Chooses the grid by the status check's CheckType. Condition and restriction checks share
        /// the gCheckTypeCond grid and both go to DeleteConditionStatusCheck, while fee, inspection
        /// and review checks each have their own grid and helper. A CheckType other than these five
        /// leaves result at Success and deletes nothing. The returned Result is the helper's, or
        /// error 100 when the grid state or its deleted keys cannot be found.
        /// </summary>
        public Result OnCheckTypeGridDelete()
        {
            Result result = Result.Success;

            // The status check is looked up again from the component list on each call; if it is
            // absent, the method returns Success without touching any grid.
            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            if (iProcessStateStatusCheck != null)
            {
                if ((iProcessStateStatusCheck.CheckType == ProcessStateStatusCheckType.PROCSTAT_CONDITION) || (iProcessStateStatusCheck.CheckType == ProcessStateStatusCheckType.PROCSTAT_RESTRICTION))
                {
                    // The grid state is fetched here through GetControlValueContaining and cast to
                    // GridState, while the Add methods below fetch the same grids through
                    // FindGridState.
                    GridState gridState = (GridState)GetControlValueContaining("gCheckTypeCond");

                    // A missing grid state and an empty DeletedKeys list both end the call with
                    // error 100, so a delete event that carries no key is reported instead of
                    // passing silently.
                    if ((gridState == null) || (gridState.DeletedKeys.Count == 0))
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    // Only the first deleted key is used: with DeletedKeys holding 7 and 9, only
                    // the row keyed 7 is removed. The cast expects a boxed int; any other type
                    // throws InvalidCastException, which this method does not catch.
                    int nDeletedKey = (int)gridState.DeletedKeys[0];

                    result = DeleteConditionStatusCheck(nDeletedKey);
                }
                else if (iProcessStateStatusCheck.CheckType == ProcessStateStatusCheckType.PROCSTAT_FEECHECK)
                {
                    // Fee checks keep their rows in their own grid, so the deleted key is read
                    // from gCheckTypeFee under the same two checks as the condition branch.
                    GridState gridState = (GridState)GetControlValueContaining("gCheckTypeFee");

                    if ((gridState == null) || (gridState.DeletedKeys.Count == 0))
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int nDeletedKey = (int)gridState.DeletedKeys[0];

                    result = DeleteFeeStatusCheck(nDeletedKey);
                }
                else if (iProcessStateStatusCheck.CheckType == ProcessStateStatusCheckType.PROCSTAT_INSPECTION)
                {
                    // Inspection checks follow the same pattern against the gCheckTypeInspection
                    // grid.
                    GridState gridState = (GridState)GetControlValueContaining("gCheckTypeInspection");

                    if ((gridState == null) || (gridState.DeletedKeys.Count == 0))
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int nDeletedKey = (int)gridState.DeletedKeys[0];

                    result = DeleteInspectionStatusCheck(nDeletedKey);
                }
                else if (iProcessStateStatusCheck.CheckType == ProcessStateStatusCheckType.PROCSTAT_REVIEWCHECK)
                {
                    // Review checks follow the same pattern against the gCheckTypeReview grid.
                    GridState gridState = (GridState)GetControlValueContaining("gCheckTypeReview");

                    if ((gridState == null) || (gridState.DeletedKeys.Count == 0))
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }

                    int nDeletedKey = (int)gridState.DeletedKeys[0];

                    result = DeleteReviewStatusCheck(nDeletedKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Removes one condition row by its key. When the parent status check is loaded, the child
        /// is loaded from its key, deleted inside a transaction and removed from the parent's
        /// ProcessStateConditionStatusChecks collection. When the parent is not loaded, only the
        /// in-memory collection entry is removed. A failed LoadByKey is returned as is, with no
        /// transaction begun.
        /// </summary>
        private Result DeleteConditionStatusCheck(int nDeletedKey)
        {
            Result result = Result.Success;

            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            if (iProcessStateStatusCheck != null)
            {
                if (iProcessStateStatusCheck.IsLoaded)
                {
                    // A fresh component is created from its full type name and then pointed at the
                    // deleted row's key. A null from NewComponent skips the delete and leaves the
                    // method returning Success.
                    IProcessStateConditionStatusCheck iProcessStateConditionStatusCheck = (IProcessStateConditionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateConditionStatusCheck", null, CurrentUser);

                    if (iProcessStateConditionStatusCheck != null)
                    {
                        iProcessStateConditionStatusCheck.ProcessStateConditionStatusCheckKey = nDeletedKey;
                        result = iProcessStateConditionStatusCheck.LoadByKey();
                        if (result.IsSuccess)
                        {
                            // Each later step runs only if the steps before it succeeded. A
                            // failure at BeginTransaction, Delete or RemoveByKey leaves result
                            // failing and leads to the rollback branch instead of the commit.
                            result = iProcessStateConditionStatusCheck.BeginTransaction();

                            if (result.IsSuccess)
                                result = iProcessStateConditionStatusCheck.Delete();

                            // The collection entry is removed after the database delete, so the
                            // parent's in-memory list no longer holds the deleted row.
                            if (result.IsSuccess)                           
                                result = iProcessStateStatusCheck.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey);

                            if (result.IsSuccess)
                            {
                                // The commit's own Result becomes the method's return value. The
                                // grid is then redrawn through OnTradeProcessStateRefreshGrid.
                                result = iProcessStateConditionStatusCheck.CommitTransaction();
                                OnTradeProcessStateRefreshGrid();
                            }
                            else
                            {
                                // The rollback's Result is added to the failing one with +=
                                // instead of replacing it.
                                result += iProcessStateConditionStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    // An unloaded status check holds its children only in memory here, so removing
                    // the entry by key is the whole delete. Rows that the Add methods gave a
                    // NextProcessStateStatusCheckKey value are dropped this way.
                    result = iProcessStateStatusCheck.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same sequence as DeleteConditionStatusCheck for fee checks. When the parent
        /// is loaded, the row is loaded by ProcessStateFeeStatusCheckKey, deleted and removed from
        /// ProcessStateFeeStatusChecks inside one transaction; when it is not, the row is only
        /// removed from the collection.
        /// </summary>
        private Result DeleteFeeStatusCheck(int nDeletedKey)
        {
            Result result = Result.Success;

            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            if (iProcessStateStatusCheck != null)
            {
                if (iProcessStateStatusCheck.IsLoaded)
                {
                    IProcessStateFeeStatusCheck iProcessStateFeeStatusCheck = (IProcessStateFeeStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateFeeStatusCheck", null, CurrentUser);

                    if (iProcessStateFeeStatusCheck != null)
                    {
                        iProcessStateFeeStatusCheck.ProcessStateFeeStatusCheckKey = nDeletedKey;
                        // A failed load by key is returned directly; no transaction is begun and
                        // the collection is left as it was.
                        result = iProcessStateFeeStatusCheck.LoadByKey();
                        if (result.IsSuccess)
                        {
                            result = iProcessStateFeeStatusCheck.BeginTransaction();

                            if (result.IsSuccess)
                                result = iProcessStateFeeStatusCheck.Delete();

                            if (result.IsSuccess)                           
                                result = iProcessStateStatusCheck.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey);

                            if (result.IsSuccess)
                            {
                                result = iProcessStateFeeStatusCheck.CommitTransaction();
                                // The fee grid is redrawn through the same
                                // OnTradeProcessStateRefreshGrid call that the other delete
                                // helpers use.
                                OnTradeProcessStateRefreshGrid();
                            }
                            else
                            {
                                result += iProcessStateFeeStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    // Without a loaded parent, the fee row exists only in the collection, so
                    // removing it by key completes the delete.
                    result = iProcessStateStatusCheck.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same sequence as DeleteConditionStatusCheck for inspection checks, keyed by
        /// ProcessStateInspectionStatusCheckKey and removed from
        /// ProcessStateInspectionStatusChecks.
        /// </summary>
        private Result DeleteInspectionStatusCheck(int nDeletedKey)
        {
            Result result = Result.Success;

            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            if (iProcessStateStatusCheck != null)
            {
                if (iProcessStateStatusCheck.IsLoaded)
                {
                    IProcessStateInspectionStatusCheck iProcessStateInspectionStatusCheck = (IProcessStateInspectionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateInspectionStatusCheck", null, CurrentUser);

                    if (iProcessStateInspectionStatusCheck != null)
                    {
                        iProcessStateInspectionStatusCheck.ProcessStateInspectionStatusCheckKey = nDeletedKey;
                        result = iProcessStateInspectionStatusCheck.LoadByKey();
                        if (result.IsSuccess)
                        {
                            result = iProcessStateInspectionStatusCheck.BeginTransaction();

                            if (result.IsSuccess)
                                result = iProcessStateInspectionStatusCheck.Delete();

                            if (result.IsSuccess)
                                result = iProcessStateStatusCheck.ProcessStateInspectionStatusChecks.RemoveByKey(nDeletedKey);

                            if (result.IsSuccess)
                            {
                                result = iProcessStateInspectionStatusCheck.CommitTransaction();
                                OnTradeProcessStateRefreshGrid();
                            }
                            else
                            {
                                // As in the other delete helpers, the rollback outcome is added to
                                // the failing result with +=.
                                result += iProcessStateInspectionStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    result = iProcessStateStatusCheck.ProcessStateInspectionStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same sequence as DeleteConditionStatusCheck for review checks, keyed by
        /// ProcessStateReviewStatusCheckKey and removed from ProcessStateReviewStatusChecks.
        /// </summary>
        private Result DeleteReviewStatusCheck(int nDeletedKey)
        {
            Result result = Result.Success;

            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            if (iProcessStateStatusCheck != null)
            {
                if (iProcessStateStatusCheck.IsLoaded)
                {
                    IProcessStateReviewStatusCheck iProcessStateReviewStatusCheck = (IProcessStateReviewStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateReviewStatusCheck", null, CurrentUser);

                    if (iProcessStateReviewStatusCheck != null)
                    {
                        iProcessStateReviewStatusCheck.ProcessStateReviewStatusCheckKey = nDeletedKey;
                        result = iProcessStateReviewStatusCheck.LoadByKey();
                        if (result.IsSuccess)
                        {
                            result = iProcessStateReviewStatusCheck.BeginTransaction();

                            if (result.IsSuccess)
                                result = iProcessStateReviewStatusCheck.Delete();

                            if (result.IsSuccess)
                                result = iProcessStateStatusCheck.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);

                            if (result.IsSuccess)
                            {
                                result = iProcessStateReviewStatusCheck.CommitTransaction();
                                OnTradeProcessStateRefreshGrid();
                            }
                            else
                            {
                                result += iProcessStateReviewStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    // The in-memory removal is the whole delete when the parent is not loaded.
                    result = iProcessStateStatusCheck.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the condition grid's pending rows: with bAdd true it inserts AddedRows, and with
        /// bAdd false it updates UpdatedRows. For each row, a component is built or located, every
        /// cell is copied into it through SetProperty, a blank condition type is replaced by key 1,
        /// and the row is checked with ValidateConditions before it is stored. Processing stops at
        /// the first failing Result. A row that fails validation is left unstored, and the loop
        /// moves on to the next row.
        /// </summary>
        private Result AddConditionCheckType(bool bAdd)
        {
            Result result = Result.Success;
            // vResult keeps the validation outcome apart from result, so a rejected row neither
            // ends the loop nor changes what is returned.
            Result vResult = Result.Success;
            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            // A null grid state, like a missing status check, makes the method return Success
            // without doing any work.
            GridState gridState = FindGridState("gCheckTypeCond");

            if ((iProcessStateStatusCheck != null) && (gridState != null) && result.IsSuccess)
            {
                // Any exception thrown in the loop becomes Critical result 30138 in the catch
                // below. Examples are a gcKey cell that int.Parse rejects or a cell whose Value is
                // null.
                try
                {
                    IEnumerator enumerator;

                    // The same loop serves both modes; only the collection of rows it walks
                    // differs.
                    if (bAdd)
                        enumerator = gridState.AddedRows.GetEnumerator();
                    else
                        enumerator = gridState.UpdatedRows.GetEnumerator();

                    // The loop ends at the first failing result, so rows after a failed one are
                    // not processed, while rows stored before it stay stored.
                    while ((result.IsSuccess) && enumerator.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)enumerator.Current;

                        // A new component is created for every row. In update mode it may be
                        // swapped below for the component already held in the parent's collection.
                        IProcessStateConditionStatusCheck iProcessStateConditionStatusCheck = (IProcessStateConditionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateConditionStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && iProcessStateConditionStatusCheck != null)
                        {
                            if (!bAdd)
                            {
                                // In update mode, the gcKey cell carries the row's key. For
                                // example, "12" parses to 12 and selects that child, while "0" or
                                // a negative value skips both lookups and the fresh, unkeyed
                                // component is used.
                                int nConditionStatusCheckKey = int.Parse(row.Cells["gcKey"].Value.ToString());

                                if (nConditionStatusCheckKey >= 1)
                                {
                                    // For a loaded parent, the child is read back with LoadByKey
                                    // before the cell values are applied over it.
                                    if (iProcessStateStatusCheck.IsLoaded)
                                    {
                                        iProcessStateConditionStatusCheck.ProcessStateConditionStatusCheckKey = nConditionStatusCheckKey;
                                        result = iProcessStateConditionStatusCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent iComponent = null;
                                        // For an unloaded parent, the child is looked up in the
                                        // in-memory ProcessStateConditionStatusChecks collection.
                                        // When found, the returned component replaces the fresh
                                        // one, and the cell values below are applied to it; the
                                        // unloaded branch later does no separate store for
                                        // updates.
                                        result = gridState.FindSelectedComponent(nConditionStatusCheckKey, iProcessStateStatusCheck.ProcessStateConditionStatusChecks, out iComponent);

                                        if (iComponent != null)
                                            iProcessStateConditionStatusCheck = (IProcessStateConditionStatusCheck)iComponent;
                                    }
                                }
                            }

                            // Each cell is written into the component under the property named by
                            // its column's Bind, and the loop stops at the first failure. A Bind
                            // that SetProperty rejects therefore fails the row and ends the outer
                            // loop.
                            IEnumerator cellEnumerator = row.Cells.GetEnumerator();

                            while ((result.IsSuccess) && cellEnumerator.MoveNext())
                            {
                                GridState.GridCell cell = (GridState.GridCell)cellEnumerator.Current;
                                result = iProcessStateConditionStatusCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // An empty code, or one equal to a single space, counts as no
                                // condition type; the type is cleared and given key 1. Any other
                                // code gets the license type of the parent status check's process
                                // state before validation.
                                if ((iProcessStateConditionStatusCheck.ConditionType.Code.Length == 0) || (iProcessStateConditionStatusCheck.ConditionType.Code.CompareTo(" ") == 0))
                                {
                                    iProcessStateConditionStatusCheck.ConditionType.Clear();
                                    iProcessStateConditionStatusCheck.ConditionType.ConditionTypeKey = 1;
                                }
                                else
                                {
                                    iProcessStateConditionStatusCheck.ConditionType.LicenseType = iProcessStateStatusCheck.ProcessState.LicenseType;
                                }

                                // The row's component, the parent status check and bAdd are passed
                                // to ValidateConditions. Only a vResult that is a success and not
                                // NoDataFound lets the row be stored; otherwise nothing is written
                                // for it and result stays as it was.
                                vResult = ValidateConditions(iProcessStateConditionStatusCheck, iProcessStateStatusCheck, bAdd);

                                if (result.IsSuccess && vResult.IsSuccess && !vResult.IsNoDataFound)
                                {
                                    // With an unloaded parent, nothing is written to the database.
                                    // New rows go into the in-memory collection, and edited rows
                                    // need no step here beyond accepting the grid edits.
                                    if (!iProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // A new in-memory row takes its key from
                                            // NextProcessStateStatusCheckKey, so later updates
                                            // through FindSelectedComponent and deletes through
                                            // RemoveByKey can address it by that key.
                                            iProcessStateConditionStatusCheck.ProcessStateConditionStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = iProcessStateStatusCheck.ProcessStateConditionStatusChecks.Add(iProcessStateConditionStatusCheck);
                                        }

                                        // The grid's edits are accepted and the grid is refreshed
                                        // right after each row is stored, not once after the loop.
                                        gridState.AcceptEdits();
                                        gridState.Refresh(true);
                                    }
                                    else
                                    {
                                        // With a loaded parent, the child is tied to it by copying
                                        // ProcessStateStatusCheckKey before the insert or update,
                                        // so the stored row refers to this status check.
                                        iProcessStateConditionStatusCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = iProcessStateStatusCheck.ProcessStateStatusCheckKey;

                                        if (bAdd)
                                        {
                                            // The insert runs in the child's own transaction. A
                                            // failed Add is rolled back, and the rollback's Result
                                            // is added to the failure.
                                            result = iProcessStateConditionStatusCheck.BeginTransaction();

                                            if (result.IsSuccess)
                                            {
                                                result = iProcessStateConditionStatusCheck.Add();

                                                if (result.IsSuccess)
                                                {
                                                    result = iProcessStateConditionStatusCheck.CommitTransaction();

                                                    if (result.IsSuccess)
                                                    {
                                                        // The child joins the parent's collection only after
                                                        // the commit succeeds, so an insert that failed is
                                                        // not added to memory.
                                                        result = iProcessStateStatusCheck.ProcessStateConditionStatusChecks.Add(iProcessStateConditionStatusCheck);
                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    result += iProcessStateConditionStatusCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Updates follow the same begin, write and commit
                                            // order as inserts, with Update in place of Add.
                                            result = iProcessStateConditionStatusCheck.BeginTransaction();

                                            if (result.IsSuccess)
                                            {
                                                result = iProcessStateConditionStatusCheck.Update();

                                                if (result.IsSuccess)
                                                {
                                                    result = iProcessStateConditionStatusCheck.CommitTransaction();

                                                    if (result.IsSuccess)
                                                    {
                                                        // After an update, the whole parent status check is
                                                        // reloaded by its key instead of the collection
                                                        // entry being edited. The reload's Result becomes
                                                        // the row's result and decides whether the loop
                                                        // continues.
                                                        result = iProcessStateStatusCheck.LoadByKey();
                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    result += iProcessStateConditionStatusCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception ends all row processing and is returned as Critical error
                    // 30138, with the exception's message appended to the text and the exception
                    // attached.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data. " + ex.Message, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Saves the fee grid's pending rows with the same add, update, validate and store steps as
        /// AddConditionCheckType. It differs in how the fee type is set: after the cells are
        /// applied, the fee type and its library type are cleared and rebuilt from the gcFeeCode
        /// and gcFeeType cells, the license product family and the process state's license type.
        /// The result is then checked with ValidateFeeType, which takes no bAdd.
        /// </summary>
        private Result AddFeeCheckType(bool bAdd)
        {
            Result result = Result.Success;
            Result vResult = Result.Success;
            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            GridState gridState = FindGridState("gCheckTypeFee");

            if ((iProcessStateStatusCheck != null) && (gridState != null) && result.IsSuccess)
            {
                try
                {
                    IEnumerator enumerator;

                    if (bAdd)
                        enumerator = gridState.AddedRows.GetEnumerator();
                    else
                        enumerator = gridState.UpdatedRows.GetEnumerator();

                    while ((result.IsSuccess) && enumerator.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)enumerator.Current;

                        IProcessStateFeeStatusCheck iProcessStateFeeStatusCheck = (IProcessStateFeeStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateFeeStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && iProcessStateFeeStatusCheck != null)
                        {
                            if (!bAdd)
                            {
                                // As in the condition method, a gcKey that parses to 1 or more
                                // selects an existing child, and anything lower leaves the fresh
                                // component in use.
                                int nFeeStatusCheckKey = int.Parse(row.Cells["gcKey"].Value.ToString());

                                if (nFeeStatusCheckKey >= 1)
                                {
                                    if (iProcessStateStatusCheck.IsLoaded)
                                    {
                                        iProcessStateFeeStatusCheck.ProcessStateFeeStatusCheckKey = nFeeStatusCheckKey;
                                        result = iProcessStateFeeStatusCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent iComponent = null;
                                        // For an unloaded parent, the matching entry of
                                        // ProcessStateFeeStatusChecks replaces the fresh component
                                        // when one is found.
                                        result = gridState.FindSelectedComponent(nFeeStatusCheckKey, iProcessStateStatusCheck.ProcessStateFeeStatusChecks, out iComponent);

                                        if (iComponent != null)
                                            iProcessStateFeeStatusCheck = (IProcessStateFeeStatusCheck)iComponent;
                                    }
                                }
                            }

                            IEnumerator cellEnumerator = row.Cells.GetEnumerator();

                            while ((result.IsSuccess) && cellEnumerator.MoveNext())
                            {
                                GridState.GridCell cell = (GridState.GridCell)cellEnumerator.Current;
                                result = iProcessStateFeeStatusCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            // Clearing discards any fee-type values that SetProperty wrote from
                            // the cells, so the fee type is identified only by the fields set
                            // next. These lines run even when a SetProperty call has failed,
                            // because they come before the result check.
                            iProcessStateFeeStatusCheck.FeeType.FeeLibraryType.Clear();
                            iProcessStateFeeStatusCheck.FeeType.Clear();

                            iProcessStateFeeStatusCheck.FeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.CDR_LICENSE;
                            // A null Value in the gcFeeCode or gcFeeType cell throws on ToString,
                            // and the catch turns that into error 30138.
                            iProcessStateFeeStatusCheck.FeeType.FeeLibraryType.FeeCode = row.Cells["gcFeeCode"].Value.ToString();
                            iProcessStateFeeStatusCheck.FeeType.FeeLibraryType.FeeDescription = row.Cells["gcFeeType"].Value.ToString();
                            iProcessStateFeeStatusCheck.FeeType.LicenseType = iProcessStateStatusCheck.ProcessState.LicenseType;

                            if (result.IsSuccess)
                            {
                                // Validation runs before the key fallback below, so
                                // ValidateFeeType sees the fee type just as it was rebuilt from
                                // the cells.
                                vResult = ValidateFeeType(iProcessStateFeeStatusCheck);

                                // A FeeTypeKey of 0, 1 or any lower value is replaced by a cleared
                                // fee type with key 1. The row is still stored only if vResult
                                // passed.
                                if (iProcessStateFeeStatusCheck.FeeType.FeeTypeKey <= 1)
                                {
                                    iProcessStateFeeStatusCheck.FeeType.Clear();
                                    iProcessStateFeeStatusCheck.FeeType.FeeTypeKey = 1;
                                }

                                if (result.IsSuccess && vResult.IsSuccess && !vResult.IsNoDataFound)
                                {
                                    if (!iProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // New fee rows under an unloaded parent take their
                                            // in-memory key from NextProcessStateStatusCheckKey,
                                            // like condition rows.
                                            iProcessStateFeeStatusCheck.ProcessStateFeeStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = iProcessStateStatusCheck.ProcessStateFeeStatusChecks.Add(iProcessStateFeeStatusCheck);
                                        }

                                        gridState.AcceptEdits();
                                        gridState.Refresh(true);
                                    }
                                    else
                                    {
                                        // The child's parent key is copied from the loaded status
                                        // check before the insert or update.
                                        iProcessStateFeeStatusCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = iProcessStateStatusCheck.ProcessStateStatusCheckKey;

                                        if (bAdd)
                                        {
                                            result = iProcessStateFeeStatusCheck.BeginTransaction();

                                            if (result.IsSuccess)
                                            {
                                                result = iProcessStateFeeStatusCheck.Add();

                                                if (result.IsSuccess)
                                                {
                                                    result = iProcessStateFeeStatusCheck.CommitTransaction();

                                                    if (result.IsSuccess)
                                                    {
                                                        // The fee child is added to
                                                        // ProcessStateFeeStatusChecks only after its insert
                                                        // has committed.
                                                        result = iProcessStateStatusCheck.ProcessStateFeeStatusChecks.Add(iProcessStateFeeStatusCheck);
                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    result += iProcessStateFeeStatusCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            result = iProcessStateFeeStatusCheck.BeginTransaction();

                                            if (result.IsSuccess)
                                            {
                                                result = iProcessStateFeeStatusCheck.Update();

                                                if (result.IsSuccess)
                                                {
                                                    result = iProcessStateFeeStatusCheck.CommitTransaction();

                                                    if (result.IsSuccess)
                                                    {
                                                        // After a committed update, the parent status check
                                                        // is reloaded by its key, and that load's Result
                                                        // carries on to the loop.
                                                        result = iProcessStateStatusCheck.LoadByKey();
                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    result += iProcessStateFeeStatusCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }        
                catch (System.Exception ex)
                {
                    // Exceptions become Critical error 30138, with the exception's message in the
                    // text.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data. " + ex.Message, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Saves the inspection grid's pending rows the same way AddConditionCheckType saves
        /// condition rows, with the inspection type in place of the condition type and
        /// ValidateInspections as the check. Its catch records error 30138 without adding the
        /// exception message to the text.
        /// </summary>
        private Result AddInspectionCheckType(bool bAdd)
        {
            Result result = Result.Success;
            Result vResult = Result.Success;
            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            GridState gridState = FindGridState("gCheckTypeInspection");

            if ((iProcessStateStatusCheck != null) && (gridState != null) && result.IsSuccess)
            {
                try
                {
                    IEnumerator enumerator;

                    if (bAdd)
                        enumerator = gridState.AddedRows.GetEnumerator();
                    else
                        enumerator = gridState.UpdatedRows.GetEnumerator();

                    while ((result.IsSuccess) && enumerator.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)enumerator.Current;

                        IProcessStateInspectionStatusCheck iProcessStateInspectionStatusCheck = (IProcessStateInspectionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateInspectionStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && iProcessStateInspectionStatusCheck != null)
                        {
                            if (!bAdd)
                            {
                                // In update mode, the gcKey cell gives the inspection row's key;
                                // values below 1 skip both lookups.
                                int nInspectionStatusCheckKey = int.Parse(row.Cells["gcKey"].Value.ToString());

                                if (nInspectionStatusCheckKey >= 1)
                                {
                                    if (iProcessStateStatusCheck.IsLoaded)
                                    {
                                        iProcessStateInspectionStatusCheck.ProcessStateInspectionStatusCheckKey = nInspectionStatusCheckKey;
                                        result = iProcessStateInspectionStatusCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent iComponent = null;
                                        // For an unloaded parent, the matching entry of
                                        // ProcessStateInspectionStatusChecks replaces the fresh
                                        // component when one is found.
                                        result = gridState.FindSelectedComponent(nInspectionStatusCheckKey, iProcessStateStatusCheck.ProcessStateInspectionStatusChecks, out iComponent);

                                        if (iComponent != null)
                                            iProcessStateInspectionStatusCheck = (IProcessStateInspectionStatusCheck)iComponent;
                                    }
                                }
                            }

                            IEnumerator cellEnumerator = row.Cells.GetEnumerator();

                            while ((result.IsSuccess) && cellEnumerator.MoveNext())
                            {
                                GridState.GridCell cell = (GridState.GridCell)cellEnumerator.Current;
                                result = iProcessStateInspectionStatusCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // A blank or single-space inspection type code becomes a cleared
                                // type with key 1; any other code gets the process state's license
                                // type.
                                if ((iProcessStateInspectionStatusCheck.InspectionType.Code.Length == 0) || (iProcessStateInspectionStatusCheck.InspectionType.Code.CompareTo(" ") == 0))
                                {
                                    iProcessStateInspectionStatusCheck.InspectionType.Clear();
                                    iProcessStateInspectionStatusCheck.InspectionType.InspectionTypeKey = 1;
                                }
                                else
                                {
                                    iProcessStateInspectionStatusCheck.InspectionType.LicenseType = iProcessStateStatusCheck.ProcessState.LicenseType;
                                }

                                // Only a vResult that is a success and not NoDataFound lets the
                                // inspection row be stored; a rejected row leaves result
                                // unchanged.
                                vResult = ValidateInspections(iProcessStateInspectionStatusCheck, iProcessStateStatusCheck, bAdd);

                                if (result.IsSuccess && vResult.IsSuccess && !vResult.IsNoDataFound)
                                {
                                    if (!iProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // New in-memory inspection rows take their key from
                                            // NextProcessStateStatusCheckKey.
                                            iProcessStateInspectionStatusCheck.ProcessStateInspectionStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = iProcessStateStatusCheck.ProcessStateInspectionStatusChecks.Add(iProcessStateInspectionStatusCheck);
                                        }

                                        gridState.AcceptEdits();
                                        gridState.Refresh(true);
                                    }
                                    else
                                    {
                                        // The child's parent key is copied from the loaded status
                                        // check before the insert or update.
                                        iProcessStateInspectionStatusCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = iProcessStateStatusCheck.ProcessStateStatusCheckKey;

                                        if (bAdd)
                                        {
                                            result = iProcessStateInspectionStatusCheck.BeginTransaction();

                                            if (result.IsSuccess)
                                            {
                                                result = iProcessStateInspectionStatusCheck.Add();

                                                if (result.IsSuccess)
                                                {
                                                    result = iProcessStateInspectionStatusCheck.CommitTransaction();

                                                    if (result.IsSuccess)
                                                    {
                                                        result = iProcessStateStatusCheck.ProcessStateInspectionStatusChecks.Add(iProcessStateInspectionStatusCheck);
                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    result += iProcessStateInspectionStatusCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            result = iProcessStateInspectionStatusCheck.BeginTransaction();

                                            if (result.IsSuccess)
                                            {
                                                result = iProcessStateInspectionStatusCheck.Update();

                                                if (result.IsSuccess)
                                                {
                                                    result = iProcessStateInspectionStatusCheck.CommitTransaction();

                                                    if (result.IsSuccess)
                                                    {
                                                        // After a committed update, the parent status check
                                                        // is reloaded by its key, and that Result decides
                                                        // whether the loop goes on.
                                                        result = iProcessStateStatusCheck.LoadByKey();
                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    result += iProcessStateInspectionStatusCheck.RollBackTransaction();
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
                    // Exceptions become Critical error 30138 with the exception attached.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data", ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the review grid's pending rows like the other Add methods, with ReviewType and
        /// ValidateReviews. For a loaded parent, one transaction block serves both insert and
        /// update: bAdd chooses Add or Update, and after the commit the child is either appended to
        /// ProcessStateReviewStatusChecks or the parent is reloaded.
        /// </summary>
        private Result AddReviewCheckType(bool bAdd)
        {
            Result result = Result.Success;
            Result vResult = Result.Success;
            IProcessStateStatusCheck iProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_TradeProcessStateStatusCheck);

            GridState gridState = FindGridState("gCheckTypeReview");

            if ((iProcessStateStatusCheck != null) && (gridState != null) && result.IsSuccess)
            {
                try
                {
                    IEnumerator enumerator;

                    if (bAdd)
                        enumerator = gridState.AddedRows.GetEnumerator();
                    else
                        enumerator = gridState.UpdatedRows.GetEnumerator();

                    while ((result.IsSuccess) && enumerator.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)enumerator.Current;

                        IProcessStateReviewStatusCheck iProcessStateReviewStatusCheck = (IProcessStateReviewStatusCheck)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateReviewStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && iProcessStateReviewStatusCheck != null)
                        {
                            if (!bAdd)
                            {
                                // In update mode, the gcKey cell gives the review row's key;
                                // values below 1 skip both lookups.
                                int nReviewStatusCheckKey = int.Parse(row.Cells["gcKey"].Value.ToString());

                                if (nReviewStatusCheckKey >= 1)
                                {
                                    if (iProcessStateStatusCheck.IsLoaded)
                                    {
                                        iProcessStateReviewStatusCheck.ProcessStateReviewStatusCheckKey = nReviewStatusCheckKey;
                                        result = iProcessStateReviewStatusCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent iComponent = null;
                                        // For an unloaded parent, the matching entry of
                                        // ProcessStateReviewStatusChecks replaces the fresh
                                        // component when one is found.
                                        result = gridState.FindSelectedComponent(nReviewStatusCheckKey, iProcessStateStatusCheck.ProcessStateReviewStatusChecks, out iComponent);

                                        if (iComponent != null)
                                            iProcessStateReviewStatusCheck = (IProcessStateReviewStatusCheck)iComponent;
                                    }
                                }
                            }

                            IEnumerator cellEnumerator = row.Cells.GetEnumerator();

                            while ((result.IsSuccess) && cellEnumerator.MoveNext())
                            {
                                GridState.GridCell cell = (GridState.GridCell)cellEnumerator.Current;
                                result = iProcessStateReviewStatusCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // A blank or single-space review type code becomes a cleared type
                                // with key 1; any other code gets the process state's license
                                // type.
                                if ((iProcessStateReviewStatusCheck.ReviewType.Code.Length == 0) || (iProcessStateReviewStatusCheck.ReviewType.Code.CompareTo(" ") == 0))
                                {
                                    iProcessStateReviewStatusCheck.ReviewType.Clear();
                                    iProcessStateReviewStatusCheck.ReviewType.ReviewTypeKey = 1;
                                }
                                else
                                {
                                    iProcessStateReviewStatusCheck.ReviewType.LicenseType = iProcessStateStatusCheck.ProcessState.LicenseType;
                                }

                                // Only a vResult that is a success and not NoDataFound lets the
                                // review row be stored.
                                vResult = ValidateReviews(iProcessStateReviewStatusCheck, iProcessStateStatusCheck, bAdd);

                                if (result.IsSuccess && vResult.IsSuccess && !vResult.IsNoDataFound)
                                {
                                    if (!iProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // New in-memory review rows take their key from
                                            // NextProcessStateStatusCheckKey.
                                            iProcessStateReviewStatusCheck.ProcessStateReviewStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = iProcessStateStatusCheck.ProcessStateReviewStatusChecks.Add(iProcessStateReviewStatusCheck);
                                        }

                                        gridState.AcceptEdits();
                                        gridState.Refresh(true);
                                    }
                                    else
                                    {
                                        // For a loaded parent, the child's parent key is set
                                        // before either write.
                                        iProcessStateReviewStatusCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = iProcessStateStatusCheck.ProcessStateStatusCheckKey;

                                        result = iProcessStateReviewStatusCheck.BeginTransaction();

                                        if (result.IsSuccess)
                                        {
                                            // bAdd picks the write: true inserts the child and
                                            // false updates it, both within the transaction begun
                                            // above.
                                            result = bAdd ? iProcessStateReviewStatusCheck.Add() : iProcessStateReviewStatusCheck.Update();

                                            if (result.IsSuccess)
                                            {
                                                result = iProcessStateReviewStatusCheck.CommitTransaction();

                                                if (result.IsSuccess)
                                                {
                                                    // After the commit, a new child is appended to the
                                                    // collection, while an update reloads the whole
                                                    // parent by its key. Either Result carries on to the
                                                    // loop.
                                                    if (bAdd)
                                                        result = iProcessStateStatusCheck.ProcessStateReviewStatusChecks.Add(iProcessStateReviewStatusCheck);
                                                    else
                                                        result = iProcessStateStatusCheck.LoadByKey();
                                                    gridState.AcceptEdits();
                                                    gridState.Refresh(true);
                                                }
                                            }
                                            else
                                            {
                                                // A failed Add or Update is rolled back, and the
                                                // rollback's Result is added to the failure.
                                                result += iProcessStateReviewStatusCheck.RollBackTransaction();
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
                    // Exceptions become Critical error 30138 with the exception attached.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data", ex);
                }
            }
            return result;
        }
    }
}
