// Stand-in for the host application: the system configuration's tree items, blocks, ports,
// components and the comparison manager's interface.
using System;
using System.Collections;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.SystemConfiguration
{
    public enum ItemState
    {
        Unknown,
        Disabled,
        Real,
        Transient,
        Consistent
    }

    public enum ComponentType
    {
        HwSystem,
        Hil,
        Default,
        Topology
    }

    public enum BlockState
    {
        Used,
        Unused
    }

    public enum BlockType
    {
        Channel
    }

    public enum BlockModifications
    {
        ParameterAddedDeleted
    }

    public enum TreeModification
    {
        Update,
        TreesRemoved,
        Refresh
    }

    public enum SignalDirection
    {
        Input,
        IN,
        OUT
    }

    public enum PortState
    {
        Normal
    }

    public enum PortDirection
    {
        Right,
        Left,
        None
    }

    public interface ITreeItem
    {
        string Name { get; }

        ITreeItem Parent { get; }

        ICollection SubTreeItems { get; }

        ItemState State { get; }

        IConsistentNode Properties { get; }

        IList ExistingBlocks { get; }
    }

    public interface ISubBlock
    {
        IConsistentNode ConfigData { get; }

        ISubBlock ParentBlock { get; }
    }

    public interface IBlock : ISubBlock
    {
        ITreeItem TreeItem { get; }
    }

    public interface IChannel
    {
        bool IsUsed { get; set; }
    }

    public interface IPort
    {
        SignalDirection Direction { get; }
    }

    public interface ICorePort : IPort
    {
    }

    public interface ISignalChainElement
    {
    }

    public interface IPin
    {
        string Id { get; }
    }

    public interface ILink
    {
    }

    public interface IArrangement
    {
    }

    public interface IAdapterPlugin
    {
    }

    public interface IMessageParameters
    {
        int MessageCode { get; }

        ICollection Parameters { get; }
    }

    public interface ISystemConfiguration
    {
        string ApplicationType { get; }
    }

    public interface ISystemConfigurationComponent
    {
        IList TreeRoots { get; }
    }

    public interface IHwConfigurationComponent : ISystemConfigurationComponent
    {
        /// <summary>The channels of the component, as IChannel.</summary>
        IEnumerable AllChannels { get; }
    }

    /// <summary>Receives what a compatibility check reports, in nested contexts.</summary>
    public interface IComparisonManager
    {
        void OpenComponent(ISystemConfigurationComponent component, string name, int mainModule, int subModule);

        void CloseComponent(ISystemConfigurationComponent component);

        string OpenContext(IMessageParameters parameters, string name, int mainModule, int subModule);

        void CloseContext(string context);

        void AddMessage(IMessageParameters parameters);
    }

    public interface IHwLibrary
    {
        ITreeItem Get(string system);
    }

    public class SignalPosition
    {
        public SignalPosition(string portType)
        {
            PortType = portType;
        }

        public string PortType { get; private set; }
    }

    public class TreesChangedEventArgs : EventArgs
    {
        public TreesChangedEventArgs(object source, IDictionary<ITreeItem, TreeModification> modifications)
        {
            Modifications = modifications;
        }

        public IDictionary<ITreeItem, TreeModification> Modifications { get; private set; }
    }

    public class BlockChangedEventArgs : EventArgs
    {
        public BlockChangedEventArgs(ISubBlock block, BlockModifications modification)
        {
            Block = block;
        }

        public ISubBlock Block { get; private set; }
    }

    public delegate void CheckCompatibiltyDelegate();
}

namespace torneTec.HostCoreServer.TopologyEditing
{
    public interface ITopologyClass
    {
        string Name { get; }
    }

    public interface ITopologyElement
    {
    }

    /// <summary>An extension of the host's topology editor.</summary>
    public interface ITopologyBuilder
    {
        ICollection<ITopologyClass> GetCreatableElementClasses(ITopologyElement parent, ITopologyElement follower);

        ITopologyElement CreateElement(ITopologyClass topologyClass, ITopologyElement parent, ITopologyElement follower);

        void DeleteElement(ITopologyElement element);

        bool IsDeletable(ITopologyElement element);
    }
}
