using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    /// <summary>
    /// Saves the selected modules in the ConfigurationWindow 
    /// </summary>
    /// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='HWConfigCollection']/Docu/*" />
    public class HWConfigCollection : IEnumerable<BlockWrapper>
    {
        /// <summary>
        /// Keyed by ModulePosition, so lookups depend on its Equals and GetHashCode. There is at
        /// most one BlockWrapper per position.
        /// </summary>
        private readonly Dictionary<ModulePosition, BlockWrapper> configuredElements = new Dictionary<ModulePosition, BlockWrapper>();
        private readonly IPinContainer pinContainer;

        /// <summary>
        /// Kept in selection order. SelectElement prevents duplicates, so the single Remove in
        /// DeselectElement clears a position fully. Lookups are linear.
        /// </summary>
        private readonly List<ModulePosition> selectedItems = new List<ModulePosition>();
        private readonly HWSystemSpecification sysSpec;

        /// <param name="sysSpec">The system specification</param>
        /// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='HWConfigCollection']/Member[@name='#ctor(torneTec.HostCoreServer.HWSystem.Configuration.HWSystemSpecification)']/Docu/*" />
        public HWConfigCollection(HWSystemSpecification sysSpec)
        {
            this.sysSpec = sysSpec;
            pinContainer = new PinContainer(this);
        }

        ///<summary>Occurs whenever the object's data has been changed.</summary>
        public event System.EventHandler<BlockChangedEventArgs> BlockChanged;

        /// <summary>
        /// This method returns the configuration elements which are already created in system description level
        /// </summary>
        /// <param name="pos">The module position.</param>
        /// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='HWConfigCollection']/Member[@name='GetConfigElement(torneTec.HostCoreServer.HWSystem.Frame.ModulePosition)']/Docu/*" />
        /// <remarks>CR0040</remarks>
        public BlockWrapper GetConfigElement(ModulePosition pos)
        {
            BlockWrapper ret;
            configuredElements.TryGetValue(pos, out ret);
            return ret;
        }

        /// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='HWConfigCollection']/Member[@name='GetEnumerator']/Docu/*" />
        public IEnumerator GetEnumerator()
        {
            // This non-generic enumerator yields every configured block, while the
            // IEnumerable<BlockWrapper> one yields only selected blocks. A foreach over an
            // HWConfigCollection variable binds to this public method and so sees all blocks.
            return configuredElements.Values.GetEnumerator();
        }

        /// <summary>
        /// Get the current selected(when using tree) configuration elements
        /// </summary>
        /// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='HWConfigCollection']/Member[@name='GetSelected']/Docu/*" />
        /// <remarks>CR0040</remarks>
        public IEnumerable<ModulePosition> GetSelected()
        {
            // Runs lazily. Changing the selection while iterating makes the List enumerator throw
            // InvalidOperationException.
            foreach (ModulePosition pos in selectedItems)
            {
                yield return pos;
            }
        }

        /// <summary>
        /// Gets the application type of the actual selected application.
        /// </summary>
        /// <value>The application.</value>
        internal string Application
        {
            get
            {
                return sysSpec.ApplicationType;
            }
        }

        internal IPinContainer PinContainer
        {
            get { return pinContainer; }
        }

        /// <remarks>Is used by ConfigurationItemCreator::CreateConfigurationElement</remarks>
        internal void AddConfigModuleBlock(BlockWrapper item)
        {
            // A null item is ignored.
            if (item == null)
            {
                return;
            }
            // A second wrapper for a known position is dropped without subscribing, so each stored
            // block is subscribed exactly once.
            if (!configuredElements.ContainsKey(item.ModulePosition))
            {
                item.BlockChanged += item_BlockChanged;
                configuredElements.Add(item.ModulePosition, item);
            }
        }

        internal void Clear()
        {
            // Unsubscribing before clearing stops dropped wrappers from raising BlockChanged
            // through this collection. The selection list is left unchanged.
            foreach (BlockWrapper block in configuredElements.Values)
            {
                block.BlockChanged -= item_BlockChanged;
            }
            configuredElements.Clear();
        }

        /// <summary>
        /// Used when unselecting the module in the tree
        /// </summary>
        /// <param name="position">The postion to delect</param>
        internal void DeselectElement(ModulePosition position)
        {
            selectedItems.Remove(position);
        }

        /// <remarks>
        /// This is used by ConfigurationDetailsVisitor to remove the configuration elements
        /// </remarks>
        internal IEnumerable<BlockWrapper> GetConfiguredElements()
        {
            return configuredElements.Values;
        }

        internal ICollection<ISignal> GetConnectedPins(IPinPosition iPinPosition)
        {
            if (sysSpec != null)
            {
                if (sysSpec.Topology != null)
                {
                    IIONode module = sysSpec.Topology.GetHWObject(iPinPosition) as IIONode;
                    if (module != null)
                    {
                        ISignal signalFound = null;
                        // The loop does not stop at a match, so if several signals share the pin
                        // the last one is used.
                        foreach (ISignal signal in module.Signals)
                        {
                            if (iPinPosition.Equals(signal.Pin))
                            {
                                signalFound = signal;
                            }
                        }
                        if (signalFound != null)
                        {
                            return signalFound.Connected;
                        }
                    }
                }
            }
            // Returns an empty array, never null, when the spec, topology, module or matching
            // signal is missing.
            return new ISignal[] {};
        }

        /// <summary>
        /// This method gets the hardware object of the hardware topology by the specified module position
        /// </summary>
        /// <param name="position">The module position</param>
        internal IHardwareObject GetTopologyObject(ModulePosition position)
        {
            IHardwareObject hwObject = null;
            // sysSpec itself must be non-null here, unlike in GetConnectedPins.
            if (sysSpec.Topology != null)
            {
                hwObject = sysSpec.Topology.GetHWObject(position);
            }
            return hwObject;
        }

        /// <summary>
        /// Search for the tree item with the model position
        /// </summary>
        /// <param name="modulePosition">model position</param>
        internal ITreeItem GetTreeElement(ModulePosition modulePosition)
        {
            // The spec's creator must be a ConfigurationItemCreator, or the cast throws
            // InvalidCastException. Only items of the current tree are looked up.
            return ((ConfigurationItemCreator) sysSpec.GetCreator()).GetTreeItem(modulePosition);
        }

        IEnumerator<BlockWrapper> IEnumerable<BlockWrapper>.GetEnumerator()
        {
            // Yields in dictionary order, not selection order.
            foreach (BlockWrapper block in configuredElements.Values)
            {
                if (selectedItems.Contains(block.ModulePosition))
                {
                    yield return block;
                }
            }
        }

        /// <summary>
        /// Exists the item in the selected item list?
        /// </summary>
        /// <param name="position">the module position</param>
        internal bool IsSelected(ModulePosition position)
        {
            return selectedItems.Contains(position);
        }

        /// <summary>
        /// This method is called if the module is selected in the structure tree 
        /// </summary>
        /// <param name="position">The model position </param>
        /// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='HWConfigCollection']/Member[@name='SelectElement(torneTec.HostCoreServer.HWSystem.Frame.ModulePosition)']/Docu/*" />
        /// <remarks>CR0040</remarks>
        internal void SelectElement(ModulePosition position)
        {
            if (!selectedItems.Contains(position))
            {
                selectedItems.Add(position);
            }
        }

        private void item_BlockChanged(object sender, System.EventArgs e)
        {
            if (BlockChanged != null)
            {
                ISubBlock sub = sender as ISubBlock;
                // Only ISubBlock senders are forwarded, and every change is reported as
                // ParameterAddedDeleted.
                if (sub != null)
                {
                    BlockChanged(this, new BlockChangedEventArgs(sub, BlockModifications.ParameterAddedDeleted));
                }
            }
        }
    }
}
