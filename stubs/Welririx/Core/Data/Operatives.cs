// Stand-in for the Welririx platform (data layer): the where-clause operatives that collections load by,
// evaluated against the stand-in's store.
using System;
using System.Collections;
using System.Data;

namespace Welririx.Core.Data
{
	/// <summary>
	/// How an operative compares a column with its value.
	/// </summary>
	public enum ComparisonOperator
	{
		EqualsOperator
	}

	/// <summary>
	/// One condition of a where clause.
	/// </summary>
	public abstract class DBOperative
	{
		internal abstract bool Matches(Database db, DataTable table, DataRow row);
	}

	/// <summary>
	/// A condition on a path: the table, then its columns, following a reference column into the table it
	/// refers to (AccessItem.AccessGroup.AccessGroupKey).
	/// </summary>
	public class IDOperativeByCommonID : DBOperative
	{
		private string m_sBind;
		private ComparisonOperator m_eOperator;
		private object m_oValue;

		public IDOperativeByCommonID(string domain, string bind, ComparisonOperator op, object value)
		{
			m_sBind = bind;
			m_eOperator = op;
			m_oValue = value;
		}

		internal override bool Matches(Database db, DataTable table, DataRow row)
		{
			object oColumn = db.Resolve(table, row, m_sBind);
			switch (m_eOperator)
			{
				default:
					return Database.Compare(oColumn, m_oValue) == 0;
			}
		}
	}

	/// <summary>
	/// Operatives that must all hold.
	/// </summary>
	public class DBOperativeCollection : CollectionBase
	{
		public int Add(DBOperative operative)
		{
			return List.Add(operative);
		}

		internal bool Matches(Database db, DataTable table, DataRow row)
		{
			foreach (DBOperative op in List)
			{
				if (!op.Matches(db, table, row))
					return false;
			}
			return true;
		}
	}
}
