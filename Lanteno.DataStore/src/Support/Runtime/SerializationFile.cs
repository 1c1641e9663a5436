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
        /// The resolver is AppDomain-wide, so this per-thread flag limits its effect to loads
        /// running inside ReadFromStream on this thread.
        /// </summary>
        [ThreadStatic]
        static bool clientFrameworkAssembly = false;
        public static Object ReadFromStream(Stream stream)
        {
            // Max quotas lift the reader's size and depth limits for large project files.
            System.Xml.XmlDictionaryReader reader =
                System.Xml.XmlDictionaryReader.CreateTextReader(stream, System.Xml.XmlDictionaryReaderQuotas.Max);

            System.Runtime.Serialization.NetDataContractSerializer formatter = new System.Runtime.Serialization.NetDataContractSerializer();


            clientFrameworkAssembly = true;
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(FixAssemblyReferencesDuringLoad);
            Object obj;
            try
            {
                // false skips checking the root element name.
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
                var an = new System.Reflection.AssemblyName(args.Name);
                // Retries only full display names, loading them by simple name. A request that
                // already uses a simple name returns null, which keeps Load from re-entering this
                // handler without end.
                if (an.Name != args.Name)
                {
                    if (an.Name.Equals("PresentationFramework"))
                    {
                        // Requests for PresentationFramework are redirected to PresentationCore.
                        an.Name = "PresentationCore";
                    }
                    assembly = ((AppDomain)sender).Load(an.Name);
                }
            }
            return assembly;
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
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    WriteToStream(obj, fs);
                }
            }
            catch (Exception e)
            {
                // Any failure surfaces as PersistenceException carrying the path and the message.
                Exception ex = new PersistenceException("Exception in XmlFileSerializer.Save (" + path + ") exception:" + e.Message);
                throw ex;
            }
        }


    }
}
