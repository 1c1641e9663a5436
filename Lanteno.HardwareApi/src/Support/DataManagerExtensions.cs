/*
 * Extension methods on IConnectionModel that route the model's data through an IDataManager found
 * in one of two places. ResolveValue and HasSupportedManager use the first entry of
 * SupportedDataManagers via FirstSupportedManager. GetValue, Detach, IsDataSupported and
 * CanAcceptData use the manager held by model.Data when it is an IDataManagerHost. Most methods
 * return null or false, or do nothing, when no manager is found. CanAcceptData is the exception
 * and defaults to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Support
{
    public static class DataManagerExtensions
    {
        public static IDataChangeNotifier ResolveValue(this IConnectionModel model)
        {
            IDataManager manager = model.FirstSupportedManager();
            // A manager that is not ready is treated the same as having none.
            if (manager == null || manager.IsReady == false)
            {
                return null;
            }

            return manager.Load();
        }

        public static IDataChangeNotifier GetValue(this IConnectionModel model)
        {
            IDataManagerHost host = model.Data as IDataManagerHost;
            if (host != null)
            {
                IDataManager manager = host.DataManager;
                // A failed validation also yields null, so callers cannot tell it apart from a
                // missing host or manager.
                if (manager == null || manager.Validate(model.Data) == false)
                {
                    return null;
                }

                return manager.Convert(model.Data);
            }
            else
            {
                return null;
            }
        }

        public static void Detach(this IConnectionModel model)
        {
            IDataManagerHost host = model.Data as IDataManagerHost;
            if (host != null)
            {
                if (host.DataManager != null)
                {
                    // Hands the data back to its own manager; with no host or no manager the call
                    // does nothing.
                    host.DataManager.Apply(model.Data);
                }
            }
        }

        /// <summary>
        /// The order of SupportedDataManagers decides which manager wins; a null or empty sequence
        /// gives null.
        /// </summary>
        public static IDataManager FirstSupportedManager(this IConnectionModel model)
        {
            IEnumerable<IDataManager> managers = model.SupportedDataManagers;
            if (managers != null)
            {
                if (managers.Any())
                {
                    return managers.ElementAt(0);
                }
            }

            return null;
        }

        public static bool HasSupportedManager(this IConnectionModel model)
        {
            IDataManager manager = model.FirstSupportedManager();
            if (manager != null)
            {
                return manager.IsReady;
            }
            else
            {
                return false;
            }
        }

        public static bool IsDataSupported(this IConnectionModel model)
        {
            IDataManagerHost host = model.Data as IDataManagerHost;
            if (host != null)
            {
                IDataManager manager = host.DataManager;
                if (manager != null)
                {
                    return manager.Validate(model.Data);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool CanAcceptData(this IConnectionModel model)
        {
            // Null data is rejected before the host check.
            if (model.Data == null)
            {
                return false;
            }

            IDataManagerHost host = model.Data as IDataManagerHost;
            if (host != null)
            {
                IDataManager manager = host.DataManager;
                if (manager != null)
                {
                    return manager.IsSupported(model.Data);
                }
            }

            // Data that is not a host, or a host without a manager, is accepted; only a manager's
            // IsSupported can reject.
            return true;
        }
    }
}
