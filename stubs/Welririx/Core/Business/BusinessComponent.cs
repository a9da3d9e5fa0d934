// Stand-in for the Welririx platform (business-component base): a component is a row of the table named
// as its class, kept in the stand-in's store.
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	/// <summary>
	/// What every business component offers; a collection is a component too.
	/// </summary>
	public interface IComponent
	{
		bool IsLoaded { get; }
		bool IsEffective { get; }
		Result Add();
		Result Update();
		Result Delete();
		Result Load();
		Result LoadByKey();
		Result LoadByID();
		Result Clear();
		Result SetProperty(string bind, object value);
		Result BeginTransaction();
		Result BeginTransaction(string name);
		Result CommitTransaction();
		Result CommitTransaction(string name);
		Result RollBackTransaction();
		Result RollBackTransaction(string name);
		Welririx.Core.Security.UserInfo UserInfo { get; }
	}

	/// <summary>
	/// A component that can only be read.
	/// </summary>
	public interface IReadOnlyComponent
	{
		Result Load();
		Result LoadByKey();
	}

	/// <summary>
	/// What components and collections share: the database's transactions, which nest by name, and setting a
	/// property by its bind name.
	/// </summary>
	public abstract class Transactional : IReadOnlyComponent
	{
		/// <summary>
		/// What the platform knows of the user the component works for.
		/// </summary>
		public Welririx.Core.Security.UserInfo UserInfo
		{
			get { return new Welririx.Core.Security.UserInfo(); }
		}

		public Result BeginTransaction()
		{
			return BeginTransaction(null);
		}

		public Result BeginTransaction(string name)
		{
			return Database.Current.BeginTransaction(name);
		}

		public Result CommitTransaction()
		{
			return CommitTransaction(null);
		}

		public Result CommitTransaction(string name)
		{
			return Database.Current.CommitTransaction(name);
		}

		public Result RollBackTransaction()
		{
			return RollBackTransaction(null);
		}

		public Result RollBackTransaction(string name)
		{
			return Database.Current.RollBackTransaction(name);
		}

		public abstract Result Load();

		public abstract Result LoadByKey();

		/// <summary>
		/// Sets the property that a bind path names ("LicenseType.LicenseTypeKey"; a leading part naming this
		/// component's class is skipped), converting text to the property's type.
		/// </summary>
		public Result SetProperty(string bind, object value)
		{
			object oTarget = this;
			string[] aParts = bind.Split('.');
			for (int i = 0; i < aParts.Length - 1; i++)
			{
				if (i > 0 || aParts[i] != GetType().Name)
					oTarget = Monikers.FindProperty(oTarget.GetType(), aParts[i]).GetValue(oTarget, null);
			}
			PropertyInfo p = Monikers.FindProperty(oTarget.GetType(), aParts[aParts.Length - 1]);
			if (p == null || !p.CanWrite)
				return new Result(1, ResultSeverity.Error, GetType().Name + " has no property " + bind + " to set.");
			Type t = p.PropertyType;
			if (value is string && ((string)value).Length == 0 && t != typeof(string))
				value = t.IsValueType ? Activator.CreateInstance(t) : null;
			else if (value is string && t.IsEnum)
				value = Enum.Parse(t, (string)value, true);
			else if (value != null && !t.IsInstanceOfType(value))
				value = Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
			p.SetValue(oTarget, value, null);
			return Result.Success;
		}
	}

	/// <summary>
	/// Base of the business components. The public properties of plain types are the table's columns (the table
	/// is named by the class's full name); a property whose type is a component interface is a reference column
	/// that holds the key of the row it refers to, in the table of the class that the interface names without its
	/// leading I. A key of 1 means none: a new or
	/// cleared component has it, and a reference to none reads as a component with it.
	/// </summary>
	public abstract class BusinessComponent : Transactional, IComponent
	{
		private Hashtable m_oValues = new Hashtable();
		private Hashtable m_oFilters = new Hashtable();
		private bool m_bLoaded;

		protected BusinessComponent()
		{
			m_oValues[KeyField] = NoKey;
		}

		/// <summary>
		/// The key of none: 1, or no code for a component keyed by its code.
		/// </summary>
		protected virtual object NoKey
		{
			get { return 1; }
		}

		internal object KeyValue
		{
			get { return m_oValues[KeyField]; }
		}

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

		public bool IsLoaded
		{
			get { return m_bLoaded; }
		}

		/// <summary>
		/// Whether the component is in force today: it has no expire date, or one still to come.
		/// </summary>
		public bool IsEffective
		{
			get { return !(m_oValues["ExpireDate"] is DateTime) || (DateTime)m_oValues["ExpireDate"] > DateTime.Today; }
		}

		/// <summary>
		/// The component's key; 1 for none.
		/// </summary>
		internal int Key
		{
			get { return m_oValues[KeyField] is int ? (int)m_oValues[KeyField] : 1; }
		}

		public object PrimaryKey
		{
			get { return m_oValues[KeyField]; }
			set { m_oValues[KeyField] = m_oValues[KeyField] is string ? value : Convert.ToInt32(value); }
		}

		/// <summary>
		/// Whether Add and Update take the component's child collections with it.
		/// </summary>
		public bool ProcessCollectionsRecursively
		{
			set { m_oValues["ProcessCollectionsRecursively"] = value; }
		}

		#region Values
		/// <summary>
		/// A text column; empty when it holds none.
		/// </summary>
		protected string GetString(string name)
		{
			return m_oValues[name] == null ? "" : (string)m_oValues[name];
		}

		protected int GetInt(string name)
		{
			return m_oValues[name] == null ? 0 : (int)m_oValues[name];
		}

		protected bool GetBool(string name)
		{
			return m_oValues[name] != null && (bool)m_oValues[name];
		}

		protected decimal GetDecimal(string name)
		{
			return m_oValues[name] == null ? 0 : Convert.ToDecimal(m_oValues[name]);
		}

		protected DateTime GetDate(string name)
		{
			return m_oValues[name] == null ? DateTime.MinValue : (DateTime)m_oValues[name];
		}

		/// <summary>
		/// Sets a column, or a reference to another component.
		/// </summary>
		protected internal void SetValue(string name, object value)
		{
			m_oValues[name] = value;
		}

		/// <summary>
		/// The component a reference column refers to, loaded on first use; a new one (key 1) when it refers to none.
		/// A reference that was given only a key since is loaded by it.
		/// </summary>
		protected IComponent GetReference(string name)
		{
			BusinessComponent oRef = m_oValues[name] as BusinessComponent;
			if (oRef != null && !oRef.m_bLoaded && oRef.Key > 1 && oRef.m_oValues.Count == 1)
				oRef.LoadByKey();
			if (oRef == null)
			{
				Type t = Monikers.FindProperty(GetType(), name).PropertyType;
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

		/// <summary>
		/// The collection of this component's children that the property names: its filter property is set to this
		/// component's key, and it is loaded on first use when this component is stored.
		/// </summary>
		protected IComponentCollection GetChildren(string name, string filter)
		{
			IComponentCollection oChildren = m_oValues[name] as IComponentCollection;
			bool bNew = oChildren == null;
			if (bNew)
			{
				Type t = Monikers.FindProperty(GetType(), name).PropertyType;
				oChildren = (IComponentCollection)Monikers.Create(t.Namespace + "." + t.Name.Substring(1));
				m_oValues[name] = oChildren;
			}
			if (oChildren.SetProperty(filter, Key).HasFailed)
				throw new InvalidOperationException(oChildren.GetType().Name + " has no filter " + filter + " to load the children of " + GetType().Name + " by.");
			m_oFilters[name] = filter;
			if (bNew && Key > 1)
				oChildren.Load();
			return oChildren;
		}
		#endregion

		#region Cloning
		/// <summary>
		/// The platform's cloning by rule: a copy of the component as a new row, with copies of the items of the
		/// child collections that the rule's child rules name (those their filter lets through), each referring to
		/// its parent's copy; then, in each copy, a reference that its rule lists for repair and that points at a
		/// component copied in this run points at that one's copy.
		/// </summary>
		protected Result Clone(CloningRule rule, out BusinessComponent copy)
		{
			Hashtable oCopies = new Hashtable();
			ArrayList aCopied = new ArrayList();
			Result result = CopyTree(rule, null, null, oCopies, aCopied, out copy);
			for (int i = 0; i < aCopied.Count && result.IsSuccess; i += 2)
			{
				BusinessComponent oCopy = (BusinessComponent)aCopied[i];
				bool bRepaired = false;
				foreach (string sName in ((CloningRule)aCopied[i + 1]).m_oReferenceRepairItems)
				{
					DataColumn c = oCopy.Table.Columns[sName];
					object oKey = oCopy.m_oValues[sName] is BusinessComponent ? ((BusinessComponent)oCopy.m_oValues[sName]).KeyValue : oCopy.m_oValues[sName];
					string sOriginal = c == null ? null : c.ExtendedProperties["Ref"] + "#" + oKey;
					if (sOriginal != null && oCopies.Contains(sOriginal))
					{
						oCopy.m_oValues[sName] = oCopies[sOriginal];
						bRepaired = true;
					}
				}
				if (bRepaired)
					result = oCopy.Update();
			}
			return result;
		}

		private Result CopyTree(CloningRule rule, string parentColumn, object parentKey, Hashtable copies, ArrayList copied, out BusinessComponent copy)
		{
			copy = (BusinessComponent)Activator.CreateInstance(GetType());
			foreach (DictionaryEntry e in ToRow())
			{
				if ((string)e.Key != KeyField && e.Value != null)
					copy.m_oValues[(string)e.Key] = e.Value;
			}
			if (parentColumn != null)
				copy.m_oValues[parentColumn] = parentKey;
			Result result = copy.Add();
			copies[Table.TableName + "#" + KeyValue] = copy.KeyValue;
			copied.Add(copy);
			copied.Add(rule);
			foreach (CloningRule oChildRule in rule.ChildRules)
			{
				PropertyInfo p = Monikers.FindProperty(GetType(), oChildRule.Property);
				IComponentCollection oChildren = p == null ? null : p.GetValue(this, null) as IComponentCollection;
				if (oChildren == null)
					continue;
				foreach (BusinessComponent oChild in new ArrayList(oChildren.Cast<object>().ToList()))
				{
					BusinessComponent oChildCopy;
					if (result.IsSuccess && (oChildRule.Filter == null || oChildRule.Filter(oChild)))
						result = oChild.CopyTree(oChildRule, (string)m_oFilters[oChildRule.Property], copy.KeyValue, copies, copied, out oChildCopy);
				}
			}
			return result;
		}
		#endregion

		#region Store
		internal static DataTable DefineTable(Type type)
		{
			BusinessComponent oProto = (BusinessComponent)Activator.CreateInstance(type);
			DataTable t = new DataTable(type.FullName);
			t.ExtendedProperties["Name"] = type.Name;
			ArrayList aProperties = new ArrayList(type.GetProperties(BindingFlags.Public | BindingFlags.Instance));
			foreach (Type tInterface in type.GetInterfaces())
				aProperties.AddRange(tInterface.GetProperties());
			foreach (PropertyInfo p in aProperties)
			{
				if (p.DeclaringType == typeof(BusinessComponent) || t.Columns.Contains(p.Name))
					continue;
				if (p.PropertyType.IsInterface && typeof(IComponent).IsAssignableFrom(p.PropertyType) && !typeof(IComponentCollection).IsAssignableFrom(p.PropertyType))
				{
					string sRef = p.PropertyType.Namespace + "." + p.PropertyType.Name.Substring(1);
					Type tRef = Monikers.FindType(sRef, null);
					bool bByCode = tRef != null && !tRef.IsAbstract && ((BusinessComponent)Activator.CreateInstance(tRef)).NoKey is string;
					t.Columns.Add(p.Name, bByCode ? typeof(string) : typeof(int)).ExtendedProperties["Ref"] = sRef;
				}
				else if (p.PropertyType.IsEnum)
					t.Columns.Add(p.Name, typeof(int));
				else if (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(decimal))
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
			if (m_oValues[KeyField] == null)
				m_oValues[KeyField] = NoKey;
			m_bLoaded = true;
		}

		private DataTable Table
		{
			get { return Database.Current.GetTable(GetType()); }
		}

		/// <summary>
		/// Whether a reference is given by an identifying value (a code) that its key's row does not hold: it is
		/// then looked up by its identifying values.
		/// </summary>
		private bool IsGivenByID
		{
			get
			{
				DataRow row = Database.Current.Find(Table, m_oValues[KeyField]);
				foreach (string c in IDFields)
				{
					if (m_oValues[c] is string && ((string)m_oValues[c]).Length > 0 && (row == null || Database.Compare(row[c], m_oValues[c]) != 0))
						return true;
				}
				return false;
			}
		}

		private Hashtable ToRow()
		{
			Hashtable oRow = new Hashtable();
			foreach (DataColumn c in Table.Columns)
			{
				object o = m_oValues[c.ColumnName];
				BusinessComponent oRef = o as BusinessComponent;
				if (oRef != null && oRef.IsGivenByID)
					oRef.LoadByID();
				if (o is BusinessComponent)
					o = ((BusinessComponent)o).m_oValues[((BusinessComponent)o).KeyField];
				if (o is Enum)
					o = Convert.ToInt32(o);
				if ((o is DateTime && (DateTime)o == DateTime.MinValue) || (o is int && c.ExtendedProperties["Ref"] != null && (int)o <= 1) || ("".Equals(o) && c.ExtendedProperties["Ref"] != null))
					o = null;
				oRow[c.ColumnName] = o;
			}
			return oRow;
		}
		#endregion

		#region IComponent
		/// <summary>
		/// Whether Add takes the items of the child collections the component holds with it.
		/// </summary>
		protected virtual bool AddsChildren
		{
			get { return GetBool("ProcessCollectionsRecursively"); }
		}

		/// <summary>
		/// Whether the component owns the children of that collection property: Delete deletes them with it.
		/// </summary>
		protected virtual bool Owns(string children)
		{
			return true;
		}

		/// <summary>
		/// Adds the row; with AddsChildren, then the items of the child collections it holds, each referring to it.
		/// </summary>
		public Result Add()
		{
			Hashtable oRow = ToRow();
			Result result = Database.Current.Insert(Table, oRow);
			if (result.IsSuccess)
			{
				m_oValues[KeyField] = oRow[KeyField];
				m_bLoaded = true;
			}
			if (result.IsSuccess && AddsChildren)
			{
				foreach (DictionaryEntry e in new Hashtable(m_oValues))
				{
					IComponentCollection oChildren = e.Value as IComponentCollection;
					if (oChildren == null || !result.IsSuccess)
						continue;
					foreach (object o in oChildren)
					{
						BusinessComponent oChild = o as BusinessComponent;
						if (oChild != null && m_oFilters[e.Key] != null)
							oChild.m_oValues[(string)m_oFilters[e.Key]] = this;
					}
					result = oChildren.Add();
				}
			}
			return result;
		}

		/// <summary>
		/// Updates the row; with ProcessCollectionsRecursively, then stores the child collections it holds as they are.
		/// </summary>
		public Result Update()
		{
			Result result = Database.Current.Update(Table, ToRow());
			foreach (DictionaryEntry e in GetBool("ProcessCollectionsRecursively") ? new Hashtable(m_oValues) : new Hashtable())
			{
				BusinessComponentCollection oChildren = e.Value as BusinessComponentCollection;
				if (result.IsSuccess && oChildren != null && m_oFilters[e.Key] != null)
					result = oChildren.Store(this, (string)m_oFilters[e.Key]);
			}
			return result;
		}

		/// <summary>
		/// Whether the store holds the component's row.
		/// </summary>
		internal bool IsStored
		{
			get { return Database.Current.Find(Table, m_oValues[KeyField]) != null; }
		}

		/// <summary>
		/// Deletes the row with its children: the items of its child collections, each with its own children.
		/// A child collection whose class the server has not got has no rows.
		/// </summary>
		public Result Delete()
		{
			Result result = Result.Success;
			foreach (PropertyInfo p in GetType().GetProperties())
			{
				string sCollection = p.PropertyType.Namespace + "." + p.PropertyType.Name.Substring(1);
				if (!typeof(IComponentCollection).IsAssignableFrom(p.PropertyType) || !Owns(p.Name) || Monikers.FindType(sCollection, null) == null ||
					Monikers.FindType(sCollection.Substring(0, sCollection.Length - "Collection".Length), null) == null)
					continue;
				IComponentCollection oChildren = (IComponentCollection)p.GetValue(this, null);
				oChildren.Load();
				foreach (IComponent o in oChildren)
				{
					if (result.IsSuccess)
						result = o.Delete();
				}
			}
			return result.IsSuccess ? Database.Current.Delete(Table, m_oValues[KeyField]) : result;
		}

		/// <summary>
		/// Loads by the key when one is set, else by the identifying columns.
		/// </summary>
		public override Result Load()
		{
			return m_oValues[KeyField] is int && (int)m_oValues[KeyField] > 1 ? LoadByKey() : LoadByID();
		}

		public override Result LoadByKey()
		{
			return Load(Database.Current.Find(Table, m_oValues[KeyField]));
		}

		/// <summary>
		/// Loads the row whose identifying columns hold this component's values.
		/// </summary>
		public Result LoadByID()
		{
			string[] aID = IDFields;
			Hashtable oRow = ToRow();
			foreach (DataRow row in Table.Rows)
			{
				bool bSame = aID.Length > 0;
				foreach (string c in aID)
					bSame = bSame && Database.Compare(row[c], oRow[c]) == 0;
				if (bSame)
					return Load(row);
			}
			return Result.NoDataFound;
		}

		private Result Load(DataRow row)
		{
			if (row == null)
				return Result.NoDataFound;
			Fill(row);
			return Result.Success;
		}

		/// <summary>
		/// Empties the component: no values, key 1.
		/// </summary>
		public Result Clear()
		{
			m_oValues.Clear();
			m_oValues[KeyField] = NoKey;
			m_bLoaded = false;
			return Result.Success;
		}
		#endregion
	}
}
