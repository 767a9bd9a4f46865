using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    /// <summary>Contains a complete set of mementos for a hardware configuration.</summary>
    internal class MementoContainer : IMementoContainer
    {
        #region IMementoContainer Members

        /// <summary>Adds a new memento for a specific hardware element.
        /// Existing mementos with the same position will be overwritten.</summary>
        /// <param name="memento">Memento with real hardware data.</param>
        public void AddMemento(IHWMemento memento)
        {
            // The element itself is stored first. For an "IONode" every channel of every component
            // is also stored under its own position, so GetMemento can find channels directly. The
            // cast relies on an "IONode" memento being an IIONodeMemento.
            Add(memento);
            if (memento.ModulePosition.ModuleType == "IONode")
                foreach (IIOComponentMemento component in ((IIONodeMemento) memento).Components)
                    foreach (IIOChannelMemento channel in component.Channels)
                        Add(channel);
        }

        /// <summary>Fetches the memento for the specified element.</summary>
        /// <remarks>A dummy memento overloaded with the required interfaces will be returned,
        /// if the requested memento could not be found.</remarks>
        /// <param name="position">Position of the hardware element to provide memento for</param>
        /// <returns>A memento for the given memento position.</returns>
        public IHWMemento GetMemento(ModulePosition position)
        {
            IHWMemento memento;
            // TryGetValue leaves memento null when the position is not stored.
            this.mementos.TryGetValue(position, out memento);
            
            if (memento == null)
            {
                this.logger.Debug("No hardware information found for object. Using dummy");
                // This method never returns null. A missing position yields a dummy named after
                // the position's module type, with an empty device name.
                memento = new MementoContainer.DummyMemento(position);
            }
            return memento;
        }

        /// <summary>Fetches the memento for the serializer objects.</summary>
        /// <returns>
        /// For <see cref="ModulePosition.ModuleType"/> "IOChannel" the memento
        /// of parent IONode with the same position is returned, otherwise the memento
        /// stored for the position. Null if none is found.
        /// </returns>
        /// <param name="position">Position of the hardware element to provide memento for</param>
        public IHWMemento GetSerializerMemento(ModulePosition position)
        {
            IHWMemento memento = null;
            // A channel position is matched against IONode entries on System, Rack, Layer, Board
            // and Slot only, so any channel-specific part of the position is ignored. The first
            // match in dictionary enumeration order is returned.
            if (position.ModuleType == "IOChannel")
            {
                foreach (IHWMemento entry in this.mementos.Values)
                {
                    if (entry.ModulePosition.ModuleType == "IONode" &&
                        entry.ModulePosition.System == position.System &&
                        entry.ModulePosition.Rack == position.Rack &&
                        entry.ModulePosition.Layer == position.Layer &&
                        entry.ModulePosition.Board == position.Board &&
                        entry.ModulePosition.Slot == position.Slot)
                    {
                        memento = entry;
                        break;
                    }
                }
            }
            else
                this.mementos.TryGetValue(position, out memento);

            // Unlike GetMemento, this returns null when nothing matches.
            return memento;
        }

        #endregion

        // private fields
        private readonly ILogger logger = LoggerFactory.GetLogger(typeof(MementoContainer));
        private readonly Dictionary<ModulePosition, IHWMemento> mementos = new Dictionary<ModulePosition, IHWMemento>();

        // private methods
        private void Add(IHWMemento memento)
        {
            // Removing first makes a repeated position replace the earlier memento instead of
            // making Dictionary.Add throw ArgumentException. Which positions count as equal
            // depends on ModulePosition's equality.
            this.mementos.Remove(memento.ModulePosition);
            this.mementos.Add(memento.ModulePosition, memento);
        }

        private sealed class DummyMemento : IHWMemento
        {
            private static Frame.Builder.INodeCreator creator;
            private readonly string name;
            private readonly ModulePosition position;
            private readonly INode properties;

            internal DummyMemento(ModulePosition position)
            {
                this.position = position;
                this.name = position.ModuleType;
                // Properties stays null when no node creator could be loaded.
                if (Creator != null)
                    this.properties = Creator.CreateNode(this.name);
            }

            #region IHWMemento members

            #region IMemento members

            public string DeviceName
            {
                get { return "";}
            }

            public ModulePosition ModulePosition
            {
                get { return this.position; }
            }

            #endregion

            public string Name
            {
                get { return this.name; }
            }

            public INode Properties
            {
                get { return this.properties; }
            }

            #endregion

            #region IEnumerable<KeyValuePair<string,object>> Members

            public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
            {
                return null;
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return null;
            }

            #endregion

            private static Frame.Builder.INodeCreator Creator
            {
                get
                {
                    // The creator is looked up on first use and shared by all dummies. A null
                    // result is looked up again on the next access.
                    if (DummyMemento.creator == null)
                      DummyMemento.creator = AssemblyLoader.CreateObjectHavingAttribute<Frame.Builder.INodeCreator>(
                          new DataStorageAttribute("DataModel"));
                    return DummyMemento.creator;
                }
            }

            public object GetInventory(string name)
            {
                return null;
            }
        }
    }
}
