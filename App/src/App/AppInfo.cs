/*
 * Reads the company and product names from attributes on the entry assembly, and falls back to
 * strings from StringTable when an attribute is missing. Both properties call the helper with its
 * default argument, so they never take the calling-assembly branch.
 */
using System.Reflection;

namespace App
{
	public class AppInfo
	{
		#region Private Methods

		private static T GetAssemblyAttributeOfType<T>(bool callingAssembly = false) where T : class
		{
			Assembly assembly = null;

			if (callingAssembly)
			{
				assembly = Assembly.GetCallingAssembly();
			}
			
			// The entry assembly is used when the calling assembly was not asked for.
			if (assembly == null)
			{
				assembly = Assembly.GetEntryAssembly();
			}

			// Get the attribute from the assembly.
			object[] attributes = assembly.GetCustomAttributes(typeof(T), false);

			if (attributes != null && attributes.Length > 0)
			{
				// Only the first attribute found is used.
				return (attributes[0]) as T;
			}

			// The attribute was not defined, return null.
			return default(T);
		}

		#endregion

		#region Public Properties

		public static string Company
		{
			get
			{
				var company = AppInfo.GetAssemblyAttributeOfType<AssemblyCompanyAttribute>();

				if (company != null)
				{
					return company.Company;
				}

				// The fallback text is read from the embedded string table at a fixed offset.
				return StringTable.GetString(1);
			}
		}

		public static string Product
		{
			get
			{
				AssemblyProductAttribute product = AppInfo.GetAssemblyAttributeOfType<AssemblyProductAttribute>();
				if (product != null)
				{
					return product.Product;
				}

				return StringTable.GetString(28);
			}
		}

		#endregion
	}
}
