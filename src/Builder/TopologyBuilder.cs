/*
 * Edits a topology one module position at a time, using a loaded topology builder and the SmartHil
 * hardware library. Every public entry point calls Init, which creates the builder and caches one
 * prototype per DS number. Rack, Unit and CON positions are created directly, while CN and IONode
 * positions are cloned from the cached prototype at the requested slot. After each Add the wiring
 * is rebuilt. Enumerating yields the cached prototypes.
 */
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.HWLib;
using System.Collections;
using System.Collections.Generic;
using SingletonObject = torneTec.HostCoreServer.Singleton;

namespace torneTec.HostCoreServer.HWSystem.Builder
{
    public class TopologyBuilder : IPrototypeContainer
    {
        private ITopologyBuilder builder;

        private bool initialized;

        private IHWLib lib;

        /// <summary>
        /// Keyed by DS number, holding only the first library element seen for each.
        /// </summary>
        private Dictionary<uint, IHardwareObject> loadedObjects;
        public void Add(ModulePosition position)
        {
            Init();
            // Other module types add nothing, yet the wiring below is still recalculated.
            switch (position.ModuleType)
            {
                case "Rack":
                    builder.CreateRack("Rack", position, null);
                    break;

                case "Unit":
                    builder.CreateHardwareObject("Unit", position, null);
                    break;

                case "CON":
                    builder.CreateConnector("Connector", position, null);
                    break;

                case "CN":
                case "IONode":
                    // Creates nothing when no prototype has this DS number; the returned object is
                    // not used here.
                    Get(position.DSNumber, position.Slot);
                    break;
            }

            ReCalculateWiring();
        }

        /// <summary>
        /// Connector init runs first, then routing is undone topology-wide and rebuilt per unit;
        /// each step does nothing while there is no topology.
        /// </summary>
        private void ReCalculateWiring()
        {
            var topology = GetResult();
            if (topology != null)
            {
                foreach (var con in topology.GetElements("CON"))
                {
                    ((IRunTask)con).Run("Init.InitModule");
                }
            }

            DeleteWiring();
            CreateWiring();
        }

        private void CreateWiring()
        {
            var topology = GetResult();
            if (topology != null)
            {
                foreach (var unit in topology.GetElements("Unit"))
                {
                    ((IRunTask)unit).Run("Init.Routing");
                }
            }
        }

        private void DeleteWiring()
        {
            var topology = GetResult();
            if (topology != null)
            {
                ((IRunTask)topology).Run("Undo.Init.Routing");
            }
        }

        public IEnumerator<IHardwareObject> GetEnumerator()
        {
            Init();
            return loadedObjects.Values.GetEnumerator();
        }

        public ITopology GetResult()
        {
            // Does not call Init itself; the builder exists only after Init has run.
            return builder.Topology;
        }

        public void Remove(ModulePosition position)
        {
            Init();
            builder.Remove(position);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            Init();
            return loadedObjects.Values.GetEnumerator();
        }

        internal void UpdateTopology(ITopology topology)
        {
            Init();

            // Either adopts the given topology or creates a new one; in both cases the system type
            // is set to SmartHil first.
            if (topology != null)
            {
                builder.SetSystemType("SmartHil");
                builder.SetTopology(topology);
            }
            else
            {
                builder.SetSystemType("SmartHil");
                builder.CreateTopology("SmartHil");
            }
        }

        private IHWLib Lib
        {
            get
            {
                // Fetches the SmartHil library from the HWLib singleton once and reuses it
                // afterwards.
                if (lib == null)
                {
                    lib = SingletonObject.GetObject<IHWLib>("HWLib")["SmartHil"];
                }

                return lib;
            }
        }

        private IHardwareObject Get(uint dsNumber, uint slot)
        {
            loadedObjects.TryGetValue(dsNumber, out var protoType);

            IHardwareObject createdObject = null;

            if (protoType != null)
            {
                // The copy keeps every coordinate of the prototype except the slot; slot 7 with a
                // prototype at slot 2 gives the same position at slot 7.
                ModulePosition modulePosition = protoType.ModulePosition;
                var newPosition = new ModulePosition(modulePosition.System, modulePosition.Rack, modulePosition.Layer,
                    modulePosition.Board, slot, modulePosition.DSNumber, modulePosition.ModuleType);

                createdObject = ((IHWObjectCloneable)protoType).Clone(newPosition, GetResult());
            }

            return createdObject;
        }

        internal void Init()
        {
            if (!initialized)
            {
                // The flag is set before the builder is created, so a failure during creation or
                // loading is not retried by later calls.
                initialized = true;
                builder = AssemblyLoader.CreateObject<ITopologyBuilder>();
                InitObjectList();
            }
        }

        private void InitObjectList()
        {
            loadedObjects = new Dictionary<uint, IHardwareObject>();

            foreach (var item in Lib.GetAllElements())
            {
                if (!loadedObjects.ContainsKey(item.DSNumber))
                {
                    loadedObjects.Add(item.DSNumber, item);
                }
            }
        }
    }
}
