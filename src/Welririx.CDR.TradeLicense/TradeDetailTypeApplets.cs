using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The editor of a detail page type (of licenses, reviews or inspections), opened by the Process Manager with
	/// the detail types its grid shows, the detail type and the mode ("Add" or "Update"). Saving stores the type
	/// with its access group, a group of its description (with an access item of that name) under its owner's
	/// access group, and closes the editor. Its page, an agency page class, is chosen with the page wizard.
	/// </summary>
	public abstract class TradeDetailTypeApplet : ChildVisualApplet
	{
		protected const string m_DETAILTYPE_ID = "DetailType";
		private const string m_DETAILTYPES_ID = "DetailTypes";
		/// <summary>
		/// The wizard's choice for "remove its page", item 4 of the TradeDetail1 list.
		/// </summary>
		private const int m_PAGEREMOVED = 4;

		// property to store the popup source
		protected string SessionPopupSource
		{
			// Keyed by the applet instance, so two open editors keep separate popup sources in the
			// session.
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		protected BusinessComponent DetailType
		{
			get { return (BusinessComponent)CompList.GetByID(m_DETAILTYPE_ID); }
		}

		/// <summary>
		/// The moniker of the page wizard; none when the page class is typed.
		/// </summary>
		protected virtual string WizardMoniker
		{
			get { return null; }
		}

		/// <summary>
		/// The access group path of the detail type's owner, under which its own group is.
		/// </summary>
		protected abstract string OwnerGroupPath(BusinessComponent detailType);

		/// <summary>
		/// Finds the owner the user named (a review or inspection type); a validation message when it is none.
		/// </summary>
		protected virtual Result ResolveOwner()
		{
			return Result.Success;
		}

		protected Result OpenEditor(ArrayList args, string sPage, string sTitle)
		{
			// args: [0] the grid's detail types, [1] the detail type, [2] the mode string, "Add"
			// or "Update"; fewer than three throws.
			CompList.Add(args[0], m_DETAILTYPES_ID);
			CompList.Add(args[1], m_DETAILTYPE_ID);
			SaveStateValue("Mode", args[2]);
			return OpenModalWindow(PagePath + sPage, 600, 400, sTitle);
		}

		/// <summary>
		/// Opens the page wizard on the detail type.
		/// </summary>
		public Result OnSelectPage()
		{
			// Without a wizard moniker (the inspection editor), nothing opens.
			return WizardMoniker == null ? Result.Success : CallChildApplet(WizardMoniker, new EventDelegate(PageWizardClosed), DetailType);
		}

		/// <summary>
		/// The wizard returns the page class, and how it was got; a removed page leaves the type with none.
		/// </summary>
		public Result PageWizardClosed(params object[] val)
		{
			// val[0] is the page class, val[1] how it was got; fewer than two values change
			// nothing.
			if (val == null || val.Length < 2)
				return Result.Success;
			if (Convert.ToInt32(val[1]) == m_PAGEREMOVED)
				return SetControlValue("ClassName", "");
			// An empty class name from the other choices keeps the current one.
			return val[0].ToString().Length > 0 ? SetControlValue("ClassName", val[0].ToString()) : Result.Success;
		}

		public Result OnSaveDetailType()
		{
			Result result = Result.Success;
			try
			{
				BusinessComponent oDetailType = DetailType;
				// Checked first, as the description names the access group and the access item.
				if (((string)GetControlValueContaining("ebDescription")).Trim().Length == 0)
					return SetValidationMessage("ebDescription", "Enter a description.");
				result = ResolveOwner();
				// A failed or not-found owner stops the save. The message is already set, so
				// Success keeps the editor open without an error box.
				if (result.HasFailed || result.IsNoDataFound)
					return Result.Success;
				bool bAdd = (string)GetStateValue("Mode") == "Add";
				// The order matters: the type is stored, its access group made, then the type
				// stored again with the access item SaveAccessGroup set.
				result = oDetailType.BeginTransaction("OnSaveDetailType");
				result += bAdd ? oDetailType.Add() : oDetailType.Update();
				if (result.IsSuccess)
					result = SaveAccessGroup(oDetailType, false);
				if (result.IsSuccess)
					result = oDetailType.Update();
				if (result.IsSuccess)
				{
					oDetailType.CommitTransaction("OnSaveDetailType");
					// Only after the commit, and only in Add mode, does the type join the grid's
					// collection, so a rollback leaves the grid as it was.
					if (bAdd)
						((IComponentCollection)CompList.GetByID(m_DETAILTYPES_ID)).Add(oDetailType);
					result = CloseModalView();
				}
				else
					oDetailType.RollBackTransaction("OnSaveDetailType");
			}
			catch (Exception e)
			{
				if (DetailType != null)
					DetailType.RollBackTransaction("OnSaveDetailType");
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Gives the detail type its access group, named by its description, or renames the one it has and moves it
		/// under its owner's group; a copy made by a clone always gets one of its own.
		/// </summary>
		protected Result SaveAccessGroup(BusinessComponent oDetailType, bool bNew)
		{
			Result result = Result.Success;
			IAccessItem oItem = ((IDetailType)oDetailType).AccessItem;
			string sName = ((IDetailType)oDetailType).Description;
			string sParent = OwnerGroupPath(oDetailType);
			// An AccessId of 1 or less means no item yet; bNew (a clone) forces a new group even
			// when the copy carries one.
			if (oItem.AccessId > 1 && !bNew)
			{
				oItem.AccessGroup.AccessGroupName = sName;
				// GetGroupId reports failure through the ref result, checked before anything is
				// written.
				oItem.AccessGroup.AccessGroupParent.AccessGroupKey = CurrentUser.GetGroupId(sParent, ref result);
				if (result.HasFailed)
					return result;
				oItem.AccessName = sName;
				// The group is written first; a failed group update leaves the item unwritten.
				result = oItem.AccessGroup.UpdateAccessGroup();
				return result.IsSuccess ? oItem.Update() : result;
			}
			IAccessGroup oGroup = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
			oGroup.AccessGroupParent.AccessGroupKey = CurrentUser.GetGroupId(sParent, ref result);
			if (result.HasFailed)
				return result;
			oGroup.AccessGroupName = sName;
			oGroup.Display = true;
			int nGroupKey = 0;
			result = oGroup.addAccessGrp(ref nGroupKey);
			if (result.IsSuccess)
				oItem.AccessId = CurrentUser.GetAccessId(sParent + "/" + sName + "/" + sName, ref result);
			return result;
		}

		/// <summary>
		/// The license type of a detail type's review or inspection type: its own, or its milestone's when the
		/// Process Manager gave the new one only its milestone.
		/// </summary>
		protected static int OwnerLicenseType(ILicenseType oLicenseType, ILicenseProcessState oMilestone)
		{
			// A key of 1 or less counts as no license type, and the milestone's is used instead.
			return oLicenseType.LicenseTypeKey > 1 ? oLicenseType.LicenseTypeKey : oMilestone.LicenseType.LicenseTypeKey;
		}

		/// <summary>
		/// Opens the popup of the license type's inspection or review types for the box of the detail type's.
		/// </summary>
		protected Result OwnerTypePopup(string sMoniker, int nLicenseTypeKey)
		{
			// The box that opened the popup is kept so the close handler knows which box to fill.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			return CallChildApplet(sMoniker, new EventDelegate(OwnerTypePopupClosed), true, nLicenseTypeKey);
		}

		public Result OwnerTypePopupClosed(params object[] val)
		{
			// Only the first selected row counts, and its gcCode cell fills the box; with no
			// selection nothing changes.
			if (val != null && val.Length > 0 && val[0] is GridState && ((GridState)val[0]).SelectedRows.Count > 0)
				return SetControlValue((string)VContext.Session[SessionPopupSource], ((GridState)val[0]).SelectedRows[0].Cells["gcCode"].Value);
			return Result.Success;
		}
	}

	/// <summary>
	/// The editor of a license detail type: of a license type (TradeDetailsAddOn) or of a milestone (TradeDetails).
	/// </summary>
	public class TradeLicenseDetailApplet : TradeDetailTypeApplet
	{
		public Result InitView(ArrayList args, bool bProcessState)
		{
			// bProcessState picks the milestone page, TradeDetails, over the license type page.
			return OpenEditor(args, bProcessState ? "/TradeDetails.aspx" : "/TradeDetailsAddOn.aspx", "License Detail Type");
		}

		protected override string WizardMoniker
		{
			get { return "Welririx.CDR.TradeLicense.TradeLicenseDetailWiz"; }
		}

		protected override string OwnerGroupPath(BusinessComponent oDetailType)
		{
			ILicenseType oLicenseType = ((ILicenseDetailType)oDetailType).LicenseType;
			// Loaded by key, as the license type's name is part of the path: "Food" gives
			// "CDR/Trade License/License Types/Food/License Detail".
			oLicenseType.LoadByKey();
			return "CDR/Trade License/License Types/" + oLicenseType.LicenseType + "/License Detail";
		}

		/// <summary>
		/// bNew is true here, so a cloned detail type always gets a group of its own.
		/// </summary>
		public Result CreateLicenseDetailTypeAccessGroup(ILicenseDetailType oDetailType)
		{
			return SaveAccessGroup((BusinessComponent)oDetailType, true);
		}
	}

	/// <summary>
	/// The editor of a review detail type; its review type is picked among the license type's.
	/// </summary>
	public class TradeReviewDetailApplet : TradeDetailTypeApplet
	{
		public Result InitView(ArrayList args)
		{
			return OpenEditor(args, "/TradeReviewDetailsAddOnEditor.aspx", "Review Detail Type");
		}

		protected override string WizardMoniker
		{
			get { return "Welririx.CDR.TradeLicense.TradeReviewDetailWiz"; }
		}

		/// <summary>
		/// The review type the user named must be one of the license type's.
		/// </summary>
		protected override Result ResolveOwner()
		{
			IReviewType oOwner = ((IReviewDetailType)DetailType).ReviewType;
			IReviewType oFound = (IReviewType)NewComponent("Welririx.CDR.TradeLicense.ReviewType");
			// Looked up by code within the owner's license type, so the same code in another
			// license type doesn't match.
			oFound.Code = oOwner.Code;
			oFound.LicenseType.LicenseTypeKey = OwnerLicenseType(oOwner.LicenseType, oOwner.AddOnProcessState);
			Result result = oFound.ValidateReviewType();
			if (result.HasFailed || result.IsNoDataFound)
				return SetValidationMessage("ReviewTypeEditBox", "Invalid value for Review Type") + Result.NoDataFound;
			// The entry takes the found key and is reloaded, so the group path uses the stored
			// code and description.
			oOwner.ReviewTypeKey = oFound.ReviewTypeKey;
			return oOwner.LoadByKey();
		}

		public Result OnReviewTypePopup()
		{
			IReviewType oOwner = ((IReviewDetailType)DetailType).ReviewType;
			return OwnerTypePopup("Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet", OwnerLicenseType(oOwner.LicenseType, oOwner.AddOnProcessState));
		}

		protected override string OwnerGroupPath(BusinessComponent oDetailType)
		{
			IReviewType oType = ((IReviewDetailType)oDetailType).ReviewType;
			// Review type "R1", "Plan check", of license type "Food" gives ".../Food/Review/R1 -
			// Plan check".
			return "CDR/Trade License/License Types/" + oType.LicenseType.LicenseType + "/Review/" + oType.Code + " - " + oType.Description;
		}

		public Result CreateReviewDetailTypeAccessGroup(IReviewDetailType oDetailType)
		{
			return SaveAccessGroup((BusinessComponent)oDetailType, true);
		}
	}

	/// <summary>
	/// The editor of an inspection detail type; its inspection type is picked among the license type's.
	/// </summary>
	public class TradeInspectionDetailApplet : TradeDetailTypeApplet
	{
		/// <summary>
		/// No WizardMoniker override, so OnSelectPage opens nothing for inspection detail types.
		/// </summary>
		public Result InitView(ArrayList args)
		{
			return OpenEditor(args, "/TradeInspectionDetailsAddOnEditor.aspx", "Inspection Detail Type");
		}

		/// <summary>
		/// The inspection type the user named must be one of the license type's.
		/// </summary>
		protected override Result ResolveOwner()
		{
			IInspectionType oOwner = ((IInspectionDetailType)DetailType).InspectionType;
			IInspectionType oFound = (IInspectionType)NewComponent("Welririx.CDR.TradeLicense.InspectionType");
			oFound.Code = oOwner.Code;
			// Looked up by code within the owner's license type, so the same code in another
			// license type doesn't match.
			oFound.LicenseType.LicenseTypeKey = OwnerLicenseType(oOwner.LicenseType, oOwner.AddOnProcessState);
			Result result = oFound.ValidateInspectionType();
			if (result.HasFailed || result.IsNoDataFound)
				return SetValidationMessage("InspectionTypeEditBox", "Invalid value for Inspection Type") + Result.NoDataFound;
			oOwner.InspectionTypeKey = oFound.InspectionTypeKey;
			return oOwner.LoadByKey();
		}

		public Result OnInspectionTypePopup()
		{
			IInspectionType oOwner = ((IInspectionDetailType)DetailType).InspectionType;
			return OwnerTypePopup("Welririx.CDR.TradeLicense.TradeInspectionTypePopupApplet", OwnerLicenseType(oOwner.LicenseType, oOwner.AddOnProcessState));
		}

		protected override string OwnerGroupPath(BusinessComponent oDetailType)
		{
			IInspectionType oType = ((IInspectionDetailType)oDetailType).InspectionType;
			// Inspection type "I1", "Site visit", of license type "Food" gives
			// ".../Food/Inspection/I1 - Site visit".
			return "CDR/Trade License/License Types/" + oType.LicenseType.LicenseType + "/Inspection/" + oType.Code + " - " + oType.Description;
		}

		public Result CreateInspectionDetailTypeAccessGroup(IInspectionDetailType oDetailType)
		{
			return SaveAccessGroup((BusinessComponent)oDetailType, true);
		}
	}

	/// <summary>
	/// The popup of the review detail types that have a page: the review twin of TradeLicenseDetailsPopupApplet;
	/// it returns the picked type's page class, as namespace and class, and its key.
	/// </summary>
	public class TradeReviewDetailsPopupApplet : ChildVisualApplet
	{
		private const string m_DETAILTYPES_ID = "ReviewDetailTypes";

		public override Result InitView()
		{
			ReviewDetailTypeCollection oTypes = new ReviewDetailTypeCollection();
			oTypes.Load();
			ReviewDetailTypeCollection oWithPages = new ReviewDetailTypeCollection();
			// All review detail types load; only those with a page class are kept, filtered here
			// and not in the query.
			foreach (ReviewDetailType oType in oTypes)
			{
				if (oType.ClassName.Length > 0)
					oWithPages.Add(oType);
			}
			CompList.Add(oWithPages, m_DETAILTYPES_ID);
			return OpenModalWindow(PagePath + "/TradeReviewDetailsPopup.aspx", 625, 296, "Review Detail Types");
		}

		public Result OnSelect()
		{
			// The close values when nothing is picked: empty namespace and class, and key 1.
			object[] param = { "", "", 1 };
			GridState gs = (GridState)GetControlValue("DetailTypeGrid");
			if (gs.SelectedRows.Count > 0)
			{
				string sClassName = gs.SelectedRows[0].Cells["ReviewDetailType.ClassName"].Value.ToString();
				// Split at the last dot: "A.B.Page" gives namespace "A.B" and class "Page". A name
				// without a dot throws, as LastIndexOf gives -1.
				param[0] = sClassName.Substring(0, sClassName.LastIndexOf("."));
				param[1] = sClassName.Substring(sClassName.LastIndexOf(".") + 1);
				param[2] = gs.SelectedKey;
			}
			return CloseModalView(param);
		}
	}
}
