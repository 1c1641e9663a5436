/*
 * Copies the values of static properties marked with this attribute into a dictionary keyed by the
 * attribute's name, and writes such a dictionary back onto the same properties. The two methods
 * find properties the same way, so a dictionary from GetStaticValues can later restore a type's
 * static state through SetStaticValues.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Support
{
    [AttributeUsage(AttributeTargets.Property)]
    class NamedValueAttribute : Attribute
    {
        public NamedValueAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get;protected set; }

        public static Dictionary<string, object> GetStaticValues(Type type)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            PropertyInfo[] properties = type.GetProperties(
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            object[] attributes;
            foreach (PropertyInfo property in properties)
            {
                attributes = property.GetCustomAttributes(typeof(NamedValueAttribute), false);
                // With inherit false, only attributes declared directly on the property count, and
                // properties without the attribute are skipped.
                if (attributes.Length == 1)
                    values[((NamedValueAttribute)attributes[0]).Name] = property.GetValue(null, null);
            }
            return values;
        }
        public static void SetStaticValues(Type type, Dictionary<string, object> values)
        {
            PropertyInfo[] properties = type.GetProperties(
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            object[] attributes;
            string name;
            foreach (PropertyInfo property in properties)
            {
                attributes = property.GetCustomAttributes(typeof(NamedValueAttribute), false);
                if (attributes.Length == 1)
                {
                    name = ((NamedValueAttribute)attributes[0]).Name;
                    // Properties whose names are missing from the dictionary keep their current
                    // values, and keys matching no property are ignored.
                    if (values.ContainsKey(name))
                        property.SetValue(null, values[name], null);
                }
            }
        }
    }
}
