// Stand-in for the Welririx platform (web controls): the input and layout controls that the module's pages
// declare. A control whose Moniker names a CompList component and whose Bind names a property shows that
// property; what the user types into it is posted with the next event and written back to the property.
using System;
using System.Collections;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// A control that holds a value: the text of an edit box, the bool of a check box, the value of a drop-down.
	/// </summary>
	public class ValueControl : System.Web.UI.Control
	{
		private string m_sMoniker = "";
		private string m_sBind = "";
		private bool m_bEnabled = true;
		private bool m_bAutoPostBack;
		private string m_sChangeRule = "";
		internal object m_oValue;
		internal bool m_bTyped;

		public string Moniker
		{
			get { return m_sMoniker; }
			set { m_sMoniker = value; }
		}

		public string Bind
		{
			get { return m_sBind; }
			set { m_sBind = value; }
		}

		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		/// <summary>
		/// The rule that a change of the value raises.
		/// </summary>
		public string ChangeRule
		{
			get { return m_sChangeRule; }
			set { m_sChangeRule = value; }
		}

		/// <summary>
		/// Whether a change posts the page back: the page loads again (InitialLoad) with the new value.
		/// </summary>
		public bool AutoPostBack
		{
			get { return m_bAutoPostBack; }
			set { m_bAutoPostBack = value; }
		}

		/// <summary>
		/// The value that the user gives the control, as typed.
		/// </summary>
		internal virtual void Type(string text)
		{
			m_oValue = text;
			m_bTyped = true;
		}
	}

	public class EditBox : ValueControl
	{
		/// <summary>
		/// What an edit box takes.
		/// </summary>
		public enum TextFormats
		{
			Text,
			Integer,
			Date
		}

		private bool m_bRequired;
		private string m_sLookupRule = "";

		public event EventHandler TextChanged;

		public bool Required
		{
			get { return m_bRequired; }
			set { m_bRequired = value; }
		}

		/// <summary>
		/// The rule that the box's lookup button raises, with the box as the event's source.
		/// </summary>
		public string LookupRule
		{
			get { return m_sLookupRule; }
			set { m_sLookupRule = value; }
		}

		public string Text
		{
			get { return m_oValue == null ? "" : m_oValue.ToString(); }
			set { m_oValue = value; }
		}
	}

	public class CheckBox : ValueControl
	{
		public CheckBox()
		{
			m_oValue = false;
		}

		public bool Checked
		{
			get { return (bool)m_oValue; }
			set { m_oValue = value; }
		}

		internal override void Type(string text)
		{
			m_oValue = bool.Parse(text);
			m_bTyped = true;
		}
	}

	public class DropDownItem
	{
		private string m_sID = "";
		private string m_sText = "";
		private string m_sValue = "";

		public string ID
		{
			get { return m_sID; }
			set { m_sID = value; }
		}

		public string Text
		{
			get { return m_sText; }
			set { m_sText = value; }
		}

		public string Value
		{
			get { return m_sValue; }
			set { m_sValue = value; }
		}
	}

	public class DropDownBox : ValueControl
	{
		internal ArrayList m_oItems = new ArrayList();

		/// <summary>
		/// Adds an item; the first one is selected until another is.
		/// </summary>
		public void AddItem(DropDownItem item)
		{
			m_oItems.Add(item);
			if (m_oValue == null)
				m_oValue = item.Value;
		}
	}

	public class Label : System.Web.UI.Control
	{
	}

	public class HTMLComments : ValueControl
	{
	}

	public class GroupBox : System.Web.UI.Control
	{
	}

	public class Splitter : System.Web.UI.Control
	{
	}

	/// <summary>
	/// The place on a page that a user control is swapped into.
	/// </summary>
	public class UserControlContainer : System.Web.UI.Control
	{
		/// <summary>
		/// The user control that the markup puts in the container first.
		/// </summary>
		public string Src = "";
	}
}
