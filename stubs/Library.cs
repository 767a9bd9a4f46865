// Stand-in for the hardware: the hardware library the host registers as the singleton "HWLib",
// with the prototypes of the SmartHil boards.
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.HWLib;

namespace torneTec.HostCoreServer.Stubs
{
    public class HWLibrary : IHWLib
    {
        private readonly List<IHardwareObject> elements;
        private readonly Dictionary<string, HWLibrary> systems = new Dictionary<string, HWLibrary>();

        public HWLibrary()
        {
            systems.Add("SmartHil", new HWLibrary(SmartHilPrototypes()));
            elements = systems.Values.SelectMany(s => s.elements).ToList();
        }

        private HWLibrary(IEnumerable<IHardwareObject> elements)
        {
            this.elements = elements.ToList();
        }

        /// <summary>The library of a system; empty for a system it has no boards for.</summary>
        public IHWLib this[string system]
        {
            get
            {
                HWLibrary library;
                return systems.TryGetValue(system, out library) ? library : new HWLibrary(new IHardwareObject[0]);
            }
        }

        public IList<IHardwareObject> GetAllElements()
        {
            return elements;
        }

        private static IEnumerable<IHardwareObject> SmartHilPrototypes()
        {
            HardwareObject cn = Prototype("CN", 2510, "DS2510 Processor Board", false);
            ((DataNode)cn.Properties).AddValue("STACKNAME", "HIL-Stack");
            yield return cn;
            yield return IOBoard(2601, "DS2601 Actuator Board", "OUT", "Analog", 2);
            yield return IOBoard(2621, "DS2621 Sensor Board", "IN", "Analog", 2);
            yield return IOBoard(2642, "DS2642 FIU Board", "IN", "FIU", 2);
            yield return IOBoard(2671, "DS2671 Bus Board", "IN", "Bus", 2);
            yield return IOBoard(2901, "DS2901 Battery Control Board", "OUT", "Power", 1);
        }

        private static HardwareObject IOBoard(uint dsNumber, string name, string direction, string pinType, int channelCount)
        {
            HardwareObject board = Prototype("IONode", dsNumber, name, true);
            board.Device.AddValue("Configuration\\GlobalConfiguration\\Name", name);
            board.Device.AddValue("Configuration\\Settings\\Enabled", true);
            for (int i = 1; i <= channelCount; i++)
            {
                board.AddChannel("Channel " + i, direction).AddSignal("Sig", pinType).AddSignal("Gnd", "Ground");
            }
            return board;
        }

        private static HardwareObject Prototype(string moduleType, uint dsNumber, string name, bool configurable)
        {
            DataNode properties = new DataNode(name);
            properties.AddValue("Info\\Name", name);
            properties.AddValue("Info\\Firmware", "1.0");
            return new HardwareObject(new ModulePosition(1, 1, 1, 1, 0, dsNumber, moduleType), "DS" + dsNumber, properties, configurable);
        }
    }
}
