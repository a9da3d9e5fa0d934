// Stand-in for the Welririx platform (data layer): the where-clause operatives that collections load by,
// evaluated against the stand-in's store.
using System;
using System.Collections;
using System.Linq;
using System.Data;

namespace Welririx.Core.Data
{
	/// <summary>
	/// How an operative compares a column with its value; the module's files spell some of them two ways.
	/// </summary>
	public enum ComparisonOperator
	{
		EqualsOperator,
		Equals = EqualsOperator,
		EqualsTo = EqualsOperator,
		Equal = EqualsOperator,
		EQ = EqualsOperator,
		GreaterThan,
		GreaterThanOrEqual,
		GreaterThanOrEquals = GreaterThanOrEqual,
		LessEqual,
		LessThanEqual = LessEqual,
		LtEq = LessEqual,
		Contains,
		IsNull,
		Is,
		IsNot,
		NotIn,
		NotEq,
		Like,
		Eq = EqualsOperator,
		Gt = GreaterThan
	}

	/// <summary>
	/// How an operative joins the ones before it; None is the default join, And.
	/// </summary>
	public enum Concatinator
	{
		And,
		Or,
		None = And,
		End = And
	}

	/// <summary>
	/// One condition of a where clause.
	/// </summary>
	public abstract class DBOperative
	{
		internal Concatinator m_eJoin = Concatinator.And;

		/// <summary>
		/// The value compared with; none for operatives in brackets.
		/// </summary>
		public virtual object Value
		{
			get { return null; }
		}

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

		/// <summary>
		/// A sort item: the path to order by.
		/// </summary>
		public IDOperativeByCommonID(string domain, string bind)
		{
			m_sBind = bind;
		}

		internal string Path
		{
			get { return m_sBind; }
		}

		public IDOperativeByCommonID(string domain, string bind, ComparisonOperator op, object value)
		{
			m_sBind = bind;
			m_eOperator = op;
			m_oValue = value;
		}

		public override object Value
		{
			get { return m_oValue; }
		}

		/// <summary>
		/// A path through a child collection (FilterGroup.LicenseTypeLinks.LicenseType) matches when one of the
		/// children matches; the value "null" stands for none.
		/// </summary>
		internal override bool Matches(Database db, DataTable table, DataRow row)
		{
			return db.ResolveAll(table, row, m_sBind).Cast<object>().Any(Matches);
		}

		private bool Matches(object oColumn)
		{
			object oValue = "null".Equals(m_oValue) ? null : m_oValue;
			switch (m_eOperator)
			{
				case ComparisonOperator.NotEq:
					return Database.Compare(oColumn, oValue) != 0;
				case ComparisonOperator.Like:
					return oColumn != null && System.Text.RegularExpressions.Regex.IsMatch(oColumn.ToString(), "^" +
						System.Text.RegularExpressions.Regex.Escape(Convert.ToString(oValue)).Replace("%", ".*").Replace("_", "."), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				case ComparisonOperator.IsNull:
				case ComparisonOperator.Is:
					return oColumn == null;
				case ComparisonOperator.IsNot:
					return oColumn != null;
				case ComparisonOperator.NotIn:
					return !((ICollection)m_oValue).Cast<object>().Any(v => Database.Compare(oColumn, v) == 0);
				case ComparisonOperator.GreaterThan:
					return oColumn != null && Database.Compare(oColumn, m_oValue) > 0;
				case ComparisonOperator.GreaterThanOrEqual:
					return oColumn != null && Database.Compare(oColumn, m_oValue) >= 0;
				case ComparisonOperator.LessEqual:
					return oColumn != null && Database.Compare(oColumn, m_oValue) <= 0;
				case ComparisonOperator.Contains:
					return oColumn != null && oColumn.ToString().IndexOf(Convert.ToString(m_oValue), StringComparison.OrdinalIgnoreCase) >= 0;
				default:
					return Database.Compare(oColumn, oValue) == 0;
			}
		}
	}

	/// <summary>
	/// Operatives in brackets: joined among themselves by the inner concatinator, to the ones before by the outer.
	/// </summary>
	public class IDOpNestCollection : DBOperative
	{
		private DBOperativeCollection m_oOperatives;
		private Concatinator m_eInner;

		public IDOpNestCollection(DBOperativeCollection operatives, Concatinator inner, Concatinator outer)
		{
			m_oOperatives = operatives;
			m_eInner = inner;
			m_eJoin = outer;
		}

		internal override bool Matches(Database db, DataTable table, DataRow row)
		{
			return m_oOperatives.Matches(db, table, row, m_eInner);
		}
	}

	/// <summary>
	/// The operatives of a where clause, each joined to the ones before it (by And unless it says Or).
	/// </summary>
	public class DBOperativeCollection : CollectionBase
	{
		public int Add(DBOperative operative)
		{
			return List.Add(operative);
		}

		public DBOperative this[int index]
		{
			get { return (DBOperative)List[index]; }
		}

		internal bool Matches(Database db, DataTable table, DataRow row)
		{
			return Matches(db, table, row, Concatinator.And);
		}

		internal bool Matches(Database db, DataTable table, DataRow row, Concatinator join)
		{
			bool bMatch = true;
			for (int i = 0; i < List.Count; i++)
			{
				DBOperative op = (DBOperative)List[i];
				Concatinator eJoin = op is IDOpNestCollection ? op.m_eJoin : join;
				if (i == 0)
					bMatch = op.Matches(db, table, row);
				else if (eJoin == Concatinator.Or)
					bMatch = bMatch || op.Matches(db, table, row);
				else
					bMatch = bMatch && op.Matches(db, table, row);
			}
			return bMatch;
		}
	}
}
