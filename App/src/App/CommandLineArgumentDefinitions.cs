using System;
using System.Collections.Generic;

namespace App
{
    /// <summary>
    /// The command line switches an enum defines: each member's name, lower-cased, as the switch.
    /// </summary>
    public static class CommandLineArgumentDefinitions
    {
        public static Dictionary<string, TEnum> ConfiguredArgumentsCollection<TEnum>() where TEnum : struct
        {
            Dictionary<string, TEnum> arguments = new Dictionary<string, TEnum>();
            foreach (TEnum value in Enum.GetValues(typeof(TEnum)))
            {
                string name = value.ToString().ToLower();
                if (!arguments.ContainsKey(name)) arguments.Add(name, value);
            }
            return arguments;
        }
    }
}
