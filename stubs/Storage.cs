// Stand-in for the host application: the storage part of a project, serialization nodes in XML,
// the comparison manager and a plug-in loader.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using torneTec.HostCoreServer.DataStoring;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.Stubs
{
    /// <summary>Named items held in memory; an item written is stored when its stream is closed.</summary>
    public class StoragePart : IStoragePart
    {
        private readonly Dictionary<string, byte[]> items = new Dictionary<string, byte[]>();

        public IStorageItem GetStorageItem(string name)
        {
            return new StorageItem(this, name);
        }

        public bool Contains(string name)
        {
            return items.ContainsKey(name);
        }

        private class StorageItem : IStorageItem
        {
            private readonly string name;
            private readonly StoragePart part;

            internal StorageItem(StoragePart part, string name)
            {
                this.part = part;
                this.name = name;
            }

            public Stream Open(StorageItemMode mode)
            {
                if (mode == StorageItemMode.Read)
                {
                    byte[] content;
                    if (!part.items.TryGetValue(name, out content))
                    {
                        throw new FileNotFoundException(name);
                    }
                    return new MemoryStream(content, false);
                }
                return new ItemStream(part, name);
            }

            public Stream Open(StorageItemMode mode, ITransactionToken transactionToken)
            {
                return Open(mode);
            }
        }

        private class ItemStream : MemoryStream
        {
            private readonly string name;
            private readonly StoragePart part;

            internal ItemStream(StoragePart part, string name)
            {
                this.part = part;
                this.name = name;
            }

            protected override void Dispose(bool disposing)
            {
                part.items[name] = ToArray();
                base.Dispose(disposing);
            }
        }
    }

    public class TransactionToken : ITransactionToken
    {
        public TransactionToken(IStoragePart context)
        {
            Context = context;
        }

        public IStoragePart Context { get; private set; }
    }

    /// <summary>A serialization node in XML: &lt;Node Name=".."&gt; with child nodes and elements.</summary>
    public class SerializeNode : ICoreSerializeNode
    {
        private readonly XElement xml;

        public SerializeNode(string name)
            : this(new XElement("Node", new XAttribute("Name", name)))
        {
        }

        private SerializeNode(XElement xml)
        {
            this.xml = xml;
        }

        public string Name
        {
            get { return (string)xml.Attribute("Name"); }
        }

        public ICoreSerializeNodeCollection Nodes
        {
            get { return new NodeCollection(xml); }
        }

        public ICoreSerializeElementCollection Elements
        {
            get { return new ElementCollection(xml); }
        }

        public static SerializeNode Load(string file)
        {
            return new SerializeNode(XElement.Load(file));
        }

        public void Save(string file)
        {
            xml.Save(file);
        }

        private class NodeCollection : ICoreSerializeNodeCollection
        {
            private readonly XElement xml;

            internal NodeCollection(XElement xml)
            {
                this.xml = xml;
            }

            public int Count
            {
                get { return xml.Elements("Node").Count(); }
            }

            public ICoreSerializeNode Item(int index)
            {
                return new SerializeNode(xml.Elements("Node").ElementAt(index));
            }

            public ICoreSerializeNode Create(string name)
            {
                SerializeNode node = new SerializeNode(name);
                xml.Add(node.xml);
                return node;
            }
        }

        private class ElementCollection : ICoreSerializeElementCollection
        {
            private readonly XElement xml;

            internal ElementCollection(XElement xml)
            {
                this.xml = xml;
            }

            public int Count
            {
                get { return xml.Elements("Element").Count(); }
            }

            public ICoreSerializeElement Item(int index)
            {
                return new Element(xml.Elements("Element").ElementAt(index));
            }

            public void Add(string name, object value)
            {
                xml.Add(XmlValues.Value("Element", new XAttribute("Name", name), value));
            }
        }

        private class Element : ICoreSerializeElement
        {
            private readonly XElement xml;

            internal Element(XElement xml)
            {
                this.xml = xml;
            }

            public string Name
            {
                get { return (string)xml.Attribute("Name"); }
            }

            public object Value
            {
                get { return XmlValues.Read(xml); }
            }
        }
    }

    /// <summary>What a compatibility check reported: each message with the component and context depth it came in.</summary>
    public class ComparisonManager : IComparisonManager
    {
        private readonly Stack<string> contexts = new Stack<string>();
        private int created;

        public ComparisonManager()
        {
            Messages = new List<ReportedMessage>();
        }

        public ISystemConfigurationComponent Component { get; private set; }

        public int OpenContexts
        {
            get { return contexts.Count; }
        }

        public IList<ReportedMessage> Messages { get; private set; }

        public void OpenComponent(ISystemConfigurationComponent component, string name, int mainModule, int subModule)
        {
            Component = component;
        }

        public void CloseComponent(ISystemConfigurationComponent component)
        {
            if (component != Component)
            {
                throw new System.InvalidOperationException("Another component is open");
            }
            Component = null;
        }

        public string OpenContext(IMessageParameters parameters, string name, int mainModule, int subModule)
        {
            string context = (++created).ToString();
            contexts.Push(context);
            return context;
        }

        /// <summary>Contexts close in the reverse order they were opened.</summary>
        public void CloseContext(string context)
        {
            if (contexts.Count == 0 || contexts.Peek() != context)
            {
                throw new System.InvalidOperationException("Context " + context + " is not the innermost one");
            }
            contexts.Pop();
        }

        public void AddMessage(IMessageParameters parameters)
        {
            Messages.Add(new ReportedMessage(Component, contexts.Count, parameters));
        }
    }

    public class ReportedMessage
    {
        internal ReportedMessage(ISystemConfigurationComponent component, int depth, IMessageParameters message)
        {
            Component = component;
            Depth = depth;
            Code = message.MessageCode;
            Parameters = message.Parameters.Cast<object>().ToArray();
        }

        public ISystemConfigurationComponent Component { get; private set; }

        public int Depth { get; private set; }

        public int Code { get; private set; }

        public object[] Parameters { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}{1}: {2}", new string(' ', 2 * Depth), Code, string.Join(", ", Parameters));
        }
    }

    /// <summary>The host's loader of the PS and SC module plug-ins, which are installed with it.</summary>
    [PluginLoader("PS")]
    [PluginLoader("SC")]
    public class PluginLoader : IPluginLoader
    {
        public bool IsPluginInstalled(ModulePosition position)
        {
            return position.Type == "PS" || position.Type == "SC";
        }
    }
}
