// Stand-in for the Welririx platform (applet runtime): the base of the top-level applets, run by AppletHost.
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>
	/// An applet: the server side of a screen. The host calls SetDefaultValues, then InitView, then, once a
	/// view is open, InitialLoad; each event after that runs a rule or posts a grid's edits.
	/// </summary>
	public class VisualApplet
	{
		internal AppletHost m_oHost;
		private ComponentList m_oCompList = new ComponentList();
		private VisualContext m_oContext = new VisualContext();
		private User m_oUser = new User();

		#region Properties
		protected virtual string PageUrl
		{
			get { return ""; }
		}

		/// <summary>
		/// The folder of the module's pages.
		/// </summary>
		protected string PagePath
		{
			get { return "~/CDR/TradeLicense"; }
		}

		protected internal ComponentList CompList
		{
			get { return m_oCompList; }
		}

		protected internal VisualContext VContext
		{
			get { return m_oContext; }
		}

		protected User CurrentUser
		{
			get { return m_oUser; }
		}
		#endregion

		#region Lifecycle
		protected internal virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		public virtual Result InitView()
		{
			return SetViewPage(PageUrl);
		}

		protected internal virtual Result InitialLoad()
		{
			return Result.Success;
		}
		#endregion

		#region Grid edits
		protected internal virtual Result AddGridRows(GridState grid, string comp)
		{
			return AddGridRows(grid);
		}

		protected virtual Result AddGridRows(GridState grid)
		{
			return Result.Success;
		}

		protected internal virtual Result UpdateGridRows(GridState grid, string comp)
		{
			return UpdateGridRows(grid);
		}

		protected virtual Result UpdateGridRows(GridState grid)
		{
			return Result.Success;
		}

		protected internal virtual Result DeleteGridRows(GridState grid, string comp)
		{
			return DeleteGridRows(grid);
		}

		protected virtual Result DeleteGridRows(GridState grid)
		{
			return Result.Success;
		}
		#endregion

		#region Services
		protected object NewComponent(string moniker)
		{
			return Monikers.Create(moniker);
		}

		protected object NewComponent(string moniker, User user)
		{
			return Monikers.Create(moniker);
		}

		protected Result SetViewPage(string url)
		{
			return m_oHost.OpenView(url);
		}

		protected Result CloseView()
		{
			return m_oHost.CloseApplet();
		}

		protected void OpenErrorBox(Exception ex)
		{
			m_oHost.Say("error box: " + ex.Message);
		}

		protected Result SetValidationMessage(string controlId, string message)
		{
			m_oHost.Say("validation " + controlId + ": " + message);
			return Result.Success;
		}

		/// <summary>
		/// A string of this applet from the LocalStrings.xml resource of its assembly; the key when there is none.
		/// </summary>
		protected string LoadLocalString(string key)
		{
			Stream oStream = GetType().Assembly.GetManifestResourceStream("LocalStrings.xml");
			if (oStream == null)
				return key;
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(oStream);
			XmlNode oNode = oDoc.SelectSingleNode("/LocalStrings/Applet[@name='" + GetType().Name + "']/String[@key='" + key + "']");
			return oNode == null ? key : oNode.InnerText;
		}
		#endregion
	}

	/// <summary>
	/// The components an applet keeps by ID for its views.
	/// </summary>
	public class ComponentList
	{
		private Hashtable m_oItems = new Hashtable();

		public void Add(object component, string id)
		{
			m_oItems[id] = component;
		}

		public object GetByID(string id)
		{
			return m_oItems[id];
		}
	}

	/// <summary>
	/// The request an event came with: the values posted by the view's controls, by their decorated names.
	/// </summary>
	public class VisualContext
	{
		private Hashtable m_oControlValues = new Hashtable();

		public IDictionary ControlValues
		{
			get { return m_oControlValues; }
		}
	}
}
