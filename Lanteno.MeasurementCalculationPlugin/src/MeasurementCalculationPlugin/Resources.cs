/*
 * Lazily creates one resource manager for the assembly's embedded resources and reads the
 * base-target-curve error message through it in the current UI culture.
 */
namespace Lanteno.MeasurementCalculationPlugin
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The assembly's plain resources (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name must equal the embedded resource's full name, or lookups throw
                    // MissingManifestResourceException.
                    resourceManager = new ResourceManager("Lanteno.MeasurementCalculationPlugin.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static string InvalidBaseTargetCurveType
        {
            // Returns null when no entry has this name.
            get { return ResourceManager.GetString("InvalidBaseTargetCurveType", CultureInfo.CurrentUICulture); }
        }
    }
}
