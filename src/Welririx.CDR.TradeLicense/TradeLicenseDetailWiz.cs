/*
 * Runs a small wizard for choosing the page class behind a license detail type. InitView copies
 * the detail type's class name, description and key into applet state, picks a default radio
 * choice and opens TradeDetail1.aspx as a modal window. InitialLoad then sets the radio group from
 * that state. OnNext reads the chosen option and either launches a child applet to create, edit or
 * pick a page, or, on Finish, closes the view with a parameter array that says whether the old
 * page class may be deleted. The create and select callbacks join the two returned name parts with
 * a dot and close the view, passing the matching option number.
 */
using System;
using System.Web;
using Welririx.Core;
using Welririx.Core.AgencyUtils;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

/// <summary>
///		TradeLicenseDetailWiz
/// </summary>
namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Summary description for TradeLicenseDetailWiz.
	/// </summary>
	public class TradeLicenseDetailWiz : Welririx.UI.Web.ChildVisualApplet
	{

		#region "Constants"

		/// <summary>
		/// Window titles passed to the create-page wizard and to the page editor applet.
		/// </summary>
		private const string m_CREATEPAGETITLE		= "Create License Detail Type Page";
		private const string m_EDITPAGETITLE		= "Edit License Detail Type Page";
		/// <summary>
		/// Relative folder handed to the create-page wizard as its last argument.
		/// </summary>
		private const string m_DEFAULTPATH			= "CDR/TradeLicense/";
		/// <summary>
		/// Header for the message box built by IsPageInUse; each other detail type using the page
		/// adds two tab-separated lines under it.
		/// </summary>
		private const string m_APPLICATIONTYPEFOUND = "Page is used by: \r\n\r\n";
		private const string m_APPLICATIONTYPE		= "License Type";
		private const string m_DETAILTYPE			= "Detail Type";

		#endregion
		
		#region "Constructors"

		public TradeLicenseDetailWiz()
		{
		}

		#endregion

		#region Protected/Override functions

		/// <summary>
		/// Cleans up all the local state values with names listed at the top of this class file.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clears the four keys written by InitView so a later run of the wizard starts from
			// empty state.
			base.CleanUpStateSettings();
			this.ClearStateValue("RadioBtnSetting");
		    this.ClearStateValue("ClassName");
			this.ClearStateValue("Description");
			this.ClearStateValue("DetailTypeKey");
		}

		/// <summary>
		/// Subclasses use this to control how the data is displayed.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			// The radio group is set from the RadioBtnSetting saved by InitView, so the page opens
			// on the edit option when the detail type already has a page class and on the create
			// option otherwise.
			Result aRes	= Result.Success;
			
			//set up the radiogroup
			SetControlValue("rbaTradeDetail1",(string)this.GetStateValue("RadioBtnSetting"));

			aRes		= base.InitialLoad();
			return aRes;
		}

		#endregion

		#region Public functions

		/// <summary>
		/// Entry point for the applet launching the wizard
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result InitView(object val)
		{
			Result aRes = Result.Success;
			try
			{
				// A val that is not an ILicenseDetailType fails the cast, and a null val or null
				// ClassName fails at the Length check; both land in the catch, which returns error
				// code 21 and shows an error box instead of opening the window.
				ILicenseDetailType aLicDetail	= (ILicenseDetailType)val;
				string aPageClass				= aLicDetail.ClassName;
				string aDescription				= aLicDetail.Description;
				int aLoadValue                  = (int)LicenseDetailWizardLoadType.CREATEPAGE;
                

				// Example: ClassName "" leaves the default of 1 (CREATEPAGE), while any non-empty
				// class name switches the default to 2 (EDITPAGE).
				if (aPageClass.Length > 0) 
				{
                    aLoadValue                   = (int)LicenseDetailWizardLoadType.EDITPAGE;
				}

                // Saved as a string because OnNext reads the radio value back as a string and
                // parses it with int.Parse.
                this.SaveStateValue("RadioBtnSetting", aLoadValue.ToString());
				this.SaveStateValue("ClassName", aPageClass);
				this.SaveStateValue("Description", aDescription);
				this.SaveStateValue("DetailTypeKey", aLicDetail.LicenseDetailTypeKey);

				// Opens a 320 by 236 window under PagePath; the buttons on that page call OnNext.
				aRes = OpenModalWindow(PagePath+@"/TradeDetail1.aspx",320,236,"License Details");
			}
			catch (System.Exception ex)
			{
				aRes = new Result(21, ResultSeverity.Error, "Could not open the page wizard.", ex);
				this.OpenErrorBox(ex);
			}
			return aRes;
		}
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(string PageClass)
        {
            Result aRes = Result.Success;

            return aRes;
        }

        /// <summary>
        /// Returns true when a detail type with a different key uses the same class name, and lists
        /// each such use in a message box. If the load fails, it returns false without a message.
        /// </summary>
        private bool IsPageInUse(string page)
        {
            bool pageInUse = false;
            Result aRes = Result.Success;
            string sMessage = "";
            try
            {
                // The current record's own key is left out of the match, so a page used only by
                // this detail type does not count as in use.
                int aDetailTypeKey = (int)this.GetStateValue("DetailTypeKey");
                ILicenseDetailTypeCollection aDetailTypeColl =
                    (ILicenseDetailTypeCollection)NewComponent("Welririx.CDR.TradeLicense.LicenseDetailTypeCollection");
                aRes = aDetailTypeColl.Load();
                if (aRes.IsSuccess && aDetailTypeColl != null)
                {
                    sMessage = m_APPLICATIONTYPEFOUND;
                    foreach (ILicenseDetailType aDetailType in aDetailTypeColl)
                    {
                        if (aDetailType.ClassName == page && aDetailType.LicenseDetailTypeKey != aDetailTypeKey)
                        {
                            sMessage += m_APPLICATIONTYPE + ":\t" + aDetailType.LicenseType.LicenseType + "\r\n";
                            sMessage += m_DETAILTYPE + ":\t" + aDetailType.Description + "\r\n";
                            pageInUse = true;
                        }
                    }
                }
                if (pageInUse)
                {
                    this.OpenMessageBox(sMessage);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception counts as in use, so the Finish step keeps the page instead of
                // asking for its deletion.
                pageInUse = true;
                this.OpenErrorBox(ex);
            }
            return pageInUse;
        }
		#endregion
			
		#region Functions executed from Wizard View

		/// <summary>
		/// Called from the wizard page; the selected radio value picks one of the four
		/// LicenseDetailWizardLoadType actions.
		/// </summary>
		public Result OnNext()
		{
			Result aRes	= Result.Success;

			string aRelPath	= m_DEFAULTPATH;
		
			// int.Parse throws if the radio value is missing or not numeric, and nothing in this
			// method catches it.
			int aSetting	= int.Parse((string)this.GetControlValue(this.GetDecoratedName("rbaTradeDetail1")));
		    string aClassName = (string)this.GetStateValue("ClassName");
		    string aDescription = (string)this.GetStateValue("Description");

            switch (aSetting)
            {
                case (int)LicenseDetailWizardLoadType.CREATEPAGE: //Yes
                {                   
                    // The create wizard gets a title, the detail component type, the popup applet
                    // type and the relative path; its result comes back through
                    // DetailCreatePageClosed.
                    aRes    = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard",
                                        new EventDelegate(DetailCreatePageClosed),
                                        new object [] 
		                                { 
                                            m_CREATEPAGETITLE,
                                            "Welririx.CDR.TradeLicense.LicenseDetail",
					                        "Welririx.CDR.TradeLicense.TradeLicenseDetailsPopupApplet",
					                        aRelPath
					                    }); 

                    
                    break;
                }
                case (int)LicenseDetailWizardLoadType.EDITPAGE: // No
                    {
                        // With no class name saved there is nothing to edit, so the option does
                        // nothing and the modal view stays open.
                        if (aClassName.Length > 0) 
                        {
						    aRes = CallChildApplet("Welririx.Content.Editor.PageEditorApplet",
							    new EventDelegate(DetailEditPageClosed),
								    new object [] {false,aClassName,m_EDITPAGETITLE,aDescription});
                        }

					    break;
                    }
                case (int)LicenseDetailWizardLoadType.SELECTPAGE: //choose from existing
				    {
                        aRes			= CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailsPopupApplet",
                                                                    new EventDelegate(SelectDetailPageClosed) );
                        break;
                    }
                case (int)LicenseDetailWizardLoadType.FINISH: //Finish
				
				    // With an empty class name nothing closes, and OnNext returns Success with the
				    // window still open.
				    if (aClassName.Length > 0) 
			        {
	                    // Layout of aParam: kept class name, access type (CLEAN or DELETE), class
	                    // name to delete. Free page: {"", DELETE, name}. Page used elsewhere:
	                    // {name, CLEAN, ""}.
	                    object[] aParam = {"",(int)LicenseDetailDataAccessType.CLEAN,""};
					    
                        // #92449, Check if the page being deleted is being used by another record
                        // if the record being deleted is the current record being referenced, that's OK
                        if (!IsPageInUse(aClassName))
                        {
                            aParam[1] = (int)LicenseDetailDataAccessType.DELETE;
                            aParam[2] = aClassName;
                        }
                        else
                        {
                            aParam[0] = aClassName;
                        }

					    CloseModalView(aParam);
					}
                        
                    break;
            }

			// A radio value that matches no case falls through and returns Success without doing
			// anything.
			return aRes;
		}

		public Result DetailEditPageClosed(params object[] val)
		{
			Result aRes	= Result.Success;
			return aRes;
		}

		/// <summary>
		/// Needs at least two values, both non-empty. Example: {"Welririx.CDR.TradeLicense",
		/// "DetailPage"} closes with {"Welririx.CDR.TradeLicense.DetailPage", 3}. This joins the
		/// two parts with a dot, the reverse of the split at the last dot in
		/// TradeLicenseDetailsPopupApplet.OnSelect.
		/// </summary>
		public Result SelectDetailPageClosed(params object[] val)
		{
			Result aRes	= Result.Success;

			if (val.Length > 1) 
			{
				object[] aParam = {"",(int)LicenseDetailWizardLoadType.SELECTPAGE};

				if (val[0].ToString().Length > 0 && val[1].ToString().Length > 0) 
				{
					aParam[0] = val[0].ToString() + "." + val[1].ToString(); 
					CloseModalView(aParam);
				}
			}

			return aRes;
		}

		/// <summary>
		/// Same joining rule as SelectDetailPageClosed, but the close arguments carry CREATEPAGE
		/// (1) so the caller can tell a new page from a selected one.
		/// </summary>
		public Result DetailCreatePageClosed(params object[] val)
		{
			Result aRes	= Result.Success;

			if (val.Length>0 && val.Length > 1) 
			{
                object[] aParam = { "", (int)LicenseDetailWizardLoadType.CREATEPAGE };

				if (val[0].ToString().Length > 0 && val[1].ToString().Length > 0) 
				{
					aParam[0] = val[0].ToString() + "." + val[1].ToString(); 
					CloseModalView(aParam);
				}
			}

			return aRes;
		}
		#endregion
		#region  Enums
        /// <summary>
        /// The values serve both as radio button values on TradeDetail1.aspx and as the second
        /// close argument from the callbacks.
        /// </summary>
        enum LicenseDetailWizardLoadType : int 
        {
            CREATEPAGE = 1,
            EDITPAGE   = 2,
            SELECTPAGE = 3,
            FINISH     = 4
        }
        /// <summary>
        /// Second element of the Finish close arguments: CLEAN keeps the page class, DELETE asks
        /// for the class in the third element to be removed.
        /// </summary>
        enum LicenseDetailDataAccessType : int
        {
            CLEAN = 1,
            DELETE = 4
        }

		#endregion
	}
}
