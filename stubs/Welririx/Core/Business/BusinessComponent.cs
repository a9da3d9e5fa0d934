// Stand-in for the Welririx platform (business-component base): a component is a row of the table named
// as its class, kept in the stand-in's store.
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	/// <summary>
	/// What every business component offers.
	/// </summary>
	public interface IComponent
	{
		Result Add();
		Result Update();
		Result Delete();
		Result LoadByKey();
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
	}

	/// <summary>
	/// What components and collections share: the database's transactions, which nest by name.
	/// </summary>
	public abstract class Transactional
	{
		public Result BeginTransaction(string name)
		{
			return Database.Current.BeginTransaction(name);
		}

		public Result CommitTransaction(string name)
		{
			return Database.Current.CommitTransaction(name);
		}

		public Result RollBackTransaction(string name)
		{
			return Database.Current.RollBackTransaction(name);
		}
	}

	/// <summary>
	/// Base of the business components. The public properties of plain types are the table's columns; a
	/// property whose type is a component interface is a reference column that holds the key of the row it
	/// refers to, in the table that the interface names without its leading I.
	/// </summary>
	public abstract class BusinessComponent : Transactional, IComponent
	{
		private Hashtable m_oValues = new Hashtable();

		/// <summary>
		/// The key column; keys are given from 2 on when the row is added.
		/// </summary>
		protected virtual string KeyField
		{
			get { return GetType().Name + "Key"; }
		}

		/// <summary>
		/// The columns that identify a row: no two rows may share them.
		/// </summary>
		protected virtual string[] IDFields
		{
			get { return new string[0]; }
		}

		#region Values
		protected string GetString(string name)
		{
			return (string)m_oValues[name];
		}

		protected int GetInt(string name)
		{
			return m_oValues[name] == null ? 0 : (int)m_oValues[name];
		}

		protected DateTime GetDate(string name)
		{
			return m_oValues[name] == null ? DateTime.MinValue : (DateTime)m_oValues[name];
		}

		/// <summary>
		/// Sets a column, or a reference to another component.
		/// </summary>
		protected void SetValue(string name, object value)
		{
			m_oValues[name] = value;
		}

		/// <summary>
		/// The component a reference column refers to, loaded on first use; a new one when it refers to none.
		/// </summary>
		protected IComponent GetReference(string name)
		{
			BusinessComponent oRef = m_oValues[name] as BusinessComponent;
			if (oRef == null)
			{
				Type t = GetType().GetProperty(name).PropertyType;
				oRef = (BusinessComponent)Monikers.Create(t.Namespace + "." + t.Name.Substring(1));
				if (m_oValues[name] != null)
				{
					oRef.m_oValues[oRef.KeyField] = m_oValues[name];
					oRef.LoadByKey();
				}
				m_oValues[name] = oRef;
			}
			return oRef;
		}
		#endregion

		#region Store
		internal static DataTable DefineTable(Type type)
		{
			BusinessComponent oProto = (BusinessComponent)Activator.CreateInstance(type);
			DataTable t = new DataTable(type.Name);
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.PropertyType.IsInterface && typeof(IComponent).IsAssignableFrom(p.PropertyType))
					t.Columns.Add(p.Name, typeof(int)).ExtendedProperties["Ref"] = p.PropertyType.Name.Substring(1);
				else if (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType == typeof(DateTime))
					t.Columns.Add(p.Name, p.PropertyType);
			}
			if (!t.Columns.Contains(oProto.KeyField))
				t.Columns.Add(oProto.KeyField, typeof(int));
			t.PrimaryKey = new DataColumn[] { t.Columns[oProto.KeyField] };
			DataColumn[] aID = new DataColumn[oProto.IDFields.Length];
			for (int i = 0; i < aID.Length; i++)
				aID[i] = t.Columns[oProto.IDFields[i]];
			t.ExtendedProperties["ID"] = aID;
			return t;
		}

		internal void Fill(DataRow row)
		{
			m_oValues.Clear();
			foreach (DataColumn c in row.Table.Columns)
				m_oValues[c.ColumnName] = row.IsNull(c) ? null : row[c];
		}

		private DataTable Table
		{
			get { return Database.Current.GetTable(GetType()); }
		}

		private Hashtable ToRow()
		{
			Hashtable oRow = new Hashtable();
			foreach (DataColumn c in Table.Columns)
			{
				object o = m_oValues[c.ColumnName];
				if (o is BusinessComponent)
					o = ((BusinessComponent)o).m_oValues[((BusinessComponent)o).KeyField];
				if ((o is DateTime && (DateTime)o == DateTime.MinValue) || (o is int && c.ExtendedProperties["Ref"] != null && (int)o <= 1))
					o = null;
				oRow[c.ColumnName] = o;
			}
			return oRow;
		}
		#endregion

		#region IComponent
		public Result Add()
		{
			Hashtable oRow = ToRow();
			Result result = Database.Current.Insert(Table, oRow);
			if (result.IsSuccess)
				m_oValues[KeyField] = oRow[KeyField];
			return result;
		}

		public Result Update()
		{
			return Database.Current.Update(Table, ToRow());
		}

		public Result Delete()
		{
			return Database.Current.Delete(Table, m_oValues[KeyField]);
		}

		public Result LoadByKey()
		{
			DataRow row = Database.Current.Find(Table, m_oValues[KeyField]);
			if (row == null)
				return Result.NoData();
			Fill(row);
			return Result.Success;
		}
		#endregion
	}
}
