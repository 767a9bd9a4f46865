using System;
using System.Linq;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.Stubs;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.TopologyEditing;
using Xunit;

// The host's singletons are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HWSystem.Tests
{
    /// <summary>
    /// Does the host's part as the example program does: registers the hardware library and edits
    /// a SmartHil system through the module's builder.
    /// </summary>
    internal class Host
    {
        internal Host(string application = "BDH")
        {
            Singleton.Register("HWLib", new HWLibrary());
            Spec = new HWSystemSpecification(application);
            Builder = new SmartHilSystemBuilder(Spec);
        }

        internal HWSystemSpecification Spec { get; private set; }

        internal ITopologyBuilder Builder { get; private set; }

        internal ITopologyElement System { get; private set; }

        internal Topology Topology
        {
            get { return (Topology)Spec.Topology; }
        }

        /// <summary>Creates the System, then one board per DS number in the slot offered for it.</summary>
        internal Host WithBoards(params uint[] dsNumbers)
        {
            System = Builder.CreateElement(Builder.GetCreatableElementClasses(null, null).Single(), null, null);
            foreach (uint ds in dsNumbers)
            {
                Add(ds);
            }
            return this;
        }

        internal ITreeItem Add(uint ds)
        {
            return (ITreeItem)Builder.CreateElement(Offered(ds), System, null);
        }

        internal TopologyHWSystemClassBase Offered(uint ds)
        {
            return Builder.GetCreatableElementClasses(System, null).Cast<TopologyHWSystemClassBase>().Single(c => c.Position.DSNumber == ds);
        }

        internal StructureItem Item(uint slot, uint ds, string type = "IONode", uint channel = 0)
        {
            return (StructureItem)Spec.GetTreeItem(new ModulePosition(1, 1, 1, 1, slot, ds, type, channel));
        }

        internal IChannel Channel(uint slot, uint ds, uint channel)
        {
            return (IChannel)Item(slot, ds, "IOChannel", channel);
        }
    }
}
