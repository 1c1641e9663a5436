/*
 * Maps a data type to the action that adds a NamedData to a DataStore, and picks that action by
 * the runtime type of the item's Data. The type initializer registers AddNamedData for INamedItem,
 * so Data that implements that interface is handled unless a more exact type has been registered.
 * TryHandle finds the action, calls Prepare on IPreparable data, then runs the action. It returns
 * false when no action matches or when Prepare or the action throws, but a null item or null Data
 * still throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Lanteno.DataStore;
using Lanteno.Security;
using App;

namespace Support.Runtime
{
    // the DataHandlerRegistry static class holds the type specific LoadDataStoreAdapter delegates.

    static public class DataHandlerRegistry
    {
        /// <summary>
        /// Keyed by exact type, one action per key, and the first registration for a type wins.
        /// </summary>
        private static readonly Dictionary<Type, Action<NamedData, Lanteno.DataStore.DataStore>> LoadDataStoreAdapter;

        static DataHandlerRegistry()
        {
            LoadDataStoreAdapter = new Dictionary<Type, Action<NamedData, Lanteno.DataStore.DataStore>>();
            TryRegister(typeof(INamedItem), AddNamedData);
        }

        public static void AddNamedData(NamedData namedData, Lanteno.DataStore.DataStore dt)
        {
            // Replaces the name with NameGenerator.MakeUniqueName's result for this store before
            // adding the item.
            namedData.Name = NameGenerator.MakeUniqueName(namedData.Name, dt);
            dt.Add(namedData);
        }

        public static bool TryRegister(Type t, Action<NamedData, Lanteno.DataStore.DataStore> action)
        {
            // An already registered type keeps its existing action, and the call returns false.
            if (LoadDataStoreAdapter.ContainsKey(t))
                return false;
            LoadDataStoreAdapter.Add(t, action);
            return true;
        }

        public static bool HasHandler(NamedData namedData)
        {
            // Throws, as GetAdapter does, for a null item or null Data instead of returning false.
            return GetAdapter(namedData) != null;
        }

        // uses the adapters registered by TryRegister above. 
        private static Action<NamedData, Lanteno.DataStore.DataStore> GetAdapter(NamedData namedData)
        {
            if (namedData == null || namedData.Data == null)
            {
                throw new ArgumentNullException("namedData, and namedData.Data must not be null");
            }
            Type t = namedData.Data.GetType();

            // get the adapter type.
            if (LoadDataStoreAdapter.ContainsKey(t)) { return LoadDataStoreAdapter[t]; }

            // When there is no exact match, returns the action of a registered key that t is
            // assignable to, such as an interface the data implements; if several keys match, the
            // one the dictionary enumerates first is used, and null is returned when none match.
            return (from pair in LoadDataStoreAdapter
                    where pair.Key.IsAssignableFrom(t)
                    select pair.Value).FirstOrDefault();
        }

        public static bool TryHandle(NamedData namedData, Lanteno.DataStore.DataStore dt)
        {

            Action<NamedData, Lanteno.DataStore.DataStore> namedDataAction = GetAdapter(namedData);
            if (namedDataAction != null)
            {
                try
                {
                    // Prepare runs before the action, so the data is prepared even when the action
                    // then fails.
                    var data = namedData.Data as IPreparable;
                    if (data != null)
                    {
                        data.Prepare();
                    }
                    // call the LoadDataStoreAdapter function pointer. 
                    namedDataAction(namedData, dt);

                    return true;

                }
                catch (Exception e)
                {
                    // The failure is traced with the item name and swallowed, so the method
                    // returns false.
                    Trace.WriteLine(string.Format("Lanteno.DataStore.DataStore.Adapt - {0} with exception {1}", namedData.Name, e.ToString()));
                }

            }
            return false;
        }
    }
}
