namespace App
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;

    using Lanteno.Core;

    /// <summary>
    /// A class with static ('Shared In VB.NET') methods for internal commonly used lib methods.
    /// </summary>
    public static class EnumDictionaryHelper
    {
        /// <summary>
        /// Adds a corresponding enumerable item to 
        /// the application property bag if it was passed
        /// from the command line arguments to the application.
        /// </summary>
        /// <typeparam name="TEnum">The type of enumerable item used to add to the property bag</typeparam>
        public static void LoadFromApplicationProperties<TEnum>() where TEnum : struct
        {
            // Needs a running WPF Application, because Application.Current is null otherwise.
            // Entries already in the property bag are kept.
            EnumDictionaryHelper.FillEnumDictionary<TEnum>(Application.Current.Properties);
        }

        /// <summary>
        /// Adds a corresponding enumerable item to 
        /// the dictionary if it was passed
        /// from the command line arguments to the application.
        /// </summary>
        /// <typeparam name="TEnum">The type of enumerable item used to add to the property bag</typeparam>
        /// <returns>A dictionary with an enumerable key and the argument in the dictionary if it is present in the application's command line arguments.</returns>
        public static Dictionary<TEnum, string> CreateEnumDictionary<TEnum>() where TEnum : struct
        {
            Dictionary<TEnum, string> properties = new Dictionary<TEnum, string>();

            EnumDictionaryHelper.FillEnumDictionary<TEnum>(properties);

            return properties;
        }

        /// <summary>
        /// Adds a corresponding enumerable item to 
        /// the dictionary if it was passed
        /// from the command line arguments to the application.
        /// </summary>
        /// <typeparam name="TEnum">The type of enumerable item used to add to the property bag</typeparam>
        /// <param name="instances">An instance of objects that is the property bag reference e.g. items in the Application.Current.Properties instances.</param>
        public static void FillEnumDictionary<TEnum>(Dictionary<TEnum, string> instances) where TEnum : struct
        {
            EnumDictionaryHelper.FillEnumDictionary<TEnum>((IDictionary)instances);
        }

        /// <summary>
        /// The struct constraint cannot require an enum, so this checks at run time and throws
        /// ArgumentException for any other value type.
        /// </summary>
        private static void FillEnumDictionary<TEnum>(IDictionary instances) where TEnum : struct 
        {
            // Add the command line arguments to the property bag.
            if (!typeof(Enum).IsAssignableFrom(typeof(TEnum)))
            {
                throw new ArgumentException(StringTable.GetString(599), StringTable.GetString(708));
            }

            Dictionary<string, TEnum> configuredArgumentProperties = CommandLineArgumentDefinitions.ConfiguredArgumentsCollection<TEnum>();

            // The first element is the program path. It is matched like any other argument if it
            // starts with the switch prefix.
            foreach (string argument in Environment.GetCommandLineArgs())
            {
                 if (argument.StartsWith(StringTable.GetString(711)))
                 {
                     // Identify the property from the arguments.
                     int delim = argument.IndexOf(StringTable.GetString(714));
                     string property;
                     string rvalue;
                     
                     // With the delimiter at index 5, characters 1 to 4 form the name and
                     // everything after index 5 is the value.
                     if (delim > 0)
                     {
                         // The name is lower-cased using the current culture, so configured keys
                         // must be lower-case to match.
                         property = argument.Substring(1, delim - 1).ToLower();
                         rvalue = argument.Substring(delim + 1);
                     }
                     else
                     {
                         property = argument.Substring(1).ToLower();
                         // A switch without a delimiter is stored with a null value, so its
                         // presence shows only in the key.
                         rvalue = null;
                     }

                     if (configuredArgumentProperties.ContainsKey(property))
                     {
                         TEnum Key = configuredArgumentProperties[property];
                         // The first occurrence of a switch wins. Later duplicates, and keys
                         // already in the dictionary, are left unchanged.
                         if (!instances.Contains(Key))
                         {
                             // Add the value which follows the delimiter.
                             instances.Add(Key, rvalue);
                         }
                     }
                 }
            }
        }
    }
}
