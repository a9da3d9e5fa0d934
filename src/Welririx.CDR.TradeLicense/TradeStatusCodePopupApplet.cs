/*
 * Searches, in a popup, the status codes linked to one licence type. InitView(modal, key)
 * registers a licence process state component as "LicTypeProcessStates", opens
 * TradeStatusCodePopup.ascx and saves the licence type key in state; InitialLoad puts that key on
 * the component and loads it. PerformSearch turns the first search condition into a contains match
 * on the status code and adds a match on the licence type key. Unless the effective-only box is
 * unticked, it keeps only codes effective today. CleanUpStateSettings removes the saved values.
 */
namespace Welririx.CDR.TradeLicense
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using Welririx.Core;
	using Welririx.Core.Business;
    using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.Security;
	using Welririx.Core.Serialisation;
	using Welririx.Audits;
	using Welririx.Notification;
	using Welririx.Notification.Business;
	using WelririxApplets;
	using typeFormat = Welririx.Core.Data.DBData.typeFormat;
    using Welririx.Search;

    /// <summary>
    /// TradeStatusCodePopupApplet class, displays a list of applicable statuses
    /// </summary>
    public class TradeStatusCodePopupApplet : SearchApplet
    {
        /// <summary>
        /// Constructor, has the same name as TradeStatusCodePopup class
        /// Inherits from SearchApplet class
        /// </summary>
        public TradeStatusCodePopupApplet()
            : base()
        {
        }

        protected string SessionApplTypeKey
        {
            // Builds a key unique to this applet instance; an instance id of 7 gives
            // "7_APPLTYPEKEY".
            get { return VContext.InstanceId + "_APPLTYPEKEY"; }
        }

        /// <summary>
        /// InitView method
        /// </summary>
        public override Result InitView()
        {
            // This overload opens the popup without registering the process state component or
            // saving a licence type key.
            return base.InitView(true, this.PagePath + "/TradeStatusCodePopup.ascx");
        }

        /// <summary>
        /// InitView method
        /// </summary>
        public Result InitView(bool modal)
        {
            // get the agency status code model
            ILicenseProcessState lps = (ILicenseProcessState)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicenseProcessState", null, this.CurrentUser);
            if (lps != null)
            {
                // Registered under this id so InitialLoad can fetch it again with
                // CompList.GetByID.
                CompList.Add(lps, "LicTypeProcessStates");
            }

            return base.InitView(modal, true, this.PagePath + "/TradeStatusCodePopup.ascx");
        }

        /// <summary>
        /// InitView method
        /// </summary>
        public Result InitView(bool modal, int nLicenseTypeKey)
        {
            Result result = InitView(modal);
            // Saved after the view is set up; InitialLoad and PerformSearch both read this key
            // from state.
            SaveStateValue("LicTypeKey", nLicenseTypeKey);
            return result;
        }

        /// <summary>
        /// Initial Load
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Welririx.Core.Result.Success;
            result = result + base.InitialLoad();
            if (result.IsSuccess)
            {
                // Once the base load succeeds the result is reset to Success, so the outcome of
                // LoadByKey below does not change it.
                result = Welririx.Core.Result.Success;
                int licTypeKey = Welririx.Core.Converter.CastToInt(GetStateValue("LicTypeKey"));
                ILicenseProcessState lps = (ILicenseProcessState)this.CompList.GetByID("LicTypeProcessStates");
                if (lps != null)
                {
                    lps.LicenseType.LicenseTypeKey = licTypeKey;
                    lps.LoadByKey();
                }
            }
            return result;
        }


        /// <summary>
        /// PerformSearch
        /// </summary>
        /// <param name="wheres"> Where parameters </param>
        /// <param name="substitute">substitute</param>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result result = Welririx.Core.Result.Success;
            int trLicTypeKey = Welririx.Core.Converter.CastToInt(GetStateValue("LicTypeKey"));
            if (wheres == null)
            {
                wheres = new Welririx.Core.Data.DBOperativeCollection();
            }
            else if (wheres.Count > 0)
            {
                // The first condition's value is taken as the status code text and moved to the
                // end as a Contains match on the linked status code, so "REN" matches any code
                // containing REN; the other conditions keep their order.
                string sCode = (string)wheres[0].Value;
                wheres.RemoveAt(0);
                wheres.Add(new Welririx.Core.Data.IDOperativeByCommonID
                    ("CDR.TradeLicense", "StatusCodeLink.TradeStatusCode.Code", Welririx.Core.Data.ComparisonOperator.Contains, sCode));
            }
            // wheres cannot be null here, since the null case created an empty collection, so
            // these filters are always added.
            if (wheres != null)
            {
                string domain = "CDR.TradeLicense";
                string pre = "StatusCodeLink";
                wheres.Add(new IDOperativeByCommonID(domain, pre + ".LicenseTypeKey.LicenseTypeKey", ComparisonOperator.Equal, trLicTypeKey));
                string effectiveOnlyCheckbox = GetDecoratedName("cbEffectiveOnly");
                // only return status codes that are effective as of today
                if (effectiveOnlyCheckbox == null || (bool)GetControlValue(effectiveOnlyCheckbox))
                {
                    // Each date rule is its own OR group: no effective date or one on or before
                    // today, then no expiry date or one after today. Example: a code expiring
                    // today is left out; one expiring tomorrow is kept.
                    DBOperativeCollection effectiveDateOps = new DBOperativeCollection();
                    effectiveDateOps.Add(new IDOperativeByCommonID(domain, pre + ".TradeStatusCode.EffectiveDate", ComparisonOperator.IsNull, "null"));
                    effectiveDateOps.Add(new IDOperativeByCommonID(domain, pre + ".TradeStatusCode.EffectiveDate", ComparisonOperator.LessEqual, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(effectiveDateOps, Concatinator.Or, Concatinator.None));

                    DBOperativeCollection expireDateOps = new DBOperativeCollection();
                    expireDateOps.Add(new IDOperativeByCommonID(domain, pre + ".TradeStatusCode.ExpireDate", ComparisonOperator.IsNull, "null"));
                    expireDateOps.Add(new IDOperativeByCommonID(domain, pre + ".TradeStatusCode.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(expireDateOps, Concatinator.Or, Concatinator.None));
                }
                result = base.PerformSearch(wheres, substitute);
            }
            return result;

        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("LicTypeKey");
            // Clears the licence type key and the InitLoad value after the base cleanup.
            this.ClearStateValue("InitLoad");
        }
    }
}
