/*
 * Instantiates types from DLLs in the application base directory, either all that
 * AssemblyTypeScanner matches to IMultEQDevice or one found by full name, via
 * Activator.CreateInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Lanteno.MultEQ4;
using Lanteno.Security;

namespace Calibration
{
    public static class DeviceFactory
    {
        /// <summary>
        /// Runs once, before either method first executes, passing the executing assembly to
        /// SignatureVerification.
        /// </summary>
        static DeviceFactory()
        {
            SignatureVerification.c732a12d4ccf3bda6a7bb94c33d2b14ab(Assembly.GetExecutingAssembly());
        }

        public static IMultEQDevice[] CreateAllDevices()
        {
            IEnumerable<Type> dlls = AssemblyTypeScanner.LoadAssemblies(AppDomain.CurrentDomain.BaseDirectory, typeof(IMultEQDevice));
            // A type without a public parameterless constructor makes CreateInstance throw,
            // failing the whole call.
            return dlls.Select(t => (IMultEQDevice)Activator.CreateInstance(t)).ToArray();
        }

        public static object CreateInstanceByName(string name)
        {
            string[] dlls = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");

            for (int i = 0; i < dlls.Length; ++i)
            {
                try
                {
                    // Throws for DLLs that are not managed assemblies; the empty catch then skips
                    // that file.
                    AssemblyName assemblyName = AssemblyName.GetAssemblyName(dlls[i]);

                    Assembly assembly = Assembly.LoadFile(dlls[i]);
                    Type type = assembly.GetType(name);
                    if (type != null)
                    {
                        return Activator.CreateInstance(type);
                    }
                }
                catch (Exception)
                {
                }
            }

            // Null when no DLL yields the type.
            return null;
        }

    }
}
