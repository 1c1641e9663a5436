using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Calibration
{
    /// <summary>
    /// Finds, in the managed libraries of a folder, the concrete public types that implement or
    /// derive from a given type and have a public parameterless constructor.
    /// </summary>
    internal static class AssemblyTypeScanner
    {
        internal static IEnumerable<Type> LoadAssemblies(string folder, Type baseType)
        {
            List<Type> types = new List<Type>();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] candidates;
                try
                {
                    // Throws for native libraries and for libraries whose references are missing;
                    // those are skipped.
                    AssemblyName.GetAssemblyName(file);
                    candidates = Assembly.LoadFrom(file).GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }

                foreach (Type type in candidates)
                {
                    if (type.IsClass && !type.IsAbstract && baseType.IsAssignableFrom(type) &&
                        type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        types.Add(type);
                    }
                }
            }
            return types;
        }
    }
}
