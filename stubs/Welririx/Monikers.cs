// Stand-in for the Welririx platform (component factory): a moniker is the full name of the class it creates,
// found in the loaded assemblies or, as the platform loads its plug-ins, in the assemblies of the program's folder.
using System;
using System.IO;
using System.Reflection;

namespace Welririx
{
	internal static class Monikers
	{
		private static bool s_bFolderLoaded;

		internal static object Create(string moniker)
		{
			Type t = FindType(moniker, null);
			if (t == null)
				throw new TypeLoadException("No class is found for " + moniker + ".");
			return Activator.CreateInstance(t);
		}

		/// <summary>
		/// The class named by a full name, or by a bare name when baseType is given (it must derive from it); null when none.
		/// </summary>
		internal static Type FindType(string name, Type baseType)
		{
			for (int nPass = 0; nPass < 2; nPass++)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = baseType == null ? a.GetType(name) : null;
					if (baseType != null && !a.IsDynamic)
					{
						Type[] aTypes;
						try
						{
							aTypes = a.GetTypes();
						}
						catch (ReflectionTypeLoadException ex)
						{
							aTypes = ex.Types;
						}
						foreach (Type tCandidate in aTypes)
						{
							if (tCandidate != null && tCandidate.Name == name && baseType.IsAssignableFrom(tCandidate))
								t = tCandidate;
						}
					}
					if (t != null)
						return t;
				}
				LoadFolder();
			}
			return null;
		}

		/// <summary>
		/// A property of the class, or of one of its interfaces (where the class implements it explicitly, as a
		/// member named as its class must be).
		/// </summary>
		internal static PropertyInfo FindProperty(Type type, string name)
		{
			PropertyInfo p = type.GetProperty(name);
			foreach (Type tInterface in type.GetInterfaces())
			{
				if (p == null)
					p = tInterface.GetProperty(name);
			}
			return p;
		}

		internal static void LoadFolder()
		{
			if (s_bFolderLoaded)
				return;
			s_bFolderLoaded = true;
			foreach (string sFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				try
				{
					Assembly.Load(AssemblyName.GetAssemblyName(sFile));
				}
				catch (BadImageFormatException)
				{
				}
			}
		}
	}
}
