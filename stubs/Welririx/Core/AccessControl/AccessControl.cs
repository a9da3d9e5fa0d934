// Stand-in for the Welririx platform (access control): access groups (the nodes of the access tree) and
// access items, kept in the stand-in's store; the groups the module names by key are in Seed.xml.
using System.Collections;
using Welririx.Core.Business;

namespace Welririx.Core.AccessControl
{
	public interface IAccessGroup : IComponent
	{
		int AccessGroupKey { get; set; }
		string AccessGroupName { get; set; }
		IAccessGroup AccessGroupParent { get; }
		int SourceGroupKey { get; set; }
		bool Display { get; set; }
		Result addAccessGrp(ref int newGroupKey);
		Result UpdateAccessGroup();
		Result DeleteAccessGrp(int groupKey);
	}

	public interface IAccessGroupCollection : IComponentCollection
	{
		Result CopyGroups(int sourceGroupKey, int targetGroupKey, ref int errorCode);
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
	/// A node of the access tree, with an access item of its own name; a virtual group copies the items of its
	/// source group.
	/// </summary>
	public class AccessGroup : BusinessComponent, IAccessGroup
	{
		public int AccessGroupKey
		{
			get { return GetInt("AccessGroupKey"); }
			set { SetValue("AccessGroupKey", value); }
		}

		public string AccessGroupName
		{
			get { return GetString("AccessGroupName"); }
			set { SetValue("AccessGroupName", value); }
		}

		public IAccessGroup AccessGroupParent
		{
			get { return (IAccessGroup)GetReference("AccessGroupParent"); }
		}

		public bool Display
		{
			get { return GetBool("Display"); }
			set { SetValue("Display", value); }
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

		/// <summary>
		/// Adds the group, with an access item of its name.
		/// </summary>
		public Result addAccessGrp(ref int newGroupKey)
		{
			Result result = Add();
			if (result.IsSuccess)
			{
				AccessItem oItem = new AccessItem();
				oItem.AccessName = AccessGroupName;
				oItem.AccessGroup = this;
				result = oItem.Add();
				newGroupKey = AccessGroupKey;
			}
			return result;
		}

		public Result UpdateAccessGroup()
		{
			return Update();
		}

		/// <summary>
		/// Deletes a group with its items and the groups under it.
		/// </summary>
		public Result DeleteAccessGrp(int groupKey)
		{
			Result result = Result.Success;
			foreach (AccessGroup oGroup in Children(typeof(AccessGroup), "AccessGroupParent", groupKey))
				result += oGroup.DeleteAccessGrp(oGroup.AccessGroupKey);
			foreach (AccessItem oItem in Children(typeof(AccessItem), "AccessGroup", groupKey))
				result += oItem.Delete();
			AccessGroup oThis = new AccessGroup();
			oThis.AccessGroupKey = groupKey;
			return result.IsSuccess ? oThis.Delete() : result;
		}

		internal static IEnumerable Children(System.Type type, string parentColumn, int parentKey)
		{
			BusinessComponentCollection oChildren = type == typeof(AccessItem) ? (BusinessComponentCollection)new AccessItemCollection() : new AccessGroupCollection();
			oChildren.SetProperty(parentColumn, parentKey);
			oChildren.Load();
			return oChildren;
		}
	}

	public class AccessGroupCollection : BusinessComponentCollection, IAccessGroupCollection
	{
		public int AccessGroupParent
		{
			get { return GetFilter("AccessGroupParent"); }
			set { SetFilter("AccessGroupParent", value); }
		}

		/// <summary>
		/// Copies the groups under the source group, with their items and the groups under them, under the target group.
		/// </summary>
		public Result CopyGroups(int sourceGroupKey, int targetGroupKey, ref int errorCode)
		{
			Result result = Result.Success;
			foreach (AccessGroup oSource in AccessGroup.Children(typeof(AccessGroup), "AccessGroupParent", sourceGroupKey))
			{
				AccessGroup oCopy = new AccessGroup();
				oCopy.AccessGroupName = oSource.AccessGroupName;
				oCopy.SourceGroupKey = oSource.SourceGroupKey;
				oCopy.Display = oSource.Display;
				oCopy.AccessGroupParent.AccessGroupKey = targetGroupKey;
				result += oCopy.Add();
				foreach (AccessItem oItem in AccessGroup.Children(typeof(AccessItem), "AccessGroup", oSource.AccessGroupKey))
				{
					AccessItem oItemCopy = new AccessItem();
					oItemCopy.AccessName = oItem.AccessName;
					oItemCopy.AccessGroup = oCopy;
					result += oItemCopy.Add();
				}
				if (result.IsSuccess)
					result += CopyGroups(oSource.AccessGroupKey, oCopy.AccessGroupKey, ref errorCode);
			}
			errorCode = result.IsSuccess ? 0 : (int)result.Code;
			return result;
		}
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
		public int AccessGroup
		{
			get { return GetFilter("AccessGroup"); }
			set { SetFilter("AccessGroup", value); }
		}
	}
}
