namespace App
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Reflection;
	using System.Windows;

	using Lanteno.Core;

	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Based off a single responsibility and is generated.")]
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Based off a single responsibility and is generated.")]
	internal class EmbeddedAssemblyLoader
	{
		private static readonly Assembly executingAssembly;

		/// <summary>
		/// The handlers are attached before Assembly.Load so that the lookup of the suffixed name
		/// can be answered from the embedded resource.
		/// </summary>
		static EmbeddedAssemblyLoader()
		{
			// Setup the app domain catch handlers for null resources and null assemblies
			AppDomain.CurrentDomain.ResourceResolve += OnAppDomainResourceResolve;
			AppDomain.CurrentDomain.AssemblyResolve += OnAppDomainAssemblyResolve;

			Assembly assembly = Assembly.GetExecutingAssembly();

			string resourceName = GetSimpleAssemblyName(assembly);

			// This will trigger the assembly resolve or the resource resolve..
			executingAssembly = Assembly.Load(resourceName);
		}

		/// <summary>
		/// Has no body. Calling it makes sure the static constructor has run, and that happens once
		/// per AppDomain.
		/// </summary>
		internal static void Initialize()
		{
		}

		private static Assembly OnAppDomainAssemblyResolve(object sender, ResolveEventArgs args)
		{
			#region Load embedded assemblies
			Assembly assembly = Assembly.GetExecutingAssembly();

			string resourceName = GetSimpleAssemblyName(assembly);

			// Only requests starting with this assembly's simple name plus '&' are served. Any
			// other request returns null so other resolvers can try.
			if (args.Name.StartsWith(resourceName))
			{
				Stream stream = assembly.GetManifestResourceStream(resourceName);

				byte[] data = StreamDecoder.DecodeWithFallback(97L, stream);

				return Assembly.Load(data);
			}
			#endregion

			// An assembly by this name was not found.
			return null;
		}

		/// <summary>
		/// Keeps the text before the first comma and appends '&amp;', so "Foo, Version=..." becomes
		/// "Foo&amp;".
		/// </summary>
		private static string GetSimpleAssemblyName(Assembly assembly)
		{
			// Builds the assembly resource name string for assembly retrieval from the resource directory based on strong naming.
			string resourceName = assembly.FullName;

			int comma = resourceName.IndexOf(',');
			if (comma >= 0)
			{
				resourceName = resourceName.Substring(0, comma);
			}

			return resourceName + '&';
		}

		private static Assembly OnAppDomainResourceResolve(object sender, ResolveEventArgs args)
		{
			if (executingAssembly != null)
			{
				foreach (string resourceName in executingAssembly.GetManifestResourceNames())
				{
					if (resourceName == args.Name)
					{
						// This resource is found, return the assembly that holds it.
						return executingAssembly;
					}
				}
				return null;
			}
			else
			{
				// Reached only while executingAssembly is still null, that is during static
				// construction, so this returns null.
				return executingAssembly;
			}
		}
	}
}
