using System;
using System.ComponentModel;
using System.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the category lookup: the tree of the license type categories under the root.
	/// </summary>
	public class CategoryLookup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbCategoryLookup;
		protected Welririx.UI.Web.Controls.Tree trCategories;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// The select rule names the applet's OnCategorySelect, and the root node's id "Root" is
		/// the same string as the applet's m_ROOT_ID.
		/// </summary>
		private void InitializeComponent()
		{
			this.trCategories.SelectRule = "OnCategorySelect";
			TreeNodeWeb treeNodeRoot = new TreeNodeWeb("Root", "License Types");
			treeNodeRoot.IconUrl = "folder";
			this.trCategories.AddRootNode(treeNodeRoot);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
