/*
 * Builds EnumParameter item lists once for each closed enum type T, holds them in a static list
 * and hands them to every new instance, with item names looked up through EnumNames and localized.
 * Each instance also keeps a serialized reference to that list. After deserialization, that list
 * replaces the static one.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    [DataContract]
    public abstract class EnumParameterBase<T> : EnumParameter<T>
        where T : struct, System.IComparable
    {
        /// <summary>
        /// The base constructor copies the shared list into the parameter's own collection, so the
        /// EnumParameterBaseItem objects are shared but the collection is not.
        /// </summary>
        public EnumParameterBase(T currentValue)
            : base(currentValue, GetSharedItems())
        {
            _instanceTypesList = SharedItems;
        }

        protected static List<EnumParameterItem<T>> GetSharedItems()
        {
            // The list is created on first use; because it is static in a generic class, each enum
            // type T gets its own list.
            if (SharedItems == null)
            {
                SharedItems = new List<EnumParameterItem<T>>();
                foreach (T val in typeof(T).GetEnumValues())
                {
                    SharedItems.Add(new EnumParameterBaseItem<T>(val));
                }
            }
            return SharedItems;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Whichever instance is deserialized last decides the shared list used by later
            // instances of the same T.
            SharedItems = _instanceTypesList;
        }

        [DataContract]
        internal class EnumParameterBaseItem<TItem> : EnumParameterItem<TItem>
            where TItem : struct, System.IComparable
        {
            public EnumParameterBaseItem(TItem currentValue)
                : base(currentValue)
            {
            }

            private static Dictionary<TItem, string> sMyEnum = EnumNames.CreateParameterList<TItem>();

            public override string Name
            {
                get
                {
                    // Unlike the base Name, there is no ToString fallback: a value missing from
                    // sMyEnum throws KeyNotFoundException.
                    return Localizer.Localize(sMyEnum[Value]);
                }
            }
        }

        [DataMember(Name = "TypesList")]
        protected List<EnumParameterItem<T>> _instanceTypesList;

        #region Static Type List
        protected static List<EnumParameterItem<T>> SharedItems;
        #endregion Static Type List
    }
}
