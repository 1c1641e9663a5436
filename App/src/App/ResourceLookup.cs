/*
 * Looks up a string by key in the running WPF application's resource dictionary.
 */
using System;

namespace App
{
    public static class ResourceLookup
    {
        public static string FindResourceString(string name)
        {
            try
            {
                if (System.Windows.Application.Current != null)
                {
                    System.Windows.ResourceDictionary dict = System.Windows.Application.Current.Resources;
                    if (dict.Contains(name) == true)
                    {
                        var res = dict[name] as string;
                        // A key whose value is not a string returns the key itself.
                        return res ?? name;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only traced and never rethrown, so the caller gets the key back.
                System.Diagnostics.Trace.WriteLine("GetResourceString exception: " + e.ToString());
            } //fail and fall through to return original.

            return name;
        }


    }
}
