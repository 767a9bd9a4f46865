/*
 * Translator plugin for channel pins: it offers display names and one fixed icon, reads resources
 * from the structure translator's main file, and falls back to the pin's own name.
 */
using torneTec.HostCoreServer.Translation;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Translation
{
  [TranslatorPlugin(typeof(ChannelPin))]
  public class ChannelPinTranslator : TranslatorPlugin
  {
    public override bool IsPropertySupported(TranslatableProperty property)
    {
      switch (property)
      {
        case TranslatableProperty.DisplayName:
        case TranslatableProperty.Icon:
          return true;
      }

      return false;
    }

    protected override Dictionary<object, string> GetEntityKeys(object entity, TranslatableProperty property)
    {
      Dictionary<object, string> entities = new Dictionary<object, string>();
      switch (property)
      {
        case TranslatableProperty.Icon:
          // The icon key is a fixed file name, so every pin shares the same icon.
          entities.Add(entity, "Pin.svg.16x16.png");
          break;
      }
      return entities;
    }

    protected override IList<string> ResolveResourceFilenames(object entity, string domain)
    {
      return new List<string>(new string[] { StructureItemTranslator.MainResourceFile });
    }

    protected override object GetDefaultReturnValue(object entity, TranslatableProperty property, object value, string domain, ITranslationContext tc)
    {
      // Direct cast: any entity that is not a ChannelPin throws InvalidCastException here.
      ChannelPin channelPin = (ChannelPin)entity;

      if (property == TranslatableProperty.DisplayName)
      {
        return channelPin.Name;
      }

      // Properties other than the display name have no fallback value.
      return null;
    }
  }
}
