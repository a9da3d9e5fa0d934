// Stand-in for the Welririx platform (applet runtime): the base of the applets, run by AppletHost.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>
	/// How a page's controls are validated: on the server, when the applet asks.
	/// </summary>
	public enum PageValidationMode
	{
		Client,
		Server
	}

	/// <summary>
	/// An applet: the server side of a screen. The host calls SetDefaultValues, then InitView, then, once a
	/// view is open, InitialLoad; each event after that runs a rule or posts a grid's edits, between
	/// RetrieveStateSettings and SaveStateSettings. A child applet runs on top of its parent and hands its
	/// values back to the parent's callback when it closes.
	/// </summary>
	public class VisualApplet
	{
		internal AppletHost m_oHost;
		internal ArrayList m_oViews = new ArrayList();
		internal VisualApplet m_oParent;
		internal EventDelegate m_oCallback;
		private ApplicationComponentList m_oCompList = new ApplicationComponentList();
		private VisualContext m_oContext;
		private Hashtable m_oState = new Hashtable();
		private PageValidationMode m_ePageValidationMode;
		private bool m_bIsClean;
		private bool m_bPerformToWindow;

		public VisualApplet()
		{
			m_oContext = new VisualContext();
			m_oContext.m_oApplet = this;
		}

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

		protected internal ApplicationComponentList CompList
		{
			get { return m_oCompList; }
		}

		protected internal VisualContext VContext
		{
			get { return m_oContext; }
		}

		protected User CurrentUser
		{
			get { return User.Current; }
		}

		/// <summary>
		/// The page on top: the modal window when one is open.
		/// </summary>
		protected internal Welririx.UI.Web.Controls.Page Page
		{
			get { return m_oViews.Count == 0 ? null : m_oViews[m_oViews.Count - 1] as Welririx.UI.Web.Controls.Page; }
		}

		protected PageValidationMode PageValidationMode
		{
			get { return m_ePageValidationMode; }
			set { m_ePageValidationMode = value; }
		}

		/// <summary>
		/// Whether the page holds no unsaved edits.
		/// </summary>
		protected bool IsClean
		{
			get { return m_bIsClean; }
			set { m_bIsClean = value; }
		}

		protected bool PerformToWindow
		{
			get { return m_bPerformToWindow; }
			set { m_bPerformToWindow = value; }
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

		/// <summary>
		/// Called before each event: the applet takes back what it kept in its state.
		/// </summary>
		protected internal virtual Result RetrieveStateSettings()
		{
			return Result.Success;
		}

		/// <summary>
		/// Called after each event: the applet keeps in its state what the next event needs.
		/// </summary>
		protected internal virtual void SaveStateSettings(bool final)
		{
		}

		/// <summary>
		/// Called when the applet closes.
		/// </summary>
		protected internal virtual void CleanUpStateSettings()
		{
		}
		#endregion

		#region State
		protected object GetStateValue(string key)
		{
			return m_oState[key];
		}

		protected T GetStateValue<T>(string key)
		{
			object o = m_oState[key];
			return o == null ? default(T) : (T)o;
		}

		protected void SaveStateValue(string key, object value)
		{
			m_oState[key] = value;
		}

		protected void ClearStateValue(string key)
		{
			m_oState.Remove(key);
		}
		#endregion

		#region Grid edits
		protected internal virtual Result BindAddedGridRows(GridState grid, out bool bContinue)
		{
			bContinue = true;
			return AddGridRows(grid, grid.Bind);
		}

		protected internal virtual Result BindUpdatedGridRows(GridState grid, out bool bContinue)
		{
			bContinue = true;
			return UpdateGridRows(grid, grid.Bind);
		}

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

		/// <summary>
		/// The platform's part: the items of the collection that the component list holds under that id whose
		/// keys the grid deleted are deleted from the store, with their children, and from the collection.
		/// </summary>
		protected internal virtual Result DeleteGridRows(GridState grid, string comp)
		{
			BusinessComponentCollection oItems = CompList.GetByID(comp) as BusinessComponentCollection;
			if (oItems == null)
				return DeleteGridRows(grid);
			Result result = Result.Success;
			foreach (object oKey in grid.DeletedKeys)
			{
				foreach (BusinessComponent oItem in oItems.Cast<BusinessComponent>().ToList())
				{
					if (result.IsSuccess && Welririx.Core.Data.Database.Compare(oItem.KeyValue, oKey) == 0)
					{
						result = oItem.BeginTransaction("DeleteGridRows");
						result += oItem.Delete();
						if (result.IsSuccess)
						{
							result = oItem.CommitTransaction("DeleteGridRows");
							oItems.Remove(oItem);
						}
						else
							oItem.RollBackTransaction("DeleteGridRows");
					}
				}
			}
			grid.Refresh(true);
			return result;
		}

		protected virtual Result DeleteGridRows(GridState grid)
		{
			return Result.Success;
		}
		#endregion

		#region Components
		protected IComponent NewComponent(string moniker)
		{
			return ServerApplication.NewComponent(moniker, CurrentUser);
		}

		protected IComponent NewComponent(string moniker, User user)
		{
			return ServerApplication.NewComponent(moniker, user);
		}

		protected IComponent NewComponent(string moniker, UserInfo user)
		{
			return ServerApplication.NewComponent(moniker, CurrentUser);
		}

		protected T NewComponent<T>()
		{
			return (T)ServerApplication.NewComponent(typeof(T).Namespace + "." + typeof(T).Name.Substring(1), CurrentUser);
		}
		#endregion

		#region Views
		protected Result SetViewPage(string url)
		{
			return m_oHost.OpenView(this, url, false, null);
		}

		/// <summary>
		/// Opens a modal window of this applet on top of its view.
		/// </summary>
		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			return m_oHost.OpenView(this, url, true, title);
		}

		protected Result SwapView(string container, string url)
		{
			CmdSwapView oCommand;
			return SwapView(container, url, out oCommand);
		}

		/// <summary>
		/// Swaps the user control that the URL names into the container of that ID.
		/// </summary>
		protected Result SwapView(string container, string url, out CmdSwapView command)
		{
			command = new CmdSwapView(container, url);
			return m_oHost.SwapView(this, container, url, command);
		}

		/// <summary>
		/// Closes this applet's modal window and runs the rule on the applet; on a child applet's own view, ends the
		/// child and hands the values to its parent's callback.
		/// </summary>
		protected Result CloseModalView(string rule, params object[] values)
		{
			return m_oHost.CloseModalView(this, rule, values);
		}

		/// <summary>
		/// Closes the view on top: the modal window when one is open, else the applet's own view, which ends it.
		/// </summary>
		protected Result CloseView()
		{
			return m_oHost.CloseView(this);
		}

		/// <summary>
		/// Starts the applet that the moniker names on top of this one; its values come back to the callback.
		/// </summary>
		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			return m_oHost.StartApplet(moniker, this, callback, args);
		}

		/// <summary>
		/// Runs a rule of the applet that the context names, on that context, outside any view.
		/// </summary>
		public static Result CallEventProc(VisualContext context, string rule, object sender, object[] values)
		{
			VisualApplet oApplet = (VisualApplet)Monikers.Create(context.m_sMoniker);
			oApplet.m_oContext = context;
			context.m_oApplet = oApplet;
			return AppletHost.Call(oApplet, rule, values);
		}

		/// <summary>
		/// Opens the platform's search popup on the rows of the component that the moniker names; the selected row
		/// goes back to the callback.
		/// </summary>
		protected Result SystemPopupSearch(string moniker, string bind, EventDelegate callback)
		{
			return CallChildApplet("Welririx.Search.SystemSearchApplet", callback, moniker, bind);
		}
		#endregion

		#region Messages
		protected Result OpenMessageBox(string message)
		{
			m_oHost.Say("message: " + message);
			return Result.Success;
		}

		/// <summary>
		/// A message box with buttons; the button the user answers with goes to the callback.
		/// </summary>
		protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			m_oHost.Ask(this, message + " [" + string.Join(", ", buttons) + "]", callback);
			return Result.Success;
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

		/// <summary>
		/// A string of this applet with its placeholders ({0}, ...) filled.
		/// </summary>
		protected string LoadLocalString(string key, string[] args)
		{
			return string.Format(LoadLocalString(key), args);
		}

		/// <summary>
		/// A string of the applet of that type with its placeholders filled.
		/// </summary>
		protected string LoadLocalString(string key, Type applet, string[] args)
		{
			return string.Format(LoadLocalString(key), args);
		}

		protected Result LoadLocalString(ref string text, string key)
		{
			text = LoadLocalString(key);
			return Result.Success;
		}
		#endregion

		#region Controls
		/// <summary>
		/// The value that the control of this ID posted with the event.
		/// </summary>
		protected object GetControlValue(string id)
		{
			foreach (DictionaryEntry e in VContext.ControlValues)
			{
				if ((string)e.Key == id || ((string)e.Key).EndsWith("$" + id))
					return e.Value;
			}
			return null;
		}

		/// <summary>
		/// The value posted by the first control whose decorated name contains the text.
		/// </summary>
		protected object GetControlValueContaining(string text)
		{
			foreach (DictionaryEntry e in VContext.ControlValues)
			{
				if (((string)e.Key).IndexOf(text) >= 0)
					return e.Value;
			}
			return null;
		}

		protected object GetControlValContaining(string text)
		{
			return GetControlValueContaining(text);
		}

		protected Result SetControlValueContaining(string text, object value)
		{
			foreach (DictionaryEntry e in VContext.ControlValues)
			{
				if (((string)e.Key).IndexOf(text) >= 0)
					return SetControlValue(((string)e.Key).Substring(((string)e.Key).LastIndexOf('$') + 1), value);
			}
			return new Result(1, ResultSeverity.Error, "No control " + text + " is open.");
		}

		/// <summary>
		/// Checks the required controls of the page on top: each must hold a value.
		/// </summary>
		protected bool ValidatePageControls()
		{
			bool bValid = true;
			foreach (EditBox c in AppletHost.FindAll((Control)m_oViews[m_oViews.Count - 1], typeof(EditBox), new ArrayList()))
			{
				if (c.Required && c.Visible && c.Text.Trim().Length == 0)
				{
					SetValidationMessage(c.ID, "A value is required.");
					bValid = false;
				}
			}
			return bValid;
		}

		protected GridState FindGridState(string id)
		{
			return GetControlValue(id) as GridState;
		}

		/// <summary>
		/// Shows a value in the control of this ID (a grid's editing cell: grid!column); it posts with the next event
		/// as if the user had typed it.
		/// </summary>
		protected Result SetControlValue(string id, object value)
		{
			id = id.Substring(id.LastIndexOf('$') + 1);
			if (id.IndexOf('!') > 0)
			{
				Grid oGrid = FindControl(id.Substring(0, id.IndexOf('!'))) as Grid;
				if (oGrid == null)
					return new Result(1, ResultSeverity.Error, "No grid " + id + " is open.");
				oGrid.m_oEditorCells[id.Substring(id.IndexOf('!') + 1)] = value;
				return Result.Success;
			}
			ValueControl oControl = FindControl(id) as ValueControl;
			if (oControl == null)
				return new Result(1, ResultSeverity.Error, "No control " + id + " is open.");
			oControl.m_oValue = oControl is CheckBox ? value : Converter.CastToString(value);
			oControl.m_bTyped = true;
			return Result.Success;
		}

		/// <summary>
		/// The control of this ID on the open views, the one on top first.
		/// </summary>
		protected Control FindControl(string id)
		{
			for (int i = m_oViews.Count - 1; i >= 0; i--)
			{
				Control c = AppletHost.Find((Control)m_oViews[i], id);
				if (c != null)
					return c;
			}
			return null;
		}

		/// <summary>
		/// The name that the control of this ID posts its value under.
		/// </summary>
		protected string GetDecoratedName(string id)
		{
			Control c = FindControl(id);
			return c == null ? id : c.UniqueID;
		}
		#endregion
	}

	/// <summary>
	/// The request an event came with: the values posted by the view's controls, by their decorated names, the
	/// control that raised it, the page, and the user's session; for an event proc, the applet it runs on.
	/// </summary>
	public class VisualContext
	{
		private IDictionary m_oControlValues = new Hashtable();
		private Hashtable m_oSession = new Hashtable();
		private string m_sInstanceId = Guid.NewGuid().ToString("N");
		internal string m_sSourceID = "";
		internal VisualApplet m_oApplet;
		internal string m_sMoniker;
		private object m_oData;

		internal VisualContext()
		{
		}

		public VisualContext(string sourceId, Welririx.UI.Web.Controls.Page page, Hashtable controlValues, object state, string moniker, object data, object parent)
		{
			m_sSourceID = sourceId;
			m_oControlValues = controlValues;
			m_sMoniker = moniker;
			m_oData = data;
		}

		public Welririx.UI.Web.Controls.Page Page
		{
			get { return m_oApplet == null ? null : m_oApplet.Page; }
		}

		public object Data
		{
			get { return m_oData; }
		}

		public IDictionary ControlValues
		{
			get { return m_oControlValues; }
		}

		public Hashtable Session
		{
			get { return m_oSession; }
		}

		public string InstanceId
		{
			get { return m_sInstanceId; }
		}

		/// <summary>
		/// The decorated name of the control that raised the event.
		/// </summary>
		public string SourceID
		{
			get { return m_sSourceID; }
		}
	}
}
