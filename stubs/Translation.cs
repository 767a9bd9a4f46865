// Stand-in for the host application: its translation service and the plug-in base class that
// translates the entities of one type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.HostCoreServer.Translation
{
    public enum TranslatableProperty
    {
        DisplayName,
        Icon,
        Message
    }

    public interface ITranslationContext
    {
    }

    /// <summary>Marks the translator of an entity type and its subtypes.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TranslatorPluginAttribute : Attribute
    {
        public TranslatorPluginAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }

        /// <summary>A translator of a type also serves the subtypes of that type.</summary>
        public override bool Match(object obj)
        {
            TranslatorPluginAttribute other = obj as TranslatorPluginAttribute;
            return other != null && Type.IsAssignableFrom(other.Type);
        }
    }

    public abstract class TranslatorPlugin
    {
        public virtual bool IsPropertySupported(TranslatableProperty property)
        {
            return true;
        }

        /// <summary>The resource key of each entity whose property has one.</summary>
        protected internal abstract Dictionary<object, string> GetEntityKeys(object entity, TranslatableProperty property);

        /// <summary>The resource files to look keys up in, the most specific first.</summary>
        protected internal abstract IList<string> ResolveResourceFilenames(object entity, string domain);

        protected internal abstract object GetDefaultReturnValue(object entity, TranslatableProperty property, object value, string domain, ITranslationContext tc);
    }

    /// <summary>
    /// The host's translation service. No resource files are installed with this stand-in, so a
    /// property falls back to the plug-in's default value; an icon's key names the image itself.
    /// </summary>
    public static class TranslationService
    {
        public static object Translate(object entity, TranslatableProperty property, object value = null)
        {
            TranslatorPlugin plugin = GetPlugin(entity);
            if (plugin == null || !plugin.IsPropertySupported(property))
            {
                return value;
            }
            string key;
            if (property == TranslatableProperty.Icon && plugin.GetEntityKeys(entity, property).TryGetValue(entity, out key))
            {
                return key;
            }
            return plugin.GetDefaultReturnValue(entity, property, value, null, null);
        }

        public static IList<string> GetResourceFilenames(object entity, string domain = null)
        {
            TranslatorPlugin plugin = GetPlugin(entity);
            return plugin == null ? new string[0] : plugin.ResolveResourceFilenames(entity, domain).ToList();
        }

        private static TranslatorPlugin GetPlugin(object entity)
        {
            return AssemblyLoader.CreateObjectHavingAttribute<TranslatorPlugin>(new TranslatorPluginAttribute(entity.GetType()));
        }
    }
}
