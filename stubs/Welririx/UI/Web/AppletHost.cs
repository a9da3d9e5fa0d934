// Stand-in for the Welririx platform (web host): it plays the browser and the page framework for one user.
// Execute runs one command line as the user's action on the open screen and returns, a line each, what the
// applets sent back: applets and views opened and closed, grid rows, messages, the Result.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class AppletHost
	{
		private ArrayList m_oOutput = new ArrayList();
		private VisualApplet m_oApplet;
		private Control m_oView;

		/// <summary>
		/// A new session, on a new database that holds only the seed data.
		/// </summary>
		public AppletHost()
		{
			Database.Open();
		}

		/// <summary>
		/// Runs one command:
		/// open moniker [args] | do rule [args] | show gridId |
		/// grid gridId add column=value ... | grid gridId update key column=value ... | grid gridId delete key
		/// </summary>
		public string[] Execute(string line)
		{
			string[] aWords = Split(line);
			try
			{
				Result result = null;
				if (aWords.Length == 0 || aWords[0].StartsWith("#"))
					return new string[0];
				else if (aWords[0] == "open")
					result = Open(aWords[1], Rest(aWords, 2));
				else if (m_oApplet == null)
					Say("no applet is open");
				else if (aWords[0] == "do")
				{
					Post(null, null);
					result = Invoke(aWords[1], Rest(aWords, 2));
				}
				else if (aWords[0] == "grid")
					result = EditGrid(FindGrid(aWords[1]), aWords[2], Rest(aWords, 3));
				else if (aWords[0] == "show")
					FindGrid(aWords[1]).m_bRefresh = true;
				else
					Say("unknown command: " + aWords[0]);
				ShowRefreshedGrids();
				if (result != null)
					Say("result: " + result);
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

		#region Applets
		private Result Open(string moniker, string[] args)
		{
			m_oApplet = (VisualApplet)Monikers.Create(moniker);
			m_oApplet.m_oHost = this;
			m_oView = null;
			Say("applet started: " + moniker);
			Result result = m_oApplet.SetDefaultValues();
			if (result.IsSuccess)
				result = Invoke("InitView", args);
			if (result.IsSuccess && m_oView != null)
				result = m_oApplet.InitialLoad();
			return result;
		}

		/// <summary>
		/// Calls the applet's public method of that name whose parameters take the arguments.
		/// </summary>
		private Result Invoke(string name, string[] args)
		{
			foreach (MethodInfo m in m_oApplet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] aParams = m.GetParameters();
				if (m.Name != name || aParams.Length != args.Length)
					continue;
				object[] aValues = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
					aValues[i] = Convert.ChangeType(args[i], aParams[i].ParameterType, CultureInfo.InvariantCulture);
				return (Result)m.Invoke(m_oApplet, aValues);
			}
			throw new MissingMethodException(m_oApplet.GetType().Name, name);
		}

		internal Result CloseApplet()
		{
			if (m_oView != null)
				Say("view closed");
			Say("applet closed: " + m_oApplet.GetType().FullName);
			m_oApplet = null;
			m_oView = null;
			return Result.Success;
		}
		#endregion

		#region Views
		/// <summary>
		/// Opens the page or user control class named by the URL's file name, with its declared controls.
		/// </summary>
		internal Result OpenView(string url)
		{
			string sName = url.Substring(url.LastIndexOf('/') + 1);
			sName = sName.Substring(0, sName.IndexOf('.'));
			Type t = Monikers.FindType(m_oApplet.GetType().Namespace + "." + sName, null);
			if (t == null)
				t = Monikers.FindType(sName, typeof(Control));
			Control oView = (Control)Activator.CreateInstance(t);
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
			m_oView = oView;
			foreach (Grid g in Grids(m_oView, new ArrayList()))
				g.m_bRefresh = true;
			Say("view opened: " + url);
			return Result.Success;
		}

		private ArrayList Grids(Control parent, ArrayList found)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is Grid)
					found.Add(c);
				Grids(c, found);
			}
			return found;
		}

		private Grid FindGrid(string id)
		{
			Grid oGrid = m_oView == null ? null : m_oView.FindControl(id) as Grid;
			if (oGrid == null)
				throw new ArgumentException("The open view has no grid " + id + ".");
			return oGrid;
		}

		/// <summary>
		/// Posts the values of the view's controls, by their decorated names; target posts state.
		/// </summary>
		private void Post(Grid target, GridState state)
		{
			m_oApplet.VContext.ControlValues.Clear();
			foreach (Grid g in Grids(m_oView, new ArrayList()))
				m_oApplet.VContext.ControlValues[g.UniqueID] = g == target ? state : new GridState(g);
		}
		#endregion

		#region Grids
		private IEnumerable Items(Grid grid)
		{
			IEnumerable oItems = m_oApplet.CompList.GetByID(grid.Moniker) as IEnumerable;
			return oItems == null ? new ArrayList() : oItems;
		}

		private GridColumn Column(Grid grid, string id)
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
			foreach (object oItem in Items(grid))
			{
				if (Grid.Text(oItem, Column(grid, grid.KeyColumn)) == key)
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
				oRow.Cells.Add(new GridState.GridCell(c, oTyped.Contains(c.ID) ? oTyped[c.ID] : (item == null ? "" : Grid.Text(item, c))));
			return oRow;
		}

		private Result EditGrid(Grid grid, string action, string[] words)
		{
			GridState oState = new GridState(grid);
			Post(grid, oState);
			if (action == "add")
			{
				oState.AddedRows.Add(Row(grid, null, words));
				return m_oApplet.AddGridRows(oState, grid.Moniker);
			}
			if (action == "update")
			{
				oState.UpdatedRows.Add(Row(grid, FindItem(grid, words[0]), words));
				return m_oApplet.UpdateGridRows(oState, grid.Moniker);
			}
			if (action == "delete")
			{
				oState.DeletedKeys.Add(Grid.Value(FindItem(grid, words[0]), Column(grid, grid.KeyColumn)));
				return m_oApplet.DeleteGridRows(oState, grid.Moniker);
			}
			throw new ArgumentException("A grid's actions are add, update and delete.");
		}

		private void ShowRefreshedGrids()
		{
			if (m_oView == null)
				return;
			foreach (Grid g in Grids(m_oView, new ArrayList()))
			{
				if (!g.m_bRefresh)
					continue;
				g.m_bRefresh = false;
				ArrayList aRows = new ArrayList();
				foreach (object oItem in Items(g))
				{
					StringBuilder sb = new StringBuilder(" ");
					foreach (GridColumn c in g.Columns)
						sb.Append(" " + c.ID + "=" + Grid.Text(oItem, c));
					aRows.Add(sb.ToString());
				}
				Say("grid " + g.ID + ": " + aRows.Count + " row(s)");
				m_oOutput.AddRange(aRows);
			}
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
