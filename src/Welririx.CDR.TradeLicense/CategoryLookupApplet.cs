using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The lookup of a license type's category: the user picks a category, or the root, in the tree of the
	/// categories; the lookup closes with the category's key, or "Root".
	/// </summary>
	public class CategoryLookupApplet : ChildVisualApplet
	{
		private const string m_CATEGORIES_TREE_ID = "trCategories";
		/// <summary>
		/// The id of the root node the page adds; the top categories are put under it, and the
		/// lookup closes with it when the root is picked.
		/// </summary>
		private const string m_ROOT_ID = "Root";

		public CategoryLookupApplet()
		{
		}

		protected override string PageUrl
		{
			get { return PagePath + "/CategoryLookup.aspx"; }
		}

		public Result InitView(bool modal)
		{
			Result result = Result.Success;
			try
			{
				result = OpenModalWindow(PageUrl, 400, 436, "License Type Category");
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Fills the tree with the categories, each under its parent.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				// Category key 1 is loaded as the parent of the top categories.
				result = AddCategoryNodes(1, m_ROOT_ID);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		private Result AddCategoryNodes(int nParentKey, string sParentNodeId)
		{
			Result result = Result.Success;
			ILicenseTypeCategoryCollection iltcCategory = (ILicenseTypeCategoryCollection)NewComponent("Welririx.CDR.TradeLicense.LicenseTypeCategoryCollection", CurrentUser);
			iltcCategory.ParentCategory = nParentKey;
			result = iltcCategory.Load();
			// NoDataFound counts as success but means the category has no children, so the loop is
			// skipped.
			if (result.IsSuccess && result != Result.NoDataFound)
			{
				foreach (ILicenseTypeCategory iltCategory in iltcCategory)
				{
					TreeNodeWeb aTreeNode = new TreeNodeWeb(iltCategory.LicenseTypeCategoryKey.ToString(), iltCategory.CategoryName);
					aTreeNode.IconUrl = "folder";
					result += Page.AddCommand(new CmdAddTreeNode(m_CATEGORIES_TREE_ID, sParentNodeId, aTreeNode));
					// Depth first: each category's children follow it at once, under its node,
					// whose id is its key as text.
					result += AddCategoryNodes(iltCategory.LicenseTypeCategoryKey, aTreeNode.ID);
				}
			}
			// A leaf gives NoDataFound; it becomes Success so it doesn't pass into the caller's
			// summed result.
			return result.IsNoDataFound ? Result.Success : result;
		}

		/// <summary>
		/// The user picked a category, or the root.
		/// </summary>
		public Result OnCategorySelect()
		{
			TreeSelectionState aTreeSelection = GetControlValue(m_CATEGORIES_TREE_ID) as TreeSelectionState;
			// With no selection state there is nothing to close with, and the lookup stays open.
			if (aTreeSelection == null)
				return Result.Success;
			// The node acted on: a category key as text, or "Root".
			return CloseModalView(aTreeSelection.ActionNodeId);
		}
	}
}
