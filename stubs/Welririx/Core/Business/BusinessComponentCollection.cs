// Stand-in for the Welririx platform (business-component base): a collection loads the rows of its items'
// table that its filter properties and operatives select.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public enum OrderByDirection
	{
		Ascend,
		Descend
	}

	/// <summary>
	/// What every collection of business components offers.
	/// </summary>
	public interface IComponentCollection : IComponent, IEnumerable
	{
		int Count { get; }
		Result Load(DBOperativeCollection operatives);
		Result Add(IComponent component);
		Result Remove(IComponent component);
		Result RemoveByKey(object key);
		Result FindByKey(object key, ref IComponent found);
		Result CopyFrom(IComponentCollection source);
	}

	/// <summary>
	/// Base of the collections; the items' moniker is the collection's, less "Collection". A filter property of a
	/// collection (LicenseType, ParentCategory, ...) names a column of the items' table: Load selects the rows that
	/// hold its value, and 1 or less on a reference column selects the rows that refer to none.
	/// </summary>
	public abstract class BusinessComponentCollection : Transactional, IComponentCollection
	{
		private ArrayList m_oItems = new ArrayList();
		private ArrayList m_oLoadedKeys = new ArrayList();
		private Hashtable m_oFilters = new Hashtable();
		private string m_sOrderBy;
		private OrderByDirection m_eDirection;
		private bool m_bLoaded;

		public bool IsLoaded
		{
			get { return m_bLoaded; }
		}

		public bool IsEffective
		{
			get { return true; }
		}

		public int Count
		{
			get { return m_oItems.Count; }
		}

		#region Filters
		protected int GetFilter(string column)
		{
			return m_oFilters[column] == null ? 0 : (int)m_oFilters[column];
		}

		/// <summary>
		/// Sets a filter: the key of the row that the reference column must refer to (1 or less: to none), or
		/// the value that the column must hold.
		/// </summary>
		protected void SetFilter(string column, object value)
		{
			m_oFilters[column] = value;
		}

		public void SetOrderBy(string column, OrderByDirection direction)
		{
			m_sOrderBy = column;
			m_eDirection = direction;
		}

		private Type ItemType
		{
			get
			{
				string sMoniker = GetType().FullName;
				return Monikers.FindType(sMoniker.Substring(0, sMoniker.Length - "Collection".Length), null);
			}
		}
		#endregion

		#region Load
		public override Result Load()
		{
			return Load(null);
		}

		/// <summary>
		/// Replaces the items with the rows that the filters and the operatives select; no data found when there are none.
		/// </summary>
		/// <summary>
		/// Loads the rows that the where operatives select, in the order of the sort operatives' paths (the
		/// selection is all columns).
		/// </summary>
		public Result Load(DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection sort)
		{
			if (sort != null && sort.Count > 0)
				SetOrderBy(((IDOperativeByCommonID)sort[0]).Path.Substring(ItemType.Name.Length + 1), OrderByDirection.Ascend);
			return Load(where);
		}

		public Result Load(DBOperativeCollection operatives)
		{
			Type tItem = ItemType;
			DataTable oTable = Database.Current.GetTable(tItem);
			DBOperativeCollection oWhere = new DBOperativeCollection();
			foreach (DictionaryEntry e in m_oFilters)
			{
				bool bNone = oTable.Columns[(string)e.Key].ExtendedProperties["Ref"] != null && e.Value is int && (int)e.Value <= 1;
				oWhere.Add(new IDOperativeByCommonID("", tItem.Name + "." + e.Key, bNone ? ComparisonOperator.IsNull : ComparisonOperator.Equals, e.Value));
			}
			if (operatives != null)
				oWhere.Add(new IDOpNestCollection(operatives, Concatinator.And, Concatinator.And));
			m_oItems.Clear();
			m_oLoadedKeys.Clear();
			foreach (DataRow row in Database.Current.Select(oTable, oWhere))
			{
				BusinessComponent oItem = (BusinessComponent)Activator.CreateInstance(tItem);
				oItem.Fill(row);
				m_oItems.Add(oItem);
				m_oLoadedKeys.Add(oItem.KeyValue);
			}
			if (m_sOrderBy != null)
				m_oItems.Sort(new ItemOrder(m_sOrderBy, m_eDirection));
			m_bLoaded = true;
			return m_oItems.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public override Result LoadByKey()
		{
			return Load();
		}

		public Result LoadByID()
		{
			return Load();
		}

		private class ItemOrder : IComparer
		{
			private string m_sColumn;
			private int m_nSign;

			internal ItemOrder(string column, OrderByDirection direction)
			{
				m_sColumn = column;
				m_nSign = direction == OrderByDirection.Ascend ? 1 : -1;
			}

			public int Compare(object a, object b)
			{
				return m_nSign * Database.Compare(Monikers.FindProperty(a.GetType(), m_sColumn).GetValue(a, null), Monikers.FindProperty(b.GetType(), m_sColumn).GetValue(b, null));
			}
		}
		#endregion

		#region Items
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

		/// <summary>
		/// Removes the item of that key.
		/// </summary>
		public Result RemoveByKey(object key)
		{
			IComponent oFound = null;
			Result result = FindByKey(key, ref oFound);
			if (oFound != null)
				m_oItems.Remove(oFound);
			return result;
		}

		/// <summary>
		/// The item of that key; none when the collection holds none.
		/// </summary>
		public Result FindByKey(object key, ref IComponent found)
		{
			foreach (BusinessComponent oItem in m_oItems)
			{
				if (Database.Compare(oItem.KeyValue, key) == 0)
				{
					found = oItem;
					return Result.Success;
				}
			}
			return Result.NoDataFound;
		}

		public Result CopyFrom(IComponentCollection source)
		{
			m_oItems.Clear();
			foreach (IComponent o in source)
				m_oItems.Add(o);
			return Result.Success;
		}

		/// <summary>
		/// Empties the collection and its filters.
		/// </summary>
		public Result Clear()
		{
			m_oItems.Clear();
			m_oLoadedKeys.Clear();
			m_oFilters.Clear();
			m_bLoaded = false;
			return Result.Success;
		}

		/// <summary>
		/// A new item of the collection's class that meets its filters: it refers to the rows they refer to.
		/// </summary>
		internal BusinessComponent NewItem()
		{
			BusinessComponent oItem = (BusinessComponent)Activator.CreateInstance(ItemType);
			foreach (DictionaryEntry e in m_oFilters)
			{
				if (!(e.Value is int) || (int)e.Value > 1)
					oItem.SetValue((string)e.Key, e.Value);
			}
			return oItem;
		}

		public IEnumerator GetEnumerator()
		{
			return m_oItems.GetEnumerator();
		}
		#endregion

		#region The items in the store
		public Result Add()
		{
			Result result = Result.Success;
			foreach (IComponent o in m_oItems)
				result += o.Add();
			return result;
		}

		public Result Update()
		{
			Result result = Result.Success;
			foreach (IComponent o in m_oItems)
				result += o.Update();
			return result;
		}

		public Result Delete()
		{
			Result result = Result.Success;
			foreach (IComponent o in m_oItems)
				result += o.Delete();
			return result;
		}

		/// <summary>
		/// Stores the items as the collection holds them, each referring to the parent: the loaded ones it no longer
		/// holds are deleted, new ones are added and the others updated.
		/// </summary>
		internal Result Store(BusinessComponent parent, string filter)
		{
			Result result = Result.Success;
			foreach (object oKey in m_oLoadedKeys)
			{
				IComponent oHeld = null;
				if (result.IsSuccess && FindByKey(oKey, ref oHeld).IsNoDataFound)
				{
					BusinessComponent oGone = (BusinessComponent)Activator.CreateInstance(ItemType);
					oGone.PrimaryKey = oKey;
					result = oGone.Delete();
				}
			}
			m_oLoadedKeys.Clear();
			foreach (BusinessComponent oItem in m_oItems)
			{
				oItem.SetValue(filter, parent);
				if (result.IsSuccess)
					result = oItem.IsStored ? oItem.Update() : oItem.Add();
				m_oLoadedKeys.Add(oItem.KeyValue);
			}
			return result;
		}
		#endregion
	}
}
