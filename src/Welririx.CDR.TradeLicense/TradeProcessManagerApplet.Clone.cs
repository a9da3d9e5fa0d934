/*
 * Clones the license type held in the applet's component list into a new license type created in
 * the current user's partition, builds access groups for the copy and refreshes the process
 * manager tree. CloneLicenseType first removes expired fee, inspection, review, condition, license
 * detail and process-state children from the source and relinks the remaining process states
 * around the removed ones. It then has CreateChildrenCloningRules build a tree of CloningRule
 * objects for the children that are left. The clone runs inside a named transaction on the source,
 * and the Manage…AccessGroup helpers run on the copy before the commit. LoadInspectionsGrid
 * separately swaps the types view to an inspection grid or to the license types grid, depending on
 * the tree node id.
 */
using System;
using System.Collections;

using CDRCommonApplet;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Workflow.Business;

namespace Welririx.CDR.TradeLicense
{
    public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Returns the accumulated Result. If the tree state is missing, the result carries a
        /// NOTFOUNDTreeState error. If the new component or the source license type is null,
        /// nothing further happens and the result so far is returned. Any exception is turned into
        /// a FAILEDLicenseTypeCloning error.
        /// </summary>
        public Result CloneLicenseType()
        {
            // Each later step adds its outcome into oResult with +=, and most steps are guarded by
            // oResult.IsSuccess, so one failure stops the steps that follow.
            Result oResult = Result.Success;

            try
            {
                // The tree control's value is expected to be a TreeSelectionState. The "as" cast
                // yields null for any other value, which leads to the error branch at the end.
                TreeSelectionState oState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (oState != null)
                {
                    string strLicenseTypeNodeId = oState.ActionNodeId;

                    // The cloned license type
                    ILicenseType objLicenseType = null;

                    // Create license type within current user's partition.
                    IComponent objCloneLicenseType = ServerApplication.NewComponent(LicenseTypeMoniker, null, this.CurrentUser);

                    // The clone target is created before the source is examined. CloneLicenseType
                    // later receives it by ref and fills it.
                    if (objCloneLicenseType != null)
                    {
                        // define a cloning rule
                        CloningRule cloningRule = new CloningRule("this");  // to clone license type collection
                        // The same transaction name is used for BeginTransaction,
                        // CommitTransaction and RollBackTransaction on the source. The three calls
                        // must keep matching names.
                        string strCompleteTransactionName = "Clone";

                        // collect all license type comps

                        ILicenseType oldLicenseType = (ILicenseType)this.CompList.GetByID(m_AppTypeCompId);
                        // The source is whatever license type is registered in CompList under
                        // m_AppTypeCompId, not the tree's action node. A component of another type
                        // there makes the cast throw, and the outer catch reports it.
                        if (oldLicenseType != null)
                        {
                            #region clean up expired lookup CA

                            // Clean up expired FeeTypeCollection children
                            IFeeTypeCollection oldFeeTypeCollection = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeTypeCollection", null, this.CurrentUser) as IFeeTypeCollection;
                            // A fresh collection component receives a copy of the source's fee
                            // types. The loop walks this copy, so removing items from
                            // oldLicenseType.FeeTypes does not change the collection being
                            // enumerated.
                            if (oldFeeTypeCollection != null)
                            {
                                oResult += oldFeeTypeCollection.CopyFrom(oldLicenseType.FeeTypes);
                                if (oResult.IsSuccess)
                                {
                                    foreach (IFeeType objOldFeeType in oldFeeTypeCollection)
                                    {
                                        // An item is removed only when its expiry date is before
                                        // today and its year is greater than 1. For example, with
                                        // today 2024-05-10, an expiry of 2024-05-09 is removed,
                                        // 2024-05-10 is kept, and a year-1 date, the default value
                                        // of a DateTime, is kept.
                                        if (objOldFeeType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (objOldFeeType.ExpireDate.Year > 1)
                                            {
                                                // This removes the item from the source license type
                                                // in memory before any transaction begins.
                                                // CreateChildrenCloningRules later counts only the
                                                // children that remain.
                                                oldLicenseType.FeeTypes.RemoveByKey(objOldFeeType.FeeTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Clean up expired InspectionType Children
                            IInspectionTypeCollection oldInspectionTypeCollection = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionTypeCollection", null, this.CurrentUser) as IInspectionTypeCollection;
                            // Inspection types are cleaned in the same way as fee types: copy,
                            // walk the copy, and remove by key from the source when expired.
                            if (oldInspectionTypeCollection != null)
                            {
                                oResult += oldInspectionTypeCollection.CopyFrom(oldLicenseType.TradeInspectionTypes);
                                if (oResult.IsSuccess)
                                {
                                    foreach (IInspectionType objOldInspectionType in oldInspectionTypeCollection)
                                    {
                                        if (objOldInspectionType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (objOldInspectionType.ExpireDate.Year > 1)
                                            {
                                                oldLicenseType.TradeInspectionTypes.RemoveByKey(objOldInspectionType.InspectionTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Clean up expired ReviewType Children
                            IReviewTypeCollection oldReviewTypeCollection = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewTypeCollection", null, this.CurrentUser) as IReviewTypeCollection;
                            // Review types follow the same copy-then-remove pattern keyed by
                            // ReviewTypeKey.
                            if (oldReviewTypeCollection != null)
                            {
                                oResult += oldReviewTypeCollection.CopyFrom(oldLicenseType.ReviewTypes);
                                if (oResult.IsSuccess)
                                {
                                    foreach (IReviewType objOldReviewType in oldReviewTypeCollection)
                                    {
                                        if (objOldReviewType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (objOldReviewType.ExpireDate.Year > 1)
                                            {
                                                oldLicenseType.ReviewTypes.RemoveByKey(objOldReviewType.ReviewTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Clean up expired ConditionType Children
                            IConditionTypeCollection oldConditionTypeCollection = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionTypeCollection", null, this.CurrentUser) as IConditionTypeCollection;
                            // Condition types follow the same copy-then-remove pattern keyed by
                            // ConditionTypeKey.
                            if (oldConditionTypeCollection != null)
                            {
                                oResult += oldConditionTypeCollection.CopyFrom(oldLicenseType.ConditionTypes);
                                if (oResult.IsSuccess)
                                {
                                    foreach (IConditionType objOldConditionType in oldConditionTypeCollection)
                                    {
                                        if (objOldConditionType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (objOldConditionType.ExpireDate.Year > 1)
                                            {
                                                oldLicenseType.ConditionTypes.RemoveByKey(objOldConditionType.ConditionTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Clean up expired LicenseDetailType Children
                            ILicenseDetailTypeCollection oldLicenseDetailTypeCollection = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicenseDetailTypeCollection", null, this.CurrentUser) as ILicenseDetailTypeCollection;
                            // License detail types follow the same copy-then-remove pattern keyed
                            // by LicenseDetailTypeKey.
                            if (oldLicenseDetailTypeCollection != null)
                            {
                                oResult += oldLicenseDetailTypeCollection.CopyFrom(oldLicenseType.LicenseDetailTypes);
                                if (oResult.IsSuccess)
                                {
                                    foreach (ILicenseDetailType objOldLicenseDetailType in oldLicenseDetailTypeCollection)
                                    {
                                        if (objOldLicenseDetailType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (objOldLicenseDetailType.ExpireDate.Year > 1)
                                            {
                                                oldLicenseType.LicenseDetailTypes.RemoveByKey(objOldLicenseDetailType.LicenseDetailTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region clean up expired LicenseProcessState Children
                            // Process states need two collections. One is a copy to iterate. The
                            // other records the expired states, because states left behind may
                            // still point at them through DefaultNextState.
                            ILicenseProcessStateCollection oldLicenseProcessStateCollection = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicenseProcessStateCollection", null, this.CurrentUser) as ILicenseProcessStateCollection;
                            ILicenseProcessStateCollection expiredLicenseProcessStateCollection = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicenseProcessStateCollection", null, this.CurrentUser) as ILicenseProcessStateCollection;

                            // If either collection cannot be created, no process-state cleanup is
                            // done at all.
                            if (oldLicenseProcessStateCollection != null && expiredLicenseProcessStateCollection != null)
                            {
                                oResult += oldLicenseProcessStateCollection.CopyFrom(oldLicenseType.LicenseProcessStates);
                                if (oResult.IsSuccess)
                                {
                                    foreach (ILicenseProcessState licenseProcessState in oldLicenseProcessStateCollection)
                                    {
                                        if (licenseProcessState.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (licenseProcessState.ExpireDate.Year > 1)
                                            {
                                                // The expired state is kept here before removal so
                                                // that its own DefaultNextState is still known for
                                                // the relinking pass below.
                                                expiredLicenseProcessStateCollection.Add(licenseProcessState);
                                                oldLicenseType.LicenseProcessStates.RemoveByKey(licenseProcessState.ProcessStateKey);
                                            }
                                        }
                                    }
                                }
                                // This pass runs even when CopyFrom failed; in that case the
                                // expired collection is empty and nothing changes. States are
                                // visited in the order they were recorded.
                                foreach (ILicenseProcessState expiredLicenseProcessState in expiredLicenseProcessStateCollection)
                                {
                                    foreach (ILicenseProcessState licenseProcessState in oldLicenseType.LicenseProcessStates)
                                    {
                                        // A remaining state that pointed at a removed state is
                                        // redirected to the removed state's next state. For
                                        // example, with A→B→C and B expired, A's DefaultNextState
                                        // becomes C.
                                        if (licenseProcessState.DefaultNextState.ProcessStateKey == expiredLicenseProcessState.ProcessStateKey)
                                        {
                                            licenseProcessState.DefaultNextState = expiredLicenseProcessState.DefaultNextState;
                                        }
                                    }
                                }
                            }
                            #endregion

                            // The rules are built from the source after cleanup. A child
                            // collection emptied by the cleanup gets no rule and is not cloned.
                            oResult += this.CreateChildrenCloningRules(oldLicenseType, ref cloningRule);

                            if (oResult.IsSuccess)
                            {
                                // The transaction opens only after cleanup and rule building have
                                // both succeeded.
                                oResult += oldLicenseType.BeginTransaction(strCompleteTransactionName);

                                if (oResult.IsSuccess)
                                {
                                    // The source clones itself according to the rule tree into
                                    // objCloneLicenseType, which is passed by ref and may be
                                    // replaced. A null result after success is treated as a
                                    // failure and rolled back.
                                    oResult += oldLicenseType.CloneLicenseType(cloningRule, ref objCloneLicenseType);

                                    if (oResult.IsSuccess && objCloneLicenseType != null)
                                    {
                                        objLicenseType = (ILicenseType)objCloneLicenseType;

                                        // Source license type whose process action is CLONE, it is created via CLONE, hence importing its access group
                                        // and not creating a new access group.
                                        oResult += AddTypeAccessGroup(m_LicenseTypeParentAccessGroupKey, m_LicenseTypeSourceAccessGroupKey, objLicenseType.LicenseType);

                                        // Creating Access groups for License Detail Types
                                        if (oResult.IsSuccess && objLicenseType.LicenseDetailTypes.Count > 0)
                                        {
                                            // Each Manage…AccessGroup call runs only when the
                                            // previous steps succeeded and the copy has at least
                                            // one child of that kind.
                                            oResult += ManageLicenseDetailTypeAccessGroup(objLicenseType);
                                        }

                                        // Creating Access groups for Review Types
                                        if (oResult.IsSuccess && objLicenseType.ReviewTypes.Count > 0)
                                        {
                                            oResult += ManageReviewAccessGroup(objLicenseType);
                                        }

                                        // Creating Access groups for Inspection Types
                                        if (oResult.IsSuccess && objLicenseType.TradeInspectionTypes.Count > 0)
                                        {
                                            oResult += ManageInspectionAccessGroup(objLicenseType);
                                        }

                                        // Creating Access groups for Fee Types
                                        if (oResult.IsSuccess && objLicenseType.FeeTypes.Count > 0)
                                        {
                                            oResult += ManageFeeAccessGroup(objLicenseType);
                                        }

                                        // Any failure in the access group steps rolls back the
                                        // transaction. Only full success commits it and refreshes
                                        // the tree.
                                        if (oResult.IsSuccess)
                                        {
                                            // commit the transaction
                                            oResult += oldLicenseType.CommitTransaction(strCompleteTransactionName);

                                            // The tree refresh after the commit is not guarded by
                                            // the commit's result.
                                            int iParentCategoryKey = objLicenseType.LicenseTypeCategory.LicenseTypeCategoryKey;
                                            // Get the TypeKey from the tree node
                                            if (this.GetStateValue("CategoryKey") != null)
                                            {
                                                // The "CategoryKey" state value is unboxed as an
                                                // int. Without that state value, no tree refresh
                                                // happens.
                                                int iActionCategoryKey = (int)this.GetStateValue("CategoryKey");
                                                // PBI 53441 - refresh the top node for the parent typekey or another category
                                                if (iParentCategoryKey == m_RootKey || iParentCategoryKey != iActionCategoryKey)
                                                {
                                                    // If the copy's category is the root or differs from
                                                    // the category the action started in, the whole
                                                    // license types node is repopulated. For example,
                                                    // with parent 7 and action 3, the top node is
                                                    // refreshed.
                                                    oResult += this.PopulateLicenseTypesChildNodes(m_APPLICATIONTYPES_ID);
                                                }
                                                // PBI 53441 End
                                                else // if its one of the children.
                                                {
                                                    // Otherwise only that category's node is
                                                    // repopulated, addressed by the key followed by
                                                    // "@AT". For example, a category key of 7 gives node
                                                    // id "7@AT".
                                                    oResult += this.PopulateLicenseTypesChildNodes(iParentCategoryKey.ToString() + "@AT");
                                                }
                                            }

                                        }
                                        else
                                        {
                                            oResult += oldLicenseType.RollBackTransaction(strCompleteTransactionName);
                                        }
                                    }
                                    else
                                    {
                                        // This rollback is reached when cloning failed or returned
                                        // no component.
                                        oResult += oldLicenseType.RollBackTransaction(strCompleteTransactionName);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The tree state is missing, so nothing is created, cleaned or cloned.
                    oResult += new Result(AppletResultCodes.NOTFOUNDTreeState,
                                          ResultSeverity.Error,
                                         "Failed to get Tree State in CloneLicenseType()");
                }
            }
            catch (Exception ex)
            {
                // An exception thrown after BeginTransaction reaches this handler without any of
                // the rollback calls above.
                oResult += new Result(AppletResultCodes.FAILEDLicenseTypeCloning,
                                       ResultSeverity.Error,
                                      "Failed to Clone License Type in CloneLicenseType()", ex);
            }

            return oResult;
        }

        #region privateMethods

        /// <summary>
        /// Creates an access group for each fee type of the cloned license type, stopping at the
        /// first failure.
        /// </summary>
        private Result ManageFeeAccessGroup(ILicenseType objCloneLicenseType)
        {
            Result oResult = Result.Success;
            // Creating access groups for FeeTypes within the LicenseType
            IFeeType feeType = null;
            foreach (IFeeType objFeeType in objCloneLicenseType.FeeTypes)
            {
                // The check sits before each call, so the loop ends as soon as the previous item
                // has failed.
                if (!oResult.IsSuccess)
                {
                    break;
                }

                // The foreach iteration variable is read-only and cannot be passed by ref, so it
                // is copied into a local first.
                feeType = objFeeType;
                oResult += CreateFeeTypeAccessGroup(ref feeType);
            }
            return oResult;
        }

        /// <summary>
        /// Creates access groups for each license detail type of the copy by calling an event
        /// procedure on the license detail applet, then saves each detail type.
        /// </summary>
        private Result ManageLicenseDetailTypeAccessGroup(ILicenseType objCloneLicenseType)
        {
            Result oResult = Result.Success;
            // Creating access groups for LicenseDetailTypes within the LicenseType
            ILicenseDetailType oLicenseDetailType = null;
            VisualContext oLicenseDetailTypeVisualContext = null;
            // The empty hashtable is passed to the VisualContext below. Nothing else in this
            // method uses it.
            Hashtable oLicenseDetailTypeHashTable = new Hashtable();

            if (oLicenseDetailTypeVisualContext == null)
            {
                // The context reuses this applet's source id, page and data but targets the
                // license detail applet by name, so the event procedure runs in that applet.
                oLicenseDetailTypeVisualContext = new VisualContext(VContext.SourceID,
                                                                    VContext.Page,
                                                                    oLicenseDetailTypeHashTable,
                                                                    null,
                                                                    "Welririx.CDR.TradeLicense.TradeLicenseDetailApplet",
                                                                    this.VContext.Data,
                                                                    null);
            }

            foreach (ILicenseDetailType objLicenseDetailType in objCloneLicenseType.LicenseDetailTypes)
            {
                if (!oResult.IsSuccess)
                {
                    break;
                }

                oLicenseDetailType = objLicenseDetailType;
                // The detail type is passed as the single argument of
                // "CreateLicenseDetailTypeAccessGroup". The event name must match the target
                // applet's handler.
                oResult += VisualApplet.CallEventProc(oLicenseDetailTypeVisualContext, "CreateLicenseDetailTypeAccessGroup", null, new object[] { oLicenseDetailType });

                // Update component
                if (oResult.IsSuccess)
                {
                    // The component is saved only after its access group call succeeds.
                    oResult += oLicenseDetailType.Update();
                }
            }
            return oResult;
        }

        /// <summary>
        /// Creates an access group for each inspection type of the copy, and for each of its
        /// inspection detail types through the inspection detail applet, stopping at the first
        /// failure.
        /// </summary>
        private Result ManageInspectionAccessGroup(ILicenseType objCloneLicenseType)
        {
            Result oResult = Result.Success;
            // Creating access groups for InspectionTypes within the LicenseType
            IInspectionType inspectionType = null;
            IInspectionDetailType inspectionDetailType = null;
            VisualContext inspectionDetailTypeVisualContext = null;
            Hashtable inspectionDetailTypeHashTable = new Hashtable();
            foreach (IInspectionType objInspectionType in objCloneLicenseType.TradeInspectionTypes)
            {
                if (!oResult.IsSuccess)
                {
                    break;
                }

                inspectionType = objInspectionType;
                // CreateInspectionTypeAccessGroup takes the type by ref. The detail check below
                // reads the local, in case the call replaced it.
                oResult += CreateInspectionTypeAccessGroup(ref inspectionType);

                // Creating InspectionDetail Type Access Groups
                if (oResult.IsSuccess && inspectionType.InspectionDetailTypes.Count > 0)
                {
                    // The context for the detail applet is created once, on the first inspection
                    // type that has detail types, and reused for all later ones.
                    if (inspectionDetailTypeVisualContext == null)
                    {
                        inspectionDetailTypeVisualContext = new VisualContext(VContext.SourceID,
                                                                   VContext.Page,
                                                                   inspectionDetailTypeHashTable,
                                                                   null,
                                                                   TradeProcessManagerApplet.InspectionDetailAppletMoniker,
                                                                   this.VContext.Data,
                                                                   null);
                    }

                    foreach (IInspectionDetailType objInspectionDetailType in inspectionType.InspectionDetailTypes)
                    {
                        // A failure on one detail type stops its siblings. The outer loop then
                        // stops before the next inspection type.
                        if (!oResult.IsSuccess)
                        {
                            break;
                        }

                        inspectionDetailType = objInspectionDetailType;
                        // Each detail type is passed to "CreateInspectionDetailTypeAccessGroup" in
                        // the inspection detail applet and is updated only if that call succeeds.
                        oResult += VisualApplet.CallEventProc(inspectionDetailTypeVisualContext, "CreateInspectionDetailTypeAccessGroup", null, new object[] { inspectionDetailType });

                        // Update component
                        if (oResult.IsSuccess)
                        {
                            oResult += inspectionDetailType.Update();
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Builds review type access groups and review detail type access groups the same way
        /// ManageInspectionAccessGroup does for inspections, using the review detail applet and its
        /// event procedure.
        /// </summary>
        private Result ManageReviewAccessGroup(ILicenseType objCloneLicenseType)
        {
            Result oResult = Result.Success;
            // Creating access groups for ReviewTypes within the LicenseType
            IReviewType reviewType = null;
            IReviewDetailType reviewDetailType = null;
            VisualContext reviewDetailTypeVisualContext = null;
            Hashtable reviewDetailTypeHashTable = new Hashtable();
            foreach (IReviewType objReviewType in objCloneLicenseType.ReviewTypes)
            {
                if (!oResult.IsSuccess)
                {
                    break;
                }

                reviewType = objReviewType;
                oResult += CreateReviewTypeAccessGroup(ref reviewType);

                // Creating ReviewDetail Type Access Groups
                if (oResult.IsSuccess && reviewType.ReviewDetailTypes.Count > 0)
                {
                    // The context is created lazily once and shared by every review type that has
                    // detail types.
                    if (reviewDetailTypeVisualContext == null)
                    {
                        reviewDetailTypeVisualContext = new VisualContext(VContext.SourceID,
                                                                   VContext.Page,
                                                                   reviewDetailTypeHashTable,
                                                                   null,
                                                                   TradeProcessManagerApplet.ReviewDetailAppletMoniker,
                                                                   this.VContext.Data,
                                                                   null);
                    }

                    foreach (IReviewDetailType objReviewDetailType in reviewType.ReviewDetailTypes)
                    {
                        if (!oResult.IsSuccess)
                        {
                            break;
                        }

                        reviewDetailType = objReviewDetailType;
                        // Each detail type is handed to "CreateReviewDetailTypeAccessGroup".
                        // Update runs only when that call succeeds.
                        oResult += VisualApplet.CallEventProc(reviewDetailTypeVisualContext, "CreateReviewDetailTypeAccessGroup", null, new object[] { reviewDetailType });

                        // Update component
                        if (oResult.IsSuccess)
                        {
                            oResult += reviewDetailType.Update();
                        }
                    }
                }
            }
            return oResult;
        }


        /// <summary>
        /// Attaches child rules to cRule for each non-empty child collection of the license type.
        /// Each rule is named by a collection and lists the names added to its
        /// m_oReferenceRepairItems. Exceptions become a FAILEDLicenseTypeCloning error.
        /// </summary>
        private Result CreateChildrenCloningRules(ILicenseType objCloneLicenseType, ref CloningRule cRule)
        {
            Result oResult = Result.Success;

            try
            {
                // Building cloning rule for LicenseProcessState within the LicenseType
                if (objCloneLicenseType.LicenseProcessStates.Count > 0)
                {
                    // Process states and their status checks get a filter, so only components
                    // whose IsEffective is true pass it.
                    CloningRule processStateCloningRule = new CloningRule("LicenseProcessStates");
                    processStateCloningRule.Filter = delegate (IComponent c)
                    {
                        return c.IsEffective;
                    };

                    CloningRule processStateStatusCheckCloningRule = new CloningRule("ProcessStateStatusChecks");
                    processStateStatusCheckCloningRule.Filter = delegate (IComponent c)
                    {
                        return c.IsEffective;
                    };
                    CloningRule processStateInspectionCheckCloningRule = new CloningRule("ProcessStateInspectionStatusChecks");
                    // Each kind of status check lists its own type collection id together with
                    // m_TradeProcessStateStatusCheck among its reference repair items.
                    processStateInspectionCheckCloningRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);
                    processStateInspectionCheckCloningRule.m_oReferenceRepairItems.Add(m_TradeProcessStateStatusCheck);

                    CloningRule processStateReviewCheckCloningRule = new CloningRule("ProcessStateReviewStatusChecks");
                    processStateReviewCheckCloningRule.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);
                    processStateReviewCheckCloningRule.m_oReferenceRepairItems.Add(m_TradeProcessStateStatusCheck);

                    CloningRule processStateConditionCheckCloningRule = new CloningRule("ProcessStateConditionStatusChecks");
                    processStateConditionCheckCloningRule.m_oReferenceRepairItems.Add(m_ConditionTypeCollCompId);
                    processStateConditionCheckCloningRule.m_oReferenceRepairItems.Add(m_TradeProcessStateStatusCheck);

                    CloningRule processStateFeeCheckCloningRule = new CloningRule("ProcessStateFeeStatusChecks");
                    processStateFeeCheckCloningRule.m_oReferenceRepairItems.Add(m_FeeType);
                    processStateFeeCheckCloningRule.m_oReferenceRepairItems.Add(m_TradeProcessStateStatusCheck);


                    // This constraints rule is the child of the process state rule. A separate
                    // constraints rule for the license type itself is built further down.
                    CloningRule constraintsCloningRule = new CloningRule(m_ConstraintsCollCompId);
                    constraintsCloningRule.m_oReferenceRepairItems.Add("Milestone");


                    // The process state rule lists the license type component id and
                    // DefaultNextState, the same link relinked during cleanup.
                    processStateCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);
                    processStateCloningRule.m_oReferenceRepairItems.Add("DefaultNextState");
                    // PBI 43040 : Correct the Clone Action so it correctly clones the Inspection and Review check
                    processStateStatusCheckCloningRule.m_oReferenceRepairItems.Add("ProcessState");

                    // Setting up Hierarchy for LicenseProcessState
                    cRule.AddChildCloningRule(processStateCloningRule);
                    // The resulting hierarchy is: cRule, then process states, then status checks
                    // and constraints, and under the status checks the inspection, review,
                    // condition and fee check rules.
                    processStateCloningRule.AddChildCloningRule(processStateStatusCheckCloningRule);
                    processStateCloningRule.AddChildCloningRule(constraintsCloningRule);
                    // PBI 43040 : Correct the Clone Action so it correctly clones the Inspection and Review check
                    processStateStatusCheckCloningRule.AddChildCloningRule(processStateInspectionCheckCloningRule);
                    processStateStatusCheckCloningRule.AddChildCloningRule(processStateReviewCheckCloningRule);
                    processStateStatusCheckCloningRule.AddChildCloningRule(processStateConditionCheckCloningRule);
                    processStateStatusCheckCloningRule.AddChildCloningRule(processStateFeeCheckCloningRule);
                }


                // Building cloning rule for InspectionTypes within the LicenseType
                if (objCloneLicenseType.TradeInspectionTypes.Count > 0)
                {
                    // Inspection types get child rules for their detail type collection and their
                    // filter group links.
                    CloningRule inspectionTypesCloningRule = new CloningRule("TradeInspectionTypes");
                    CloningRule inspectionDetailTypesCloningRule = new CloningRule(m_INSPECTIONDETAILTYPECOLLECTION_ID);
                    CloningRule groupLinksInspectionTypesCloningRule = new CloningRule("FilterGroupLinks");


                    // Besides the license type and AddOnProcessState, the inspection type rule
                    // lists the two inspection fee references.
                    inspectionTypesCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);
                    inspectionTypesCloningRule.m_oReferenceRepairItems.Add("AddOnProcessState");
                    // LACE-1378
                    inspectionTypesCloningRule.m_oReferenceRepairItems.Add("MaximumInspectionFee");
                    inspectionTypesCloningRule.m_oReferenceRepairItems.Add("ReInspectionFee");


                    inspectionDetailTypesCloningRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);

                    groupLinksInspectionTypesCloningRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);
                    // The child rules are attached after their repair items are filled in. The
                    // same rule objects are shared, so the order of these calls does not change
                    // what is attached.
                    cRule.AddChildCloningRule(inspectionTypesCloningRule);
                    inspectionTypesCloningRule.AddChildCloningRule(inspectionDetailTypesCloningRule);
                    inspectionTypesCloningRule.AddChildCloningRule(groupLinksInspectionTypesCloningRule);
                }


                // Building cloning rule for InspectionSchedules within the LicenseType
                if (objCloneLicenseType.PeriodicInspectionScheduleSetups.Count > 0)
                {
                    // Periodic inspection schedules list both the license type and the inspection
                    // type collection ids.
                    CloningRule inspectionSchedulesCloningRule = new CloningRule("PeriodicInspectionScheduleSetups");

                    inspectionSchedulesCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);
                    inspectionSchedulesCloningRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);
                    inspectionSchedulesCloningRule.m_oReferenceRepairItems.Add("AddOnProcessState");

                    cRule.AddChildCloningRule(inspectionSchedulesCloningRule);
                }



                // Building cloning rule for ReviewTypes within the LicenseType
                if (objCloneLicenseType.ReviewTypes.Count > 0)
                {
                    // Review types mirror inspection types, with child rules for detail types and
                    // filter group links that list the review type collection id.
                    CloningRule reviewTypesCloningRule = new CloningRule("ReviewTypes");
                    CloningRule reviewDetailTypesCloningRule = new CloningRule(m_REVIEWDETAILTYPECOLLECTION_ID);
                    CloningRule groupLinksReviewTypesCloningRule = new CloningRule("FilterGroupLinks");

                    reviewTypesCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);
                    reviewTypesCloningRule.m_oReferenceRepairItems.Add("AddOnProcessState");

                    reviewDetailTypesCloningRule.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);

                    groupLinksReviewTypesCloningRule.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);

                    cRule.AddChildCloningRule(reviewTypesCloningRule);
                    reviewTypesCloningRule.AddChildCloningRule(reviewDetailTypesCloningRule);
                    reviewTypesCloningRule.AddChildCloningRule(groupLinksReviewTypesCloningRule);
                }

                // Building cloning rule for ConditionTypes within the LicenseType
                if (objCloneLicenseType.ConditionTypes.Count > 0)
                {
                    // Condition types list only the license type and AddOnProcessState.
                    CloningRule conditionTypesCloningRule = new CloningRule("ConditionTypes");

                    conditionTypesCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);
                    conditionTypesCloningRule.m_oReferenceRepairItems.Add("AddOnProcessState");

                    cRule.AddChildCloningRule(conditionTypesCloningRule);
                }

                // Building cloning rule for FeeTypes within the LicenseType
                if (objCloneLicenseType.FeeTypes.Count > 0)
                {
                    // Fee types also list the two milestone references.
                    CloningRule feeTypesCloningRule = new CloningRule("FeeTypes");

                    feeTypesCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);
                    feeTypesCloningRule.m_oReferenceRepairItems.Add("AddOnProcessState");
                    feeTypesCloningRule.m_oReferenceRepairItems.Add("AdditionalDepositMilestone");
                    feeTypesCloningRule.m_oReferenceRepairItems.Add("PayFeeMilestone");

                    cRule.AddChildCloningRule(feeTypesCloningRule);
                }

                // PBI 43044
                // Building cloning rule for LicenseDetailTypes within the LicenseType
                if (objCloneLicenseType.LicenseDetailTypes.Count > 0)
                {
                    // License detail types list the license type and AddOnProcessState.
                    CloningRule licenseDetailTypesCloningRule = new CloningRule("LicenseDetailTypes");

                    licenseDetailTypesCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);
                    licenseDetailTypesCloningRule.m_oReferenceRepairItems.Add("AddOnProcessState");

                    cRule.AddChildCloningRule(licenseDetailTypesCloningRule);
                }

                // Building cloning rule for Constraints within the LicenseType
                if (objCloneLicenseType.Constraints.Count > 0)
                {
                    // Constraints directly under the license type list LicenseTypeKey and
                    // Milestone.
                    CloningRule constraintsCloningRule = new CloningRule(m_ConstraintsCollCompId);

                    constraintsCloningRule.m_oReferenceRepairItems.Add("LicenseTypeKey");
                    constraintsCloningRule.m_oReferenceRepairItems.Add("Milestone");

                    cRule.AddChildCloningRule(constraintsCloningRule);
                }

                // Building cloning rule for FilterGroupLinks (Group Selection) under LicenseType
                if (objCloneLicenseType.FilterGroupLinks.Count > 0)
                {
                    // The license type's own filter group links get a rule. Inspection and review
                    // types already have their own rules with this name.
                    CloningRule licenseTypeGroupLinkCloningRule = new CloningRule("FilterGroupLinks");

                    licenseTypeGroupLinkCloningRule.m_oReferenceRepairItems.Add(m_AppTypeCompId);

                    cRule.AddChildCloningRule(licenseTypeGroupLinkCloningRule);
                }
            }
            catch (Exception ex)
            {
                oResult += new Result(AppletResultCodes.FAILEDLicenseTypeCloning,
                                       ResultSeverity.Error,
                                       "Failed to Clone LicenseType in CreateChildrenCloningRules()", ex);
            }
            return oResult;
        }
        #endregion

        /// <summary>
        /// Handles a tree node selection. A node id that starts with "PSI_" loads the inspection
        /// types grid; any other id shows the license types grid. bHandled is always set to true,
        /// and any exception, including a malformed node id, is shown in an error box.
        /// </summary>
        public void LoadInspectionsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;
            try
            {
                if (nodeID.StartsWith("PSI_"))
                {
                    // The license type in CompList is needed so its key can be set to match the
                    // collection below.
                    ILicenseType oLicenseType = (ILicenseType)this.CompList.GetByID(m_AppTypeCompId);

                    IInspectionTypeCollection oInspectionTypeCollection = (IInspectionTypeCollection)this.CompList.GetByID(m_InspTypeCollCompId);
                    if (oInspectionTypeCollection != null)
                    {
                        // An existing collection is cleared and reused under the same component
                        // id. Otherwise a new one is created and registered.
                        oInspectionTypeCollection.Clear();
                    }
                    else
                    {
                        oInspectionTypeCollection = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionTypeCollection", null, this.CurrentUser);
                        this.CompList.Add(oInspectionTypeCollection, m_InspTypeCollCompId);
                    }

                    if (oInspectionTypeCollection != null)
                    {
                        // The saved "PROCESSSTATE" value records that the inspections view is
                        // showing.
                        SaveStateValue("PROCESSSTATE", "Inspections");
                        // The key sits between the 4-character prefix and the last "@". For
                        // example, "PSI_12@PS5" has its last "@" at index 6, so Substring(4, 2)
                        // gives 12.
                        oInspectionTypeCollection.LicenseType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
                        // The part after the last "@" skips that character and the two that
                        // follow. "PSI_12@PS5" has length 10, and 6 < 7 is true, so the value is
                        // parsed from index 9 and equals 5.
                        if (nodeID.LastIndexOf("@") < nodeID.Length - 3)
                        {
                            oInspectionTypeCollection.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
                        }
                        else
                        {
                            // When nothing follows those two characters, as in "PSI_12@PS" where 6
                            // < 6 is false, the add-on process state defaults to 1.
                            oInspectionTypeCollection.AddOnProcessState = 1;
                        }
                        // Set the License Type to the collection's. This is for the security purpose
                        // on the grid level. No setting of LicenseType in select returns none
                        oLicenseType.LicenseTypeKey = oInspectionTypeCollection.LicenseType;
                        // The collection loads only after LicenseType and AddOnProcessState are
                        // set.
                        oInspectionTypeCollection.Load();

                        CmdSwapView oCmdSwapView;
                        // The "uccTypes" view shows the inspection types grid control.
                        SwapView("uccTypes", PagePath + "/TradeInspectionTypesGrid.ascx", out oCmdSwapView);
                    }
                    else
                    {
                        OpenMessageBox("Failed to create InspectionTypeCollection component.");
                    }
                }

                else
                {
                    CmdSwapView oCmdSwapView;
                    // Node ids without the "PSI_" prefix go back to the license types grid.
                    SwapView("uccTypes", PagePath + "/TradeLicenseTypesGrid.ascx", out oCmdSwapView);
                }


            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
        }
    }

}
