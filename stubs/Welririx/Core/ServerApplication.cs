// Stand-in for the Welririx platform (core): the server's services that every part calls, and the small
// helpers for values.
using System;
using Welririx.Core.Business;
using Welririx.Core.Security;

namespace Welririx.Core
{
	public static class ServerApplication
	{
		/// <summary>
		/// A new component of the class that the moniker names; null when the server has no such class.
		/// </summary>
		public static IComponent NewComponent(string moniker, IComponent parent, User user)
		{
			return NewComponent(moniker, user);
		}

		public static IComponent NewComponent(string moniker, User user)
		{
			Type t = Monikers.FindType(moniker, null);
			return t == null ? null : (IComponent)Activator.CreateInstance(t);
		}

		/// <summary>
		/// The folder of the server's files: the program's folder.
		/// </summary>
		public static string Path
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}

		public static DateTime GetDateNow()
		{
			return DateTime.Now;
		}
	}

	/// <summary>
	/// Conversions that take null and DBNull.
	/// </summary>
	public static class Converter
	{
		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? "" : value.ToString();
		}

		public static int CastToInt(object value)
		{
			return value == null || value is DBNull || value.ToString().Length == 0 ? 0 : Convert.ToInt32(value);
		}
	}

	/// <summary>
	/// The values that stand for none.
	/// </summary>
	public static class NullDefault
	{
		public const string StringDefault = "";
	}

	public static class EnumerationUtil
	{
		/// <summary>
		/// The member of the enum that the text names; the enum's default when the text names none.
		/// </summary>
		public static T GetValue<T>(string text)
		{
			foreach (string sName in Enum.GetNames(typeof(T)))
			{
				if (string.Compare(sName, text, true) == 0)
					return (T)Enum.Parse(typeof(T), sName);
			}
			return default(T);
		}
	}

	/// <summary>
	/// The parts of a moniker: "Welririx.CDR.TradeLicense.LicenseType" is the family "Welririx.CDR.TradeLicense"
	/// and the component "LicenseType".
	/// </summary>
	public static class Moniker
	{
		public static string GetFamilyName(string moniker)
		{
			return moniker.Substring(0, moniker.LastIndexOf('.'));
		}

		public static string GetCompName(string moniker)
		{
			return moniker.Substring(moniker.LastIndexOf('.') + 1);
		}
	}

	/// <summary>
	/// Finding nodes of an XML document.
	/// </summary>
	public static class XmlUtils
	{
		/// <summary>
		/// The node at the path whose attribute has that value; null when there is none.
		/// </summary>
		public static System.Xml.XmlNode FindSubNode(System.Xml.XmlNode parent, string path, string attribute, string value)
		{
			foreach (System.Xml.XmlNode oNode in parent.SelectNodes(path))
			{
				System.Xml.XmlNode oAttribute = oNode.Attributes.GetNamedItem(attribute);
				if (oAttribute != null && oAttribute.Value == value)
					return oNode;
			}
			return null;
		}
	}
}
