// Stand-in for the Welririx platform (data layer): one in-memory database for the process, a DataSet with a
// table per business component, seeded from Seed.xml and the seed data that modules embed. Keys are given
// from 2 on (1 means none); a row whose identifying columns are taken already is refused, and so is deleting
// a row that another row refers to (code 6012). Named transactions nest, and a rollback restores the store
// as it was when that one began.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Xml;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	internal sealed class Database
	{
		private static Database s_oCurrent;
		private DataSet m_oData = new DataSet("Welririx");
		private ArrayList m_oSavepoints = new ArrayList();

		/// <summary>
		/// The process's database.
		/// </summary>
		internal static Database Current
		{
			get
			{
				if (s_oCurrent == null)
					Open();
				return s_oCurrent;
			}
		}

		/// <summary>
		/// Starts a new database that holds only the seed data.
		/// </summary>
		internal static void Open()
		{
			s_oCurrent = new Database();
			Monikers.LoadFolder();
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (string sName in a.IsDynamic ? new string[0] : a.GetManifestResourceNames())
				{
					if (sName.EndsWith("Seed.xml"))
						Seed(a.GetManifestResourceStream(sName));
				}
			}
		}

		/// <summary>
		/// Adds the rows of a seed file: the platform's own, or a module's (an embedded resource named
		/// "&lt;assembly&gt;.Seed.xml").
		/// </summary>
		private static void Seed(System.IO.Stream stream)
		{
			XmlDocument oSeed = new XmlDocument();
			oSeed.Load(stream);
			foreach (XmlNode oNode in oSeed.DocumentElement.ChildNodes)
			{
				if (oNode.NodeType != XmlNodeType.Element)
					continue;
				DataTable t = s_oCurrent.GetTable(oNode.Name);
				DataRow row = t.NewRow();
				foreach (XmlNode oField in oNode.ChildNodes)
				{
					if (oField.NodeType == XmlNodeType.Element)
						row[oField.Name] = Convert.ChangeType(oField.InnerText, t.Columns[oField.Name].DataType, CultureInfo.InvariantCulture);
				}
				t.Rows.Add(row);
			}
		}

		#region Tables
		/// <summary>
		/// The table of the component class of that full name, or of that name alone.
		/// </summary>
		internal DataTable GetTable(string name)
		{
			if (m_oData.Tables.Contains(name))
				return m_oData.Tables[name];
			Type t = Monikers.FindType(name, null);
			return GetTable(t != null ? t : Monikers.FindType(name, typeof(BusinessComponent)));
		}

		internal DataTable GetTable(Type componentType)
		{
			if (!m_oData.Tables.Contains(componentType.FullName))
				m_oData.Tables.Add(BusinessComponent.DefineTable(componentType));
			return m_oData.Tables[componentType.FullName];
		}

		/// <summary>
		/// The value at the end of a path that starts with the row's table.
		/// </summary>
		internal object Resolve(DataTable table, DataRow row, string path)
		{
			string[] aParts = path.Split('.');
			object oValue = null;
			for (int i = 1; i < aParts.Length && row != null; i++)
			{
				oValue = row.IsNull(aParts[i]) ? null : row[aParts[i]];
				string sRef = (string)table.Columns[aParts[i]].ExtendedProperties["Ref"];
				if (sRef != null && i + 1 < aParts.Length)
				{
					table = GetTable(sRef);
					row = oValue == null ? null : table.Rows.Find(oValue);
					oValue = null;
				}
			}
			return oValue;
		}

		/// <summary>
		/// The values at the end of a path that starts with the row's table; a part that names a child collection
		/// of the table's class goes on in each of the child rows that refer to the row.
		/// </summary>
		internal ArrayList ResolveAll(DataTable table, DataRow row, string path)
		{
			ArrayList aValues = new ArrayList();
			string[] aParts = path.Split('.');
			for (int i = 1; i < aParts.Length && row != null; i++)
			{
				if (!table.Columns.Contains(aParts[i]))
				{
					Type tChild = Children(table, aParts[i]);
					DataTable oChildren = GetTable(tChild);
					string sRest = tChild.Name + (i + 1 < aParts.Length ? "." + string.Join(".", aParts, i + 1, aParts.Length - i - 1) : "");
					foreach (DataColumn c in oChildren.Columns)
					{
						if (!table.TableName.Equals(c.ExtendedProperties["Ref"]))
							continue;
						foreach (DataRow oChild in oChildren.Rows)
						{
							if (Compare(oChild[c], row[table.PrimaryKey[0]]) == 0)
								aValues.AddRange(ResolveAll(oChildren, oChild, sRest));
						}
					}
					return aValues;
				}
				object oValue = row.IsNull(aParts[i]) ? null : row[aParts[i]];
				if (i + 1 == aParts.Length)
				{
					aValues.Add(oValue);
					return aValues;
				}
				table = GetTable((string)table.Columns[aParts[i]].ExtendedProperties["Ref"]);
				row = oValue == null ? null : table.Rows.Find(oValue);
			}
			aValues.Add(null);
			return aValues;
		}

		/// <summary>
		/// The item class of the child collection property of a table's class.
		/// </summary>
		private static Type Children(DataTable table, string property)
		{
			Type tCollection = Monikers.FindProperty(Monikers.FindType(table.TableName, null), property).PropertyType;
			string sCollection = tCollection.Namespace + "." + tCollection.Name.Substring(1);
			return Monikers.FindType(sCollection.Substring(0, sCollection.Length - "Collection".Length), null);
		}

		/// <summary>
		/// Compares as the database does: text without case, null equal only to null.
		/// </summary>
		internal static int Compare(object a, object b)
		{
			if (a == null || a is DBNull || b == null || b is DBNull)
				return (a == null || a is DBNull) && (b == null || b is DBNull) ? 0 : 1;
			if (a is string || b is string)
				return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
			return ((IComparable)a).CompareTo(Convert.ChangeType(b, a.GetType(), CultureInfo.InvariantCulture));
		}
		#endregion

		#region Rows
		internal DataRow Find(DataTable table, object key)
		{
			return key == null ? null : table.Rows.Find(key);
		}

		internal ArrayList Select(DataTable table, DBOperativeCollection operatives)
		{
			ArrayList aRows = new ArrayList();
			foreach (DataRow row in table.Rows)
			{
				if (operatives == null || operatives.Matches(this, table, row))
					aRows.Add(row);
			}
			return aRows;
		}

		/// <summary>
		/// Adds a row; a number key is the next free key from 2, whatever the component held, written back into values.
		/// </summary>
		internal Result Insert(DataTable table, Hashtable values)
		{
			DataColumn oKey = table.PrimaryKey[0];
			if (oKey.DataType == typeof(int))
			{
				int nMax = 1;
				foreach (DataRow r in table.Rows)
					nMax = Math.Max(nMax, (int)r[oKey]);
				values[oKey.ColumnName] = nMax + 1;
			}
			Result result = CheckUnique(table, values, table.PrimaryKey, null);
			if (result.IsSuccess)
				result = CheckUnique(table, values, (DataColumn[])table.ExtendedProperties["ID"], null);
			if (result.IsSuccess)
			{
				DataRow row = table.NewRow();
				Write(row, values);
				table.Rows.Add(row);
			}
			return result;
		}

		internal Result Update(DataTable table, Hashtable values)
		{
			DataRow row = Find(table, values[table.PrimaryKey[0].ColumnName]);
			if (row == null)
				return Result.NoDataFound;
			Result result = CheckUnique(table, values, (DataColumn[])table.ExtendedProperties["ID"], row);
			if (result.IsSuccess)
				Write(row, values);
			return result;
		}

		internal Result Delete(DataTable table, object key)
		{
			DataRow row = Find(table, key);
			if (row == null)
				return Result.NoDataFound;
			foreach (DataTable oOther in m_oData.Tables)
			{
				foreach (DataColumn c in oOther.Columns)
				{
					if ((string)c.ExtendedProperties["Ref"] != table.TableName)
						continue;
					foreach (DataRow r in oOther.Rows)
					{
						if (Compare(r[c], key) == 0)
							return new Result(6012, ResultSeverity.Error, table.ExtendedProperties["Name"] + " " + key + " is used by " + oOther.ExtendedProperties["Name"] + " and cannot be deleted.");
					}
				}
			}
			table.Rows.Remove(row);
			return Result.Success;
		}

		private static Result CheckUnique(DataTable table, Hashtable values, DataColumn[] columns, DataRow self)
		{
			if (columns == null || columns.Length == 0)
				return Result.Success;
			foreach (DataRow r in table.Rows)
			{
				bool bSame = r != self;
				foreach (DataColumn c in columns)
					bSame = bSame && Compare(r[c], values[c.ColumnName]) == 0;
				if (bSame)
					return new Result(2627, ResultSeverity.Error, table.ExtendedProperties["Name"] + ": Record already exists.");
			}
			return Result.Success;
		}

		private static void Write(DataRow row, Hashtable values)
		{
			foreach (DataColumn c in row.Table.Columns)
				row[c] = values[c.ColumnName] == null ? DBNull.Value : values[c.ColumnName];
		}
		#endregion

		#region Transactions
		internal Result BeginTransaction(string name)
		{
			m_oSavepoints.Add(new object[] { name, m_oData.Copy() });
			return Result.Success;
		}

		internal Result CommitTransaction(string name)
		{
			int i = IndexOfSavepoint(name);
			if (i >= 0)
				m_oSavepoints.RemoveRange(i, m_oSavepoints.Count - i);
			return Result.Success;
		}

		internal Result RollBackTransaction(string name)
		{
			int i = IndexOfSavepoint(name);
			if (i >= 0)
			{
				DataSet oSaved = (DataSet)((object[])m_oSavepoints[i])[1];
				foreach (DataTable t in m_oData.Tables)
				{
					t.Clear();
					if (oSaved.Tables.Contains(t.TableName))
					{
						foreach (DataRow r in oSaved.Tables[t.TableName].Rows)
							t.ImportRow(r);
					}
				}
				m_oSavepoints.RemoveRange(i, m_oSavepoints.Count - i);
			}
			return Result.Success;
		}

		private int IndexOfSavepoint(string name)
		{
			for (int i = m_oSavepoints.Count - 1; i >= 0; i--)
			{
				if (name == null || name == (string)((object[])m_oSavepoints[i])[0])
					return i;
			}
			return -1;
		}
		#endregion
	}
}
