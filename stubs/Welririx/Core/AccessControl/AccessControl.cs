// Stand-in for the Welririx platform (access control): access groups (the nodes of the access tree) and
// access items, kept in the stand-in's store; the groups the module names by key are in Seed.xml.
using Welririx.Core.Business;

namespace Welririx.Core.AccessControl
{
	public interface IAccessGroup : IComponent
	{
		int AccessGroupKey { get; set; }
	}

	public interface IAccessGroupCollection : IComponentCollection
	{
	}

	public interface IAccessItem : IComponent
	{
		int AccessId { get; set; }
		string AccessName { get; set; }
		int SourceId { get; set; }
		IAccessGroup AccessGroup { get; set; }
		bool GroupPermission { set; }
	}

	public interface IAccessItemCollection : IComponentCollection
	{
	}

	/// <summary>
	/// A node of the access tree; a virtual group copies the items of its source group.
	/// </summary>
	public class AccessGroup : BusinessComponent, IAccessGroup
	{
		public int AccessGroupKey
		{
			get { return GetInt("AccessGroupKey"); }
			set { SetValue("AccessGroupKey", value); }
		}

		public int SourceGroupKey
		{
			get { return GetInt("SourceGroupKey"); }
			set { SetValue("SourceGroupKey", value); }
		}

		/// <summary>
		/// "Y" for a virtual group.
		/// </summary>
		public string IsVirtual
		{
			get { return GetString("IsVirtual"); }
			set { SetValue("IsVirtual", value); }
		}
	}

	public class AccessGroupCollection : BusinessComponentCollection, IAccessGroupCollection
	{
	}

	/// <summary>
	/// A permission under an access group; a virtual item names its source item in SourceId.
	/// </summary>
	public class AccessItem : BusinessComponent, IAccessItem
	{
		protected override string KeyField
		{
			get { return "AccessId"; }
		}

		public int AccessId
		{
			get { return GetInt("AccessId"); }
			set { SetValue("AccessId", value); }
		}

		public string AccessName
		{
			get { return GetString("AccessName"); }
			set { SetValue("AccessName", value); }
		}

		public int SourceId
		{
			get { return GetInt("SourceId"); }
			set { SetValue("SourceId", value); }
		}

		public IAccessGroup AccessGroup
		{
			get { return (IAccessGroup)GetReference("AccessGroup"); }
			set { SetValue("AccessGroup", value); }
		}

		public bool GroupPermission
		{
			set { SetValue("GroupPermission", value); }
		}
	}

	public class AccessItemCollection : BusinessComponentCollection, IAccessItemCollection
	{
	}
}
