using System;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.Core.Location;
using Welririx.UI.Web.Events;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Security;
using Welririx;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// This is maintenance Applet for FilterGroup, which is used to group code types.
    /// </summary>
    public class TradeFilterCodeTypeManagerApplet : VisualApplet
    {
        /// <summary>
        /// Session key for the ID of the control that opened a code popup. Prefixing the applet's
        /// InstanceId keeps the keys of separate applet instances apart; an instance "A7", for
        /// example, uses "A7_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }
        /// <summary>
        /// CompList ID of the FilterGroup component that the create, modify and delete group
        /// handlers share; OnCreateGroupSave saves whatever values are left on this instance.
        /// </summary>
        const string m_GroupId = "FilterGroup";
        /// <summary>
        /// Further FilterGroup instances, registered in SetDefaultValues under their own CompList
        /// IDs next to m_GroupId.
        /// </summary>
        const string m_LLGroupId = "LLFilterGroup";
        const string m_RRGroupId = "RRFilterGroup";
        const string m_IRGroupId = "IRFilterGroup";

        /// <summary>
        /// Each of these six strings is both the CompList ID of a link collection and the text
        /// AddGridRows searches for inside a grid's Bind, so the two uses must stay in step if one
        /// is renamed.
        /// </summary>
        const string m_LicTypeGroupLinkColl = "LicTypeGroupLinkCollection";
        const string m_LicenseCategoryGroupLinkColl = "LicenseCategoryGroupLinkCollection";
        const string m_ReviewTypeGroupLinkColl = "ReviewTypeGroupLinkCollection";
        const string m_ReviewResultGroupLinkColl = "ReviewResultGroupLinkCollection";
        const string m_InspectionTypeGroupLinkColl = "InspectionTypeGroupLinkCollection";
        const string m_InspectionResultGroupLinkColl = "InspectionResultGroupLinkCollection";
        /// <summary>
        /// State key for the FilterGroupKey of the group whose code grid is open. LoadGrid sets it,
        /// CloseGrid and CleanUpStateSettings clear it, and every link add or delete handler stops
        /// with "Cannot find selected group key" when it is absent.
        /// </summary>
        const string m_CurrentGroupKey = "CurrentGroupKey";
        /// <summary>
        /// Control ID of the filter group tree, used both to read its TreeSelectionState and as the
        /// target of every tree command sent to the page.
        /// </summary>
        const string m_treeId = "trFilterGroupTree";
        const string m_cvGroupId = "LicType";
        const string m_cvTypeCollId = "CodeViolationTypeCollection";
        const string m_inspCVGroupId = "InspectionTypeCodeViolationGroup";
        const string m_revCVGroupId = "ReviewTypeCodeViolationGroup";

        const string m_root_id = "";

        public TradeFilterCodeTypeManagerApplet()
        {

        }

        /// <summary>
        ///  This is the url for applet .aspx page
        /// </summary>
        protected override string PageUrl
        {
            // Built from PagePath like the grid controls and the group dialog used below, so all
            // of them resolve under the same folder.
            get
            {
                return PagePath + "/TradeFilterCodeTypeManagerTree.aspx";
            }
        }

        /// <summary>
        /// Clean up information cache in states,validation message and view grids.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first, then the keys this applet writes are dropped: the
            // dialog mode and node, the popup source key and the current group key.
            base.CleanUpStateSettings();
            ClearStateValue("CurrentMode");
            ClearStateValue("ActionNodeId");
            this.ClearStateValue(SessionPopupSource);
            this.ClearStateValue(m_CurrentGroupKey);
            this.ClearStateValue("TypeKey");
            this.ClearStateValue("AddOrUpdate");
        }

        /// <summary>
        /// Load default components.
        /// </summary>
        /// <returns>Result</returns>
        protected override Result SetDefaultValues()
        {
            // Starts as success, so if base.SetDefaultValues throws before assigning, the error is
            // shown through OpenErrorBox and a success result is still returned.
            Result lResult = Result.Success;
            // Clear the state value
            ClearStateValue("TypeKey");
            try
            {
                // The components below are registered only when the base step succeeds; a failed
                // base result is returned with nothing added.
                lResult = base.SetDefaultValues();
                if (lResult.IsSuccess)
                {
                    // Each block creates a component only when CompList has nothing under that ID,
                    // so a repeated call keeps the existing instance and whatever it has loaded. A
                    // null from NewComponent is skipped and leaves the ID unregistered, which the
                    // later handlers treat as a missing component.
                    if (this.CompList.GetByID(m_GroupId) == null)
                    {
                        IFilterGroup lGroup = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FilterGroup", null, this.CurrentUser);
                        if (lGroup != null)
                        {
                            this.CompList.Add(lGroup, m_GroupId);
                        }
                    }

                    if (this.CompList.GetByID(m_LLGroupId) == null)
                    {
                        IFilterGroup lGroup = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FilterGroup", null, this.CurrentUser);
                        if (lGroup != null)
                        {
                            this.CompList.Add(lGroup, m_LLGroupId);
                        }
                    }

                    if (this.CompList.GetByID(m_RRGroupId) == null)
                    {
                        IFilterGroup lGroup = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FilterGroup", null, this.CurrentUser);
                        if (lGroup != null)
                        {
                            this.CompList.Add(lGroup, m_RRGroupId);
                        }
                    }

                    if (this.CompList.GetByID(m_IRGroupId) == null)
                    {
                        IFilterGroup lGroup = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FilterGroup", null, this.CurrentUser);
                        if (lGroup != null)
                        {
                            this.CompList.Add(lGroup, m_IRGroupId);
                        }
                    }

                    // The six link collections back the code grids; LoadGrid and the add and
                    // delete handlers fetch them by these same IDs and reload them in place.
                    if (this.CompList.GetByID(m_LicTypeGroupLinkColl) == null)
                    {
                        ILicTypeGroupLinkCollection lLinkColl = (ILicTypeGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicTypeGroupLinkCollection", null, this.CurrentUser);
                        if (lLinkColl != null)
                        {
                            this.CompList.Add(lLinkColl, m_LicTypeGroupLinkColl);
                        }
                    }

                    if (this.CompList.GetByID(m_LicenseCategoryGroupLinkColl) == null)
                    {
                        ILicenseCategoryGroupLinkCollection lLinkColl = (ILicenseCategoryGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicenseCategoryGroupLinkCollection", null, this.CurrentUser);
                        if (lLinkColl != null)
                        {
                            this.CompList.Add(lLinkColl, m_LicenseCategoryGroupLinkColl);
                        }
                    }
                    if (this.CompList.GetByID(m_ReviewTypeGroupLinkColl) == null)
                    {
                        IReviewTypeGroupLinkCollection lLinkColl = (IReviewTypeGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewTypeGroupLinkCollection", null, this.CurrentUser);
                        if (lLinkColl != null)
                        {
                            this.CompList.Add(lLinkColl, m_ReviewTypeGroupLinkColl);
                        }
                    }

                    if (this.CompList.GetByID(m_ReviewResultGroupLinkColl) == null)
                    {
                        IReviewResultGroupLinkCollection lLinkColl = (IReviewResultGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewResultGroupLinkCollection", null, this.CurrentUser);
                        if (lLinkColl != null)
                        {
                            this.CompList.Add(lLinkColl, m_ReviewResultGroupLinkColl);
                        }
                    }

                    if (this.CompList.GetByID(m_InspectionTypeGroupLinkColl) == null)
                    {
                        IInspectionTypeGroupLinkCollection lLinkColl = (IInspectionTypeGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionTypeGroupLinkCollection", null, this.CurrentUser);
                        if (lLinkColl != null)
                        {
                            this.CompList.Add(lLinkColl, m_InspectionTypeGroupLinkColl);
                        }
                    }

                    if (this.CompList.GetByID(m_InspectionResultGroupLinkColl) == null)
                    {
                        IInspectionResultGroupLinkCollection lLinkColl = (IInspectionResultGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionResultGroupLinkCollection", null, this.CurrentUser);
                        if (lLinkColl != null)
                        {
                            this.CompList.Add(lLinkColl, m_InspectionResultGroupLinkColl);
                        }
                    }                
                }
            }
            catch (Exception ex1)
            {
                // Any exception during registration is shown to the user instead of being
                // rethrown, and whatever had already been registered stays in CompList.
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Approve the View be initialized
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            // Only points the view at the tree page; the tree roots themselves are sent by
            // InitialLoad.
            return SetViewPage(PageUrl);
        }

		/// <summary>
		/// Intial load tree grid for different filter groups
		/// </summary>
		/// <returns>Result</returns>
        protected override Result InitialLoad()
        {
            Result lResult = Result.Success;

            try
            {
                // The base load runs before the roots are sent, each InitialFilterGroup result is
                // combined into lResult with +=, and the three roots are sent in the order LL, RR,
                // IR.
                lResult = base.InitialLoad();

                // The first argument becomes part of the root ID, so "LL" gives "CAT_LLRoot", the
                // value OnCreateGroupSave and OnConfirmDeleteGroup compare against when choosing
                // or finding a group type.
                lResult += InitialFilterGroup("LL", "License Type - License Category", "none");
                lResult += InitialFilterGroup("RR", "Review - Result", "none");
                lResult += InitialFilterGroup("IR", "Inspection - Result", "none");
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }

            return lResult;
        }

        /// <summary>
        /// Load tree grid for filter group
        /// </summary>
        /// <param name="RootNodeTextIndex">filter group type</param>
        /// <param name="DisplayText">DipslayText of tree node</param>
        /// <param name="imageFile">image used used for that filter group</param>
        /// <returns>Result</returns>
        protected Result InitialFilterGroup(string RootNodeTextIndex, string DisplayText, string imageFile)
        {
            Result lResult = Result.Success;

            // Root ID is "CAT_" + index + "Root"; LoadChildren routes any "CAT_" ID to
            // LoadCategoryNode, which strips the prefix and switches on the upper-cased remainder.
            TreeNodeWeb lRoot = new TreeNodeWeb("CAT_" + RootNodeTextIndex + "Root", DisplayText);
            lRoot.IconUrl = "none";
            // Roots start collapsed; their group children are added later, when MakeTree passes
            // the root ID to LoadChildren.
            lRoot.IsInitiallyExpanded = false;
            // Only root nodes carry the "Create a group" command, so the ActionNodeId that
            // OnCreateGroup saves is always one of the three root IDs.
            MenuCommand lCreateGrp = new MenuCommand("Create a group", "OnCreateGroup");
            lRoot.ContextMenu.Add(lCreateGrp);
            lResult += Page.AddCommand(new CmdAddRootTreeNode(m_treeId, lRoot));

            // Load the existing filter group records.
            IFilterGroupCollection lCollFilterGrp = (IFilterGroupCollection)NewComponent("Welririx.CDR.TradeLicense.FilterGroupCollection", CurrentUser);
            // The collection is loaded here only to learn whether this root has any groups at all;
            // its records are not turned into nodes at this point.
            if (lCollFilterGrp != null)
            {
                // setup DBOperative for init load
                DBOperativeCollection lDBOperativeColl = new DBOperativeCollection();
				// define the group type
				if (RootNodeTextIndex == "LL")
				{
                
					// The three indexes map to the three CDRFilterCodeGroupType values; an index
					// other than LL, RR or IR adds no filter, so the load would then cover every
					// group type.
					lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.LicenseTypeLicenseCategory));

				}
				else if (RootNodeTextIndex == "RR")
				{
					lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.ReviewTypeResult));
				}
				else if (RootNodeTextIndex == "IR")
				{
					lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.InspectionTypeResult));
				}

				// When the load finds nothing, the root is sent CmdNoMoreTreeNodes and shown as
				// childless; otherwise it stays expandable and LoadCategoryNode adds the groups
				// later.
				lResult += lCollFilterGrp.Load(lDBOperativeColl);
                if (lResult.IsSuccess && lResult.IsNoDataFound)
                {
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, lRoot.NodeId));
                }
            }

            return lResult;
        }

        #region Events From ASPX
        /// <summary>
        /// Call child Applet to choose review Result code.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnReviewResPopup()
        {
            Result lResult = Result.Success;

            // Remembers which control opened the popup so OnResultPopupClosed can write the chosen
            // code back into it; the key is unique to this applet instance through
            // SessionPopupSource.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            // The control's current text becomes the Code of a new ReviewResult component, which
            // is handed to the child applet as its parameter.
            string lCode = (string)GetControlValue(VContext.SourceID);

            IReviewResult lReviewResult = (IReviewResult)NewComponent("Welririx.CDR.TradeLicense.ReviewResult");
            lReviewResult.Code = lCode;
            // OnResultPopupClosed is registered as the callback that receives the values the child
            // applet returns when it closes.
            lResult = CallChildApplet(
                //Child VisualPRJComponent Name
                "Welririx.CDR.TradeLicense.TradeReviewResultCodePopupApplet",

                //Method to be executed after child applet closed.
                new EventDelegate(this.OnResultPopupClosed),

                //Params passed to child applet.
                lReviewResult);

            return lResult;
        }

        /// <summary>
        /// Retrieve review Result code chosen in child Applet.
        /// </summary>
        /// <param name="info">information return by child Applet</param>
        /// <returns>Result</returns>
        public Result OnResultPopupClosed(params object[] info)
        {
            Result lResult = Result.Success;

            // Check if there's gridstate result returned by child applet.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[this.SessionPopupSource] != null)
            {
                // Runs only when the child returned a GridState and the source ID is still in
                // session. The entry is removed before use, so a second close callback finds no
                // source and changes nothing.
                string lSourceValue = (string)VContext.Session[this.SessionPopupSource];
                // Remove the Source from session
                VContext.Session.Remove(this.SessionPopupSource);

                GridState lGrid = info[0] as GridState;
                // A null SelectedKey leaves the control unchanged; otherwise the key is converted
                // to a string and written into the control recorded in session.
                if (lGrid.SelectedKey != null)
                {
                    lResult = SetControlValue(
                        lSourceValue,
                        Converter.CastToString(lGrid.SelectedKey));
                }
            }

            return lResult;
        }

        /// <summary>
        /// Call child Applet to choose inspection Result code.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnInspectionResPopup()
        {
            Result lResult = Result.Success;

            // Same flow as OnReviewResPopup, but for inspection result codes, with
            // OnInspResultPopupClosed as the callback.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            string lCode = (string)GetControlValue(VContext.SourceID);

            // The current control text is passed to the child applet as the Code of a new
            // InspectionResult component.
            IInspectionResult lInspectionResult = (IInspectionResult)NewComponent("Welririx.CDR.TradeLicense.InspectionResult");
            lInspectionResult.Code = lCode;
            lResult = CallChildApplet(
                //Child VisualPRJComponent Name
                "Welririx.CDR.TradeLicense.TradeInspectionResultCodePopupApplet",

                //Method to be executed after child applet closed.
                new EventDelegate(this.OnInspResultPopupClosed),

                //Params passed to child applet.
                lInspectionResult);

            return lResult;
        }

        /// <summary>
        /// Retrieve inspection Result code chosen in child Applet.
        /// </summary>
        /// <param name="info">information return by child Applet</param>
        /// <returns>Result</returns>
        public Result OnInspResultPopupClosed(params object[] info)
        {
            Result lResult = Result.Success;

            // Check if there's gridstate result returned by child applet.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[this.SessionPopupSource] != null)
            {
                // Mirrors OnResultPopupClosed: the session source is consumed once and the
                // selected key, when present, is written back into that control as text.
                string lSourceValue = (string)VContext.Session[this.SessionPopupSource];
                // Remove the Source from session
                VContext.Session.Remove(this.SessionPopupSource);

                GridState lGrid = info[0] as GridState;
                if (lGrid.SelectedKey != null)
                {
                    lResult = SetControlValue(
                        lSourceValue,
                        Converter.CastToString(lGrid.SelectedKey));
                }
            }

            return lResult;
        }
        
        /// <summary>
        /// Replace the Bind property in order to locate the controls for grids
        /// </summary>
        /// <param name="grid">GridState</param>
        /// <returns>Result</returns>
        protected override Result AddGridRows(GridState grid)
        {
            Result lResult = Result.Success;

            // IndexOf > -1 means the collection ID appears anywhere in the grid's Bind. The tests
            // are independent and each overwrites lResult, so a Bind containing two of the names
            // would run both handlers and return only the last result; when none match, Success is
            // returned and nothing is added.
            if (grid.Bind.IndexOf(m_LicTypeGroupLinkColl) > -1)
            {
                lResult = AddLicTypeGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_LicenseCategoryGroupLinkColl) > -1)
            {
                lResult = AddLicenseCategoryGroupLinkGridRow(grid);
            }
            if (grid.Bind.IndexOf(m_ReviewTypeGroupLinkColl) > -1)
            {
                lResult = AddReviewTypeGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_ReviewResultGroupLinkColl) > -1)
            {
                lResult = AddReviewResultGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_InspectionTypeGroupLinkColl) > -1)
            {
                lResult = AddInspectionTypeGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_InspectionResultGroupLinkColl) > -1)
            {
                lResult = AddInspectionResultGroupLinkGridRow(grid);
            }           

            return lResult;
        }

        /// <summary>
        /// This method loads the Group Grid for different filter groups
        /// </summary>
        public void LoadGrid()
        {
            try
            {
                Result lResult = Result.Success;

                // Look at the source of the event to see what type of grid to load.
                TreeSelectionState lSelectionState = GetControlValue(m_treeId) as TreeSelectionState;

                // A missing selection state does nothing. A selected node that is not a code node,
                // such as a root or a group, closes any open grid and clears the current group
                // key.
                if (lSelectionState != null)
                {
                    string lActionNodeId = lSelectionState.ActionNodeId;
                    if (lActionNodeId.StartsWith("CODE_"))
                    {
                        // The group name lies between the "CODE_" prefix and the first "¯": for
                        // "CODE_North¯LicenseTypeLL", IndexOf("¯") is 10, so Substring(5, 5) gives
                        // "North". A name that itself contains "¯" is cut at that point, and an ID
                        // without "¯" makes Substring throw, which the catch below shows as an
                        // error box.
                        string lGroupName = lActionNodeId.Substring(5, lActionNodeId.IndexOf("¯") - 5); //5 takes "CODE_" off the beginning
                        IFilterGroup lFilterGroup = (IFilterGroup)NewComponent("Welririx.CDR.TradeLicense.FilterGroup", CurrentUser);
                        if (lFilterGroup != null)
                        {
                            // The group is looked up by the Name set here; a failed lookup or a
                            // name with no stored group falls to "Invalid Group Name." and leaves
                            // both the grid and the state key untouched.
                            lFilterGroup.Name = lGroupName;
                            lResult = lFilterGroup.LoadByID();
                            // The key is saved before the node kind is examined, so the add and
                            // delete handlers act on this group even when a blank message view is
                            // shown instead of a grid.
                            if (lResult.IsSuccess && !lResult.IsNoDataFound)
                            {
                                // Keep the FilterGroupKey in state for following usage.
                                this.SaveStateValue(m_CurrentGroupKey, lFilterGroup.FilterGroupKey);
                                // setup DBOperative for init load
                                DBOperativeCollection lDBOperativeColl = new DBOperativeCollection();
                                // The node ID suffix picks the grid. Each branch clears the
                                // matching collection, reloads it filtered on the group name and
                                // swaps the matching .ascx into the uccFilterCodeType placeholder;
                                // Clear runs before Load so the collection starts empty.
                                if (lActionNodeId.EndsWith("¯LicenseTypeLL"))
                                {
                                    // License type links are listed whatever ShowAllCode holds;
                                    // only the second code list of each group type checks that
                                    // flag.
                                    ILicTypeGroupLinkCollection lLinkColl = (ILicTypeGroupLinkCollection)CompList.GetByID(m_LicTypeGroupLinkColl);
                                    if (lLinkColl != null)
                                    {
                                        lLinkColl.Clear();
                                        lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "LicTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equal, lGroupName));
                                        lLinkColl.Load(lDBOperativeColl);

                                        SwapView("uccFilterCodeType", PagePath + "/TradeLicTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load LicTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if (lActionNodeId.EndsWith("¯LicenseCategoryLL"))
                                {
                                    // For the second code list, a group flagged ShowAllCode, which
                                    // the tree labels "(ALL)", gets TradeBlankMsg.ascx instead of
                                    // a link grid, and its collection is not reloaded.
                                    if (!lFilterGroup.ShowAllCode)
                                    {
                                        ILicenseCategoryGroupLinkCollection lLinkColl = (ILicenseCategoryGroupLinkCollection)CompList.GetByID(m_LicenseCategoryGroupLinkColl);
                                        if (lLinkColl != null)
                                        {
                                            lLinkColl.Clear();
                                            lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "LicenseCategoryGroupLink.FilterGroup.Name", ComparisonOperator.Equal, lGroupName));
                                            lLinkColl.Load(lDBOperativeColl);

                                            SwapView("uccFilterCodeType", PagePath + "/TradeLicenseCategoryGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load LicenseCategoryGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType", PagePath + "/TradeBlankMsg.ascx");
                                    }
                                }
                                else if (lActionNodeId.EndsWith("¯ReviewTypeRR"))
                                {
                                    // Review type links are listed regardless of ShowAllCode, like
                                    // license types.
                                    IReviewTypeGroupLinkCollection lLinkColl = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
                                    if (lLinkColl != null)
                                    {
                                        lLinkColl.Clear();
                                        lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equal, lGroupName));
                                        lLinkColl.Load(lDBOperativeColl);

                                        SwapView("uccFilterCodeType", PagePath + "/TradeReviewTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load ReviewTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if (lActionNodeId.EndsWith("¯ResultRR"))
                                {
                                    // Same ShowAllCode rule as the license category branch,
                                    // applied here to review results.
                                    if (!lFilterGroup.ShowAllCode)
                                    {
                                        IReviewResultGroupLinkCollection lLinkColl = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                                        if (lLinkColl != null)
                                        {
                                            lLinkColl.Clear();
                                            lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewResultGroupLink.FilterGroup.Name", ComparisonOperator.Equal, lGroupName));
                                            lLinkColl.Load(lDBOperativeColl);

                                            SwapView("uccFilterCodeType", PagePath + "/TradeReviewResultGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load ReviewResultGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType", PagePath + "/TradeBlankMsg.ascx");
                                    }
                                }
                                else if (lActionNodeId.EndsWith("¯InspectionTypeIR"))
                                {
                                    // Inspection type links are listed regardless of ShowAllCode.
                                    IInspectionTypeGroupLinkCollection lLinkColl = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
                                    if (lLinkColl != null)
                                    {
                                        lLinkColl.Clear();
                                        lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "InspectionTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equal, lGroupName));
                                        lLinkColl.Load(lDBOperativeColl);

                                        SwapView("uccFilterCodeType", PagePath + "/TradeInspectionTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load InspectionTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if (lActionNodeId.EndsWith("¯ResultIR"))
                                {
                                    // Same ShowAllCode rule, applied here to inspection results.
                                    if (!lFilterGroup.ShowAllCode)
                                    {
                                        IInspectionResultGroupLinkCollection lLinkColl = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
                                        if (lLinkColl != null)
                                        {
                                            lLinkColl.Clear();
                                            lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "InspectionResultGroupLink.FilterGroup.Name", ComparisonOperator.Equal, lGroupName));
                                            lLinkColl.Load(lDBOperativeColl);

                                            SwapView("uccFilterCodeType", PagePath + "/TradeInspectionResultGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load InspectionResultGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType", PagePath + "/TradeBlankMsg.ascx");
                                    }
                                }
                            }
                            else
                            {
                                OpenMessageBox("Invalid Group Name.");
                            }
                        }
                        else
                        {
                            OpenMessageBox("Unable to create filter group component.");
                        }
                    }
                    else
                    {
                        // Any selected node other than a code node hides the grid and clears the
                        // group key through CloseGrid.
                        CloseGrid();
                    }
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
        }

        /// <summary>
        /// This method deletes the filter group.
        /// </summary>
        public Result OnDeleteGroup()
        {
            Result lResult = Result.Success;

            // Only asks for confirmation; the deletion happens in OnConfirmDeleteGroup, which
            // receives the clicked button and reads the tree selection again at that time.
            lResult = OpenMessageBox("Do you want to remove this group?",
                CmdShowMessageBox.MessageBoxType.Query,
                new EventDelegate(this.OnConfirmDeleteGroup),
                CmdShowMessageBox.MessageBoxButton.Yes,
                CmdShowMessageBox.MessageBoxButton.No);

            return lResult;
        }

        /// <summary>
        /// This method deletes the selected group once the removal is confirmed.
        /// </summary>
        public Result OnConfirmDeleteGroup(params object[] obj)
        {
            Result lResult = Result.Success;
            try
            {
                // Proceeds only when the first callback argument reads "Yes", the caption of the
                // confirming button. A null argument array makes obj.Length throw, which the catch
                // shows as an error box.
                if ((obj.Length > 0) && Converter.CastToString(obj[0]).Equals("Yes"))
                {
                    // Works on the shared m_GroupId component, so whatever it held before is
                    // replaced by the group loaded below.
                    IFilterGroup lFilterGrp = (IFilterGroup)CompList.GetByID(m_GroupId);
                    if (lFilterGrp != null)
                    {
                        TreeSelectionState lSelectionState = GetControlValue(m_treeId) as TreeSelectionState;

                        if (lSelectionState != null)
                        {
                            string lActionNodeId = lSelectionState.ActionNodeId;
                            // Group nodes have IDs like "GROUP_North¯LL": IndexOf("¯") is 11, so
                            // Substring(6, 5) gives "North". Delete is offered only on group
                            // nodes, so a "GROUP_" action node is expected here; a root ID has no
                            // "¯" and would throw.
                            string lGroupName = lActionNodeId.Substring(6, lActionNodeId.IndexOf("¯") - 6); //6 takes "GROUP_" off the beginning
                            lFilterGrp.Name = lGroupName;
                            lResult = lFilterGrp.LoadByID();

                            if (lResult.IsSuccess && !lResult.IsNoDataFound)
                            {
                                string lNodeId = "";
                                // The parent root is worked out from GroupType before Delete,
                                // while the record is still loaded. An unmatched type leaves
                                // lNodeId empty, and LoadChildren then matches no prefix and does
                                // nothing.
                                if (lFilterGrp.GroupType == CDRFilterCodeGroupType.LicenseTypeLicenseCategory)
                                {
                                    lNodeId = "CAT_LLRoot";
                                }
                                else if (lFilterGrp.GroupType == CDRFilterCodeGroupType.ReviewTypeResult)
                                {
                                    lNodeId = "CAT_RRRoot";
                                }
                                else if (lFilterGrp.GroupType == CDRFilterCodeGroupType.InspectionTypeResult)
                                {
                                    lNodeId = "CAT_IRRoot";
                                }

                                lResult = lFilterGrp.Delete();

                                if (lResult.IsSuccess)
                                {
                                    // Reloading the parent root resets and rebuilds its group list
                                    // so the deleted node disappears, and CloseGrid hides a grid
                                    // that may have belonged to the deleted group.
                                    LoadChildren(lNodeId);
                                    CloseGrid();
                                }
                            }
                            else
                            {
                                OpenMessageBox("Cannot load selected group.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// This method sets up the modal window to modify a group.
        /// </summary>
        public Result OnModifyGroup()
        {
            Result lResult = Result.Success;
            try
            {
                // The group loaded here stays in the shared m_GroupId component, and
                // OnCreateGroupSave later updates that same instance.
                IFilterGroup lFilterGrp = (IFilterGroup)CompList.GetByID(m_GroupId);
                if (lFilterGrp != null)
                {
                    TreeSelectionState lSelectionState = GetControlValue(m_treeId) as TreeSelectionState;

                    if (lSelectionState != null)
                    {
                        string lActionNodeId = lSelectionState.ActionNodeId;
                        // Same "GROUP_" parsing as in OnConfirmDeleteGroup; for "GROUP_North¯IR"
                        // the name is "North".
                        string lGroupName = lActionNodeId.Substring(6, lActionNodeId.IndexOf("¯") - 6); //6 takes "GROUP_" off the beginning
                        lFilterGrp.Name = lGroupName;
                        lResult = lFilterGrp.LoadByID();
                        if (lResult.IsSuccess && !lResult.IsNoDataFound)
                        {
                            string lNodeId = "";
                            // ActionNodeId is set to the parent root rather than the group node,
                            // so after a successful save the whole group list of that root is
                            // rebuilt and shows the renamed group.
                            if (lFilterGrp.GroupType == CDRFilterCodeGroupType.LicenseTypeLicenseCategory)
                            {
                                lNodeId = "CAT_LLRoot";
                            }
                            else if (lFilterGrp.GroupType == CDRFilterCodeGroupType.ReviewTypeResult)
                            {
                                lNodeId = "CAT_RRRoot";
                            }
                            else if (lFilterGrp.GroupType == CDRFilterCodeGroupType.InspectionTypeResult)
                            {
                                lNodeId = "CAT_IRRoot";
                            }
                            // Mode "UPDATE" sends OnCreateGroupSave down its update path; the
                            // modal window is 450 by 286 and shares its page with group creation.
                            SaveStateValue("ActionNodeId", lNodeId);
                            SaveStateValue("CurrentMode", "UPDATE");
                            lResult = OpenModalWindow(PagePath + "/TradeFilterCodeManagerFilterGroup.aspx", 450, 286, "Modify a Filter Group");

                        }
                        else
                        {
                            OpenMessageBox("Cannot load selected group.");
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// The Action will be executed, when FilterCode Setup is closed
        /// </summary>
        /// <returns></returns>
        public Result OnFilterSetupClosed()
        {
            // Every registered component, including the filter groups and link collections, is
            // dropped before the view closes; SetDefaultValues creates fresh ones when it next
            // runs.
            this.CompList.Clear();
            return CloseView();
        }

        /// <summary>
        /// This method sets up the model window to create a new group.
        /// </summary>
        public Result OnCreateGroup()
        {
            Result lResult = Result.Success;
            try
            {
                IFilterGroup lFilterGrp = (IFilterGroup)CompList.GetByID(m_GroupId);
                if (lFilterGrp != null)
                {
                    // Clearing the shared component empties any group left from an earlier modify
                    // or save, so the dialog starts on a blank record.
                    lFilterGrp.Clear();

                    TreeSelectionState lSelectionState = GetControlValue(m_treeId) as TreeSelectionState;

                    if (lSelectionState != null)
                    {
                        string lActionNodeId = lSelectionState.ActionNodeId;
                        // The root ID saved here later chooses the GroupType in OnCreateGroupSave
                        // and is the node whose children are reloaded after the save.
                        this.SaveStateValue("ActionNodeId", lActionNodeId);
                        this.SaveStateValue("CurrentMode", "ADD");
                        lResult = OpenModalWindow(PagePath + "/TradeFilterCodeManagerFilterGroup.aspx", 450, 286, "Create a Filter Group");
                    }
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// This method saves the newly added group.
        /// </summary>
        public Result OnCreateGroupSave()
        {
            Result lResult = Result.Success;
            try
            {
                IFilterGroup lFilterGrp = (IFilterGroup)CompList.GetByID(m_GroupId);
                if (lFilterGrp != null)
                {
                    // Nothing is saved unless page validation passes; a failed validation returns
                    // success with no change.
                    if (this.ValidatePageControls())
                    {
                        // Both values are written by OnCreateGroup or OnModifyGroup. If
                        // CurrentMode is absent, ToUpper below throws and the catch shows the
                        // error.
                        string lActionNodeId = (string)GetStateValue("ActionNodeId");
                        string lCurrentMode = (string)GetStateValue("CurrentMode");

                        // A separate FilterGroup is loaded by the entered name to test for a name
                        // clash, so the shared component being saved keeps the values entered in
                        // the dialog.
                        IFilterGroup lFilterGrpOld = (IFilterGroup)NewComponent("Welririx.CDR.TradeLicense.FilterGroup", CurrentUser);
                        if (lFilterGrpOld != null)
                        {
                            lFilterGrpOld.Name = lFilterGrp.Name;
                            lResult = lFilterGrpOld.LoadByID();

                            // ADD saves only when no group has that name. A found record gives
                            // "Duplicate group name found." on the name box, and a lookup that
                            // fails while also reporting no data does neither.
                            if (lCurrentMode.ToUpper() == "ADD")
                            {
                                if (lResult.IsSuccess && lResult.IsNoDataFound)
                                {
                                    // The group type follows the root the dialog was opened from;
                                    // "CAT_RRRoot", for example, gives ReviewTypeResult. Any other
                                    // ID leaves GroupType as it was on the cleared component.
                                    if (lActionNodeId.StartsWith("CAT_LLRoot"))
                                    {
                                        lFilterGrp.GroupType = CDRFilterCodeGroupType.LicenseTypeLicenseCategory;
                                    }
                                    else if (lActionNodeId.StartsWith("CAT_RRRoot"))
                                    {
                                        lFilterGrp.GroupType = CDRFilterCodeGroupType.ReviewTypeResult;
                                    }
                                    else if (lActionNodeId.StartsWith("CAT_IRRoot"))
                                    {
                                        lFilterGrp.GroupType = CDRFilterCodeGroupType.InspectionTypeResult;
                                    }

                                    lResult = lFilterGrp.Add();

                                    if (lResult.IsSuccess)
                                    {
                                        // CloseModalView receives "LoadChildren" and the saved
                                        // node ID; the shared component is cleared only after a
                                        // successful Add.
                                        lResult = CloseModalView("LoadChildren", lActionNodeId);

                                        lFilterGrp.Clear();
                                    }
                                }
                                else if (!lResult.IsNoDataFound)
                                {
                                    SetValidationMessage("ebGroupName", "Duplicate group name found.");
                                }
                            }
                            else if (lCurrentMode.ToUpper() == "UPDATE")
                            {
                                // UPDATE proceeds when the name is unused or belongs to the record
                                // being edited: editing key 7 while keeping its name finds key 7
                                // again and updates, while renaming it to a name held by key 9
                                // shows the duplicate message. GroupType is not reassigned on this
                                // path.
                                if (lResult.IsSuccess && (lResult.IsNoDataFound || (!lResult.IsNoDataFound && lFilterGrpOld.FilterGroupKey ==  lFilterGrp.FilterGroupKey)))
                                {
                                    lResult = lFilterGrp.Update();

                                    if (lResult.IsSuccess)
                                    {
                                        lResult = CloseModalView("LoadChildren", lActionNodeId);

                                        lFilterGrp.Clear();
                                    }
                                }
                                else if (!lResult.IsNoDataFound)
                                {
                                    SetValidationMessage("ebGroupName", "Duplicate group name found.");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Passes the ID of the tree's action node to LoadChildren; a missing selection state does
        /// nothing, and exceptions, including a malformed group ID, are shown through OpenErrorBox.
        /// </summary>
        public void MakeTree()
        {
            try
            {
                // Look for the node that we are selecting.
                TreeSelectionState lSelectionState = GetControlValue(m_treeId) as TreeSelectionState;

                if (lSelectionState != null)
                {
                    string nodeId = lSelectionState.ActionNodeId;

                    LoadChildren(nodeId);
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
        }

        /// <summary>
        /// Routes by ID prefix: "CAT_" roots get their groups and "GROUP_" nodes get their two code
        /// nodes. "CODE_" IDs and any other text, including the empty string, do nothing.
        /// </summary>
        public void LoadChildren(string nodeId)
        {
            if (nodeId.StartsWith("CAT_"))
            {
                LoadCategoryNode(nodeId);
            }
            else if (nodeId.StartsWith("GROUP_"))
            {
                LoadGroupNode(nodeId);
            }
        }

        /// <summary>
        /// This method deletes LicTypeGroupLink.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDeleteLicTypeGroupLink()
        {
            Result lResult = Result.Success;
            try
            {
                // The collection must already be registered; without it the method returns an
                // error result with code 100 instead of showing a message.
                ILicTypeGroupLinkCollection lLinkColl = (ILicTypeGroupLinkCollection)CompList.GetByID(m_LicTypeGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                // The group key saved by LoadGrid identifies the group; the unboxing cast requires
                // it to have been stored as an int.
                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    ILicTypeGroupLink lLink = (ILicTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicTypeGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grLicTypeGroupLink");

                        // A missing grid or an empty DeletedKeys list ends the method with an
                        // error result before any delete runs.
                        if (lGridState == null || lGridState.DeletedKeys.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        // Each deleted key is a license type key. The loop keeps iterating after a
                        // failure but skips its body, so keys after the first failed step are left
                        // in place.
                        foreach (object lLicenseTypeKey in lGridState.DeletedKeys)
                        {
                            if (lResult.IsSuccess)
                            {
                                lLink = (ILicTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicTypeGroupLink", CurrentUser);

                                // A link is identified by the pair of group key and license type
                                // key; LoadByKey fetches it, and only a found link is deleted and
                                // removed from the collection by its PrimaryKey.
                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                lLink.LicenseType.LicenseTypeKey = Converter.CastToInt(lLicenseTypeKey);

                                lResult = lLink.LoadByKey();
                                if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                {
                                    lResult = lLink.Delete();
                                    if (lResult.IsSuccess)
                                    {
                                        lLinkColl.RemoveByKey(lLink.PrimaryKey);
                                    }
                                }
                                else if (lResult.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // The collection is reloaded by FilterGroup key, not by name as in
                        // LoadGrid, and the grid is force-refreshed, so it shows the stored rows
                        // even when some deletes failed.
                        lLinkColl.Clear();
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Add the component into componentList.
        /// </summary>
        /// <param name="grid">Grid displayed for addition.</param>
        /// <returns>Result</returns>
        private Result AddLicTypeGroupLinkGridRow(GridState grid)
        {
            Result lResult = Result.Success;
            bool lHasNewRow = false;

            try
            {
                // GetGridName returns the full control ID ending in the grid name; appending
                // "!gcLicType" addresses the license type column for validation messages, as in
                // "ucc_grLicTypeGroupLink!gcLicType".
                string lGridName = GetGridName("grLicTypeGroupLink");
                string lLicTypeControl = lGridName + "!gcLicType";

                // Get the component from the component list.
                ILicTypeGroupLinkCollection lLinkColl = (ILicTypeGroupLinkCollection)CompList.GetByID(m_LicTypeGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    ILicTypeGroupLink lLink = (ILicTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicTypeGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grLicTypeGroupLink");

                        // Rows come from the AddedRows of the grid located by name; a missing grid
                        // or no added rows ends the method with an error result.
                        if (lGridState == null || lGridState.AddedRows.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }
                        // In each added row only the cell whose Bind ends with ".LicenseType" is
                        // used. Its value must name an existing license type and must not match
                        // one already linked, ignoring case and surrounding spaces, so " abc "
                        // counts as "ABC".
                        foreach (GridState.GridRow lRow in lGridState.AddedRows)
                        {
                            if (lResult.IsSuccess)
                            {
                                // Needs to create a record for each row in the grid.
                                lLink = (ILicTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell lCell in lRow.Cells)
                                {
                                    string lBind = lCell.Column.Bind;
                                      
                                    if (lBind.EndsWith(".LicenseType"))
                                    {
                                        ILicenseType lLicType = (ILicenseType)NewComponent("Welririx.CDR.TradeLicense.LicenseType", CurrentUser);
                                        lLicType.LicenseType = (string)lCell.Value;
                                        lResult = lLicType.LoadByID();
                                        if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                        {
                                            bool lDuplicate = false;
                                            // The duplicate scan covers the loaded collection plus
                                            // links added earlier in this call, because each
                                            // successful Add is appended to lLinkColl.
                                            foreach (ILicTypeGroupLink lGrouplink in lLinkColl)
                                            {
                                                if (lGrouplink.LicenseType.LicenseType.ToUpper().Trim() == ((string)lCell.Value).ToUpper().Trim())
                                                {
                                                    lDuplicate = true;
                                                }
                                            }

                                            if (lDuplicate != true)
                                            {
                                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                                lLink.LicenseType.LicenseType = (string)lCell.Value;

                                                lResult = lLink.Add();
                                                if (lResult.IsSuccess)
                                                    lLinkColl.Add(lLink);
                                                // lHasNewRow is set after any Add attempt,
                                                // successful or not, and triggers the reload below;
                                                // rows rejected as invalid or duplicate only set
                                                // validation messages.
                                                lHasNewRow = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(lLicTypeControl, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(lLicTypeControl, "Invalid application type.");
                                        }
                                    }
                                }
                            }
                            
                        }
                        //  refresh the grid
                        if (lHasNewRow)
                        {
                            // Reloading by group key replaces the in-memory list, including the
                            // links appended above, with the stored rows before the forced
                            // refresh.
                            lLinkColl.Clear();
                            lLinkColl.FilterGroup = lGroupKey;
                            lResult += lLinkColl.Load();
                            lGridState.Refresh(true); //true for force refresh with new loaded data
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// This method deletes LicenseCategoryGroupLink.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDeleteLicenseCategoryGroupLink()
        {
            Result lResult = Result.Success;
            try
            {
                ILicenseCategoryGroupLinkCollection lLinkColl = (ILicenseCategoryGroupLinkCollection)CompList.GetByID(m_LicenseCategoryGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    ILicenseCategoryGroupLink lLink = (ILicenseCategoryGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicenseCategoryGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grLicenseCategoryGroupLink");

                        if (lGridState == null || lGridState.DeletedKeys.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        // Deleted keys here are license category codes converted to strings, so
                        // each link is identified by the group key plus the category code.
                        foreach (object lLicenseCategoryCode in lGridState.DeletedKeys)
                        {
                            if (lResult.IsSuccess)
                            {
                                lLink = (ILicenseCategoryGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicenseCategoryGroupLink", CurrentUser);

                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                lLink.LicenseCategory.Code = Converter.CastToString(lLicenseCategoryCode);

                                lResult = lLink.LoadByKey();
                                if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                {
                                    lResult = lLink.Delete();
                                    if (lResult.IsSuccess)
                                    {
                                        lLinkColl.RemoveByKey(lLink.PrimaryKey);
                                    }
                                }
                                else if (lResult.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Same reload by group key and forced refresh as the license type delete,
                        // run even when some deletes failed.
                        lLinkColl.Clear();
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Add the component into componentList.
        /// </summary>
        /// <param name="grid">Grid displayed for addition.</param>
        /// <returns>Result</returns>
        private Result AddLicenseCategoryGroupLinkGridRow(GridState grid)
        {
            Result lResult = Result.Success;
            bool lHasNewRow = false;

            try
            {
                string lGridName = GetGridName("grLicenseCategoryGroupLink");
                // Validation messages for this grid go to its "!gcLicenseCategory" column.
                string lLicenseCategoryControl = lGridName + "!gcLicenseCategory";

                // Get the component from the component list.
                ILicenseCategoryGroupLinkCollection lLinkColl = (ILicenseCategoryGroupLinkCollection)CompList.GetByID(m_LicenseCategoryGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    ILicenseCategoryGroupLink lLink = (ILicenseCategoryGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicenseCategoryGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grLicenseCategoryGroupLink");

                        if (lGridState == null || lGridState.AddedRows.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }
                        foreach (GridState.GridRow lRow in lGridState.AddedRows)
                        {
                            if (lResult.IsSuccess)
                            {
                                // Needs to create a record for each row in the grid.
                                lLink = (ILicenseCategoryGroupLink)NewComponent("Welririx.CDR.TradeLicense.LicenseCategoryGroupLink", CurrentUser);

                                foreach (GridState.GridCell lCell in lRow.Cells)
                                {
                                    string lBind = lCell.Column.Bind;

                                    // The code cell is the one whose Bind ends with "Code"; it
                                    // must name a license category found by LoadByKey, and it is
                                    // compared with existing links ignoring case and surrounding
                                    // spaces.
                                    if (lBind.EndsWith("Code"))
                                    {
                                        ILicenseCategory lLicCat = (ILicenseCategory)NewComponent("Welririx.CDR.TradeLicense.LicenseCategory", CurrentUser);
                                        lLicCat.Code = (string)lCell.Value;
                                        lResult = lLicCat.LoadByKey();
                                        if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                        {
                                            bool lDuplicate = false;
                                            foreach (ILicenseCategoryGroupLink lGrouplink in lLinkColl)
                                            {
                                                if (lGrouplink.LicenseCategory.Code.ToUpper().Trim() == ((string)lCell.Value).ToUpper().Trim())
                                                {
                                                    lDuplicate = true;
                                                }
                                            }

                                            if (lDuplicate != true)
                                            {
                                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                                lLink.LicenseCategory.Code = (string)lCell.Value;

                                                lResult = lLink.Add();
                                                if (lResult.IsSuccess)
                                                    lLinkColl.Add(lLink);
                                                // As with license types, any Add attempt sets the
                                                // flag that makes the collection reload and the grid
                                                // refresh below.
                                                lHasNewRow = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(lLicenseCategoryControl, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(lLicenseCategoryControl, "Invalid work type.");
                                        }
                                    }
                                }
                            }

                        }
                        //  refresh the grid
                        if (lHasNewRow)
                        {
                            lLinkColl.Clear();
                            lLinkColl.FilterGroup = lGroupKey;
                            lResult += lLinkColl.Load();
                            lGridState.Refresh(true); //true for force refresh with new loaded data
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Call child Applet to choose review type code.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnReviewTypePopup()
        {
            Result lResult = Result.Success;

            // The source control ID is stored in session as in the result popups.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            // The child applet is called with the arguments true and 1; its close callback adds
            // links from the returned selection instead of writing a value back into a control.
            lResult = CallChildApplet(
                //Child VisualPRJComponent Name
                "Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet",

                //Method to be executed after child applet closed.
                new EventDelegate(OnReviewTypePopupClosed),

                //Params passed to child applet.
                true, 1);

            return lResult;
        }

        /// <summary>
        /// Retrieve information returned from child applet.
        /// </summary>
        /// <param name="info">information returned from child applet</param>
        /// <returns>Result</returns>
        public Result OnReviewTypePopupClosed(params object[] info)
        {
            Result lResult = Result.Success;

            // Check if there's gridstate result returned by child applet.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState lGridState = (GridState)info[0];
                // Only a returned GridState with at least one selected row reaches
                // AddReviewTypeGroupLinkGridRow; anything else returns success with no change.
                if (lGridState.SelectedRows.Count > 0)
                {
                    lResult = AddReviewTypeGroupLinkGridRow(lGridState);
                }
            }

            return lResult;
        }

        /// <summary>
        /// This method deletes ReviewTypeGroupLink.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDeleteReviewTypeGroupLink()
        {
            Result lResult = Result.Success;
            try
            {
                IReviewTypeGroupLinkCollection lLinkColl = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IReviewTypeGroupLink lLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewTypeGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grReviewTypeGroupLink");

                        if (lGridState == null || lGridState.DeletedKeys.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        // Deleted keys are review type keys converted to int and paired with the
                        // group key to identify each link.
                        foreach (object lReviewTypeKey in lGridState.DeletedKeys)
                        {
                            if (lResult.IsSuccess)
                            {
                                lLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewTypeGroupLink", CurrentUser);

                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                lLink.ReviewType.ReviewTypeKey = Converter.CastToInt(lReviewTypeKey);

                                lResult = lLink.LoadByKey();
                                if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                {
                                    lResult = lLink.Delete();
                                    if (lResult.IsSuccess)
                                    {
                                        lLinkColl.RemoveByKey(lLink.PrimaryKey);
                                    }
                                }
                                else if (lResult.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // The collection is reloaded by group key and the grid force-refreshed
                        // whether or not every delete succeeded.
                        lLinkColl.Clear();
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Add the component into componentList.
        /// </summary>
        /// <param name="grid">Grid displayed for addition.</param>
        /// <returns>Result</returns>
        private Result AddReviewTypeGroupLinkGridRow(GridState grid)
        {
            Result lResult = Result.Success;

            try
            {
                string lGridName = GetGridName("grReviewTypeGroupLink");
                string lReviewTypeControl = lGridName + "!gcReviewType";

                // Get the component from the component list.
                IReviewTypeGroupLinkCollection lLinkColl = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IReviewTypeGroupLink lLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewTypeGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grReviewTypeGroupLink");

                        // Rows come from the popup's SelectedRows passed in as grid; the grid
                        // located by name is needed only for the refresh, so only its absence ends
                        // the method.
                        if (lGridState == null)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid");
                        }
                        foreach (GridState.GridRow lRow in grid.SelectedRows)
                        {
                            if (lResult.IsSuccess)
                            {
                                // Needs to create a record for each row in the grid.
                                lLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell lCell in lRow.Cells)
                                {
                                    string lBind = lCell.Column.Bind;

                                    // The key cell is the one whose Bind ends with
                                    // "ReviewTypeKey". The review type must exist, and a key
                                    // already present in the collection as loaded before this call
                                    // is reported as a duplicate in a message box.
                                    if (lBind.EndsWith("ReviewTypeKey"))
                                    {
                                        IReviewType lReviewType = (IReviewType)NewComponent("Welririx.CDR.TradeLicense.ReviewType", CurrentUser);
                                        lReviewType.ReviewTypeKey = Converter.CastToInt(lCell.Value);
                                        lResult = lReviewType.LoadByKey();
                                        if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                        {
                                            bool lDuplicate = false;
                                            foreach (IReviewTypeGroupLink lGrouplink in lLinkColl)
                                            {
                                                if (lGrouplink.ReviewType.ReviewTypeKey == lReviewType.ReviewTypeKey)
                                                {
                                                    lDuplicate = true;
                                                }
                                            }

                                            if (lDuplicate != true)
                                            {
                                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                                lLink.ReviewType.ReviewTypeKey = lReviewType.ReviewTypeKey;

                                                // Successful adds are not appended to lLinkColl
                                                // here; the reload below brings them into the
                                                // collection.
                                                lResult = lLink.Add();
                                            }
                                            else
                                            {
                                                OpenMessageBox("Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            OpenMessageBox("Invalid review type.");
                                        }
                                    }
                                }
                            }

                        }
                        //  refresh the grid
                        lLinkColl.Clear();
                        // The reload and forced refresh run whether or not any row was added,
                        // unlike the handlers that take rows typed into the grid.
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// This method deletes ReviewResultGroupLink.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDeleteReviewResultGroupLink()
        {
            Result lResult = Result.Success;
            try
            {
                IReviewResultGroupLinkCollection lLinkColl = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IReviewResultGroupLink lLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewResultGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grReviewResultGroupLink");

                        if (lGridState == null || lGridState.DeletedKeys.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        // Deleted keys are review result codes, matched as strings together with
                        // the group key.
                        foreach (object lReviewResultKey in lGridState.DeletedKeys)
                        {
                            if (lResult.IsSuccess)
                            {
                                lLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewResultGroupLink", CurrentUser);

                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                lLink.ReviewResult.Code = Converter.CastToString(lReviewResultKey);

                                lResult = lLink.LoadByKey();
                                if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                {
                                    lResult = lLink.Delete();
                                    if (lResult.IsSuccess)
                                    {
                                        lLinkColl.RemoveByKey(lLink.PrimaryKey);
                                    }
                                }
                                else if (lResult.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reload by group key and forced refresh, as in the other delete handlers.
                        lLinkColl.Clear();
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Add the component into componentList.
        /// </summary>
        /// <param name="grid">Grid displayed for addition.</param>
        /// <returns>Result</returns>
        private Result AddReviewResultGroupLinkGridRow(GridState grid)
        {
            Result lResult = Result.Success;
            bool lHasNewRow = false;

            try
            {
                string lGridName = GetGridName("grReviewResultGroupLink");
                string lReviewResultControl = lGridName + "!gcReviewResult";

                // Get the component from the component list.
                IReviewResultGroupLinkCollection lLinkColl = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IReviewResultGroupLink lLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewResultGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grReviewResultGroupLink");


                        // A missing grid or no added rows ends the method with an error result
                        // before any lookup.
                        if (lGridState == null || lGridState.AddedRows.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }
                        foreach (GridState.GridRow lRow in lGridState.AddedRows)
                        {
                            if (lResult.IsSuccess)
                            {
                                // Needs to create a record for each row in the grid.
                                lLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.ReviewResultGroupLink", CurrentUser);

                                foreach (GridState.GridCell lCell in lRow.Cells)
                                {
                                    string lBind = lCell.Column.Bind;

                                    // The code cell is the one whose Bind ends with "Result.Code";
                                    // the code must exist as a ReviewResult, and a case- and
                                    // space-insensitive match against the collection counts as a
                                    // duplicate.
                                    if (lBind.EndsWith("Result.Code"))
                                    {
                                        IReviewResult lReviewResult = (IReviewResult)NewComponent("Welririx.CDR.TradeLicense.ReviewResult", CurrentUser);
                                        lReviewResult.Code = (string)lCell.Value;
                                        lResult = lReviewResult.LoadByKey();
                                        if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                        {
                                            bool lDuplicate = false;
                                            foreach (IReviewResultGroupLink lGrouplink in lLinkColl)
                                            {
                                                if (lGrouplink.ReviewResult.Code.ToUpper().Trim() == ((string)lCell.Value).ToUpper().Trim())
                                                {
                                                    lDuplicate = true;
                                                }
                                            }

                                            if (lDuplicate != true)
                                            {
                                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                                lLink.ReviewResult.Code = (string)lCell.Value;

                                                lResult = lLink.Add();
                                                if (lResult.IsSuccess)
                                                    lLinkColl.Add(lLink);
                                                // Any Add attempt sets the flag that triggers the
                                                // reload by group key and the forced grid refresh.
                                                lHasNewRow = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(lReviewResultControl, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(lReviewResultControl, "Invalid review result.");
                                        }
                                    }
                                }
                            }

                        }
                        //  refresh the grid
                        if (lHasNewRow)
                        {
                            lLinkColl.Clear();
                            lLinkColl.FilterGroup = lGroupKey;
                            lResult += lLinkColl.Load();
                            lGridState.Refresh(true); //true for force refresh with new loaded data
                        }
                       
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Call child Applet to choose inspection type code.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnInspectionTypePopup()
        {
            Result lResult = Result.Success;

            // The source control ID is stored in session as in the result popups.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            // Same call pattern as OnReviewTypePopup, with the inspection type picker and
            // OnInspectionTypePopupClosed as its callback.
            lResult = CallChildApplet(
                //Child VisualPRJComponent Name
                "Welririx.CDR.TradeLicense.TradeInspectionTypePopupApplet",

                //Method to be executed after child applet closed.
                new EventDelegate(OnInspectionTypePopupClosed),

                //Params passed to child applet.
                true, 1);

            return lResult;
        }

        /// <summary>
        /// Retrieve information returned from child applet.
        /// </summary>
        /// <param name="info">information returned from child applet</param>
        /// <returns>Result</returns>
        public Result OnInspectionTypePopupClosed(params object[] info)
        {
            Result lResult = Result.Success;

            // Check if there's gridstate result returned by child applet.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState lGridState = (GridState)info[0];
                // Only a returned GridState with at least one selected row reaches
                // AddInspectionTypeGroupLinkGridRow.
                if (lGridState.SelectedRows.Count > 0)
                {
                    lResult = AddInspectionTypeGroupLinkGridRow(lGridState);
                }
            }

            return lResult;
        }

        /// <summary>
        /// This method deletes InspectionTypeGroupLink.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDeleteInspectionTypeGroupLink()
        {
            Result lResult = Result.Success;
            try
            {
                IInspectionTypeGroupLinkCollection lLinkColl = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IInspectionTypeGroupLink lLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionTypeGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grInspectionTypeGroupLink");

                        if (lGridState == null || lGridState.DeletedKeys.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        // Deleted keys are inspection type keys converted to int and paired with
                        // the group key to identify each link.
                        foreach (object lInspectionTypeKey in lGridState.DeletedKeys)
                        {
                            if (lResult.IsSuccess)
                            {
                                lLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionTypeGroupLink", CurrentUser);

                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                lLink.InspectionType.InspectionTypeKey = Converter.CastToInt(lInspectionTypeKey);

                                lResult = lLink.LoadByKey();
                                if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                {
                                    lResult = lLink.Delete();
                                    if (lResult.IsSuccess)
                                    {
                                        lLinkColl.RemoveByKey(lLink.PrimaryKey);
                                    }
                                }
                                else if (lResult.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // The collection is reloaded by group key and the grid force-refreshed
                        // even if some deletes failed.
                        lLinkColl.Clear();
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Add the component into componentList.
        /// </summary>
        /// <param name="grid">Grid displayed for addition.</param>
        /// <returns>Result</returns>
        private Result AddInspectionTypeGroupLinkGridRow(GridState grid)
        {
            Result lResult = Result.Success;

            try
            {
                string lGridName = GetGridName("grInspectionTypeGroupLink");
                string lInspTypeControl = lGridName + "!gcInspectionType";

                // Get the component from the component list.
                IInspectionTypeGroupLinkCollection lLinkColl = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IInspectionTypeGroupLink lLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionTypeGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grInspectionTypeGroupLink");

                        // Rows come from the popup's SelectedRows passed in as grid; the located
                        // grid is used only for the refresh.
                        if (lGridState == null)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid");
                        }
                        foreach (GridState.GridRow lRow in grid.SelectedRows)
                        {
                            if (lResult.IsSuccess)
                            {
                                // Needs to create a record for each row in the grid.
                                lLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell lCell in lRow.Cells)
                                {
                                    string lBind = lCell.Column.Bind;

                                    // The key cell is the one whose Bind ends with
                                    // "InspectionTypeKey"; a missing type or one already linked in
                                    // the collection as loaded before this call is reported in a
                                    // message box.
                                    if (lBind.EndsWith("InspectionTypeKey"))
                                    {
                                        IInspectionType lInspType = (IInspectionType)NewComponent("Welririx.CDR.TradeLicense.InspectionType", CurrentUser);
                                        lInspType.InspectionTypeKey = Converter.CastToInt(lCell.Value);
                                        lResult = lInspType.LoadByKey();
                                        if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                        {
                                            bool lDuplicate = false;
                                            foreach (IInspectionTypeGroupLink lGrouplink in lLinkColl)
                                            {
                                                if (lGrouplink.InspectionType.InspectionTypeKey == lInspType.InspectionTypeKey)
                                                {
                                                    lDuplicate = true;
                                                }
                                            }

                                            if (lDuplicate != true)
                                            {
                                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                                lLink.InspectionType.InspectionTypeKey = lInspType.InspectionTypeKey;

                                                // Successful adds are not appended to lLinkColl; the
                                                // unconditional reload below brings them in.
                                                lResult = lLink.Add();
                                            }
                                            else
                                            {
                                                OpenMessageBox("Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            OpenMessageBox("Invalid Inspection type.");
                                        }
                                    }
                                }
                            }

                        }
                        //  refresh the grid
                        lLinkColl.Clear();
                        // Runs whether or not any row was added, so the grid always reflects the
                        // stored links after a popup selection.
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// This method deletes InspectionResultGroupLink.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDeleteInspectionResultGroupLink()
        {
            Result lResult = Result.Success;
            try
            {
                IInspectionResultGroupLinkCollection lLinkColl = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IInspectionResultGroupLink lLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionResultGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grInspectionResultGroupLink");

                        if (lGridState == null || lGridState.DeletedKeys.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        // Deleted keys are inspection result codes, matched as strings together
                        // with the group key.
                        foreach (object lInspectionResultKey in lGridState.DeletedKeys)
                        {
                            if (lResult.IsSuccess)
                            {
                                lLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionResultGroupLink", CurrentUser);

                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                lLink.InspectionResult.Code = Converter.CastToString(lInspectionResultKey);

                                lResult = lLink.LoadByKey();
                                if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                {
                                    lResult = lLink.Delete();
                                    if (lResult.IsSuccess)
                                    {
                                        lLinkColl.RemoveByKey(lLink.PrimaryKey);
                                    }
                                }
                                else if (lResult.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reload by group key and forced refresh, as in the other delete handlers.
                        lLinkColl.Clear();
                        lLinkColl.FilterGroup = lGroupKey;
                        lResult += lLinkColl.Load();
                        lGridState.Refresh(true); //true for force refresh with new loaded data
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Add the component into componentList.
        /// </summary>
        /// <param name="grid">Grid displayed for addition.</param>
        /// <returns>Result</returns>
        private Result AddInspectionResultGroupLinkGridRow(GridState grid)
        {
            Result lResult = Result.Success;
            bool lHasNewRow = false;

            try
            {
                string lGridName = GetGridName("grInspectionResultGroupLink");
                string lInspResultControl = lGridName + "!gcInspectionResult";

                // Get the component from the component list.
                IInspectionResultGroupLinkCollection lLinkColl = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
                if (lLinkColl == null)
                {
                    return new Result(
                        100,
                        ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int lGroupKey = (int)GetStateValue(m_CurrentGroupKey);
                    IInspectionResultGroupLink lLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionResultGroupLink", CurrentUser);
                    if (lLink != null)
                    {
                        // Get the grid
                        GridState lGridState = (GridState)GetControlValueContaining("grInspectionResultGroupLink");


                        // A missing grid or no added rows ends the method with an error result.
                        if (lGridState == null || lGridState.AddedRows.Count == 0)
                        {
                            return new Result(
                                100,
                                ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }
                        foreach (GridState.GridRow lRow in lGridState.AddedRows)
                        {
                            if (lResult.IsSuccess)
                            {
                                // Needs to create a record for each row in the grid.
                                lLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.TradeLicense.InspectionResultGroupLink", CurrentUser);

                                foreach (GridState.GridCell lCell in lRow.Cells)
                                {
                                    string lBind = lCell.Column.Bind;

                                    // The code cell is the one whose Bind ends with "Result.Code";
                                    // the code must exist as an InspectionResult and must not
                                    // match an existing link ignoring case and surrounding spaces.
                                    if (lBind.EndsWith("Result.Code"))
                                    {
                                        IInspectionResult lInspResult = (IInspectionResult)NewComponent("Welririx.CDR.TradeLicense.InspectionResult", CurrentUser);
                                        lInspResult.Code = (string)lCell.Value;
                                        lResult = lInspResult.LoadByKey();
                                        if (lResult.IsSuccess && !lResult.IsNoDataFound)
                                        {
                                            bool lDuplicate = false;
                                            foreach (IInspectionResultGroupLink lGrouplink in lLinkColl)
                                            {
                                                if (lGrouplink.InspectionResult.Code.ToUpper().Trim() == ((string)lCell.Value).ToUpper().Trim())
                                                {
                                                    lDuplicate = true;
                                                }
                                            }

                                            if (lDuplicate != true)
                                            {
                                                lLink.FilterGroup.FilterGroupKey = lGroupKey;
                                                lLink.InspectionResult.Code = (string)lCell.Value;

                                                lResult = lLink.Add();
                                                if (lResult.IsSuccess)
                                                    lLinkColl.Add(lLink);
                                                // Any Add attempt sets the flag that triggers the
                                                // reload and forced refresh below.
                                                lHasNewRow = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(lInspResultControl, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(lInspResultControl, "Invalid Inspection result.");
                                        }
                                    }
                                }
                            }

                        }
                        //  refresh the grid
                        if (lHasNewRow)
                        {
                            lLinkColl.Clear();
                            lLinkColl.FilterGroup = lGroupKey;
                            lResult += lLinkColl.Load();
                            lGridState.Refresh(true); //true for force refresh with new loaded data
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }
        #endregion

        #region Private method

        /// <summary>
        /// Private method to close the grid for selection.
        /// </summary>
        private void CloseGrid()
        {
            try
            {
                // The group key is cleared first so the link handlers no longer act on the closed
                // group, then the uccFilterCodeType placeholder is emptied; a ResultException from
                // either step is swallowed so callers carry on.
                ClearStateValue(m_CurrentGroupKey);
                SwapView("uccFilterCodeType", null);
            }
            catch (ResultException)
            {
            }
        }


        /// <summary>
        /// Loads the filter group nodes under a category node.
        /// </summary>
        /// <returns>Result</returns>
        private Result LoadCategoryNode(string nodeId)
        {
      		Result lResult = Result.Success;

            // Command to reset the node in the client if it has already been loaded
            // . . This will cause it to appear that it needs to load data.
            Page.AddCommand(new CmdResetNode(m_treeId, nodeId));

            // Add the node for the record.
            try
            {
                // The collection and filter are built inside the try so failures surface through
                // OpenErrorBox; the reset command above has already been queued by then.
                IFilterGroupCollection lCollFilterGrp = (IFilterGroupCollection)NewComponent("Welririx.CDR.TradeLicense.FilterGroupCollection", CurrentUser);
                DBOperativeCollection lDBOperativeColl = new DBOperativeCollection();
                if (lCollFilterGrp != null)
                {
                    // Strips "CAT_" and upper-cases the rest, so "CAT_LLRoot" becomes "LLROOT".
                    // The suffix chosen here ("¯LL", "¯RR" or "¯IR") is appended to each group ID
                    // and later steers LoadGroupNode; an unknown root adds no type filter and
                    // leaves the suffix empty.
                    string lNodeTextIndex = nodeId.Substring(4, nodeId.Length - 4); //4 takes "CAT_" off the beginning
                    string lNodeTextIndexSuffix = "";

                    // define the group type
                    switch (lNodeTextIndex.ToUpper())
					{
						case "LLROOT":
                            {
                                lNodeTextIndexSuffix = "¯LL";
                                lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.LicenseTypeLicenseCategory));
								break;
							}
						case "RRROOT":
                            {
                                lNodeTextIndexSuffix = "¯RR";
                                lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.ReviewTypeResult));
								break;
							}
						case "IRROOT":
							{
                                lNodeTextIndexSuffix = "¯IR";
                                lDBOperativeColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.InspectionTypeResult));
								break;
							}
                    }

                    // order the groups by name
                    DBOperativeCollection lSortColl = new DBOperativeCollection();
                    // Groups are sorted by Name through the third Load argument, with null passed
                    // as the first.
                    lSortColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterGroup.Name"));
                    lResult = lCollFilterGrp.Load(null, lDBOperativeColl, lSortColl);

                    // Add the group children
                    if (lResult.IsSuccess && !lResult.IsNoDataFound)
                    {
                        foreach (IFilterGroup lFilterGrp in lCollFilterGrp)
                        {
                            // The label shows the name plus " (ALL)" when ShowAllCode is set,
                            // while the ID keeps the bare name so it can be parsed back: group
                            // "North" under LL gets the ID "GROUP_North¯LL" and the label "North
                            // (ALL)".
                            string lShowAll = lFilterGrp.Name;
                            if(lFilterGrp.ShowAllCode == true)
                            {
                                lShowAll += " (ALL)";
                            }
                            TreeNodeWeb lGroupNode = new TreeNodeWeb("GROUP_" + lFilterGrp.Name + lNodeTextIndexSuffix, lShowAll);
                            lGroupNode.IconUrl = "page";
                            // Delete and Modify are attached only to group nodes, which lets
                            // OnDeleteGroup and OnModifyGroup parse the action node as a "GROUP_"
                            // ID.
                            MenuCommand lDeleteGrp = new MenuCommand("Delete " + lFilterGrp.Name, "OnDeleteGroup");
                            lGroupNode.ContextMenu.Add(lDeleteGrp);
                            MenuCommand lModifyGrp = new MenuCommand("Modify " + lFilterGrp.Name, "OnModifyGroup");
                            lGroupNode.ContextMenu.Add(lModifyGrp);
                            Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, lGroupNode, true));
                        }
                    }
                    else
                    {
                        // Reached on no data or on a failed load; an empty collection marks the
                        // node as having no children.
                        if (lCollFilterGrp.Count <= 0)
                        {
                            Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeId));
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            return lResult;
        }

        /// <summary>
        /// Private method called to get the grid name.
        /// </summary>
        /// <returns></returns>
        private string GetGridName(string sName)
        {
            // Scans the current control values and returns the first key ending with sName, or an
            // empty string when none does. Enumeration order decides which key wins if several
            // match, and an empty result turns the column targets into bare names like
            // "!gcLicType".
            string sGridName = "";
            string sControl = "";

            System.Collections.IDictionaryEnumerator list = VContext.ControlValues.GetEnumerator();
            if (list != null)
            {
                while (list.MoveNext())
                {
                    sControl = list.Key.ToString();
                    if (sControl.EndsWith(sName))
                    {
                        sGridName = sControl;
                        break;
                    }
                }
            }

            return sGridName;
        }

        /// <summary>
        /// Loads the code type nodes under a group node.
        /// </summary>
        /// <returns>Result</returns>
        private Result LoadGroupNode(string nodeId)
        {
            Result lResult = Result.Success;

            // Command to reset the node in the client if it has already been loaded
            // . . This will cause it to appear that it needs to load data.
            Page.AddCommand(new CmdResetNode(m_treeId, nodeId));

            // Parsed before the try, so a node ID without "¯" makes Substring throw out of this
            // method rather than into OpenErrorBox; for "GROUP_North¯RR" the name is "North".
            string lGroupName = nodeId.Substring(6, nodeId.IndexOf("¯") - 6); //6 takes "GROUP_" off the beginning

            // Add the node for the record.
            try
            {
                // Each group gets exactly two leaf children for its type, each followed by
                // CmdNoMoreTreeNodes so it shows as childless. Their "CODE_" IDs end in the
                // suffixes LoadGrid tests, such as "CODE_North¯LicenseTypeLL".
                if (nodeId.EndsWith("¯LL"))
                {
                    TreeNodeWeb lTypeNode = new TreeNodeWeb("CODE_" + lGroupName + "¯LicenseTypeLL", "License Type");
                    lTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, lTypeNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, lTypeNode.NodeId));
                    TreeNodeWeb lCodeNode = new TreeNodeWeb("CODE_" + lGroupName + "¯LicenseCategoryLL", "License Category");
                    lCodeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, lCodeNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, lCodeNode.NodeId));
                }
                else if (nodeId.EndsWith("¯RR"))
                {
                    // Review groups get Review Type and Result nodes; the "RR" ending keeps
                    // "¯ResultRR" apart from the inspection "¯ResultIR".
                    TreeNodeWeb lTypeNode = new TreeNodeWeb("CODE_" + lGroupName + "¯ReviewTypeRR", "Review Type");
                    lTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, lTypeNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, lTypeNode.NodeId));
                    TreeNodeWeb lCodeNode = new TreeNodeWeb("CODE_" + lGroupName + "¯ResultRR", "Result");
                    lCodeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, lCodeNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, lCodeNode.NodeId));
                }
                else if (nodeId.EndsWith("¯IR"))
                {
                    // Inspection groups mirror the review layout with "IR" endings.
                    TreeNodeWeb lTypeNode = new TreeNodeWeb("CODE_" + lGroupName + "¯InspectionTypeIR", "Inspection Type");
                    lTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, lTypeNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, lTypeNode.NodeId));
                    TreeNodeWeb lCodeNode = new TreeNodeWeb("CODE_" + lGroupName + "¯ResultIR", "Result");
                    lCodeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, lCodeNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, lCodeNode.NodeId));
                }
            }
            catch (Exception ex1)
            {
                OpenErrorBox(ex1);
            }
            // Always returns success; exceptions are shown through OpenErrorBox rather than
            // reported in the result.
            return lResult;
        }

    #endregion
    }
}
