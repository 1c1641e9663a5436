/*
 * Loads an assembly kept as an encoded manifest resource of the executing assembly, and lets it
 * answer resource lookups. The static constructor hooks both resolve events, then loads the
 * assembly by its resource name. If the runtime cannot find that name, OnAssemblyResolve decodes
 * the resource stream to bytes and loads them. OnResourceResolve returns the loaded assembly for
 * any resource name it holds. Initialize does nothing; calling it only makes the static
 * constructor run.
 */
namespace AudioProcessing
{
    using System;
    using System.IO;
    using System.Reflection;

    internal class EmbeddedAssemblyLoader
    {
        private static readonly Assembly embeddedAssembly;

        static EmbeddedAssemblyLoader()
        {
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetEmbeddedName(executingAssembly);
            // The hooks must already be registered here, so that OnAssemblyResolve can supply this
            // name.
            embeddedAssembly = Assembly.Load(resourceName);
        }

        public EmbeddedAssemblyLoader()
        {
        }

        internal static void Initialize()
        {
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetEmbeddedName(executingAssembly);
            if (args.Name.StartsWith(resourceName))
            {
                Stream stream = executingAssembly.GetManifestResourceStream(resourceName);
                byte[] rawAssembly = StreamDecoder.DecodeWithFallback(97L, stream);
                return Assembly.Load(rawAssembly);
            }

            return null;
        }

        private static string GetEmbeddedName(Assembly assembly)
        {
            string name = assembly.FullName;
            int commaIndex = name.IndexOf(',');
            if (commaIndex >= 0)
            {
                name = name.Substring(0, commaIndex);
            }

            return string.Concat(name, '&');
        }

        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            if (embeddedAssembly == null)
            {
                return null;
            }

            foreach (string resourceName in embeddedAssembly.GetManifestResourceNames())
            {
                if (resourceName == args.Name)
                {
                    return embeddedAssembly;
                }
            }

            return null;
        }
    }
}
