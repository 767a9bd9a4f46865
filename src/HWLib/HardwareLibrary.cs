/*
 * Builds a browsable tree for one hardware library system. Each element's memento is turned into
 * tree items, and the item at the element's own position is attached under a root named after the
 * system. With no main library singleton, a warning is logged and null is returned.
 */
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Hil;
using torneTec.HostCoreServer.HWSystem.Log;
using torneTec.HostCoreServer.SystemConfiguration;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.HWLib
{
    [Singleton]
    public class HardwareLibrary : IHwLibrary
    {
        public ITreeItem Get(string system)
        {
            IHWLib lib = Singleton.GetObject<IHWLib>();
            if (lib == null)
            {
                LoggerFactory.GetLogger(typeof(HardwareLibrary)).Warn("Main Hardware library was not created");
                return null;
            }
            IList<IHardwareObject> list = lib[system].GetAllElements();
            ITreeCreator creator = new HilCreator();
            var rootItem = new HWLibRootItem(system);

            foreach (var item in list)
            {
                // Each element gets a fresh creator and config collection.
                var itemCreator = new ConfigurationItemCreator(null);
                itemCreator.HWconfig = new HWConfigCollection(null);
                var items = creator.CreateTreeItems(item.GetMemento(), itemCreator);
                rootItem.Add(items[item.ModulePosition]);
            }

            return rootItem;
        }
    }
}
