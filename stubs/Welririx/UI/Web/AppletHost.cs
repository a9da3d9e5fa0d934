// Stand-in for the Welririx platform (web host): it plays the browser and the page framework for one user.
// Execute runs one command line as the user's action on the open screen and returns, a line each, what the
// applets sent back: applets and views opened and closed, commands, grid rows, messages, the Result.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public class AppletHost
	{
		private static Hashtable s_oViewClasses = new Hashtable();
		private ArrayList m_oOutput = new ArrayList();
		private ArrayList m_oApplets = new ArrayList();
		private VisualApplet m_oAsking;
		private EventDelegate m_oAnswer;
		private ArrayList m_oToLoad = new ArrayList();
		private Control m_oLoading;

		/// <summary>
		/// A new session, on a new database that holds only the seed data.
		/// </summary>
		public AppletHost()
		{
			Database.Open();
		}

		private VisualApplet Active
		{
			get { return m_oApplets.Count == 0 ? null : (VisualApplet)m_oApplets[m_oApplets.Count - 1]; }
		}

		/// <summary>
		/// Runs one command (see README.md):
		/// open moniker [args] | set control value | lookup control | close | expand tree node | select tree node |
		/// menu tree node rule | do rule [args] | answer button | show grid-or-tree-or-control |
		/// grid gridId add column=value ... | grid gridId update key column=value ... [+ key column=value ...] | grid gridId delete key |
		/// grid gridId select key
		/// </summary>
		public string[] Execute(string line)
		{
			string[] aWords = Split(line);
			try
			{
				if (aWords.Length == 0 || aWords[0].StartsWith("#"))
					return new string[0];
				else if (aWords[0] == "open")
				{
					while (Active != null)
						CloseApplet(Active);
					ShowResult(StartApplet(aWords[1], null, null, Rest(aWords, 2)));
				}
				else if (Active == null)
					Say("no applet is open");
				else if (aWords[0] == "do")
					ShowResult(RunEvent(Active, null, null, aWords[1], Rest(aWords, 2)));
				else if (aWords[0] == "set")
					Set((ValueControl)FindOpen(aWords[1], typeof(ValueControl)), aWords[2]);
				else if (aWords[0] == "lookup")
					ShowResult(Lookup(aWords[1]));
				else if (aWords[0] == "close")
					ShowResult(CloseWindow(Active));
				else if (aWords[0] == "expand" || aWords[0] == "select" || aWords[0] == "menu")
					ShowResult(TreeAction(aWords));
				else if (aWords[0] == "answer")
					ShowResult(Answer(aWords[1]));
				else if (aWords[0] == "grid")
					ShowResult(EditGrid((Grid)FindOpen(aWords[1], typeof(Grid)), aWords[2], Rest(aWords, 3)));
				else if (aWords[0] == "show")
					Show(FindOpen(aWords[1], typeof(Control)));
				else
					Say("unknown command: " + aWords[0]);
			}
			catch (Exception ex)
			{
				Say("error: " + (ex is TargetInvocationException ? ex.InnerException.Message : ex.Message));
			}
			string[] aOutput = (string[])m_oOutput.ToArray(typeof(string));
			m_oOutput.Clear();
			return aOutput;
		}

		internal void Say(string line)
		{
			m_oOutput.Add(line);
		}

		/// <summary>
		/// After an event: the pages that it opened load (InitialLoad), then the views are shown.
		/// </summary>
		private void ShowResult(Result result)
		{
			while (m_oToLoad.Count > 0)
			{
				VisualApplet oApplet = (VisualApplet)m_oToLoad[0];
				m_oToLoad.RemoveAt(0);
				if (m_oApplets.Contains(oApplet))
				{
					Post(oApplet, null, null);
					oApplet.RetrieveStateSettings();
					Result r = LoadView(oApplet);
					oApplet.SaveStateSettings(false);
					result = result == null ? r : result + r;
				}
			}
			ShowViews();
			if (result != null)
				Say("result: " + result);
		}

		#region Applets
		/// <summary>
		/// Starts an applet: SetDefaultValues, the InitView whose parameters take the arguments, InitialLoad.
		/// </summary>
		internal Result StartApplet(string moniker, VisualApplet parent, EventDelegate callback, object[] args)
		{
			VisualApplet oApplet = (VisualApplet)Monikers.Create(moniker);
			oApplet.m_oHost = this;
			oApplet.m_oParent = parent;
			oApplet.m_oCallback = callback;
			m_oApplets.Add(oApplet);
			Say((parent == null ? "applet started: " : "child applet started: ") + moniker);
			Result result = oApplet.SetDefaultValues();
			if (result.IsSuccess)
				result = Call(oApplet, "InitView", args);
			m_oToLoad.Remove(oApplet);
			if (result.IsSuccess && oApplet.m_oViews.Count > 0)
			{
				Post(oApplet, null, null);
				result = LoadView(oApplet);
			}
			oApplet.SaveStateSettings(false);
			return result;
		}

		/// <summary>
		/// The applet loads the view on top, which is the one its commands go to meanwhile.
		/// </summary>
		private Result LoadView(VisualApplet applet)
		{
			m_oLoading = applet.m_oViews.Count > 0 ? (Control)applet.m_oViews[applet.m_oViews.Count - 1] : null;
			try
			{
				return applet.InitialLoad();
			}
			finally
			{
				m_oLoading = null;
			}
		}

		/// <summary>
		/// Ends an applet and the children on top of it.
		/// </summary>
		internal Result CloseApplet(VisualApplet applet)
		{
			while (m_oApplets.Contains(applet))
			{
				VisualApplet oTop = Active;
				if (oTop.m_oViews.Count > 0)
					Say("view closed");
				oTop.m_oViews.Clear();
				oTop.CleanUpStateSettings();
				m_oApplets.Remove(oTop);
				Say("applet closed: " + oTop.GetType().FullName);
			}
			return Result.Success;
		}

		/// <summary>
		/// Runs an event on an applet: the typed values are written back to the components they are bound to and
		/// posted with it, the applet retrieves its state, the rule (or the action) runs, the applet saves its state.
		/// </summary>
		private Result RunEvent(VisualApplet applet, Grid grid, GridState state, string rule, object[] args)
		{
			return RunEvent(applet, grid, state, rule, args, "");
		}

		private Result RunEvent(VisualApplet applet, Grid grid, GridState state, string rule, object[] args, string source)
		{
			WriteBack(applet);
			Post(applet, grid, state);
			applet.VContext.m_sSourceID = source;
			applet.RetrieveStateSettings();
			Result result;
			if (rule == null)
				result = state.AddedRows.Count > 0 ? Bind(applet, state, true) : state.UpdatedRows.Count > 0 ? Bind(applet, state, false) : applet.DeleteGridRows(state, grid.Moniker);
			else
				result = Call(applet, rule, args);
			if (grid != null)
				grid.m_oEditorCells.Clear();
			if (m_oApplets.Contains(applet))
				applet.SaveStateSettings(false);
			return result;
		}

		private static Result Bind(VisualApplet applet, GridState state, bool added)
		{
			bool bContinue;
			return added ? applet.BindAddedGridRows(state, out bContinue) : applet.BindUpdatedGridRows(state, out bContinue);
		}

		/// <summary>
		/// Calls the applet's public method of that name whose parameters take the values (text is converted);
		/// a method of one params object[] takes them all. Null for a method that returns nothing.
		/// </summary>
		internal static Result Call(VisualApplet applet, string name, object[] values)
		{
			values = values == null ? new object[0] : values;
			MethodInfo[] aMethods = applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
			Array.Sort(aMethods, (a, b) => Depth(b.DeclaringType) - Depth(a.DeclaringType));
			foreach (MethodInfo m in aMethods)
			{
				ParameterInfo[] aParams = m.GetParameters();
				if (m.Name != name)
					continue;
				if (aParams.Length == 1 && aParams[0].ParameterType == typeof(object[]) && aParams[0].IsDefined(typeof(ParamArrayAttribute), false))
					return (Result)m.Invoke(applet, new object[] { values });
				if (aParams.Length != values.Length)
					continue;
				object[] aValues = new object[values.Length];
				bool bFits = true;
				for (int i = 0; i < values.Length && bFits; i++)
				{
					Type t = aParams[i].ParameterType;
					int nValue;
					if (t == typeof(object) && values[i] is string && int.TryParse((string)values[i], out nValue))
						aValues[i] = nValue;
					else if (values[i] == null || t.IsInstanceOfType(values[i]))
						aValues[i] = values[i];
					else if (values[i] is string && t.IsEnum && Enum.IsDefined(t, values[i]))
						aValues[i] = Enum.Parse(t, (string)values[i]);
					else if (values[i] is string && typeof(IConvertible).IsAssignableFrom(t))
						aValues[i] = Convert.ChangeType(values[i], t, CultureInfo.InvariantCulture);
					else
						bFits = false;
					bFits = bFits && (values[i] != null || !t.IsValueType);
				}
				if (bFits)
					return (Result)m.Invoke(applet, aValues);
			}
			throw new MissingMethodException(applet.GetType().Name, name);
		}

		/// <summary>
		/// A child applet's values go back to its parent's callback.
		/// </summary>
		private Result CallBack(VisualApplet applet, EventDelegate callback, object[] values)
		{
			applet.RetrieveStateSettings();
			Result result = callback(values);
			if (m_oApplets.Contains(applet))
				applet.SaveStateSettings(false);
			return result;
		}

		/// <summary>
		/// The user types a value; a control that posts back makes the page load again with it.
		/// </summary>
		private void Set(ValueControl control, string value)
		{
			control.Type(value);
			if (control.ChangeRule.Length > 0)
			{
				ShowResult(RunEvent(Active, null, null, control.ChangeRule, new object[0], control.UniqueID));
				return;
			}
			if (!control.AutoPostBack)
				return;
			WriteBack(Active);
			if (!m_oToLoad.Contains(Active))
				m_oToLoad.Add(Active);
			ShowResult(null);
		}

		/// <summary>
		/// The lookup button of an edit box, or of the editing row's cell of a grid column (grid!column): raises
		/// its lookup rule, with the box or the cell as the event's source.
		/// </summary>
		private Result Lookup(string id)
		{
			string sRule;
			string sSource;
			if (id.IndexOf('!') > 0)
			{
				Grid oGrid = (Grid)FindOpen(id.Substring(0, id.IndexOf('!')), typeof(Grid));
				GridColumn oColumn = Column(oGrid, id.Substring(id.IndexOf('!') + 1));
				sRule = oColumn.LookupRule;
				sSource = oGrid.UniqueID + "!" + oColumn.ID;
			}
			else
			{
				EditBox oBox = (EditBox)FindOpen(id, typeof(EditBox));
				sRule = oBox.LookupRule;
				sSource = oBox.UniqueID;
			}
			if (sRule.Length == 0)
				throw new ArgumentException(id + " has no lookup.");
			return RunEvent(Active, null, null, sRule, new object[0], sSource);
		}

		/// <summary>
		/// Closes the applet's modal window, or the applet when none is open.
		/// </summary>
		internal Result CloseView(VisualApplet applet)
		{
			if (applet.m_oViews.Count > 1)
			{
				applet.m_oViews.RemoveAt(applet.m_oViews.Count - 1);
				Say("modal closed");
				return Result.Success;
			}
			return CloseApplet(applet);
		}

		/// <summary>
		/// The user closes the window on top: a modal window of the applet, or the child applet's own (a cancel).
		/// </summary>
		private Result CloseWindow(VisualApplet applet)
		{
			if (applet.m_oViews.Count > 1 || applet.m_oParent == null)
				return CloseModalView(applet, null, new object[0]);
			return CloseChild(applet, new object[0]);
		}

		internal void Ask(VisualApplet applet, string question, EventDelegate callback)
		{
			Say("message box: " + question);
			m_oAsking = applet;
			m_oAnswer = callback;
		}

		private Result Answer(string button)
		{
			if (m_oAnswer == null)
				throw new InvalidOperationException("No message box is open.");
			EventDelegate oAnswer = m_oAnswer;
			m_oAnswer = null;
			return CallBack(m_oAsking, oAnswer, new object[] { button });
		}
		#endregion

		#region Views
		/// <summary>
		/// Opens the page that the URL names as the applet's view, or as a modal window on top of it.
		/// </summary>
		internal Result OpenView(VisualApplet applet, string url, bool modal, string title)
		{
			Control oView = CreateView(url);
			((Welririx.UI.Web.Controls.Page)oView).m_oHost = this;
			if (!modal)
				applet.m_oViews.Clear();
			applet.m_oViews.Add(oView);
			if (!m_oToLoad.Contains(applet))
				m_oToLoad.Add(applet);
			Say(modal ? "modal opened: " + title + " (" + url + ")" : "view opened: " + url);
			return Result.Success;
		}

		internal Result SwapView(VisualApplet applet, string container, string url, CmdSwapView command)
		{
			UserControlContainer oContainer = null;
			for (int i = applet.m_oViews.Count - 1; i >= 0 && oContainer == null; i--)
				oContainer = Find((Control)applet.m_oViews[i], container) as UserControlContainer;
			if (oContainer == null)
				return new Result(1, ResultSeverity.Error, "The open view has no container " + container + ".");
			oContainer.Controls.Clear();
			if (url == null)
			{
				Say("view removed from " + container);
				return Result.Success;
			}
			oContainer.Controls.Add(CreateView(url));
			Say(command.ToString());
			return Result.Success;
		}

		/// <summary>
		/// Closes the applet's modal window and runs the rule (an applet with no modal window open runs the rule);
		/// on a child applet's own window, ends the child and calls its parent back with the values.
		/// </summary>
		internal Result CloseModalView(VisualApplet applet, string rule, object[] values)
		{
			if (applet.m_oViews.Count > 1)
			{
				applet.m_oViews.RemoveAt(applet.m_oViews.Count - 1);
				Say("modal closed");
				return rule == null || rule.Length == 0 ? Result.Success : Call(applet, rule, values);
			}
			if (applet.m_oParent == null)
				return rule == null || rule.Length == 0 ? Result.Success : Call(applet, rule, values);
			return CloseChild(applet, values);
		}

		/// <summary>
		/// Ends an applet; a child's values go to its parent's callback.
		/// </summary>
		internal Result CloseChild(VisualApplet applet, object[] values)
		{
			CloseApplet(applet);
			if (applet.m_oParent == null && values != null && values.Length > 0)
				Say("returned: " + string.Join(", ", Array.ConvertAll(values, v => v is GridState ? "grid state" : Convert.ToString(v, CultureInfo.InvariantCulture))));
			if (applet.m_oParent == null || applet.m_oCallback == null)
				return Result.Success;
			return CallBack(applet.m_oParent, applet.m_oCallback, values);
		}

		/// <summary>
		/// The page or user control class named by the URL's file name, with its declared controls: what the
		/// markup and the page parser make. An abstract code-behind gets the class the parser would derive from it.
		/// </summary>
		private Control CreateView(string url)
		{
			string sName = url.Substring(url.LastIndexOf('/') + 1);
			sName = sName.Substring(0, sName.IndexOf('.'));
			Type t = Monikers.FindType(sName, typeof(Control));
			if (t == null)
				throw new TypeLoadException("No page or user control class is found for " + url + ".");
			Control oView = (Control)Activator.CreateInstance(ViewClass(t));
			oView.ID = sName;
			for (Type tLevel = t; tLevel.Assembly != typeof(Control).Assembly; tLevel = tLevel.BaseType)
			{
				foreach (FieldInfo f in tLevel.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Control).IsAssignableFrom(f.FieldType) && f.GetValue(oView) == null)
					{
						Control oControl = (Control)Activator.CreateInstance(f.FieldType);
						oControl.ID = f.Name;
						oView.Controls.Add(oControl);
						f.SetValue(oView, oControl);
					}
				}
			}
			typeof(Control).GetMethod("OnInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oView, new object[] { EventArgs.Empty });
			typeof(Control).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oView, new object[] { EventArgs.Empty });
			foreach (UserControlContainer c in FindAll(oView, typeof(UserControlContainer), new ArrayList()))
				if (c.Src.Length > 0 && c.Controls.Count == 0)
					c.Controls.Add(CreateView(c.Src));
			foreach (Grid g in FindAll(oView, typeof(Grid), new ArrayList()))
				g.m_bRefresh = true;
			return oView;
		}

		private static Type ViewClass(Type codeBehind)
		{
			if (!codeBehind.IsAbstract)
				return codeBehind;
			lock (s_oViewClasses)
			{
				if (!s_oViewClasses.Contains(codeBehind))
				{
					AssemblyBuilder oAssembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Views." + codeBehind.Name), AssemblyBuilderAccess.Run);
					TypeBuilder oType = oAssembly.DefineDynamicModule("Views").DefineType(codeBehind.Name + "_ascx", TypeAttributes.Public, codeBehind);
					oType.DefineDefaultConstructor(MethodAttributes.Public);
					s_oViewClasses[codeBehind] = oType.CreateType();
				}
				return (Type)s_oViewClasses[codeBehind];
			}
		}

		internal static Control Find(Control parent, string id)
		{
			foreach (Control c in parent.Controls)
			{
				Control oFound = c.ID == id ? c : Find(c, id);
				if (oFound != null)
					return oFound;
			}
			return null;
		}

		internal static ArrayList FindAll(Control parent, Type type, ArrayList found)
		{
			foreach (Control c in parent.Controls)
			{
				if (type.IsInstanceOfType(c))
					found.Add(c);
				FindAll(c, type, found);
			}
			return found;
		}

		/// <summary>
		/// A control of the active applet's views, the top one first.
		/// </summary>
		private Control FindOpen(string id, Type type)
		{
			for (int i = Active.m_oViews.Count - 1; i >= 0; i--)
			{
				Control c = Find((Control)Active.m_oViews[i], id);
				if (type.IsInstanceOfType(c))
					return c;
			}
			throw new ArgumentException("The open views have no " + type.Name + " " + id + ".");
		}

		/// <summary>
		/// A command the applet sends to the browser: shown, and applied to the open views.
		/// </summary>
		internal void Command(Command command)
		{
			if (m_oLoading != null)
			{
				if (command.AppliesTo(m_oLoading))
				{
					Say(command.ToString());
					command.Apply(m_oLoading);
				}
				return;
			}
			Say(command.ToString());
			foreach (VisualApplet a in m_oApplets)
			{
				foreach (Control v in a.m_oViews)
					command.Apply(v);
			}
		}
		#endregion

		#region Posted values
		/// <summary>
		/// Writes what the user typed into bound controls back to the components they are bound to.
		/// </summary>
		private static void WriteBack(VisualApplet applet)
		{
			foreach (Control v in applet.m_oViews)
			{
				foreach (ValueControl c in FindAll(v, typeof(ValueControl), new ArrayList()))
				{
					object oComponent = c.Moniker.Length == 0 ? null : applet.CompList.GetByID(c.Moniker);
					if (c.m_bTyped && oComponent != null && c.Bind.Length > 0)
						SetPath(oComponent, c.Bind, c.m_oValue);
					c.m_bTyped = false;
				}
			}
		}

		private static void SetPath(object target, string path, object value)
		{
			string[] aParts = path.Split('.');
			for (int i = 0; i < aParts.Length - 1; i++)
				target = Monikers.FindProperty(target.GetType(), aParts[i]).GetValue(target, null);
			PropertyInfo p = Monikers.FindProperty(target.GetType(), aParts[aParts.Length - 1]);
			Type t = p.PropertyType;
			if (value is string && t.IsEnum)
				value = Enum.Parse(t, (string)value, true);
			else if (value is string && t != typeof(string))
				value = ((string)value).Length == 0 ? Activator.CreateInstance(t) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
			p.SetValue(target, value, null);
		}

		/// <summary>
		/// Posts the values of the applet's views, the top one last: text, bool or value of the value controls, a
		/// TreeSelectionState of a tree, a GridState of a grid (the target grid posts the edits in state).
		/// </summary>
		private static void Post(VisualApplet applet, Grid target, GridState state)
		{
			IDictionary oValues = applet.VContext.ControlValues;
			oValues.Clear();
			foreach (Control v in applet.m_oViews)
			{
				foreach (Control c in FindAll(v, typeof(Control), new ArrayList()))
				{
					if (c is EditBox)
						oValues[c.UniqueID] = ((EditBox)c).Text;
					else if (c is ValueControl)
						oValues[c.UniqueID] = ((ValueControl)c).m_oValue;
					else if (c is Tree)
						oValues[c.UniqueID] = new TreeSelectionState(((Tree)c).m_sActionNodeId, ((Tree)c).m_sSelectedNodeId);
					else if (c is Grid)
						oValues[c.UniqueID] = c == target ? state : Selection(applet, (Grid)c);
				}
			}
		}

		/// <summary>
		/// After an event: bound controls show their properties again (but for the values the applet set), and
		/// grids that are to be shown again are shown.
		/// </summary>
		private void ShowViews()
		{
			foreach (VisualApplet a in m_oApplets)
			{
				foreach (Control v in a.m_oViews)
				{
					foreach (ValueControl c in FindAll(v, typeof(ValueControl), new ArrayList()))
					{
						object oComponent = c.Moniker.Length == 0 ? null : a.CompList.GetByID(c.Moniker);
						if (oComponent != null && c.Bind.Length > 0 && !c.m_bTyped)
							c.m_oValue = c is CheckBox ? (object)(Grid.Value(oComponent, c.Bind) is bool && (bool)Grid.Value(oComponent, c.Bind)) : Grid.Text(oComponent, c.Bind);
					}
					foreach (Grid g in FindAll(v, typeof(Grid), new ArrayList()))
					{
						if (g.m_bRefresh)
							ShowGrid(a, g);
					}
				}
			}
		}

		private void Show(Control control)
		{
			if (control is Grid)
				ShowGrid(Active, (Grid)control);
			else if (control is Tree)
				ShowTree((Tree)control, null, "  ");
			else
				Say(control.ID + " = " + ((ValueControl)control).m_oValue + (control.Visible ? "" : " (hidden)"));
		}
		#endregion

		#region Trees
		/// <summary>
		/// expand tree node | select tree node | menu tree node rule: the tree posts the node acted on and raises
		/// its expand or select rule, or the rule of the node's context menu.
		/// </summary>
		private Result TreeAction(string[] words)
		{
			Tree oTree = (Tree)FindOpen(words[1], typeof(Tree));
			TreeNodeWeb oNode = oTree.FindNode(words[2]);
			string sRule = words[0] == "expand" ? oTree.ExpandRule : oTree.SelectRule;
			if (words[0] == "menu")
			{
				sRule = null;
				foreach (MenuCommand c in oNode.ContextMenu)
					sRule = c.Rule == words[3] ? c.Rule : sRule;
				if (sRule == null)
					throw new ArgumentException("The menu of node " + oNode.ID + " has no " + words[3] + ".");
			}
			oTree.m_sActionNodeId = oNode.ID;
			if (words[0] == "select")
				oTree.m_sSelectedNodeId = oNode.ID;
			return RunEvent(Active, null, null, sRule, new object[0]);
		}

		private void ShowTree(Tree tree, string parentId, string indent)
		{
			foreach (string sId in tree.m_oOrder)
			{
				TreeNodeWeb oNode = (TreeNodeWeb)tree.m_oNodes[sId];
				if (oNode.m_sParentId != parentId)
					continue;
				Say(indent + oNode);
				ShowTree(tree, sId, indent + "  ");
			}
		}
		#endregion

		#region Grids
		/// <summary>
		/// A grid's rows: the items of the CompList collection it is bound to, or the rows filled into it.
		/// </summary>
		private static IEnumerable Items(VisualApplet applet, Grid grid)
		{
			string sId = grid.Moniker;
			object oItems = applet.CompList.GetByID(sId);
			if (oItems == null && sId.IndexOf('.') > 0)
				oItems = Grid.Value(applet.CompList.GetByID(sId.Substring(0, sId.IndexOf('.'))), sId.Substring(sId.IndexOf('.') + 1));
			return grid.m_oDataRows.Count > 0 || !(oItems is IEnumerable) ? grid.m_oDataRows : (IEnumerable)oItems;
		}

		/// <summary>
		/// The value of a row's cell: a filled row holds it by the column's ID, an item at the column's bind path.
		/// </summary>
		private static object Cell(object item, GridColumn column)
		{
			return item is Hashtable ? ((Hashtable)item)[column.ID] : Grid.Value(item, column.Bind);
		}

		private static string CellText(object item, GridColumn column)
		{
			return Grid.Format(Cell(item, column));
		}

		/// <summary>
		/// What a grid posts when it is not edited: the rows the user selected.
		/// </summary>
		private static GridState Selection(VisualApplet applet, Grid grid)
		{
			GridState oState = new GridState(grid);
			foreach (object oItem in Items(applet, grid))
			{
				string sKey = CellText(oItem, KeyColumn(grid));
				if (!grid.m_oSelectedKeys.Contains(sKey))
					continue;
				GridState.GridRow oRow = new GridState.GridRow();
				foreach (GridColumn c in grid.Columns)
					oRow.Cells.Add(new GridState.GridCell(c, Cell(oItem, c)));
				oState.SelectedRows.Add(oRow);
				if (oState.m_oSelectedKey == null)
					oState.m_oSelectedKey = Cell(oItem, KeyColumn(grid));
			}
			return oState;
		}

		private static GridColumn KeyColumn(Grid grid)
		{
			return Column(grid, grid.KeyColumn);
		}

		private static GridColumn Column(Grid grid, string id)
		{
			foreach (GridColumn c in grid.Columns)
			{
				if (c.ID == id)
					return c;
			}
			throw new ArgumentException("Grid " + grid.ID + " has no column " + id + ".");
		}

		private object FindItem(Grid grid, string key)
		{
			foreach (object oItem in Items(Active, grid))
			{
				if (CellText(oItem, KeyColumn(grid)) == key)
					return oItem;
			}
			throw new ArgumentException("Grid " + grid.ID + " has no row " + key + ".");
		}

		/// <summary>
		/// A posted row: the item's cells (none for a new row), then the cells typed as column=value.
		/// </summary>
		private GridState.GridRow Row(Grid grid, object item, string[] cells)
		{
			Hashtable oTyped = new Hashtable();
			foreach (string s in cells)
			{
				if (s.IndexOf('=') > 0)
					oTyped[s.Substring(0, s.IndexOf('='))] = s.Substring(s.IndexOf('=') + 1);
			}
			GridState.GridRow oRow = new GridState.GridRow();
			foreach (GridColumn c in grid.Columns)
			{
				object oValue = item == null ? "" : Cell(item, c) is int ? Cell(item, c) : CellText(item, c);
				if (grid.m_oEditorCells.Contains(c.ID))
					oValue = grid.m_oEditorCells[c.ID];
				oRow.Cells.Add(new GridState.GridCell(c, oTyped.Contains(c.ID) ? oTyped[c.ID] : oValue));
			}
			return oRow;
		}

		/// <summary>
		/// A grid edit: an added, updated or deleted row goes to the grid's rule for it, else to the applet's
		/// BindAddedGridRows, BindUpdatedGridRows or DeleteGridRows; a double click (open) raises its rule.
		/// </summary>
		private Result EditGrid(Grid grid, string action, string[] words)
		{
			BusinessComponentCollection oItems = grid.m_oDataRows.Count == 0 ? Active.CompList.GetByID(grid.Moniker) as BusinessComponentCollection : null;
			GridState oState = new GridState(grid);
			oState.m_oItems = oItems;
			string sRule = null;
			if (action == "add")
			{
				oState.AddedRows.Add(Row(grid, null, words));
				sRule = grid.OnAddRuleId;
			}
			else if (action == "update")
			{
				// rows parted by "+" are submitted together; the editor's cells belong to the first
				int nStart = 0;
				for (int i = 0; i <= words.Length; i++)
				{
					if (i < words.Length && words[i] != "+")
						continue;
					string[] aCells = new string[i - nStart];
					Array.Copy(words, nStart, aCells, 0, aCells.Length);
					oState.UpdatedRows.Add(Row(grid, FindItem(grid, aCells[0]), aCells));
					grid.m_oEditorCells.Clear();
					nStart = i + 1;
				}
				sRule = grid.OnUpdateRuleId;
			}
			else if (action == "delete")
			{
				oState.DeletedKeys.Add(Cell(FindItem(grid, words[0]), KeyColumn(grid)));
				sRule = grid.OnDeleteRuleId;
				grid.m_bRefresh = true;
			}
			else if (action == "open")
			{
				object oKey = Cell(FindItem(grid, words[0]), KeyColumn(grid));
				grid.m_oSelectedKeys.Clear();
				grid.m_oSelectedKeys.Add(words[0]);
				return RunEvent(Active, null, null, grid.OnDoubleClickRuleId, HasRule(Active, grid.OnDoubleClickRuleId, 1) ? new object[] { oKey } : new object[0]);
			}
			else if (action == "select")
			{
				FindItem(grid, words[0]);
				grid.m_oSelectedKeys.Clear();
				grid.m_oSelectedKeys.Add(words[0]);
				Say("grid " + grid.ID + ": row " + words[0] + " selected");
				return grid.OnSelectRuleId.Length > 0 ? RunEvent(Active, null, null, grid.OnSelectRuleId, new object[0]) : null;
			}
			else
				throw new ArgumentException("A grid's actions are add, update, delete, select and open.");
			if ((sRule == null || sRule.Length == 0) && action == "add" && oItems != null && grid.OnUpdateRuleId.Length > 0)
				return EditCollection(Active, grid, oState, oItems, words);
			return RunEvent(Active, grid, oState, sRule != null && sRule.Length > 0 ? sRule : null, new object[0], grid.UniqueID);
		}

		/// <summary>
		/// The platform's part for a grid bound to a collection of the applet's components that submits its edited
		/// rows to an update rule and has no add rule: a new row becomes a new item of the collection, meeting its
		/// filters, with the cells of the item's own columns, and is stored; then, with its key, it goes to the
		/// update rule like an edited row.
		/// </summary>
		private Result EditCollection(VisualApplet applet, Grid grid, GridState state, BusinessComponentCollection items, string[] words)
		{
			WriteBack(applet);
			Post(applet, grid, state);
			applet.VContext.m_sSourceID = grid.UniqueID;
			applet.RetrieveStateSettings();
			BusinessComponent oItem = GridState.NewItem(items, state.AddedRows[0], grid.KeyColumn);
			Result result = oItem.BeginTransaction("EditCollection");
			result += oItem.Add();
			if (result.IsSuccess)
			{
				result = oItem.CommitTransaction("EditCollection");
				items.Add(oItem);
			}
			else
				oItem.RollBackTransaction("EditCollection");
			grid.m_bRefresh = true;
			if (result.IsSuccess)
			{
				GridState oSubmitted = new GridState(grid);
				oSubmitted.UpdatedRows.Add(Row(grid, oItem, words));
				Post(applet, grid, oSubmitted);
				result = Call(applet, grid.OnUpdateRuleId, new object[0]);
			}
			grid.m_oEditorCells.Clear();
			if (m_oApplets.Contains(applet))
				applet.SaveStateSettings(false);
			return result;
		}

		/// <summary>
		/// How far a class is from the root: a method a subclass declares again is preferred to its base's.
		/// </summary>
		private static int Depth(Type type)
		{
			int n = 0;
			for (Type t = type; t != null; t = t.BaseType)
				n++;
			return n;
		}

		private static bool HasRule(VisualApplet applet, string name, int parameters)
		{
			foreach (MethodInfo m in applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (m.Name == name && m.GetParameters().Length == parameters)
					return true;
			}
			return false;
		}

		private void ShowGrid(VisualApplet applet, Grid grid)
		{
			grid.m_bRefresh = false;
			ArrayList aRows = new ArrayList();
			foreach (object oItem in Items(applet, grid))
			{
				StringBuilder sb = new StringBuilder(" ");
				foreach (GridColumn c in grid.Columns)
					sb.Append(" " + c.ID + "=" + CellText(oItem, c));
				aRows.Add(sb.ToString());
			}
			Say("grid " + grid.ID + ": " + aRows.Count + " row(s)");
			m_oOutput.AddRange(aRows);
		}
		#endregion

		#region Command line
		private static string[] Split(string line)
		{
			ArrayList aWords = new ArrayList();
			StringBuilder sb = null;
			bool bQuoted = false;
			foreach (char ch in line)
			{
				if (char.IsWhiteSpace(ch) && !bQuoted)
				{
					if (sb != null)
						aWords.Add(sb.ToString());
					sb = null;
					continue;
				}
				if (sb == null)
					sb = new StringBuilder();
				if (ch == '"')
					bQuoted = !bQuoted;
				else
					sb.Append(ch);
			}
			if (sb != null)
				aWords.Add(sb.ToString());
			return (string[])aWords.ToArray(typeof(string));
		}

		private static string[] Rest(string[] words, int from)
		{
			string[] aRest = new string[Math.Max(0, words.Length - from)];
			Array.Copy(words, from, aRest, 0, aRest.Length);
			return aRest;
		}
		#endregion
	}
}
