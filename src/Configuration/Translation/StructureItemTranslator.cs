using System.Collections.Generic;
using torneTec.HostCoreServer.Translation;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Translation
{
  /// <summary>
  /// Implements a custom string translate for a <see cref="StructureItem"/>.
  /// </summary>
  [TranslatorPlugin(typeof(StructureItem))]
  public class StructureItemTranslator : TranslatorPlugin
  {
    #region Consts

    /// <summary>
    /// Name of the main resource file for logger messages.
    /// </summary>
    public const string MainResourceFile = "TypeATopology";

    #endregion

    #region Methods

    /// <summary>
    /// Checks if the object provides a specified translation property.
    /// </summary>
    /// <param name="property">The property to be translated.</param>
    /// <returns>true, if the passed property is supported.</returns>
    public override bool IsPropertySupported(TranslatableProperty property)
    {
      // custom translation can be done only for logger messages, DisplayName and Icon here.
      if ((property == TranslatableProperty.Message) ||
          (property == TranslatableProperty.DisplayName) ||
          (property == TranslatableProperty.Icon))
      {
        // Only logger messages, display names and icons are translated here.
        return true;
      }

      return false;
    }

    /// <summary>
    /// Resolves the resource filename which is used for translation.
    /// Translator tries to resolve the resulting resource file:
    /// {lang}-{country}-{base}.resX
    /// </summary>
    /// <param name="entity">Targeted instance to be translated.</param>
    /// <param name="domain">Targeted domain to be translated.</param>
    /// <returns>
    /// {base}, which is used to build the final resource filename.
    /// </returns>
    protected override IList<string> ResolveResourceFilenames(object entity, string domain)
    {
      // Specific file first, then the main file. Example: DSNumber 12 gives ["DS12",
      // "TypeATopology"]. DSNumber 0 with type "Rack" gives ["TypeARack", "TypeATopology"]. A
      // non-IModuleId entity gives ["TypeATopology"] only.
      List<string> files = new List<string>();

      IModuleId module = entity as IModuleId;

      if ((module != null) && module.ModulePosition.DSNumber != 0)
      {
        files.Add(string.Format("DS{0}", module.ModulePosition.DSNumber.ToString()));
      }

      if ((module != null) && module.ModulePosition.DSNumber == 0)
      {
        files.Add("TypeA" + module.ModulePosition.ModuleType);
      }

      files.Add(MainResourceFile);

      return files;
    }

    /// <summary>
    /// If a property can be translated for a class using custom translation 
    /// the property entities must be identified. TranslationService uses the identifier to encode 
    /// an entity when the property is translated for NetRemoting.
    /// </summary>
    /// <param name="entity">Targeted instance to be translated.</param>
    /// <param name="property">The property which must be translated.</param>
    /// <returns>
    /// Entities for the given string resource where the string must be inserted.
    /// </returns>
    /// <remarks>
    /// If entity is added to dictionary the TranslationService uses
    /// the TranslationIdentifierStore to get a proper identifier.
    /// </remarks>
    protected override Dictionary<object, string> GetEntityKeys(object entity, TranslatableProperty property)
    {
      Dictionary<object, string> entities = new Dictionary<object, string>();

      IModuleId structure = entity as IModuleId;

      if (structure != null)
      {
        switch (property)
        {
          case TranslatableProperty.Icon:
            // Only icons get an entity key. A module type without an icon adds nothing.
            var path = GetIconName(structure.ModulePosition.ModuleType);
            if(!string.IsNullOrEmpty(path))
            {
              entities.Add(entity, path);
            }
            break;
        }
      }

      return entities;
    }

    /// <summary>
    /// The match is case-sensitive, and an unknown type yields null.
    /// </summary>
    private static string GetIconName(string moduleType)
    {
      switch (moduleType)
      {
        case "CN":
          return "Board-CN.svg.16x16.png";
        case "IONode":
          return "Board-IO.svg.16x16.png";
        case "IOChannel":
          return "Channel.svg.16x16.png";
        case "System":
          return "HiL-System.svg.16x16.png";
        case "Rack":
          return "Rack.svg.16x16.png";
        case "Unit":
          return "Unit.svg.16x16.png";
        default:
          return null;
      }
    }

    /// <summary>
    /// Called if translation is not possible but an default return value is required.
    /// </summary>
    /// <param name="entity">Targeted instance to be translated.</param>
    /// <param name="property">The property which must be translated.</param>
    /// <param name="value">Original value which was not possible to be translated.</param>
    /// <param name="domain">Targeted domain to be translated.</param>
    /// <param name="tc">Used to create a translation context.</param>
    /// <returns>
    /// Returns the resulting translated value or as default the passed one.
    /// </returns>
    protected override object GetDefaultReturnValue(
      object entity, 
      TranslatableProperty property, 
      object value, 
      string domain, 
      ITranslationContext tc)
    {
      // The display name falls back to Name, which is the provider's name or the internal name.
      // Every other property falls back to null.
      IStructureItem structure = entity as IStructureItem;
      if ((structure != null) && (property == TranslatableProperty.DisplayName))
      {
        return structure.Name;
      }

      return null;
    }

    #endregion
  }
}
