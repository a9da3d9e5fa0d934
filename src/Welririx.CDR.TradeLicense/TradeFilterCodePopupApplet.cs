/*
 * Drives a modal popup where a user searches, picks, adds, edits and deletes filter codes of one
 * of three kinds: license categories, review results or inspection results. InitView saves the
 * chosen kind and the caller's initial values in applet state. It can narrow the allowed filter
 * groups to those linked to a license, review or inspection type, and then opens the page chosen
 * by PageUrl. When the popup loads, InitialLoad and LoadFilterCode fill the shared code
 * collection, through the group link tables when groups were narrowed and straight from the code
 * table otherwise. Grid handlers write one added, changed or deleted row back through the matching
 * business component and refresh the grid, and CleanUpStateSettings drops the saved state.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Keeps its working data in two CompList entries, keyed by the constants below, and in named
    /// state values. This lets the handlers that run after InitView read the same filter kind,
    /// initial values and collections.
    /// </summary>
    public class TradeFilterCodePopupApplet : ChildVisualApplet
    {
        /// <summary>
        /// CompList ID of the collection shown in the grid. InitView registers a license category,
        /// review result or inspection result collection under it, LoadFilterCode fills it and
        /// OnClear empties it.
        /// </summary>
        const string m_FilterCodeCollection = "FilterCodeCollection";
        /// <summary>
        /// CompList ID of the filter groups that limit which codes are listed. SetDefaultValues
        /// creates it and InitView fills it. LoadFilterCode switches to group-link queries only
        /// when it holds at least one group.
        /// </summary>
        const string m_FilterGroupCollection = "FilterGroupCollection";
        /// <summary>
        /// Window title passed to OpenModalWindow. InitView replaces it for each kind, and it is a
        /// plain field rather than state, so the new title is used within that InitView call.
        /// </summary>
        private string popupTitle = "Filter Code";

        #region Constructor
        public TradeFilterCodePopupApplet()
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Appends the page for the current kind to PagePath. With CDRFilterCodeGroupType.None, or
        /// any kind not listed, the bare PagePath is returned. InitView saves the kind before
        /// reading this, so the popup opens the matching page.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                string url = this.PagePath;

                if(FilterCodeGroupType == CDRFilterCodeGroupType.LicCat)
                {
                    url = url + "/TradeFilterLicenseCategoryPopup.aspx";
                }
                else if(FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
                {
                    url = url + "/TradeFilterReviewResultPopup.aspx";
                }
                else if(FilterCodeGroupType == CDRFilterCodeGroupType.InspResult)
                {
                    url = url + "/TradeFilterInspectionResultPopup.aspx";
                }
                
                return url;
            }
        }
        /// <summary>
        /// Filter kind kept in applet state. When nothing was saved it reads as None, and then
        /// PageUrl, LoadFilterCode and the row handlers match none of their kind-specific branches.
        /// </summary>
        protected CDRFilterCodeGroupType FilterCodeGroupType
        {
            get
            {
                if(GetStateValue("FilterCodeGroupType") == null)
                {
                    return CDRFilterCodeGroupType.None;
                }

                return(CDRFilterCodeGroupType)GetStateValue("FilterCodeGroupType");
            }

            set
            {
                SaveStateValue("FilterCodeGroupType", value);
            }
        }
        /// <summary>
        /// Code prefilled into ebCode and used as the code filter of the first search. An unset
        /// value reads as an empty string, which adds no code condition.
        /// </summary>
        protected string InitialCode
        {
            get
            {
                if(GetStateValue("InitialCode") == null)
                {
                    return "";
                }

                return (string)GetStateValue("InitialCode");
            }

            set
            {
                SaveStateValue("InitialCode", value);
            }
        }
        /// <summary>
        /// Type code set when InitView receives a string. Only the license category branch uses it,
        /// to load the license type whose filter groups apply. An unset value reads as an empty
        /// string, which skips that lookup.
        /// </summary>
        protected string InitialType
        {
            get
            {
                if(GetStateValue("InitialType") == null)
                {
                    return "";
                }

                return (string)GetStateValue("InitialType");
            }

            set
            {
                SaveStateValue("InitialType", value);
            }
        }
        /// <summary>
        /// Type key set when InitView receives an int. The review and inspection branches only look
        /// up filter groups when it is greater than 1, so the unset default of 1, or any key of 1
        /// or less, leaves the groups un-narrowed.
        /// </summary>
        protected int InitialTypeKey
        {
            get
            {
                if(GetStateValue("InitialTypeKey") == null)
                {
                    return 1;
                }

                return (int)GetStateValue("InitialTypeKey");
            }

            set
            {
                SaveStateValue("InitialTypeKey", value);
            }
        }
        #endregion

        #region Set Default Values
        /// <summary>
        /// Creates the filter group collection once per applet. The null check keeps a second call
        /// from registering a duplicate under the same ID, and InitView and LoadFilterCode later
        /// fetch it by m_FilterGroupCollection.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            if(CompList.GetByID(m_FilterGroupCollection) == null)
            {
                CompList.Add("Welririx.CDR.TradeLicense.FilterGroupCollection", m_FilterGroupCollection);
            }

            return result;
        }
        #endregion

        #region Startup Functions
        /// <summary>
        /// Show the popup screen
        /// </summary>
        /// <param name="type">Select the type of filter code you want to display. Supported types: LicenseCategory, ReviewResult, InspectionResult</param>
        /// <param name="initialType">The value of the type which the filter code is related to. e.g. InitialType = "TRADELIC"</param>
        /// <param name="initialCode">Intialize the filter code if you want to drill into further down. e.g. InitialCode="CITY"</param>
        /// <returns>Result</returns>
        public Result InitView(CDRFilterCodeGroupType type, object initialType, string initialCode)
        {
            // The steps run in order. It saves the kind and initial values to state, registers the
            // code collection that matches the kind, narrows the shared filter groups to those
            // linked to the given type, and then opens the window. The window opens only if result
            // is still a success after these steps, so a failed type lookup or group load keeps
            // the popup closed.
            Result result = Result.Success;
            DBOperativeCollection opCollection = new DBOperativeCollection();

            try
            {
                FilterCodeGroupType = type;

                // Only string and int are recognised for initialType; any other value, including
                // null, changes neither InitialType nor InitialTypeKey. For example,
                // InitView(ReviewResult, 7, "A") stores key 7 and code A, loads review type 7, and
                // opens TradeFilterReviewResultPopup.aspx titled Review Results.
                if(initialType is string)
                {
                    InitialType = Converter.CastToString(initialType);
                }
                else if(initialType is int)
                {
                    InitialTypeKey = Converter.CastToInt(initialType);
                }
                
                InitialCode = initialCode;

                if(type == CDRFilterCodeGroupType.LicCat)
                {
                    this.popupTitle = "License Categories";
                    // The license category collection goes under the shared ID, so the grid shows
                    // license categories and LoadFilterCode's unfiltered branch loads them.
                    CompList.Add("Welririx.CDR.TradeLicense.LicenseCategoryCollection", m_FilterCodeCollection);

                    // A blank or unset type skips the lookup, so the filter groups are not
                    // narrowed here.
                    if(InitialType != null && InitialType.Trim() != "")
                    {
                        ILicenseType license = (ILicenseType)NewComponent("Welririx.CDR.TradeLicense.LicenseType");
                        license.LicenseType = InitialType;

                        // LoadByID looks the license type up by its code. A failure or a no-data
                        // result skips the group narrowing, and a failure also keeps the window
                        // from opening.
                        result = license.LoadByID();

                        if(result.IsSuccess && !result.IsNoDataFound)
                        {
                            // filterGroup is a fresh collection used only for this query.
                            // filterGroupIterator is the one registered in CompList that
                            // LoadFilterCode reads later, and the loaded groups are copied from
                            // the first into the second.
                            IFilterGroupCollection filterGroup = (IFilterGroupCollection)NewComponent("Welririx.CDR.TradeLicense.FilterGroupCollection", CurrentUser.UserInfo);
                            IFilterGroupCollection filterGroupIterator = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

                            if((filterGroupIterator != null) && (filterGroup != null))
                            {
                                // Emptied first so groups from an earlier call do not stay mixed
                                // in with this type's groups.
                                filterGroupIterator.Clear();

                                // Together the two conditions ask for license category groups that
                                // are linked to this license type through its LicenseTypeKey.
                                opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Eq, CDRFilterCodeGroupType.LicCat));
                                opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.LicenseTypeLinks.LicenseType", ComparisonOperator.Eq, license.LicenseTypeKey));

                                result = filterGroup.Load(opCollection);
                                bool foundAll = false;

                                // Groups are copied in load order until one has ShowAllCode set.
                                // Example: for groups A, B and C where B has ShowAllCode, A and B
                                // are added, the loop stops at B, and the clear below empties the
                                // collection again.
                                foreach(IFilterGroup oGroup in filterGroup)
                                {
                                    result += filterGroupIterator.Add(oGroup);

                                    if(oGroup.ShowAllCode)
                                    {
                                        foundAll = true;
                                        break;
                                    }
                                }

                                // An empty group collection is how showing all codes is expressed:
                                // LoadFilterCode then skips the group-link query and loads every
                                // code of the kind.
                                if(foundAll)
                                {
                                    result += filterGroupIterator.Clear();
                                }
                            }

                        }
                    }
                }
                else if(type == CDRFilterCodeGroupType.ReviewResult)
                {
                    this.popupTitle = "Review Results";
                    CompList.Add("Welririx.CDR.TradeLicense.ReviewResultCollection", m_FilterCodeCollection);


                    // Review results use the integer key rather than a code. Keys of 1 or less,
                    // including the unset default, skip the narrowing.
                    if(InitialTypeKey > 1)
                    {
                        IReviewType oReview = (IReviewType)NewComponent("Welririx.CDR.TradeLicense.ReviewType");
                        oReview.ReviewTypeKey = InitialTypeKey;

                        // Loaded by key so the review type is known to exist before its key is
                        // used in the group query.
                        result = oReview.LoadByKey();

                        if(result.IsSuccess && !result.IsNoDataFound)
                        {
                            // Same copy-and-clear pattern as the license category branch. Groups
                            // linked to this review type go into the registered collection, unless
                            // one of them has ShowAllCode.
                            IFilterGroupCollection filterGroup = (IFilterGroupCollection)NewComponent("Welririx.CDR.TradeLicense.FilterGroupCollection", CurrentUser.UserInfo);
                            IFilterGroupCollection filterGroupIterator = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

                            if((filterGroupIterator != null) && (filterGroup != null))
                            {
                                filterGroupIterator.Clear();

                                opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Eq, CDRFilterCodeGroupType.ReviewResult));
                                opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.Eq, oReview.ReviewTypeKey));

                                result = filterGroup.Load(opCollection);
                                bool foundAll = false;

                                foreach(IFilterGroup oGroup in filterGroup)
                                {
                                    result += filterGroupIterator.Add(oGroup);

                                    if(oGroup.ShowAllCode)
                                    {
                                        foundAll = true;
                                        break;
                                    }
                                }

                                if(foundAll)
                                {
                                    result += filterGroupIterator.Clear();
                                }
                            }
                        }
                    }
                }
                else if(type == CDRFilterCodeGroupType.InspResult)
                {
                    this.popupTitle = "Inspection Results";
                    CompList.Add("Welririx.CDR.TradeLicense.InspectionResultCollection", m_FilterCodeCollection);

                    // Inspection results follow the review result path, keyed by InitialTypeKey; a
                    // key of 1 or less leaves the groups as they are.
                    if(InitialTypeKey > 1)
                    {
                        IInspectionType oInsp = (IInspectionType)NewComponent("Welririx.CDR.TradeLicense.InspectionType");
                        oInsp.InspectionTypeKey = InitialTypeKey;

                        result = oInsp.LoadByKey();

                        if(result.IsSuccess && !result.IsNoDataFound)
                        {
                            IFilterGroupCollection filterGroup = (IFilterGroupCollection)NewComponent("Welririx.CDR.TradeLicense.FilterGroupCollection", CurrentUser.UserInfo);
                            IFilterGroupCollection filterGroupIterator = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

                            if((filterGroupIterator != null) && (filterGroup != null))
                            {
                                filterGroupIterator.Clear();

                                // Groups must be inspection result groups linked to the loaded
                                // inspection type's key.
                                opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Eq, CDRFilterCodeGroupType.InspResult));
                                opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.InspectionTypeLinks.InspectionType", ComparisonOperator.Eq, oInsp.InspectionTypeKey));

                                result = filterGroup.Load(opCollection);

                                bool foundAll = false;

                                foreach(IFilterGroup oGroup in filterGroup)
                                {
                                    result += filterGroupIterator.Add(oGroup);

                                    if(oGroup.ShowAllCode)
                                    {
                                        foundAll = true;
                                        break;
                                    }
                                }

                                if(foundAll)
                                {
                                    result += filterGroupIterator.Clear();
                                }
                            }
                        }
                    }
                }

                // A failed lookup, group load or group add keeps the popup from opening, and that
                // result is returned to the caller.
                if(result.IsSuccess)
                {
                    // PageUrl is read here, after FilterCodeGroupType was saved at the top, so it
                    // resolves to the page for this kind.
                    result = OpenModalWindow(PageUrl, 675, 586, popupTitle);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the steps above becomes an error result carrying the
                // exception and is shown in an error box, so the caller receives a Result instead
                // of the exception.
                result = new Result(21, ResultSeverity.Error, "Could not open the filter code popup.", ex);
                OpenErrorBox(ex);
            }

            return result;
        }
        /// <summary>
        /// Runs when the popup page first loads, after InitView has saved its state. Prefilling
        /// ebCode lets the user see the code the first search used.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();

            if(InitialCode != null && InitialCode.Trim() != "")
            {
                EditBox ebCode = (EditBox)FindControl("ebCode");
                if(ebCode != null)
                {
                    ebCode.Text = InitialCode;
                }
            }

            // The initial search takes its code from InitialCode and uses no description filter.
            // An empty InitialCode therefore lists every code allowed by the filter groups and the
            // date filter.
            result += LoadFilterCode(true);
            //Init the calendar script.
            base.Page.ScriptMgr.Includes.Add("CALENDAR");

            return result;

        }
        #endregion

        #region Cleanup Functions
        /// <summary>
        /// Drops every state value this applet saved, so a later InitView starts without the
        /// previous kind, type or code. The two CompList collections are not touched here.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("InitialCode");
            ClearStateValue("InitialType");
            ClearStateValue("InitialTypeKey");

            ClearStateValue("FilterCodeGroupType");
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Executes the applet's Search function
        /// </summary>
        /// <returns>Result.Success or error</returns>
        public Result OnSearch()
        {
            // LoadFilterCode fills the collection from the ebCode and ebDesc values. On success
            // RefreshCodeGrid runs, which loads the collection again before refreshing the grid.
            Result result = Result.Success;

            //gets the filter code collection.
            result = LoadFilterCode(false);

            if(result.IsSuccess)
            {
                //refreshes the grid.
                result = RefreshCodeGrid();
            }

            return result;
        }

        /// <summary>
        /// Returns the selected code to the caller and closes the popup
        /// </summary>
        /// <returns>Result.Success or error</returns>
        public Result OnSelect()
        {
            Result result = Result.Success;

            // The return array starts as an empty string, another empty string and 1. Only the
            // first item is replaced below.
            object[] ret = {"","",1};

            GridState g = (GridState)GetControlValue("gFilterCodePopup");
            // Without a grid state or a selected row nothing is returned and the popup stays open,
            // while the method still reports Success.
            if(g != null && g.SelectedKey != null)
            {
                ret[0] = g.SelectedKey;
                result = CloseModalView(ret);
            }

            return result;
        }

        /// <summary>
        /// Clears the search fields and the result grid
        /// </summary>
        /// <returns>Result.Success or error</returns>
        public Result OnClear()
        {
            Result result = Result.Success;

            // Walks every control value and keeps the keys whose values are strings. The keys are
            // copied into a list first, so the enumeration has finished before SetControlValue
            // writes control values.
            System.Collections.IDictionaryEnumerator controlValues = VContext.ControlValues.GetEnumerator();

            ArrayList alKeys = new ArrayList();
            while (controlValues.MoveNext())
            {
                if (controlValues.Value.GetType() == typeof(string))
                {
                    alKeys.Add(controlValues.Key.ToString());
                }
            }

            foreach (string key in alKeys)
            {
                // Only string controls whose names start with eb, such as ebCode and ebDesc, are
                // blanked. The result of the last one set is kept.
                if (key.StartsWith("eb"))
                {
                    result = SetControlValue(key,"");
                }
            }

            //clear the result collection
            IComponentCollection fCodeCol = (IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
            // Clearing the collection before the refresh leaves the grid empty until the next
            // search.
            if (fCodeCol != null)
            {
                fCodeCol.Clear();
            }

            //refresh the grid
            GridState g = (GridState)GetControlValue("gFilterCodePopup");
            if(g != null)
            {
                result += g.Refresh(true);
            }            

            return result;
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Fills the code collection registered under m_FilterCodeCollection for the current kind.
        /// When the filter group collection holds groups, it queries the kind's group link table
        /// for links to any of those groups and loads each linked code by key. Otherwise it loads
        /// the codes directly. Both paths add the code, description and effective-date filters, and
        /// nothing is loaded when either collection is missing.
        /// </summary>
        private Result LoadFilterCode(bool bIsInitialSearch)
        {
            Result result = Result.Success;
            // LinkOrGroup names the link table and FieldName the code entity, and they prefix
            // every query path below, for example ReviewResultGroupLink.ReviewResult.Code. With
            // kind None both stay empty.
            String LinkOrGroup = "", FieldName = "";

            if(FilterCodeGroupType == CDRFilterCodeGroupType.LicCat)
            {
                LinkOrGroup= "LicenseCategoryGroupLink";
                FieldName = "LicenseCategory";
            }
            else if(FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
            {
                LinkOrGroup= "ReviewResultGroupLink";
                FieldName = "ReviewResult";
            }
            else if(FilterCodeGroupType == CDRFilterCodeGroupType.InspResult)
            {
                LinkOrGroup= "InspectionResultGroupLink";
                FieldName = "InspectionResult";
            }

            IComponentCollection filteredCollection = (IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
            IFilterGroupCollection filterGroup = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
            DBOperativeCollection opCollection = new DBOperativeCollection();

            // The collection is emptied before any query so results of an earlier search never
            // stay in the grid. A failed clear stops the load.
            if (filteredCollection != null)
                result = filteredCollection.Clear();

            if(result.IsSuccess && filteredCollection != null && filterGroup != null)
            {
                string SearchCode, SearchDescription;
                // The initial search runs before the user has typed anything, so it takes the code
                // from InitialCode and no description. Later searches read the ebCode and ebDesc
                // controls.
                if(bIsInitialSearch)
                {
                    SearchCode = InitialCode;
                    SearchDescription = "";
                }
                else
                {
                    SearchCode = (string)GetControlValContaining("ebCode");
                    SearchDescription = (string)GetControlValContaining("ebDesc");
                } 

                if(result.IsSuccess)
                { 
                    // A non-empty group collection means InitView narrowed the allowed groups. An
                    // empty one means no narrowing happened, or a group with ShowAllCode was
                    // found.
                    if(filterGroup.Count >0)
                    {
                        DBOperativeCollection filterGroupOpCollection = new DBOperativeCollection();

                        // All three link collections are created, but only the one matching the
                        // kind is loaded below.
                        ILicenseCategoryGroupLinkCollection licenseCatGroupLink = (ILicenseCategoryGroupLinkCollection)NewComponent("Welririx.CDR.TradeLicense.LicenseCategoryGroupLinkCollection", CurrentUser);
                        IReviewResultGroupLinkCollection reviewResultGroupLink = (IReviewResultGroupLinkCollection)NewComponent("Welririx.CDR.TradeLicense.ReviewResultGroupLinkCollection", CurrentUser);
                        IInspectionResultGroupLinkCollection inspResultGroupLink = (IInspectionResultGroupLinkCollection)NewComponent("Welririx.CDR.TradeLicense.InspectionResultGroupLinkCollection", CurrentUser);

                        // Adds one equality condition per group name, nested with Or, so a link
                        // qualifies when it belongs to any allowed group. For groups A and B this
                        // gives name = A or name = B.
                        foreach(IFilterGroup group in filterGroup)
                        {
                            filterGroupOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", LinkOrGroup + ".FilterGroup.Name",ComparisonOperator.Eq, group.Name));
                        }

                        opCollection.Add(new IDOpNestCollection(filterGroupOpCollection, Concatinator.Or , Concatinator.None));

                        // Code and description use Like matching and are only added when not
                        // blank, so an empty search box does not restrict the result.
                        if(SearchCode.Trim() != "")
                        {
                            opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", LinkOrGroup + "." + FieldName + ".Code", ComparisonOperator.Like, SearchCode));
                        }
                        if(SearchDescription.Trim() != "")
                        {
                            opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", LinkOrGroup + "." + FieldName + ".Description", ComparisonOperator.Like, SearchDescription));
                        }

                        // The effective-only filter applies when the checkbox name cannot be
                        // resolved or when the checkbox is ticked. An unticked box lists codes
                        // whatever their dates.
                        string sAdvancedCheckbox = GetDecoratedName("cbEffectiveOnly");
                        if(sAdvancedCheckbox == null || (bool)GetControlValue(sAdvancedCheckbox))
                        {
                            // Adds two nested And groups: the code's effective date must be on or
                            // before today and its expire date after today. A code that became
                            // effective today is listed, while one expiring today is not.
                            DBOperativeCollection effectiveOnlyOpCollection = new DBOperativeCollection();

                            effectiveOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", LinkOrGroup + "." + FieldName + ".EffectiveDate", ComparisonOperator.NotEq, "null"));
                            effectiveOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", LinkOrGroup + "." + FieldName + ".EffectiveDate", ComparisonOperator.LtEq, ServerApplication.GetDateToday()));
                            opCollection.Add(new IDOpNestCollection(effectiveOnlyOpCollection, Concatinator.And, Concatinator.None));

                            DBOperativeCollection expireOnlyOpCollection = new DBOperativeCollection();

                            expireOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", LinkOrGroup + "." + FieldName + ".ExpireDate", ComparisonOperator.NotEq, "null"));
                            expireOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", LinkOrGroup + "." + FieldName + ".ExpireDate", ComparisonOperator.Gt, ServerApplication.GetDateToday()));
                            opCollection.Add(new IDOpNestCollection(expireOnlyOpCollection, Concatinator.And, Concatinator.None));
                        }

                        if(FilterCodeGroupType == CDRFilterCodeGroupType.LicCat)
                        {
                            result = licenseCatGroupLink.Load(opCollection);

                            // Each link refers to the category only by code, so the full category
                            // is loaded by that code before it is added.
                            foreach(ILicenseCategoryGroupLink supportCode in licenseCatGroupLink)
                            {
                                ILicenseCategory oCode = (ILicenseCategory)NewComponent("Welririx.CDR.TradeLicense.LicenseCategory", CurrentUser);
                                oCode.Code = supportCode.LicenseCategory.Code;
                                result += oCode.LoadByKey();

                                if(result.IsSuccess && result.IsNoDataFound == false)
                                {
                                    IComponent iComp = null;

                                    // A code linked to more than one allowed group comes back once
                                    // per link, so FindByKey skips it when it is already in the
                                    // collection. Example: category X linked to groups A and B is
                                    // added on the first link and skipped on the second.
                                    filteredCollection.FindByKey(oCode.Code, ref iComp);

                                    if(iComp == null)
                                    {
                                        filteredCollection.Add(oCode);
                                    }
                                }
                            }
                        }
                        else if(FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
                        {
                            // Same link-then-load pattern for review results, deduplicated by
                            // code.
                            result = reviewResultGroupLink.Load(opCollection);

                            foreach(IReviewResultGroupLink supportCode in reviewResultGroupLink)
                            {
                                IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.TradeLicense.ReviewResult", CurrentUser);
                                oCode.Code = supportCode.ReviewResult.Code;
                                result += oCode.LoadByKey();

                                if(result.IsSuccess && result.IsNoDataFound == false)
                                {
                                    IComponent iComp = null;

                                    filteredCollection.FindByKey(oCode.Code, ref iComp);

                                    if(iComp == null)
                                    {
                                        filteredCollection.Add(oCode);
                                    }
                                }
                            }
                        }
                        else if(FilterCodeGroupType == CDRFilterCodeGroupType.InspResult)
                        {
                            // Same link-then-load pattern for inspection results, deduplicated by
                            // code.
                            result = inspResultGroupLink.Load(opCollection);
                        
                            foreach(IInspectionResultGroupLink supportCode in inspResultGroupLink)
                            {
                                IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.TradeLicense.InspectionResult", CurrentUser);
                                oCode.Code = supportCode.InspectionResult.Code;
                                result += oCode.LoadByKey();

                                if(result.IsSuccess && result.IsNoDataFound == false)
                                {
                                    IComponent iComp = null;

                                    filteredCollection.FindByKey(oCode.Code, ref iComp);

                                    if(iComp == null)
                                    {
                                        filteredCollection.Add(oCode);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No group narrowing here: the conditions go on the code entity itself,
                        // such as FieldName.Code. Every code of the kind that matches the search
                        // boxes and the date filter is listed.
                        if(SearchCode.Trim() != "")
                        {
                            opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", FieldName + ".Code", ComparisonOperator.Like, SearchCode));
                        }
                        if(SearchDescription.Trim() != "")
                        {
                            opCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", FieldName + ".Description", ComparisonOperator.Like, SearchDescription));
                        }

                        string sAdvancedCheckbox = GetDecoratedName("cbEffectiveOnly");
                        if(sAdvancedCheckbox == null || (bool)GetControlValue(sAdvancedCheckbox))
                        {
                            DBOperativeCollection effectiveOnlyOpCollection = new DBOperativeCollection();

                            effectiveOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", FieldName + ".EffectiveDate", ComparisonOperator.NotEq, "null"));
                            effectiveOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", FieldName + ".EffectiveDate", ComparisonOperator.LtEq, ServerApplication.GetDateToday()));
                            opCollection.Add(new IDOpNestCollection(effectiveOnlyOpCollection, Concatinator.And, Concatinator.None));

                            DBOperativeCollection expireOnlyOpCollection = new DBOperativeCollection();

                            expireOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", FieldName + ".ExpireDate", ComparisonOperator.NotEq, "null"));
                            expireOnlyOpCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", FieldName + ".ExpireDate", ComparisonOperator.Gt, ServerApplication.GetDateToday()));
                            opCollection.Add(new IDOpNestCollection(expireOnlyOpCollection, Concatinator.And, Concatinator.None));
                        }

                        // filteredCollection is the collection InitView registered for this kind,
                        // so its own Load decides which table is queried.
                        result = filteredCollection.Load(opCollection);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reloads the code collection from the search controls, then redraws the grid from it. The
        /// reload result is kept and the grid refresh result is combined with it.
        /// </summary>
        private Result RefreshCodeGrid()
        {
            Result result = Result.Success;
            
            result = LoadFilterCode(false);

            GridState g = (GridState)GetControlValue("gFilterCodePopup");
            if(g != null)
            {
                result += g.Refresh(true);
            }
            
            return result;
        }

        /// <summary>
        /// Reads the added grid row into a new component of the current kind and adds it when
        /// validation passes. After success, the grid's pending edits are accepted and the grid is
        /// refreshed without reloading the collection. OnRowChange and OnRowDelete instead reload
        /// through RefreshCodeGrid.
        /// </summary>
        public Result OnRowAdd()
        {
            Result result = Result.Success;

            if(FilterCodeGroupType == CDRFilterCodeGroupType.LicCat)
            {
                ILicenseCategory oCode = (ILicenseCategory)NewComponent("Welririx.CDR.TradeLicense.LicenseCategory", CurrentUser.UserInfo);

                // ValidateLicenseCategory fills oCode from the first added row. A false return
                // skips the Add, and a blank code has already posted a validation message on the
                // grid.
                if(ValidateLicenseCategory(oCode))
                {
                    result = oCode.Add();
                }
            }
            else if(FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
            {
                IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.TradeLicense.ReviewResult", CurrentUser.UserInfo);

                if(ValidateReviewResult(oCode))
                {
                    result = oCode.Add();
                }
            }
            else if(FilterCodeGroupType == CDRFilterCodeGroupType.InspResult)
            {
                IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.TradeLicense.InspectionResult", CurrentUser.UserInfo);

                if(ValidateInspectionResult(oCode))
                {
                    result = oCode.Add();
                }
            }

            if(result.IsSuccess)
            {
                GridState g = (GridState)GetControlValue("gFilterCodePopup");
                if(g != null)
                {
                    result = g.AcceptEdits();

                    if(result.IsSuccess)
                    {
                        g.Refresh(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the first updated row into a component loaded by its code and saves it with
        /// Update. On success the grid's edits are accepted and RefreshCodeGrid reloads the
        /// collection from the search controls, so the edited row is shown as stored.
        /// </summary>
        public Result OnRowChange()
        {
            Result result = Result.Success;

            if(FilterCodeGroupType == CDRFilterCodeGroupType.LicCat)
            {
                ILicenseCategory oCode = (ILicenseCategory)NewComponent("Welririx.CDR.TradeLicense.LicenseCategory", CurrentUser.UserInfo);

                if(ValidateLicenseCategory(oCode))
                {
                    result = oCode.Update();
                }
            }
            else if(FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
            {
                IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.TradeLicense.ReviewResult", CurrentUser.UserInfo);

                if(ValidateReviewResult(oCode))
                {
                    result = oCode.Update();
                }
            }
            else if(FilterCodeGroupType == CDRFilterCodeGroupType.InspResult)
            {
                IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.TradeLicense.InspectionResult", CurrentUser.UserInfo);

                if(ValidateInspectionResult(oCode))
                {
                    result = oCode.Update();
                }
            }

            if(result.IsSuccess)
            {
                GridState g = (GridState)GetControlValue("gFilterCodePopup");
                if(g != null)
                {
                    result = g.AcceptEdits();
                    
                    if(result.IsSuccess)
                    {
                        result = RefreshCodeGrid();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes only the first key in the grid's DeletedKeys. The record is loaded by that code
        /// and deleted if found, and a code that no longer exists is skipped. The grid is reloaded
        /// afterwards whenever result is a success, including when no row was deleted.
        /// </summary>
        public Result OnRowDelete()
        {
            Result result = Result.Success;

            GridState grid = (GridState)GetControlValue("gFilterCodePopup");
            if(grid != null && grid.DeletedKeys.Count > 0 )
            {
                if(FilterCodeGroupType == CDRFilterCodeGroupType.LicCat)
                {
                    ILicenseCategory oCode = (ILicenseCategory)NewComponent("Welririx.CDR.TradeLicense.LicenseCategory", CurrentUser.UserInfo);
                    // Grid keys are codes, so the key is turned into a string and used as the
                    // lookup code.
                    oCode.Code = grid.DeletedKeys[0].ToString();

                    result = oCode.LoadByKey();

                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        result = oCode.Delete();
                    }
                }
                else if(FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
                {
                    IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.TradeLicense.ReviewResult", CurrentUser.UserInfo);
                    oCode.Code = grid.DeletedKeys[0].ToString();
                    result = oCode.LoadByKey();

                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        result = oCode.Delete();
                    }
                }
                else if(FilterCodeGroupType == CDRFilterCodeGroupType.InspResult)
                {
                    IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.TradeLicense.InspectionResult", CurrentUser.UserInfo);
                    oCode.Code = grid.DeletedKeys[0].ToString();
                    result = oCode.LoadByKey();

                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        result = oCode.Delete();
                    }
                }
            }

            if(result.IsSuccess)
            {
                result = RefreshCodeGrid();
            }

            return result;
        }
        #endregion



        #region Validate Functions

        /// <summary>
        /// Copies the first added row, or else the first updated row, of the grid into oCode and
        /// returns whether it passed. Added rows need a non-blank code. Updated rows must match a
        /// stored code, which is loaded first so fields not shown in the grid keep their stored
        /// values. Returns false without a grid state.
        /// </summary>
        private bool ValidateLicenseCategory(ILicenseCategory oCode)
        {
            Result result = Result.Success;
            bool isNoError = true;
            GridState grid = (GridState)GetControlValue("gFilterCodePopup");

            if(grid != null)
            {
                if(oCode == null)
                {
                    oCode = (ILicenseCategory)NewComponent("Welririx.CDR.TradeLicense.LicenseCategory", CurrentUser.UserInfo);
                }
                 
                if(grid.AddedRows.Count > 0)
                {
                    string code = grid.AddedRows[0].Cells["gcCode"].Value.ToString();
                    string desc = grid.AddedRows[0].Cells["gcDescription"].Value.ToString();
                    // Date cells go through Converter.CastToString, and an empty date string is
                    // turned into DateTime.MinValue below. Code and description call ToString on
                    // the cell value directly.
                    string effectivedate = Converter.CastToString(grid.AddedRows[0].Cells["gcEffectiveDate"].Value);
                    string expiredate = Converter.CastToString(grid.AddedRows[0].Cells["gcExpireDate"].Value);

                    if(code.Trim() == "")
                    {
                        isNoError = false;
                        // The message is attached to the grid's gcCode column and false is
                        // returned, so the caller does not run Add.
                        SetValidationMessage("grid!gcCode", "Enter a code.");
                    }
                    else
                    {
                        oCode.Code = code;
                        oCode.Description = desc;
                        // An empty date cell is stored as DateTime.MinValue. Other text is parsed
                        // with DateTime.Parse, so it must be in a format the current culture
                        // accepts.
                        oCode.EffectiveDate = effectivedate.Length > 0 ? DateTime.Parse(effectivedate) : DateTime.MinValue;
                        oCode.ExpireDate = expiredate.Length > 0 ? DateTime.Parse(expiredate) : DateTime.MinValue;
                    }
                }
                else if(grid.UpdatedRows.Count >0)
                {
                    string code = grid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
                    oCode.Code = code;
                    // The stored record is loaded first. If the code is not found, the row is
                    // rejected with a message instead of being updated.
                    result = oCode.LoadByKey();

                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        string desc = grid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
                        string effectivedate = Converter.CastToString(grid.UpdatedRows[0].Cells["gcEffectiveDate"].Value);
                        string expiredate = Converter.CastToString(grid.UpdatedRows[0].Cells["gcExpireDate"].Value);

                        oCode.Code = code;
                        oCode.Description = desc;
                        oCode.EffectiveDate = effectivedate.Length > 0 ? DateTime.Parse(effectivedate) : DateTime.MinValue;
                        oCode.ExpireDate = expiredate.Length > 0 ? DateTime.Parse(expiredate) : DateTime.MinValue;
                    }
                    else
                    {
                        isNoError = false;
                        SetValidationMessage("grid!gcCode", "Cannot find updating code.");
                    }
                }
            }
            else
            {
                isNoError = false;
            }

            return isNoError;
        }

        /// <summary>
        /// Same rules as ValidateLicenseCategory, applied to review results. The first added row
        /// needs a non-blank code, the first updated row must match a stored code, and empty date
        /// cells become DateTime.MinValue.
        /// </summary>
        private bool ValidateReviewResult(IReviewResult oCode)
        {
            Result result = Result.Success;
            bool isNoError = true;
            GridState grid = (GridState)GetControlValue("gFilterCodePopup");

            if(grid != null)
            {
                if(oCode == null)
                {
                    oCode = (IReviewResult)NewComponent("Welririx.CDR.TradeLicense.ReviewResult", CurrentUser.UserInfo);
                }
                 
                if(grid.AddedRows.Count > 0)
                {
                    string code = grid.AddedRows[0].Cells["gcCode"].Value.ToString();
                    string desc = grid.AddedRows[0].Cells["gcDescription"].Value.ToString();
                    string effectivedate = Converter.CastToString(grid.AddedRows[0].Cells["gcEffectiveDate"].Value);
                    string expiredate = Converter.CastToString(grid.AddedRows[0].Cells["gcExpireDate"].Value);

                    if(code.Trim() == "")
                    {
                        isNoError = false;
                        SetValidationMessage("grid!gcCode", "Enter a code.");
                    }
                    else
                    {
                        oCode.Code = code;
                        oCode.Description = desc;
                        oCode.EffectiveDate = effectivedate.Length > 0 ? DateTime.Parse(effectivedate) : DateTime.MinValue;
                        oCode.ExpireDate = expiredate.Length > 0 ? DateTime.Parse(expiredate) : DateTime.MinValue;
                    }
                }
                else if(grid.UpdatedRows.Count >0)
                {
                    string code = grid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
                    oCode.Code = code;
                    result = oCode.LoadByKey();

                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        string desc = grid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
                        string effectivedate = Converter.CastToString(grid.UpdatedRows[0].Cells["gcEffectiveDate"].Value);
                        string expiredate = Converter.CastToString(grid.UpdatedRows[0].Cells["gcExpireDate"].Value);

                        oCode.Code = code;
                        oCode.Description = desc;
                        oCode.EffectiveDate = effectivedate.Length > 0 ? DateTime.Parse(effectivedate) : DateTime.MinValue;
                        oCode.ExpireDate = expiredate.Length > 0 ? DateTime.Parse(expiredate) : DateTime.MinValue;
                    }
                    else
                    {
                        isNoError = false;
                        SetValidationMessage("grid!gcCode", "Cannot find updating code.");
                    }
                }
            }
            else
            {
                isNoError = false;
            }

            return isNoError;
        }

        /// <summary>
        /// Same rules for inspection results, used by OnRowAdd and OnRowChange when the kind is
        /// InspResult.
        /// </summary>
        private bool ValidateInspectionResult(IInspectionResult oCode)
        {
            Result result = Result.Success;
            bool isNoError = true;
            GridState grid = (GridState)GetControlValue("gFilterCodePopup");

            if(grid != null)
            {
                if(oCode == null)
                {
                    oCode = (IInspectionResult)NewComponent("Welririx.CDR.TradeLicense.InspectionResult", CurrentUser.UserInfo);
                }
                 
                if(grid.AddedRows.Count > 0)
                {
                    string code = grid.AddedRows[0].Cells["gcCode"].Value.ToString();
                    string desc = grid.AddedRows[0].Cells["gcDescription"].Value.ToString();
                    string effectivedate = Converter.CastToString(grid.AddedRows[0].Cells["gcEffectiveDate"].Value);
                    string expiredate = Converter.CastToString(grid.AddedRows[0].Cells["gcExpireDate"].Value);

                    if(code.Trim() == "")
                    {
                        isNoError = false;
                        SetValidationMessage("grid!gcCode", "Enter a code.");
                    }
                    else
                    {
                        oCode.Code = code;
                        oCode.Description = desc;
                        oCode.EffectiveDate = effectivedate.Length > 0 ? DateTime.Parse(effectivedate) : DateTime.MinValue;
                        oCode.ExpireDate = expiredate.Length > 0 ? DateTime.Parse(expiredate) : DateTime.MinValue;
                    }
                }
                else if(grid.UpdatedRows.Count >0)
                {
                    string code = grid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
                    oCode.Code = code;
                    result = oCode.LoadByKey();

                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        string desc = grid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
                        string effectivedate = Converter.CastToString(grid.UpdatedRows[0].Cells["gcEffectiveDate"].Value);
                        string expiredate = Converter.CastToString(grid.UpdatedRows[0].Cells["gcExpireDate"].Value);

                        oCode.Code = code;
                        oCode.Description = desc;
                        oCode.EffectiveDate = effectivedate.Length > 0 ? DateTime.Parse(effectivedate) : DateTime.MinValue;
                        oCode.ExpireDate = expiredate.Length > 0 ? DateTime.Parse(expiredate) : DateTime.MinValue;
                    }
                    else
                    {
                        isNoError = false;
                        SetValidationMessage("grid!gcCode", "Cannot find updating code.");
                    }
                }
            }
            else
            {
                isNoError = false;
            }

            return isNoError;
        }
        #endregion
    }
}
