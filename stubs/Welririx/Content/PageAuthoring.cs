// Stand-in for the Welririx platform (agency page authoring): the wizard that creates an agency's custom
// detail page and the editor of such a page. The real ones design and store pages; here the wizard asks for
// the new page's class name and returns it, and the editor opens the page by its class name and closes.
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
	/// <summary>
	/// Creates a detail page: it asks for the page's class name, and returns the namespace of the page class
	/// it derives from and that name.
	/// </summary>
	public class CreateDetailPageWizard : ChildVisualApplet
	{
		public Result InitView(string title, string baseClass, string popupMoniker, string relativePath)
		{
			SaveStateValue("Namespace", baseClass.Substring(0, baseClass.LastIndexOf('.')));
			return OpenModalWindow("~/AgencyUtils/CreateDetailPage.aspx", 400, 200, title);
		}

		/// <summary>
		/// Creates the page of the class name typed in ebPageName.
		/// </summary>
		public Result OnCreatePage()
		{
			string sName = (string)GetControlValue("ebPageName");
			if (sName == null || sName.Trim().Length == 0)
				return SetValidationMessage("ebPageName", "Enter the page's class name.");
			return CloseModalView(GetStateValue("Namespace"), sName.Trim());
		}
	}

	public class CreateDetailPage : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebPageName;
	}
}

namespace Welririx.Content.Editor
{
	/// <summary>
	/// The editor of a custom page, opened on the page's class name; closing it returns nothing.
	/// </summary>
	public class PageEditorApplet : ChildVisualApplet
	{
		public Result InitView(bool modal, string className, string title, string description)
		{
			return OpenModalWindow("~/Content/PageEditor.aspx?Page=" + className, 600, 400, title);
		}
	}

	public class PageEditor : Welririx.UI.Web.Controls.Page
	{
	}
}
