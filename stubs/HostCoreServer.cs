// Stand-in for the host application: the core types of the host (data model elements, working
// copies, serialization nodes, layouts and configuration status).
using System;
using torneTec.HostCoreServer.DataModelActions;

namespace torneTec.HostCoreServer
{
    public enum ConfigurationStatus
    {
        Changed
    }

    public interface IConsistentElement
    {
        string Name { get; }

        IConsistentElement Parent { get; }

        IConsistentElement Root { get; }
    }

    public interface IConsistentNode : IConsistentElement
    {
        event EventHandler<ActionEventArgs> ActionEvent;

        /// <summary>Looks a value up by a backslash separated path, e.g. "Info\Name".</summary>
        bool TryGetValue(string path, out IConsistentValue value);

        void FireCustomAction(ActionEventArgs e);
    }

    public interface IConsistentValue : IConsistentElement
    {
        event EventHandler<ActionEventArgs> ActionEvent;

        object Value { get; }
    }

    public interface IWorkingElement
    {
        string Name { get; }

        IWorkingElement Parent { get; }
    }

    public interface IWorkingNode : IWorkingElement
    {
    }

    public interface IWorkingValue : IWorkingElement
    {
        IConsistentElement ConsistentElement { get; }
    }

    public interface ICoreSerializeNode
    {
        string Name { get; }

        ICoreSerializeNodeCollection Nodes { get; }

        ICoreSerializeElementCollection Elements { get; }
    }

    public interface ICoreSerializeNodeCollection
    {
        int Count { get; }

        ICoreSerializeNode Item(int index);

        ICoreSerializeNode Create(string name);
    }

    public interface ICoreSerializeElementCollection
    {
        int Count { get; }

        ICoreSerializeElement Item(int index);

        void Add(string name, object value);
    }

    public interface ICoreSerializeElement
    {
        string Name { get; }

        object Value { get; }
    }

    /// <summary>A page layout: the layout file and the name it is shown under.</summary>
    public struct LayoutStruct
    {
        public LayoutStruct(string layout, string name)
        {
            Layout = layout;
            Name = name;
        }

        public string Layout { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Layout;
        }
    }
}
