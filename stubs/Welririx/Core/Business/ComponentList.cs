// Stand-in for the Welririx platform (business-component base): the list of components that an applet keeps.
using System.Collections;

namespace Welririx.Core.Business
{
	/// <summary>
	/// The components an applet keeps by ID for its views.
	/// </summary>
	public class ApplicationComponentList
	{
		private Hashtable m_oItems = new Hashtable();

		public void Add(object component, string id)
		{
			m_oItems[id] = component;
		}

		/// <summary>
		/// Creates the component of that moniker and keeps it by the ID.
		/// </summary>
		public void Add(string moniker, string id)
		{
			m_oItems[id] = Monikers.Create(moniker);
		}

		public object GetByID(string id)
		{
			return m_oItems[id];
		}

		public void Remove(object component, string id)
		{
			if (m_oItems[id] == component)
				m_oItems.Remove(id);
		}

		public void RemoveByID(string id)
		{
			m_oItems.Remove(id);
		}

		public void Clear()
		{
			m_oItems.Clear();
		}
	}
}
