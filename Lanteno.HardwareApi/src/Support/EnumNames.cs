using System;
using System.Collections.Generic;

namespace Support
{
    public static class EnumNames
    {
        /// <summary>
        /// Maps each value of the enum T to the name it is declared under. Where several names share
        /// one value, the first declared name is kept.
        /// </summary>
        public static Dictionary<T, string> CreateParameterList<T>() where T : struct
        {
            Dictionary<T, string> names = new Dictionary<T, string>();
            // Item types that are not enums have no declared names, so their table stays empty.
            if (!typeof(T).IsEnum)
            {
                return names;
            }
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                T value = (T)Enum.Parse(typeof(T), name);
                if (!names.ContainsKey(value))
                {
                    names.Add(value, name);
                }
            }
            return names;
        }
    }
}
