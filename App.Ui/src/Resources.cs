/*
 * Exposes one string property per resource key, and each property reads the key whose name matches
 * its own. All reads go through a single ResourceManager that is created on first use. They also
 * share the Culture setting, so setting it changes every later read. Nothing is cached here except
 * the manager itself, and the lookup runs again on each property access.
 */
using System.Globalization;
using System.Resources;

namespace App.Ui {
	/// <summary>
	/// The strongly typed reader of this assembly's string resources (the CheckBoxGrid's XPaths,
	/// attribute names, schema namespace and messages). The .resources file itself is not in the
	/// tree, so reading one of these throws MissingManifestResourceException.
	/// </summary>
	internal static class Resources {
		/// <summary>
		/// Stays null until ResourceManager is first read, then is reused for every later lookup.
		/// </summary>
		private static ResourceManager resourceMan;
		/// <summary>
		/// Stays null unless Culture is set. A null culture makes ResourceManager.GetString use the
		/// current UI culture.
		/// </summary>
		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					// Resources are looked up under the base name "App.Ui.Properties.Resources" in
					// the assembly that contains this class.
					resourceMan = new ResourceManager("App.Ui.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static CultureInfo Culture {
			get { return resourceCulture; }
			// Applies to every later property read. Strings that callers have already read keep
			// their old text.
			set { resourceCulture = value; }
		}

		internal static string ChannelHeaderFormatString {
			// The key passed is the property's own name. If the resource set is found but has no
			// such key, GetString returns null, so callers may see null rather than an exception.
			get { return ResourceManager.GetString("ChannelHeaderFormatString", resourceCulture); }
		}

		internal static string ChannelIndexHeaderFormatString {
			get { return ResourceManager.GetString("ChannelIndexHeaderFormatString", resourceCulture); }
		}

		internal static string CheckArrayBoundMismatchErrorMessage {
			get { return ResourceManager.GetString("CheckArrayBoundMismatchErrorMessage", resourceCulture); }
		}

		/// <summary>
		/// This and the other XPath properties return the expression only as text; evaluating it is
		/// left to the caller.
		/// </summary>
		internal static string ConfigurationNodeXPath {
			get { return ResourceManager.GetString("ConfigurationNodeXPath", resourceCulture); }
		}

		internal static string DefaultEntityFormatString {
			get { return ResourceManager.GetString("DefaultEntityFormatString", resourceCulture); }
		}

		internal static string EntityIndexErrorMessage {
			get { return ResourceManager.GetString("EntityIndexErrorMessage", resourceCulture); }
		}

		internal static string EntityNodeXPath {
			get { return ResourceManager.GetString("EntityNodeXPath", resourceCulture); }
		}

		/// <summary>
		/// The attribute-name properties return plain names for the caller to look up on XML nodes.
		/// </summary>
		internal static string IndexAttributeName {
			get { return ResourceManager.GetString("IndexAttributeName", resourceCulture); }
		}

		internal static string InvalidContainedEntityDefinitionErrorMessage {
			get { return ResourceManager.GetString("InvalidContainedEntityDefinitionErrorMessage", resourceCulture); }
		}

		internal static string InvalidEntityDefinitionErrorMessage {
			get { return ResourceManager.GetString("InvalidEntityDefinitionErrorMessage", resourceCulture); }
		}

		internal static string InvalidEntityPositionErrorMessage {
			get { return ResourceManager.GetString("InvalidEntityPositionErrorMessage", resourceCulture); }
		}

		internal static string InvalidPositionDefinitionErrorMessage {
			get { return ResourceManager.GetString("InvalidPositionDefinitionErrorMessage", resourceCulture); }
		}

		internal static string InvalidPositionSelectedErrorMessage {
			get { return ResourceManager.GetString("InvalidPositionSelectedErrorMessage", resourceCulture); }
		}

		internal static string LongLabelIndicesArrayLengthMismatchErrorMessage {
			get { return ResourceManager.GetString("LongLabelIndicesArrayLengthMismatchErrorMessage", resourceCulture); }
		}

		internal static string MinimumEntitiesPerLabelErrorMessage {
			get { return ResourceManager.GetString("MinimumEntitiesPerLabelErrorMessage", resourceCulture); }
		}

		internal static string NoConfigurationDocumentErrorMessage {
			get { return ResourceManager.GetString("NoConfigurationDocumentErrorMessage", resourceCulture); }
		}

		internal static string NoInputNodeErrorMessage {
			get { return ResourceManager.GetString("NoInputNodeErrorMessage", resourceCulture); }
		}

		internal static string PositionColumnSpanAttributeName {
			get { return ResourceManager.GetString("PositionColumnSpanAttributeName", resourceCulture); }
		}

		internal static string PositionIndexAttributeName {
			get { return ResourceManager.GetString("PositionIndexAttributeName", resourceCulture); }
		}

		internal static string PositionIndexErrorMessage {
			get { return ResourceManager.GetString("PositionIndexErrorMessage", resourceCulture); }
		}

		internal static string PositionNodeXPath {
			get { return ResourceManager.GetString("PositionNodeXPath", resourceCulture); }
		}

		internal static string PositionRowSpanAttributeName {
			get { return ResourceManager.GetString("PositionRowSpanAttributeName", resourceCulture); }
		}

		internal static string PositionTypeAttributeName {
			get { return ResourceManager.GetString("PositionTypeAttributeName", resourceCulture); }
		}

		internal static string PositionsNodeXPath {
			get { return ResourceManager.GetString("PositionsNodeXPath", resourceCulture); }
		}

		internal static string ShortLabelAttributeName {
			get { return ResourceManager.GetString("ShortLabelAttributeName", resourceCulture); }
		}

		/// <summary>
		/// This and the next property return the schema namespace text and its ID under the names
		/// as they stand.
		/// </summary>
		internal static string ZalbeZaConfigurationSchemaNamespace {
			get { return ResourceManager.GetString("ZalbeZaConfigurationSchemaNamespace", resourceCulture); }
		}

		internal static string ZalbeZaConfigurationSchemaNamespaceID {
			get { return ResourceManager.GetString("ZalbeZaConfigurationSchemaNamespaceID", resourceCulture); }
		}
	}
}
