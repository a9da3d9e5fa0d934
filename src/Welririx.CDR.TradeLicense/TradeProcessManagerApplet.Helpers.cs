using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using CDRCommonApplet;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The checks of the status-check rows, the access groups of inspection and review types, and the helpers
	/// that the other parts of the applet call.
	/// </summary>
	public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
	{
		private const string m_LicenseTypesCollCompId = "LicenseTypes";

		#region Helpers
		/// <summary>
		/// The decorated name under which the grid of that ID posted its state.
		/// </summary>
		private string GetGridName(string sName)
		{
			string sGrid = "";
			string sKey = "";
			// The first posted key that ends with sName wins; an empty string is returned when
			// none does. Callers append "!<column>" to build validation message IDs.
			IDictionaryEnumerator dict = this.VContext.ControlValues.GetEnumerator();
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
		/// Loads the license types that the license types grid shows for the node: a category's, those of the
		/// category of a license type node, or the root's.
		/// </summary>
		private void LoadLicenseTypesOfLevel(string sNodeId)
		{
			int nCategory = m_RootKey;
			// "TYPE_<key>@AT..." uses that license type's category. For example, "TYPE_15@AT"
			// gives Substring(5, 2) = "15". "<category>@AT..." uses the category, so "3@AT" gives
			// 3. Any other node uses the root. An empty ID makes sNodeId[0] throw.
			if (sNodeId.StartsWith("TYPE_"))
			{
				ILicenseType oType = (ILicenseType)NewComponent("Welririx.CDR.TradeLicense.LicenseType", CurrentUser);
				oType.LicenseTypeKey = int.Parse(sNodeId.Substring(5, sNodeId.LastIndexOf("@AT") - 5));
				oType.LoadByKey();
				nCategory = oType.LicenseTypeCategory.LicenseTypeCategoryKey;
			}
			else if (char.IsDigit(sNodeId[0]))
				nCategory = int.Parse(sNodeId.Substring(0, sNodeId.LastIndexOf("@AT")));
			ILicenseTypeCollection oTypes = (ILicenseTypeCollection)NewComponent("Welririx.CDR.TradeLicense.LicenseTypeCollection", CurrentUser);
			oTypes.LicenseTypeCategory = nCategory;
			oTypes.Load();
			CompList.Add(oTypes, m_LicenseTypesCollCompId);
		}

		/// <summary>
		/// Is the license type page open to create a license type based on another one?
		/// </summary>
		private bool IsCloningApplication
		{
			get { return Converter.CastToString(GetStateValue("Action")) == "Clone"; }
		}

		/// <summary>
		/// Fills the drop-down of that ID with the account holders that a license type's licenses may bill.
		/// </summary>
		private Result SetRespAccountHolderDropDownProperties(string sControlId)
		{
			Result r = Result.Success;
			DropDownBox ddbRespAccountHolder = (DropDownBox)FindControl(sControlId);
			if (ddbRespAccountHolder != null)
			{
				// One item per enum name, with ID, text and value all equal to the name. Items are
				// appended to what the drop-down already holds.
				foreach (string sName in Enum.GetNames(typeof(CDRRespAccountHolder)))
				{
					DropDownItem ddItem = new DropDownItem();
					ddItem.ID = sName;
					ddItem.Text = sName;
					ddItem.Value = sName;
					ddbRespAccountHolder.AddItem(ddItem);
				}
			}
			return r;
		}
		#endregion

		#region Checks of the status-check rows
		/// <summary>
		/// The condition type of a status-check row must be one of the license type's, and checked once.
		/// Success without data found means the row is refused; the validation message says why.
		/// </summary>
		private Result ValidateConditions(IProcessStateConditionStatusCheck oCheck, IProcessStateStatusCheck oStatusCheck, bool bAdd)
		{
			string sMsgID = GetGridName("gCheckTypeCond") + "!gcType";
			IConditionType oConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionType", null, CurrentUser);
			// Looked up by code within the process state's license type. A missing type refuses
			// the row.
			oConditionType.Code = oCheck.ConditionType.Code;
			oConditionType.LicenseType = oStatusCheck.ProcessState.LicenseType;
			Result oResult = oConditionType.LoadByID();
			if (oResult.HasFailed || oResult.IsNoDataFound)
			{
				this.SetValidationMessage(sMsgID, "Invalid value for Condition Type");
				return Result.NoDataFound;
			}
			foreach (IProcessStateConditionStatusCheck oOther in oStatusCheck.ProcessStateConditionStatusChecks)
			{
				// The row's own key is skipped, so saving an edited row does not collide with
				// itself.
				if (oOther.ProcessStateConditionStatusCheckKey != oCheck.ProcessStateConditionStatusCheckKey && oOther.ConditionType.ConditionTypeKey == oConditionType.ConditionTypeKey)
				{
					this.SetValidationMessage(sMsgID, "Condition Type " + oConditionType.Code + " is already checked.");
					return Result.NoDataFound;
				}
			}
			oCheck.ConditionType.ConditionTypeKey = oConditionType.ConditionTypeKey;
			return oCheck.ConditionType.LoadByKey();
		}

		/// <summary>
		/// The fee of a status-check row must be one of the license type's fee types: the row takes its key.
		/// </summary>
		private Result ValidateFeeType(IProcessStateFeeStatusCheck oCheck)
		{
			IFeeTypeCollection oFeeTypes = oCheck.FeeType.LicenseType.FeeTypes;
			oFeeTypes.Load();
			foreach (IFeeType oFeeType in oFeeTypes)
			{
				// Fee codes match ignoring case, and the first match wins.
				if (string.Compare(oFeeType.FeeLibraryType.FeeCode, oCheck.FeeType.FeeLibraryType.FeeCode, true) == 0)
				{
					oCheck.FeeType.FeeTypeKey = oFeeType.FeeTypeKey;
					return oCheck.FeeType.LoadByKey();
				}
			}
			this.SetValidationMessage(GetGridName("gCheckTypeFee") + "!gcFeeCode", "Invalid value for Fee Type");
			return Result.NoDataFound;
		}

		/// <summary>
		/// The inspection type of a status-check row must be one of the license type's, and checked once.
		/// </summary>
		private Result ValidateInspections(IProcessStateInspectionStatusCheck oCheck, IProcessStateStatusCheck oStatusCheck, bool bAdd)
		{
			string sMsgID = GetGridName("gCheckTypeInspection") + "!gcType";
			IInspectionType oInspectionType = oCheck.InspectionType;
			Result oResult = ValidateInspectionType(ref oInspectionType, oStatusCheck.ProcessState.LicenseType, true, sMsgID);
			// A key of 1 or less counts as not found, like a failed lookup.
			if (oResult.HasFailed || oResult.IsNoDataFound || oInspectionType.InspectionTypeKey <= 1)
				return Result.NoDataFound;
			foreach (IProcessStateInspectionStatusCheck oOther in oStatusCheck.ProcessStateInspectionStatusChecks)
			{
				if (oOther.ProcessStateInspectionStatusCheckKey != oCheck.ProcessStateInspectionStatusCheckKey && oOther.InspectionType.InspectionTypeKey == oInspectionType.InspectionTypeKey)
				{
					this.SetValidationMessage(sMsgID, "Inspection Type " + oInspectionType.Code + " is already checked.");
					return Result.NoDataFound;
				}
			}
			oCheck.InspectionType.InspectionTypeKey = oInspectionType.InspectionTypeKey;
			return oCheck.InspectionType.LoadByKey();
		}

		/// <summary>
		/// The review type of a status-check row must be one of the license type's, and checked once.
		/// </summary>
		private Result ValidateReviews(IProcessStateReviewStatusCheck oCheck, IProcessStateStatusCheck oStatusCheck, bool bAdd)
		{
			string sMsgID = GetGridName("gCheckTypeReview") + "!gcType";
			IReviewType oReviewType = oCheck.ReviewType;
			Result oResult = ValidateReviewType(ref oReviewType, oStatusCheck.ProcessState.LicenseType, true, sMsgID);
			if (oResult.HasFailed || oResult.IsNoDataFound || oReviewType.ReviewTypeKey <= 1)
				return Result.NoDataFound;
			foreach (IProcessStateReviewStatusCheck oOther in oStatusCheck.ProcessStateReviewStatusChecks)
			{
				if (oOther.ProcessStateReviewStatusCheckKey != oCheck.ProcessStateReviewStatusCheckKey && oOther.ReviewType.ReviewTypeKey == oReviewType.ReviewTypeKey)
				{
					this.SetValidationMessage(sMsgID, "Review Type " + oReviewType.Code + " is already checked.");
					return Result.NoDataFound;
				}
			}
			oCheck.ReviewType.ReviewTypeKey = oReviewType.ReviewTypeKey;
			return oCheck.ReviewType.LoadByKey();
		}
		#endregion

		#region Access groups of inspection and review types
		private Result CreateInspectionTypeAccessGroup(ref IInspectionType inspectionType)
		{
			// A null type has no group and counts as success.
			if (inspectionType == null)
				return Result.Success;
			inspectionType.LicenseType.LoadByKey();
			return CreateTypeAccessGroup(inspectionType.LicenseType.LicenseType, "Inspection", m_InspTypeSourceAccessGroupKey,
				string.Format("{0} - {1}", inspectionType.Code, inspectionType.Description));
		}

		private Result CreateReviewTypeAccessGroup(ref IReviewType reviewType)
		{
			if (reviewType == null)
				return Result.Success;
			reviewType.LicenseType.LoadByKey();
			return CreateTypeAccessGroup(reviewType.LicenseType.LicenseType, "Review", m_ReviewTypeSourceAccessGroupKey,
				string.Format("{0} - {1}", reviewType.Code, reviewType.Description));
		}

		private Result UpdateInspectionTypeAccessGroup(ref IInspectionType inspectionType)
		{
			if (inspectionType == null)
				return Result.Success;
			// The stored record supplies the old license type and old name to compare against the
			// new ones.
			IInspectionType preInspectionType = (IInspectionType)NewComponent("Welririx.CDR.TradeLicense.InspectionType");
			preInspectionType.InspectionTypeKey = inspectionType.InspectionTypeKey;
			preInspectionType.LoadByKey();
			inspectionType.LicenseType.LoadByKey();
			return UpdateTypeAccessGroup(preInspectionType.LicenseType.LicenseType, inspectionType.LicenseType.LicenseType, "Inspection", m_InspTypeSourceAccessGroupKey,
				string.Format("{0} - {1}", preInspectionType.Code, preInspectionType.Description),
				string.Format("{0} - {1}", inspectionType.Code, inspectionType.Description));
		}

		private Result UpdateReviewTypeAccessGroup(ref IReviewType reviewType)
		{
			if (reviewType == null)
				return Result.Success;
			IReviewType preReviewType = (IReviewType)NewComponent("Welririx.CDR.TradeLicense.ReviewType");
			preReviewType.ReviewTypeKey = reviewType.ReviewTypeKey;
			preReviewType.LoadByKey();
			reviewType.LicenseType.LoadByKey();
			return UpdateTypeAccessGroup(preReviewType.LicenseType.LicenseType, reviewType.LicenseType.LicenseType, "Review", m_ReviewTypeSourceAccessGroupKey,
				string.Format("{0} - {1}", preReviewType.Code, preReviewType.Description),
				string.Format("{0} - {1}", reviewType.Code, reviewType.Description));
		}

		/// <summary>
		/// Adds the access group of a type of the license type under the license type's group of that kind
		/// ("CDR/Trade License/License Types/&lt;license type&gt;/Inspection"), unless it has one.
		/// </summary>
		private Result CreateTypeAccessGroup(string sLicenseType, string sKind, int nSourceGroupKey, string sName)
		{
			Result res = Result.Success;
			Result lres = Result.Success;
			string sKindPath = "CDR/Trade License/License Types/" + sLicenseType + "/" + sKind + "/";
			// A type's group sits at "<kind path><name>/<name>". For example, kind "Review" and
			// name "R1 - Desc" under license type "A" give ".../A/Review/R1 - Desc/R1 - Desc". An
			// ID of 0 means there is no group yet.
			int nAccessId = CurrentUser.GetAccessId(sKindPath + sName + "/" + sName, ref lres);
			if (nAccessId == 0)
			{
				// The parent is the kind's own group, ".../A/Review/Review". When it is missing or
				// the lookup fails, nothing is added and success is returned.
				int parentAccessId = CurrentUser.GetAccessId(sKindPath + sKind, ref lres);
				if (lres.IsSuccess && (parentAccessId > 0))
				{
					IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
					accessItem.AccessId = parentAccessId;
					accessItem.LoadByKey();
					accessItem.AccessGroup.LoadByKey();
					res = AddTypeAccessGroup(accessItem.AccessGroup.AccessGroupKey, nSourceGroupKey, sName);
				}
			}
			return res;
		}

		/// <summary>
		/// Renames the access group of a type whose code or description changed; drops it when the new name has
		/// one already, and adds it when it has none.
		/// </summary>
		private Result UpdateTypeAccessGroup(string sOldLicenseType, string sLicenseType, string sKind, int nSourceGroupKey, string sOldName, string sNewName)
		{
			Result res = Result.Success;
			Result lres = Result.Success;
			int nCurAccessId = CurrentUser.GetAccessId(new String[] { "CDR", "Trade License", "License Types", sOldLicenseType, sKind, sOldName, sOldName }, ref lres);
			Result nres = Result.Success;
			int nNewAccessId = CurrentUser.GetAccessId(new String[] { "CDR", "Trade License", "License Types", sLicenseType, sKind, sNewName, sNewName }, ref nres);
			// Only the names are compared. When the new name already has a group, the old one is
			// deleted. When only the old one exists, it is renamed. When neither exists, one is
			// created.
			if (sOldName.CompareTo(sNewName) != 0)
			{
				if (nNewAccessId > 0)
					res += this.DeleteTypeAccessGroup(nCurAccessId);
				else if (nCurAccessId > 0)
					res += this.UpdateTypeAccessGroup(nCurAccessId, sNewName);
				else
					res += CreateTypeAccessGroup(sLicenseType, sKind, nSourceGroupKey, sNewName);
			}
			else if (nCurAccessId == 0)
			{
				res += CreateTypeAccessGroup(sLicenseType, sKind, nSourceGroupKey, sNewName);
			}
			return res;
		}
		#endregion
	}
}
