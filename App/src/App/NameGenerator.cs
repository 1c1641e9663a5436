using System;
using System.Collections.Generic;
using System.Linq;

namespace App
{
    /// <summary>
    /// Since the MRU's uses names that are not guarenteed to be unique,
    /// this class allows us to return an ammended version of the name
    /// (not displayed) that is unique
    /// </summary>
    public class NameGenerator
    {
        public NameGenerator()
        {
        }

        /// <summary>
        /// Given a base string and a collection of named things
        /// (like files in my documents that contains string called Name)
        /// return an appended value "Name(2)" 
        /// </summary>
        /// <param name="tmp"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public  static string MakeUniqueName(string tmp,  IEnumerable <INamedItem> args )
        {
            // The name given is first looked up as a resource key, and the unique name is built
            // from the display text it finds.
            string name = ResourceLookup.FindResourceString(tmp);

            return FSR(name, args);
        }

        private  static string FSR(string name, IEnumerable <INamedItem> args)
        {
            INamedItem it;

            if (args != null)
            {
                // Names are compared with ordinal, case-sensitive Equals. Every item in args needs
                // a non-null Name, or the comparison throws.
                if ((it = args.FirstOrDefault(x => x.Name.Equals(name))) != null)
                {

                    string formatStr = "{0}({1})";
                    // A counter starts at 2, so a clash on "Doc" gives "Doc(2)", then "Doc(3)" if
                    // that name is taken too.
                    return Found(name, args, formatStr, 2);

                }
            }
            return name;
        }

        private static string Found(string name, IEnumerable <INamedItem> args, string Format, int cnt)
        {
            string cur;

            do
            {
                // The counter keeps going up until no item carries the candidate name. args is
                // scanned again on each try, so it must be a collection that can be enumerated
                // more than once.
                cur = String.Format(Format, name, cnt++);
            }
            while (args.FirstOrDefault(x => x.Name.Equals(cur)) != null);

            return cur;

        }

        public static string MakeUniqueLabel(string name, IEnumerable<INamedItem> args)
        {
            // The format from the string table gets the name as argument {0}. If that result
            // clashes, the counted format is used with the raw name instead.
            string cur = String.Format(ResourceLookup.FindResourceString(StringTable.GetString(2455)), name);

            if (args.FirstOrDefault(x => x.Name.Equals(cur)) == null)
                return cur;

            return Found(name, args, ResourceLookup.FindResourceString(StringTable.GetString(2476)), 2);
        }

        public static string MakeUniqueNameWithSuffix(string name, IEnumerable<INamedItem> args, string suffix)
        {

            return FSR(name, args, suffix);
        }

        private static string FSR(string name, IEnumerable <INamedItem> args, string suffix)
        {
            // The suffix form is tried first. If it clashes, a counter is added to the end of the
            // suffixed name.
            string cur = name + " " + suffix + StringTable.GetString(2514);

            if (args.FirstOrDefault(x => x.Name.Equals(cur)) == null)
                return cur;

            return FSR(cur, args);
        }
    }
}
