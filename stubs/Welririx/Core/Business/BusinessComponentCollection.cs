// Stand-in for the Welririx platform (business-component base): a collection loads the rows of its items'
// table that its operatives select.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	/// <summary>
	/// What every collection of business components offers.
	/// </summary>
	public interface IComponentCollection : IEnumerable
	{
		bool IsLoaded { get; }
		Result Load();
		Result Load(DBOperativeCollection operatives);
		Result Add(IComponent component);
		Result Remove(IComponent component);
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
	}

	/// <summary>
	/// Base of the collections; the items' moniker is the collection's, less "Collection".
	/// </summary>
	public abstract class BusinessComponentCollection : Transactional, IComponentCollection
	{
		private ArrayList m_oItems = new ArrayList();
		private bool m_bLoaded;

		public bool IsLoaded
		{
			get { return m_bLoaded; }
		}

		public Result Load()
		{
			return Load(null);
		}

		/// <summary>
		/// Replaces the items with the rows that the operatives select; no data found when there are none.
		/// </summary>
		public Result Load(DBOperativeCollection operatives)
		{
			string sMoniker = GetType().FullName;
			Type tItem = Monikers.FindType(sMoniker.Substring(0, sMoniker.Length - "Collection".Length), null);
			m_oItems.Clear();
			foreach (DataRow row in Database.Current.Select(Database.Current.GetTable(tItem), operatives))
			{
				BusinessComponent oItem = (BusinessComponent)Activator.CreateInstance(tItem);
				oItem.Fill(row);
				m_oItems.Add(oItem);
			}
			m_bLoaded = true;
			return m_oItems.Count == 0 ? Result.NoData() : Result.Success;
		}

		public Result Add(IComponent component)
		{
			m_oItems.Add(component);
			return Result.Success;
		}

		public Result Remove(IComponent component)
		{
			m_oItems.Remove(component);
			return Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			return m_oItems.GetEnumerator();
		}
	}
}
