/*
 * Reads and writes object graphs as XML through NetDataContractSerializer, which records each
 * object's type so that a graph comes back with its concrete types. A read goes from the file to
 * the stream to the serializer. During the read, a binder checks every type the XML names against
 * the set a project may hold, and an assembly-resolve handler retries failed loads by simple name.
 * The handler and a thread-static flag are set for one ReadObject call only, and a finally block
 * undoes both even when reading throws. Writing uses no binder, and WriteToFile wraps its errors
 * in PersistenceException.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

//
//The SerializationFile class is used to serialize/Deserialize
//classes to/from XML files.
//

namespace Support.Runtime
{
    public static class SerializationFile
    {
        public static Object ReadFromFile(string path, FileAccess fa)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, fa))
            {
                return SerializationFile.ReadFromStream(fs);
            }
        }

        /// <summary>
        /// The flag is per thread, so the domain-wide AssemblyResolve handler acts only on loads
        /// made by a thread that is inside ReadFromStream.
        /// </summary>
        [ThreadStatic]
        static bool clientFrameworkAssembly = false;
        public static Object ReadFromStream(Stream stream)
        {
            // Max quotas lift the reader's limits on size and depth, so large files are not
            // refused part way.
            System.Xml.XmlDictionaryReader reader =
                System.Xml.XmlDictionaryReader.CreateTextReader(stream, System.Xml.XmlDictionaryReaderQuotas.Max);

            System.Runtime.Serialization.NetDataContractSerializer formatter = new System.Runtime.Serialization.NetDataContractSerializer();
            // The binder's BindToType decides every type the XML names, and its exception aborts
            // the whole read.
            formatter.Binder = new ProjectTypeBinder();

            clientFrameworkAssembly = true;
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(FixAssemblyReferencesDuringLoad);
            Object obj;
            try
            {
                obj = formatter.ReadObject(reader, false);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(FixAssemblyReferencesDuringLoad);
                clientFrameworkAssembly = false;
                reader.Close();
            }

            return obj;

        }

        static System.Reflection.Assembly FixAssemblyReferencesDuringLoad(object sender, ResolveEventArgs args)
        {
            System.Reflection.Assembly assembly = null;
            if (clientFrameworkAssembly)
            {
                // AssemblyName parses the requested name, and its Name holds only the simple part.
                // When the two differ, the request carried version, culture or key details, so the
                // assembly is loaded again by simple name alone. A request that was already a bare
                // simple name is not retried, so the handler's own Load cannot call it again with
                // the same name.
                var an = new System.Reflection.AssemblyName(args.Name);
                if (an.Name != args.Name)
                {
                    if (an.Name.Equals("PresentationFramework"))
                    {
                        an.Name = "PresentationCore";
                    }
                    assembly = ((AppDomain)sender).Load(an.Name);
                }
            }
            // Null tells the runtime that this handler did not resolve the name.
            return assembly;
        }

        /// <summary>
        /// Binds only the types a project holds: those of the program and its plug-ins, and of the
        /// framework only plain values, collections and the holders of Type and constructor
        /// members. A file that names any other type is refused.
        /// </summary>
        sealed class ProjectTypeBinder : System.Runtime.Serialization.SerializationBinder
        {
            static readonly string[] frameworkTypes = {
                "System.String", "System.Decimal", "System.DateTime", "System.TimeSpan", "System.Guid", "System.Version",
                "System.Nullable`1", "System.UnitySerializationHolder", "System.Reflection.MemberInfoSerializationHolder",
                "System.Windows.Point", "System.Collections.Generic.List`1", "System.Collections.Generic.Dictionary`2",
                "System.Collections.Generic.KeyValuePair`2", "System.Collections.Generic.GenericEqualityComparer`1",
                "System.Collections.Generic.ObjectEqualityComparer`1", "System.Collections.Generic.EnumEqualityComparer`1",
                "System.Collections.ObjectModel.Collection`1", "System.Collections.ObjectModel.ObservableCollection`1",
                "System.Collections.ObjectModel.ReadOnlyCollection`1", "System.Collections.ObjectModel.ReadOnlyObservableCollection`1" };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // "0" is the serializer's short name for mscorlib.
                System.Reflection.Assembly assembly = assemblyName == "0" ? typeof(object).Assembly : System.Reflection.Assembly.Load(assemblyName);
                // GetType returns null when the assembly has no such type, and that case is
                // refused in the same way as a disallowed type.
                Type type = assembly.GetType(typeName);
                if (type == null || !IsProjectType(type))
                {
                    throw new System.Runtime.Serialization.SerializationException("A project does not hold the type " + typeName);
                }
                return type;
            }

            static bool IsProjectType(Type type)
            {
                if (type.IsArray)
                {
                    // An array is judged by its element type, so Channel[] passes exactly when
                    // Channel does.
                    return IsProjectType(type.GetElementType());
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    // For example, List<Channel> passes because List`1 is listed and Channel comes
                    // from a program assembly. Dictionary<string, Type> fails because System.Type
                    // is neither primitive, an enum nor listed.
                    return IsProjectType(type.GetGenericTypeDefinition()) && Array.TrueForAll(type.GetGenericArguments(), IsProjectType);
                }
                string assemblyName = type.Assembly.GetName().Name;
                bool framework = assemblyName == "mscorlib" || assemblyName == "WindowsBase" || assemblyName.StartsWith("System")
                    || assemblyName.StartsWith("Presentation") || assemblyName.StartsWith("Microsoft");
                // Outside the framework assemblies, every type is accepted. Inside them, only
                // primitives, enums and the listed full names pass, and a listed generic
                // definition still needs each of its arguments to pass.
                return !framework || type.IsPrimitive || type.IsEnum || Array.IndexOf(frameworkTypes, type.FullName) >= 0;
            }
        }

        public static void WriteToStream(Object obj, Stream stream)
        {
            System.Xml.XmlDictionaryWriter writer =
                System.Xml.XmlDictionaryWriter.CreateTextWriter(stream);
            System.Runtime.Serialization.NetDataContractSerializer formatter = new System.Runtime.Serialization.NetDataContractSerializer();
            formatter.WriteObject(writer, obj);
            writer.Close();
        }

        public static void WriteToFile(Object obj, string path)
        {

            try
            {
                // FileMode.Create replaces any existing file at the path, emptying it before the
                // graph is written.
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    WriteToStream(obj, fs);
                }
            }
            catch (Exception e)
            {
                // The message carries the path and the caught exception's message.
                Exception ex = new PersistenceException("Exception in XmlFileSerializer.Save (" + path + ") exception:" + e.Message);
                throw ex;
            }
        }


    }
}
