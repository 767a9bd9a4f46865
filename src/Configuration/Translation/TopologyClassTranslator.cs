/*
 * Translator plugin for topology classes: the display name is looked up under one key in a
 * resource file chosen by the class's DS number, with the class name as fallback.
 */
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.Translation;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Translation
{
  [TranslatorPlugin(typeof(TopologyHWSystemClassBase))]
  public class TopologyClassTranslator : TranslatorPlugin
  {
    protected override Dictionary<object, string> GetEntityKeys(object entity, TranslatableProperty property)
    {
      Dictionary<object, string> entities = new Dictionary<object, string>();
      TopologyHWSystemClassBase topologyClass = entity as TopologyHWSystemClassBase;

      if (topologyClass != null)
      {
          switch (property)
          {
            case TranslatableProperty.DisplayName:
              // Every topology class uses the same key; only the resource file differs between
              // classes.
              entities.Add(topologyClass, "Display_NAME");
              break;
          }

      }
      return entities;
    }

    protected override IList<string> ResolveResourceFilenames(object entity, string domain)
    {
      TopologyHWSystemClassBase topologyClass = entity as TopologyHWSystemClassBase;
      if (topologyClass != null)
      {
        // A DS number of 12, for example, gives the resource file name "DS12".
        return new string[] { string.Format("DS{0}", topologyClass.Position.DSNumber) };
      }
      // Other entities get no resource files.
      return new string[] { };
    }

    protected override object GetDefaultReturnValue(object entity, TranslatableProperty property, object value, string domain, ITranslationContext tc)
    {
      // Defaults to an empty string rather than null when the entity or property does not match.
      string returnValue = "";
      TopologyHWSystemClassBase topologyClass = entity as TopologyHWSystemClassBase;

      if((topologyClass != null) && (property == TranslatableProperty.DisplayName))
        returnValue = topologyClass.Name;
      
      return returnValue;
    }
  }
}
