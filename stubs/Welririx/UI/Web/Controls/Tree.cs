// Stand-in for the Welririx platform (web controls): the tree control, its nodes and their context menus, and
// the commands that an applet sends to the browser. The browser's part is played by AppletHost: it shows each
// command and applies the tree commands to the tree, which keeps its nodes for the user's next action.
using System.Collections;
using System.Collections.Specialized;
using System.Text;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// A command of a context menu: its text, the rule that it raises, the access id needed to see it.
	/// </summary>
	public class MenuCommand
	{
		private string m_sText;
		private string m_sRule;
		private int m_nViewAccessId;

		public MenuCommand(string text, string rule)
		{
			m_sText = text;
			m_sRule = rule;
		}

		public int ViewAccessId
		{
			get { return m_nViewAccessId; }
			set { m_nViewAccessId = value; }
		}

		internal string Rule
		{
			get { return m_sRule; }
		}

		public override string ToString()
		{
			return m_sText + " -> " + m_sRule + (m_nViewAccessId > 0 ? " (" + m_nViewAccessId + ")" : "");
		}
	}

	public class MenuCommandCollection : CollectionBase
	{
		public int Add(MenuCommand command)
		{
			return List.Add(command);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (MenuCommand c in List)
				sb.Append(sb.Length == 0 ? "" : " | ").Append(c);
			return sb.ToString();
		}
	}

	/// <summary>
	/// A node of a tree: its id, text, icon and context menu.
	/// </summary>
	public class TreeNodeWeb
	{
		private string m_sID;
		private string m_sText;
		private string m_sIconUrl = "";
		private bool m_bSortedByText;
		private MenuCommandCollection m_oContextMenu = new MenuCommandCollection();
		internal string m_sParentId;
		internal bool m_bNoMore;
		private bool m_bExpanded;

		public TreeNodeWeb(string id, string text)
		{
			m_sID = id;
			m_sText = text;
		}

		public string ID
		{
			get { return m_sID; }
		}

		public string NodeId
		{
			get { return m_sID; }
		}

		public bool IsInitiallyExpanded
		{
			get { return m_bExpanded; }
			set { m_bExpanded = value; }
		}

		public string IconUrl
		{
			get { return m_sIconUrl; }
			set { m_sIconUrl = value; }
		}

		public bool IsSortedByText
		{
			get { return m_bSortedByText; }
			set { m_bSortedByText = value; }
		}

		public MenuCommandCollection ContextMenu
		{
			get { return m_oContextMenu; }
			set { m_oContextMenu = value; }
		}

		public override string ToString()
		{
			return m_sID + " \"" + m_sText + "\"" + (m_sIconUrl.Length > 0 ? " [" + m_sIconUrl + "]" : "") +
				(m_oContextMenu.Count > 0 ? "; menu: " + m_oContextMenu : "");
		}
	}

	/// <summary>
	/// What a tree posts with an event: the node acted on and the selected nodes.
	/// </summary>
	public class TreeSelectionState
	{
		private string m_sActionNodeId;
		private StringCollection m_oSelectedNodeIds = new StringCollection();

		internal TreeSelectionState(string actionNodeId, string selectedNodeId)
		{
			m_sActionNodeId = actionNodeId;
			if (selectedNodeId != null)
				m_oSelectedNodeIds.Add(selectedNodeId);
		}

		public string ActionNodeId
		{
			get { return m_sActionNodeId; }
		}

		public StringCollection SelectedNodeIds
		{
			get { return m_oSelectedNodeIds; }
		}
	}

	/// <summary>
	/// A tree whose nodes are filled on demand: expanding a node raises ExpandRule, selecting one SelectRule.
	/// </summary>
	public class Tree : System.Web.UI.Control
	{
		private string m_sExpandRule = "";
		private string m_sSelectRule = "";
		internal Hashtable m_oNodes = new Hashtable();
		internal ArrayList m_oOrder = new ArrayList();
		internal string m_sActionNodeId;
		internal string m_sSelectedNodeId;

		public string ExpandRule
		{
			get { return m_sExpandRule; }
			set { m_sExpandRule = value; }
		}

		public string SelectRule
		{
			get { return m_sSelectRule; }
			set { m_sSelectRule = value; }
		}

		/// <summary>
		/// Adds a root node, as the page's markup declares it.
		/// </summary>
		public void AddRootNode(TreeNodeWeb node)
		{
			AddNode(null, node);
		}

		internal void AddNode(string parentId, TreeNodeWeb node)
		{
			if (m_oNodes.Contains(node.ID))
				RemoveNode(node.ID, true);
			node.m_sParentId = parentId;
			m_oNodes[node.ID] = node;
			m_oOrder.Add(node.ID);
		}

		/// <summary>
		/// Removes a node's children, and the node itself unless only its children go.
		/// </summary>
		internal void RemoveNode(string id, bool self)
		{
			foreach (string sChild in (ArrayList)m_oOrder.Clone())
			{
				TreeNodeWeb oChild = (TreeNodeWeb)m_oNodes[sChild];
				if (oChild != null && oChild.m_sParentId == id)
					RemoveNode(sChild, true);
			}
			if (self)
			{
				m_oNodes.Remove(id);
				m_oOrder.Remove(id);
			}
		}

		internal TreeNodeWeb FindNode(string id)
		{
			TreeNodeWeb oNode = (TreeNodeWeb)m_oNodes[id];
			if (oNode == null)
				throw new System.ArgumentException("Tree " + ID + " has no node " + id + ".");
			return oNode;
		}
	}

	#region Commands
	/// <summary>
	/// A command that the applet sends to the browser with its answer.
	/// </summary>
	public abstract class Command
	{
		/// <summary>
		/// What the browser does with it, applied to the page.
		/// </summary>
		internal virtual void Apply(System.Web.UI.Control page)
		{
		}

		/// <summary>
		/// Whether the page holds what the command acts on.
		/// </summary>
		internal virtual bool AppliesTo(System.Web.UI.Control page)
		{
			return true;
		}

		/// <summary>
		/// A tree command's tree, on the page or a user control in it.
		/// </summary>
		internal static Tree FindTree(System.Web.UI.Control parent, string id)
		{
			foreach (System.Web.UI.Control c in parent.Controls)
			{
				Tree t = c as Tree;
				if (t == null || t.ID != id)
					t = FindTree(c, id);
				if (t != null)
					return t;
			}
			return null;
		}
	}

	public abstract class TreeCommand : Command
	{
		protected string m_sTree;
		protected string m_sNodeId;

		protected TreeCommand(string tree, string nodeId)
		{
			m_sTree = tree;
			m_sNodeId = nodeId;
		}

		internal override void Apply(System.Web.UI.Control page)
		{
			Tree t = FindTree(page, m_sTree);
			if (t != null)
				Apply(t);
		}

		internal abstract void Apply(Tree tree);

		internal override bool AppliesTo(System.Web.UI.Control page)
		{
			return FindTree(page, m_sTree) != null;
		}
	}

	public class CmdAddTreeNode : TreeCommand
	{
		private TreeNodeWeb m_oNode;

		public CmdAddTreeNode(string tree, string parentId, TreeNodeWeb node) : base(tree, parentId)
		{
			m_oNode = node;
		}

		public CmdAddTreeNode(string tree, string parentId, TreeNodeWeb node, bool expanded) : this(tree, parentId, node)
		{
		}

		public CmdAddTreeNode(string tree, string parentId, string id, string text, string iconUrl) : this(tree, parentId, new TreeNodeWeb(id, text))
		{
			m_oNode.IconUrl = iconUrl;
		}

		internal override void Apply(Tree tree)
		{
			tree.AddNode(m_sNodeId, m_oNode);
		}

		public override string ToString()
		{
			return "tree " + m_sTree + ": add under " + m_sNodeId + ": " + m_oNode;
		}
	}

	public class CmdAddRootTreeNode : TreeCommand
	{
		private TreeNodeWeb m_oNode;

		public CmdAddRootTreeNode(string tree, TreeNodeWeb node) : base(tree, null)
		{
			m_oNode = node;
		}

		internal override void Apply(Tree tree)
		{
			tree.AddRootNode(m_oNode);
		}

		public override string ToString()
		{
			return "tree " + m_sTree + ": add root " + m_oNode;
		}
	}

	public class CmdTreeReplaceNode : TreeCommand
	{
		private TreeNodeWeb m_oNode;

		public CmdTreeReplaceNode(string tree, string nodeId, TreeNodeWeb node) : base(tree, nodeId)
		{
			m_oNode = node;
		}

		internal override void Apply(Tree tree)
		{
			string sParent = tree.FindNode(m_sNodeId).m_sParentId;
			tree.RemoveNode(m_sNodeId, true);
			tree.AddNode(sParent, m_oNode);
		}

		public override string ToString()
		{
			return "tree " + m_sTree + ": replace " + m_sNodeId + " with " + m_oNode;
		}
	}

	public class CmdNoMoreTreeNodes : TreeCommand
	{
		public CmdNoMoreTreeNodes(string tree, string nodeId) : base(tree, nodeId)
		{
		}

		internal override void Apply(Tree tree)
		{
			tree.FindNode(m_sNodeId).m_bNoMore = true;
		}

		public override string ToString()
		{
			return "tree " + m_sTree + ": no child nodes under " + m_sNodeId;
		}
	}

	public class CmdResetNode : TreeCommand
	{
		public CmdResetNode(string tree, string nodeId) : base(tree, nodeId)
		{
		}

		internal override void Apply(Tree tree)
		{
			tree.RemoveNode(m_sNodeId, false);
		}

		public override string ToString()
		{
			return "tree " + m_sTree + ": reset " + m_sNodeId;
		}
	}

	public class CmdTreeDeleteNode : TreeCommand
	{
		public CmdTreeDeleteNode(string tree, string nodeId) : base(tree, nodeId)
		{
		}

		internal override void Apply(Tree tree)
		{
			tree.RemoveNode(m_sNodeId, true);
		}

		public override string ToString()
		{
			return "tree " + m_sTree + ": delete " + m_sNodeId;
		}
	}

	public class CmdAddTreeContextMenuCommands : TreeCommand
	{
		private MenuCommandCollection m_oCommands;

		public CmdAddTreeContextMenuCommands(string tree, string nodeId, bool replace, MenuCommandCollection commands) : base(tree, nodeId)
		{
			m_oCommands = commands;
		}

		internal override void Apply(Tree tree)
		{
			tree.FindNode(m_sNodeId).ContextMenu = m_oCommands;
		}

		public override string ToString()
		{
			return "tree " + m_sTree + ": menu of " + m_sNodeId + ": " + m_oCommands;
		}
	}

	public class CmdSetFocus : Command
	{
		private string m_sClientId;

		public CmdSetFocus(string clientId)
		{
			m_sClientId = clientId;
		}

		public override string ToString()
		{
			return "focus " + m_sClientId;
		}
	}

	public class CmdSwapView : Command
	{
		private string m_sContainer;
		private string m_sUrl;

		internal CmdSwapView(string container, string url)
		{
			m_sContainer = container;
			m_sUrl = url;
		}

		public override string ToString()
		{
			return "view swapped into " + m_sContainer + ": " + m_sUrl;
		}
	}

	/// <summary>
	/// Disables or enables a button of the page's navigation bar.
	/// </summary>
	public class CmdSetInternalButtonDisabled : Command
	{
		private string m_sButton;
		private bool m_bDisabled;

		public CmdSetInternalButtonDisabled(string button, bool disabled)
		{
			m_sButton = button;
			m_bDisabled = disabled;
		}

		public override string ToString()
		{
			return "button " + m_sButton + (m_bDisabled ? " disabled" : " enabled");
		}
	}

	/// <summary>
	/// Fills a grid of the page with rows: the cells by the table's column names.
	/// </summary>
	public class CmdModifyGrid : Command
	{
		private string m_sGrid;
		private bool m_bClearFirst;
		private bool m_bUseCaption;
		private System.Data.DataTable m_oRows = new System.Data.DataTable();

		public CmdModifyGrid(string grid)
		{
			m_sGrid = grid;
		}

		public bool ClearFirst
		{
			get { return m_bClearFirst; }
			set { m_bClearFirst = value; }
		}

		public bool UseCaption
		{
			get { return m_bUseCaption; }
			set { m_bUseCaption = value; }
		}

		public void AppendRows(System.Data.DataTable rows)
		{
			m_oRows.Merge(rows);
		}

		internal override bool AppliesTo(System.Web.UI.Control page)
		{
			return AppletHost.Find(page, m_sGrid) is Grid;
		}

		internal override void Apply(System.Web.UI.Control page)
		{
			Grid oGrid = AppletHost.Find(page, m_sGrid) as Grid;
			if (oGrid == null)
				return;
			if (m_bClearFirst)
				oGrid.ClearData();
			oGrid.AddData(m_oRows);
			oGrid.m_bRefresh = true;
		}

		public override string ToString()
		{
			return "grid " + m_sGrid + ": " + m_oRows.Rows.Count + " row(s) sent";
		}
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType
		{
			Information,
			Exclamation,
			Query
		}

		public enum MessageBoxButton
		{
			OK,
			YesNo,
			Yes,
			No
		}
	}
	#endregion
}
