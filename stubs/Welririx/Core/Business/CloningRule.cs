// Stand-in for the Welririx platform (business-component base): how a component is cloned with its children.
using System.Collections;

namespace Welririx.Core.Business
{
	/// <summary>
	/// Which child collection of a component is cloned (by its property name), which of its items (Filter), which
	/// references of the clones are repaired to point at the clones (by CompList id), and the rules of its children.
	/// </summary>
	public class CloningRule
	{
		public delegate bool FilterHandler(IComponent component);

		private string m_sProperty;
		private ArrayList m_oChildRules = new ArrayList();
		public FilterHandler Filter;
		public ArrayList m_oReferenceRepairItems = new ArrayList();

		public CloningRule(string property)
		{
			m_sProperty = property;
		}

		public void AddChildCloningRule(CloningRule rule)
		{
			m_oChildRules.Add(rule);
		}

		internal string Property
		{
			get { return m_sProperty; }
		}

		internal ArrayList ChildRules
		{
			get { return m_oChildRules; }
		}
	}
}
