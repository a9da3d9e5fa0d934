// Stand-in for the Welririx platform (data layer): a query built column by column, run on the stand-in's store;
// its answer comes as pages of rows.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
	/// <summary>
	/// A query: one table, the columns to select (paths from the table), and where-clause operatives.
	/// </summary>
	public class SqlBuilder
	{
		private string m_sTable;
		private ArrayList m_oColumns = new ArrayList();
		private DBOperativeCollection m_oWhere;
		private string m_sOrderBy;

		public SqlBuilder(Provider provider)
		{
		}

		public void InitializeQuery()
		{
			m_sTable = null;
			m_oColumns.Clear();
			m_oWhere = null;
			m_sOrderBy = null;
		}

		public void SetAllWhereOperatives(DBOperativeCollection operatives)
		{
			m_oWhere = operatives;
		}

		/// <summary>
		/// The first table is the query's; the others are the references its select columns follow.
		/// </summary>
		public void AddTableToQuery(string domain, string table)
		{
			if (m_sTable == null)
				m_sTable = table;
		}

		public void AddOrderBy(string domain, string path)
		{
			m_sOrderBy = path;
		}

		public void AddSelectColumn(string domain, string path)
		{
			m_oColumns.Add(path);
		}

		public Result ExecuteSql(out DataSetPager pager)
		{
			DataTable oTable = Database.Current.GetTable(m_sTable);
			DataTablePager oAnswer = new DataTablePager();
			ArrayList aPaths = new ArrayList();
			Type tTable = Monikers.FindType(oTable.TableName, null);
			foreach (string sPath in m_oColumns)
			{
				string[] aParts = sPath.Split('.');
				System.Reflection.PropertyInfo p = aParts.Length == 2 ? Monikers.FindProperty(tTable, aParts[1]) : null;
				DBColumnAttribute oColumn = p == null ? null : (DBColumnAttribute)Attribute.GetCustomAttribute(p, typeof(DBColumnAttribute));
				foreach (string sName in oColumn == null ? new string[] { sPath } : new string[] { sPath, oColumn.Name })
				{
					oAnswer.Columns.Add(sName, typeof(object));
					aPaths.Add(sPath);
				}
			}
			foreach (DataRow row in Database.Current.Select(oTable, m_oWhere))
			{
				object[] aValues = new object[aPaths.Count];
				for (int i = 0; i < aValues.Length; i++)
					aValues[i] = Database.Current.Resolve(oTable, row, (string)aPaths[i]);
				oAnswer.Rows.Add(aValues);
			}
			if (m_sOrderBy != null && oAnswer.Columns.Contains(m_sOrderBy))
			{
				oAnswer.DefaultView.Sort = "[" + m_sOrderBy + "]";
				DataTable oSorted = oAnswer.DefaultView.ToTable();
				oAnswer.Rows.Clear();
				foreach (DataRow row in oSorted.Rows)
					oAnswer.Rows.Add(row.ItemArray);
			}
			pager = new DataSetPager(oAnswer);
			return oAnswer.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}
	}
}

namespace Welririx.Core.Data
{
	/// <summary>
	/// The name of a component property's column in the database: a query's answer carries the column under that
	/// name too.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DBColumnAttribute : Attribute
	{
		public readonly string Name;

		public DBColumnAttribute(string name)
		{
			Name = name;
		}
	}

	/// <summary>
	/// The data layer's descriptions of data.
	/// </summary>
	public class DBData
	{
		/// <summary>
		/// How a column's values are formatted.
		/// </summary>
		public enum typeFormat
		{
			Text
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	/// <summary>
	/// A page of a query's rows.
	/// </summary>
	public class DataTablePager : DataTable
	{
	}

	/// <summary>
	/// A query's answer: a page of rows per table.
	/// </summary>
	public class DataSetPager
	{
		private System.Collections.Generic.List<DataTablePager> m_oTables = new System.Collections.Generic.List<DataTablePager>();

		internal DataSetPager(DataTablePager table)
		{
			m_oTables.Add(table);
		}

		public System.Collections.Generic.List<DataTablePager> Tables
		{
			get { return m_oTables; }
		}
	}
}
