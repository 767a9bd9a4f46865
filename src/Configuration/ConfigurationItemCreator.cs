/*
 * Builds the tree items and configuration blocks for hardware mementos, reusing earlier objects by
 * module position. Tree items live in two collections: a cache that persists for the creator's
 * lifetime, and a current set that Reset clears. Each create call looks an item up in the cache,
 * refreshes it from the new memento if found, otherwise builds a new one, then registers it in
 * both collections. Configuration blocks are stored in the HWConfigCollection instead, so HWconfig
 * must be assigned before CreateConfigurationElement is called.
 */
using System;
using System.Diagnostics;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
	/// <summary>
	/// This class is used to create the user interface items.
	/// </summary>
	/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Docu/*" />
	public class ConfigurationItemCreator : IConfigurationItemCreator
	{
		/// <summary>
		/// Lets CreateItem share the lookup, update and register steps while the caller chooses
		/// which concrete item is built on a cache miss.
		/// </summary>
		private delegate IStructureItem CreateItemDelegate(IHWMemento memento);

		private readonly string context;
		/// <summary>
		/// Kept across Reset, so an item for a module position seen in an earlier build is reused
		/// and updated instead of recreated.
		/// </summary>
		private TreeItemCollection cachedTreeItems = new TreeItemCollection();
		private HWConfigCollection hwConfig;
		private readonly HWSystemSpecification spec;
		/// <summary>
		/// Items registered during the current build; every created item receives this collection,
		/// and GetTreeItem reads from it.
		/// </summary>
		private TreeItemCollection currentTreeItems = new TreeItemCollection();

		/// <summary>
		/// Constructor of the creator.
		/// </summary>
		/// <param name="context">Comparsion context.</param>
		/// <param name="spec">The spec.</param>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Member[@name='#ctor(System.String,torneTec.HostCoreServer.HWSystem.Configuration.HWSystemSpecification)']/Docu/*" />
		internal ConfigurationItemCreator(string context, HWSystemSpecification spec)
		{
			this.context = context;
			this.spec = spec;
		}

		/// <summary>
		/// Constructor of the creator.
		/// </summary>
		/// <param name="context">Comparsion context.</param>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Member[@name='#ctor(System.String)']/Docu/*" />
		public ConfigurationItemCreator(string context)
		{
			this.context = context;
		}

		/// <summary>
		/// Gets the configuration collection.
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Member[@name='HWconfig']/Docu/*" />
		public HWConfigCollection HWconfig
		{
			get { return hwConfig; }
			set { hwConfig = value; }
		}



		/// <summary>
		/// @see torneTec::HostCoreServer::HWSystem::Frame::IConfigurationItemCreator::CreateChannelTreeItem
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Member[@name='CreateChannelTreeItem(torneTec.HostCoreServer.HWSystem.Frame.IHWMemento)']/Docu/*" />
		public IStructureItem CreateChannelTreeItem(IHWMemento memento)
		{
			IStructureItem ret = cachedTreeItems.GetItem(memento.ModulePosition);
			// UpdateItem ignores null, so on a cache miss this does nothing; on a hit the existing
			// item reloads its pins and id from the new memento.
			UpdateItem(ret, memento);
			
			if (ret == null)
			{				
				// Id and address are passed empty; the channel takes its Id from its module
				// position during Update and its Address from its name provider.
				ret = new ChannelStructureItem(memento, "", "", GetComparer(), currentTreeItems, HWconfig);
			}
			// Runs on hits too, so a cached item re-enters the current collection after a Reset.
			AddItem(memento.ModulePosition, ret);
			return ret;
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::HWSystem::Frame::IConfigurationItemCreator::CreateConfigurationElement
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Member[@name='CreateConfigurationElement(torneTec.HostCoreServer.HWSystem.Frame.IHardwareObject)']/Docu/*" />
		public IBlockWrapper CreateConfigurationElement(IHardwareObject obj)
		{
            // An existing wrapper for the position is returned unchanged, so this method builds at
            // most one wrapper per position.
            BlockWrapper ret = HWconfig.GetConfigElement(obj.ModulePosition);
			if (ret == null)
			{
				// An exception from creating the element or its wrapper leaves ret null, the same
				// result as an object that supplies no element.
				try
				{
					IHWObjectConfiguration cfgElement = obj.CreateConfigElement();
					if (cfgElement != null)
					{
						ret = new BlockWrapper(cfgElement, HWconfig);
						// Registering stores the block under its position for later lookups and
						// subscribes to its BlockChanged event.
						HWconfig.AddConfigModuleBlock(ret);
					}
				}
                catch
                {
                }
			}
			return ret;
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::HWSystem::Frame::IConfigurationItemCreator::CreateRootItem
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Member[@name='CreateRootItem(torneTec.HostCoreServer.HWSystem.Frame.IHWMemento)']/Docu/*" />
		public IStructureItem CreateRootItem(IHWMemento obj)
		{
			return CreateItem(obj, DoCreateRootItem);
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::HWSystem::Frame::IConfigurationItemCreator::CreateTreeItem
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='ConfigurationItemCreator']/Member[@name='CreateTreeItem(torneTec.HostCoreServer.HWSystem.Frame.IHWMemento)']/Docu/*" />
		public IStructureItem CreateTreeItem(IHWMemento obj)
		{
			return CreateItem(obj, DoCreateNormalItem);
		}

		/// <remarks>Used by ConfigurationDetailsVisitor::OnDisplayVisit(IModuleConfiguration)</remarks>
		internal IStructureItem GetTreeItem(ModulePosition position)
		{
			return currentTreeItems.GetItem(position);
		}

		/// <summary>
		/// Only the current set is cleared; the cache keeps its items so the next build can reuse
		/// them.
		/// </summary>
		internal void Reset()
		{
			currentTreeItems.Reset();
		}
		private void AddItem(ModulePosition position, IStructureItem item)
		{
			currentTreeItems.Add(position, item);
			cachedTreeItems.Add(position, item);
		}

		/// <summary>
		/// If the DEBUG mode is on there will be consistency checks
		/// </summary>
		[Conditional("DEBUG")]
		private void CheckInvariant()
		{
		}

		private IStructureItem CreateItem(IHWMemento obj, CreateItemDelegate create)
		{
			IStructureItem ret = cachedTreeItems.GetItem(obj.ModulePosition);
			UpdateItem(ret, obj);
			if (ret == null)
			{
				ret = create(obj);
			}
			AddItem(obj.ModulePosition, ret);
			return ret;
		}

		private IStructureItem DoCreateNormalItem(IHWMemento obj)
		{
			return new StructureItem(obj, GetComparer(), currentTreeItems, HWconfig);
		}

		private IStructureItem DoCreateRootItem(IHWMemento obj)
		{
			return new TopologyWrapper(obj, GetComparer(), currentTreeItems, HWconfig, spec);
		}

		private IModulePositionCompare GetComparer()
		{
			// A new comparer is obtained for each item, using this creator's context and null as
			// the first argument.
			return ModulePositionCompareFactory.GetComparer(null, context);
		}

		private void UpdateItem(IStructureItem item, IHWMemento memento)
		{
			if ( item != null )
			{
				// Only StructureItem instances can be refreshed; other IStructureItem
				// implementations are reused as they are.
				StructureItem structItem = item as StructureItem;
				if ( structItem != null )
				{
					structItem.Update(memento);
				}
			}
		}
	}
}
