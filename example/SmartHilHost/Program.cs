// The host's part, done by hand: it loads the HWSystem module on the stand-in host and hardware
// of stubs/, builds a SmartHil system with the boards given as DS numbers, saves and reloads its
// configuration, checks it against the topology without the last board and shows the library.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.Stubs;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.TopologyEditing;
using Check = torneTec.HostCoreServer.HWSystem.CompatibilityCheck.SystemConfiguration.CompatibilityCheck;

class Program
{
    static void Main(string[] args)
    {
        // The first argument ending in ".xml" names the output file, and every other argument is
        // taken as a DS number. For example, "3 5 out.xml" writes out.xml and adds DS3 and DS5.
        string file = args.FirstOrDefault(a => a.EndsWith(".xml")) ?? "configuration.xml";
        Singleton.Register("HWLib", new HWLibrary());

        HWSystemSpecification spec = new HWSystemSpecification("BDH");
        ITopologyBuilder builder = new SmartHilSystemBuilder(spec);
        // The system element is created from the first class the builder offers when there is no
        // parent.
        ITopologyElement system = builder.CreateElement(builder.GetCreatableElementClasses(null, null).First(), null, null);

        ModulePosition lastBoard = null;
        // The match compares strings, so an argument like "07" matches no board whose DS number
        // prints as "7".
        foreach (string ds in args.Where(a => !a.EndsWith(".xml")))
        {
            TopologyHWSystemClassBase offered = builder.GetCreatableElementClasses(system, null)
                .OfType<TopologyHWSystemClassBase>().FirstOrDefault(c => c.Position.DSNumber.ToString() == ds);
            if (offered == null)
            {
                Console.WriteLine("DS{0} is not offered; skipped", ds);
                continue;
            }
            Console.WriteLine("Adding {0}", offered.Name);
            ITreeItem board = (ITreeItem)builder.CreateElement(offered, system, null);
            ((IChannel)board.SubTreeItems.Cast<ITreeItem>().First()).IsUsed = true;
            lastBoard = offered.Position;
        }

        Console.WriteLine("\nTree:");
        Print(spec.TreeRoot, 1);

        SerializeNode saved = new SerializeNode("Configuration");
        spec.Write(saved);
        saved.Save(file);
        HWSystemSpecification reread = new HWSystemSpecification("BDH");
        // The reread specification gets the same topology before it reads the file, so the two
        // used-channel lists printed next differ only by what the file carries.
        reread.SetTopology(spec.Topology);
        reread.Read(SerializeNode.Load(file));
        Console.WriteLine("\nUsed channels written to {0}: {1}", file, UsedChannels(spec));
        Console.WriteLine("Used channels read back: {0}", UsedChannels(reread));

        // The board is removed from a clone, not from spec.Topology itself.
        Topology other = (Topology)((ICloneable)spec.Topology).Clone();
        if (lastBoard != null)
        {
            other.Remove(lastBoard);
        }
        ComparisonManager manager = new ComparisonManager();
        // Check is the CompatibilityCheck type from the SystemConfiguration namespace, and its
        // findings are collected as messages in the manager.
        new Check().CheckCompatibility(spec, manager, other);
        Console.WriteLine("\nCompatibility with the topology without the last board (message code: parameters):");
        foreach (ReportedMessage message in manager.Messages)
        {
            Console.WriteLine(message);
        }

        ITreeItem library = Singleton.GetObject<IHwLibrary>().Get("SmartHil");
        Console.WriteLine("\nHardware library {0}: {1}", library.Name, string.Join(", ", library.SubTreeItems.Cast<ITreeItem>().Select(i => i.Name)));
    }

    static string UsedChannels(HWSystemSpecification spec)
    {
        // Each used channel is printed as "board / channel", taking the board name from the
        // channel's parent.
        return string.Join(", ", spec.AllChannels.Cast<ITreeItem>().Where(c => ((IChannel)c).IsUsed).Select(c => c.Parent.Name + " / " + c.Name));
    }

    static void Print(ITreeItem item, int depth)
    {
        StructureItem structure = item as StructureItem;
        // Layout lists are shown only for structure items at IONode positions.
        string layouts = structure != null && structure.ModulePosition.ModuleType == "IONode"
            ? "  layouts: " + string.Join(", ", structure.Layouts) : "";
        // Indentation is two spaces per level, so the root at depth 1 gets two spaces.
        Console.WriteLine("{0}{1}{2}", new string(' ', 2 * depth), item.Name, layouts);
        foreach (ITreeItem child in item.SubTreeItems)
        {
            Print(child, depth + 1);
        }
    }
}
