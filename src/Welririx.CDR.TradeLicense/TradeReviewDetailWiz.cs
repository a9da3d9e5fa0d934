/*
 * A modal wizard that decides what happens to the page behind one review detail type. InitView
 * stores the detail type's class name, description, key and a default radio choice in state, then
 * opens TradeDetail1.aspx; InitialLoad copies that choice back onto the radio control. OnNext
 * reads the radio choice and either starts a child applet to create, edit or select a page, or,
 * for removal, checks page use with IsPageInUse and closes the view with a three-slot result. The
 * create and select callbacks close the view with a dotted page name and code 1 or 3.
 * CleanUpStateSettings clears the four state values.
 */
namespace Welririx.CDR.TradeLicense
{
	using System;
    using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Security;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.Core.Serialisation;
    using Welririx.Core.AgencyUtils;
    using Welririx.Content.Editor;
    using Welririx.Core.Data;

	/// <summary>
	///		Wizard for creating, editing, selecting or removing a review detail type page.
	/// </summary>
    public class TradeReviewDetailWiz : Welririx.UI.Web.ChildVisualApplet
    {
        private const String m_CREATEPAGETITLE = "Create Review Detail Type Page";
        private const String m_EDITPAGETITLE = "Edit Review Detail Type Page";
        private const String m_DEFAULTPATH = "CDR/TradeLicense/";
        /// <summary>
        /// Heading of the message listing the other review detail types that use a page; each match
        /// adds a review type line and a detail type line under it.
        /// </summary>
        private const string m_REVIEWTYPEFOUND = "Page is used by: \r\n\r\n";
        private const string m_REVIEWTYPE = "Review Type";
        private const string m_DETAILTYPE = "Detail Type";
        /// <summary>
        /// Code put in the second slot of the removal result when no other detail type uses the
        /// page; otherwise that slot keeps 1.
        /// </summary>
        private const int RESULT_CHANGED = 4;
        public TradeReviewDetailWiz()
            : base()
		{
        }


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("RadioBtnSetting");
            ClearStateValue("ClassName");
            ClearStateValue("Description");
            ClearStateValue("DetailTypeKey");
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            SetControlValue("rbaTradeDetail1", (string)GetStateValue("RadioBtnSetting"));
            result = base.InitialLoad();
            return result; 
        }

        public Result InitView(object val)
        {
            Result result = Result.Success;
            try
            {
                IReviewDetailType det = (IReviewDetailType)val;
                string cn = det.ClassName;
                string desc = det.Description;
                // A non-empty class name means a page already exists, so the choice becomes 2
                // (edit); an empty one keeps 1 (create).
                int radioSetting = 1; //default is to create a page
                if (cn.Length > 0)
                {
                    radioSetting = 2; //edit existing
                }
                SaveStateValue("RadioBtnSetting", radioSetting.ToString());
                SaveStateValue("ClassName", cn);
                SaveStateValue("Description", desc);
                SaveStateValue("DetailTypeKey", det.ReviewDetailTypeKey);
                // Opens the first wizard step in a 320 by 236 modal window; InitialLoad and OnNext
                // read back the state saved above.
                result = this.OpenModalWindow(this.PagePath + "/TradeDetail1.aspx", 320, 236, "Review Details");
            }
            catch (Exception ex)
            {
                // Any failure, including a value that is not an IReviewDetailType, gives an error
                // result with code 21 and shows an error box.
                result = new Result(21, ResultSeverity.Error, "Could not open the page wizard.", ex);
                OpenErrorBox(ex);
            }
            return result;
        }

        #region Obsolete code
        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet."), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="This code is no longer required and so static is added.")]
        private Result RemoveAgencyPageExtension(string PageClass)
        {
            Result result = Result.Success;
            return result;
        }
        #endregion

        /// <summary>
        /// Checks to see if a given Page is in use by existing Review Detail Type records
        /// </summary>
        /// <param name="page">PageClass to look for</param>
        /// <returns>Bool (true) if it is in use, otherwise false</returns>
        private bool IsPageInUse(string page)
        {
            bool inUse = false;
            Result result = Result.Success;
            string msg = "";
            try
            {
                // Records with the same key as the one being edited are skipped, so a detail type
                // never counts as using its own page. Example: with key 5 and class name X on
                // records 5 and 8, only record 8 is listed and the result is true.
                int reviewDetailKey = (int)GetStateValue("DetailTypeKey");
                IReviewDetailTypeCollection rdtc = (IReviewDetailTypeCollection)NewComponent("Welririx.CDR.TradeLicense.ReviewDetailTypeCollection");
                result = rdtc.Load();
                // If the load does not succeed, no records are compared and the page is reported
                // as not in use.
                if (result.IsSuccess && rdtc != null)
                {
                    msg = m_REVIEWTYPEFOUND;
                    foreach (IReviewDetailType detType in rdtc)
                    {
                        if (detType.ClassName == page)
                        {
                            if (detType.ReviewDetailTypeKey != reviewDetailKey)
                            {
                                msg += "Review Type:\t" + detType.ReviewType.Code + "\r\n";
                                msg += "Detail Type:\t" + detType.Description + "\r\n";
                                inUse = true;
                            }
                        }
                    }
                }
                if (inUse)
                {
                    OpenMessageBox(msg);
                }
            }
            catch (Exception ex)
            {
                // An exception counts as in use, so the removal path keeps the page.
                inUse = true;
                OpenErrorBox(ex);
            }
            return inUse;
        }

        public Result OnNext()
        {
            Result result = Result.Success;
            // get page path
            string usePath = m_DEFAULTPATH;
            // Int32.Parse throws if the radio value is not a number; this method has no handler
            // for that.
            int radioBtnSetting = Int32.Parse((string)GetControlValue(GetDecoratedName("rbaTradeDetail1")));
            string className = (string)GetStateValue("ClassName");
            string desc = (string)GetStateValue("Description");
            object[] outParms;
            switch (radioBtnSetting)
            { 
                case 1: //New
                    result = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard", new EventDelegate(DetailCreatePageClosed), m_CREATEPAGETITLE, "Welririx.CDR.TradeLicense.ReviewDetail", "Welririx.CDR.TradeLicense.TradeReviewDetailsPopupApplet", usePath);
                    break;
                case 2: //Edit
                    // Edit and remove need a class name; with an empty one nothing is called and
                    // the result stays Success.
                    if (className.Length > 0)
                    {
                        result = CallChildApplet("Welririx.Content.Editor.PageEditorApplet", new EventDelegate(DetailEditPageClosed), false, className, m_EDITPAGETITLE, desc);
                    }
                    break;
                case 3: //Select Existing
                    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewDetailsPopupApplet", new EventDelegate(SelectDetailPageClosed));
                    break;
                case 4: // Remove
                    if (className.Length > 0)
                    {
                        // Slot 0 holds the class name only when the page is in use, slot 1 the
                        // result code and slot 2 the class name to remove. Example: a page in use
                        // gives {className, 1, ""}; an unused one gives {"", 4, className}.
                        outParms = new object[3] { "", 1, ""};
                        if (!IsPageInUse(className))
                        {
                            outParms[1] = RESULT_CHANGED;
                            outParms[2] =  className;
                        }
                        else
                        {
                            outParms[0] = className;
                        }
                        base.CloseModalView(outParms);
                    }
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Editing returns nothing to act on, so this callback reports Success and does not close
        /// the view.
        /// </summary>
        public Result DetailEditPageClosed(params object[] val)
        {
            Result result = Result.Success;
            return result;
        }

        public Result SelectDetailPageClosed(params object[] val)
        {
            Result result = Result.Success;
            // The two checks together need at least two values. The view closes only when the
            // first two are non-empty, joined with a dot, so "A" and "B" give "A.B" with code 3.
            if ((val.Length > 0) && (val.Length > 1)) 
            {
                object[] outp = new object[2] { "", 3 };
                if ((val[0].ToString().Length > 0) && (val[1].ToString().Length > 0))
                {
                    outp[0] = val[0].ToString() + "." + val[1].ToString(); // the preface is replaced later by the appAction class
                    base.CloseModalView(outp);
                }
            }
            return result;
        }

        public Result DetailCreatePageClosed(params object[] val)
        {
            Result result = Result.Success;
            if ((val.Length > 0) && (val.Length > 1)) 
            {
                // Same joining as the select callback, but the result carries code 1 instead of 3.
                object[] outp = new object[2] { "", 1 };
                if ((val[0].ToString().Length > 0) && (val[1].ToString().Length > 0))
                {
                    outp[0] = val[0].ToString() + "." + val[1].ToString(); // the preface is replaced later by the appAction class
                    base.CloseModalView(outp);
                }
            }
            return result;
        }

    }
}
