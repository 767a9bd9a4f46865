using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.DataStorage;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.DataModelActions;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
	/// <summary>
	/// Base class for all data display visitors.
	/// </summary>
	public abstract class DataDisplayVisitor : IDataDisplayVisitor
	{
		/// <summary>
		/// These are context keys. GetContexts adds them with Dictionary.Add, so each may appear
		/// only once per result.
		/// </summary>
		private const string Configuration = "Configuration";
		
        private const string displayContext = "Application";
		
        private const string Topology = "Topology";

		/// <summary>
		/// @see IDataDisplayVisitor::GetContexts
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetContexts(torneTec.HostCoreServer.SystemConfiguration.ISubBlock)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public IDictionary<string, IConsistentElement> GetContexts(ISubBlock subBlock)
		{
			Dictionary<string, IConsistentElement> ret = new Dictionary<string, IConsistentElement>(2);
			// The Configuration context is always present. Topology is added only when a block
			// with a tree item is found.
			ret.Add(Configuration, subBlock.ConfigData.Root);

			//The topology string as a context only makes sense for tree items.
			//Since sub blocks are on the same hierarchy level as the tree item I use its parent block to
			//display the properties.
			IBlock block = subBlock as IBlock;
			if (block == null)
			{
				block = subBlock.ParentBlock as IBlock;
			}
			if (block != null)
			{
				if (block.TreeItem != null)
				{
					ret.Add(Topology, block.TreeItem.Properties);
				}
			}
			return ret;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetContexts
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetContexts(torneTec.HostCoreServer.SystemConfiguration.ITreeItem)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public IDictionary<string, IConsistentElement> GetContexts(ITreeItem treeItem)
		{
			Dictionary<string, IConsistentElement> ret = new Dictionary<string, IConsistentElement>(2);
			ret.Add(Topology, treeItem.Properties.Root);
			// Only the first existing block supplies the Configuration context. The explicit cast
			// throws InvalidCastException if it is not an IBlock.
			if (treeItem.ExistingBlocks != null && treeItem.ExistingBlocks.Count > 0)
			{
				IBlock block = (IBlock)treeItem.ExistingBlocks[0];
				if (block != null)
				{
					ret.Add(Configuration, block.ConfigData);
				}
			}
			// Derived classes add through Dictionary.Add, so adding "Topology", "Configuration" or
			// any key twice throws ArgumentException.
			AddContexts(treeItem, new ContextAdder(ret.Add));
			return ret;
		}		


		/// <summary>
		/// Allows derived classes to add their own contexts.
		/// </summary>
		/// <remarks>Is used by IOVisitor::AddContexts</remarks>
		protected virtual void AddContexts(ITreeItem treeItem, ContextAdder adder)
		{
		}

		/// <summary>
		/// Creates the data model node.
		/// </summary>
		/// <param name="treeItem">The tree item.</param>
		/// <returns>The data model node.</returns>
		protected internal static IConsistentNode GetDataModelNode(INode treeItem)
		{
			// Returns null for nodes that are not IDataModelNode.
			IConsistentNode ret = null;
			IDataModelNode node = treeItem as IDataModelNode;
			if (node != null)
			{
				ret = node.ConsistentNode;
			}
			return ret;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetDisplayContext
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetDisplayContext(torneTec.HostCoreServer.SystemConfiguration.ISubBlock)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public string GetDisplayContext(ISubBlock subBlock)
		{
			// Objects that are not IModuleId get "Application" without the overridable
			// DisplayContext being consulted.
			return DisplayContext(subBlock as IModuleId);
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetDisplayContext
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetDisplayContext(torneTec.HostCoreServer.SystemConfiguration.ITreeItem)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public string GetDisplayContext(ITreeItem treeItem)
		{
			return DisplayContext(treeItem as IModuleId);
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetLayouts
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetLayouts(torneTec.HostCoreServer.SystemConfiguration.ISubBlock)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public IEnumerable<LayoutStruct> GetLayouts(ISubBlock subBlock)
		{
			LayoutStruct[] ret;
			// A BlockWrapper gets its module layout followed by the default layout. Other sub
			// blocks get only the default.
			BlockWrapper block = subBlock as BlockWrapper;
			if (block != null)
			{
				ret = new LayoutStruct[]
				          	{
				          		new LayoutStruct(CreateLayoutFilename(block.ModulePosition), CreateTreeName(block.ModulePosition)),
				          	    DefaultLayout
				          	};
			}
			else
			{
				ret = new LayoutStruct[] { DefaultLayout };
			}
			return ret;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetLayouts
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetLayouts(torneTec.HostCoreServer.SystemConfiguration.ITreeItem)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public IEnumerable<LayoutStruct> GetLayouts(ITreeItem treeItem)
		{
			LayoutStruct[] ret;
			// Tree items that are not IStructureItem get no layouts at all, not even the default.
			IStructureItem item = treeItem as IStructureItem;
			if (item != null)
			{
				ret = DoGetLayouts(item.ModulePosition, false);
			}
			else
			{
				ret = new LayoutStruct[0];
			}
			return ret;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetPreSelectionId
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetPreSelectionId(torneTec.HostCoreServer.SystemConfiguration.ISubBlock)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public string GetPreSelectionId(ISubBlock subBlock)
		{
			// Stays empty when neither wrapper type matches.
			string ret = "";
			ModuleChannelWrapper channel = subBlock as ModuleChannelWrapper;
			if ( channel != null )
			{
				ret = string.Format("Channel {0}", channel.Channel.ChannelNo);
			}

			// This check runs after the ModuleChannelWrapper check, so for an object that is both,
			// the BlockWrapper channel wins. Channel 3 gives "Channel 3".
			BlockWrapper block = subBlock as BlockWrapper;
			if (block != null)
			{
				ret = string.Format("Channel {0}", block.ModulePosition.Channel);
			}

			return ret;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetPreSelectionId
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='GetPreSelectionId(torneTec.HostCoreServer.SystemConfiguration.ITreeItem)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public string GetPreSelectionId(ITreeItem treeItem)
		{
			string ret = "";
			IStructureItem item = treeItem as IStructureItem;
			if (item != null)
			{
				ret = string.Format("Channel {0}", item.ModulePosition.Channel);
			}
			return ret;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::OnPropertyHide
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='OnPropertyHide(torneTec.HostCoreServer.SystemConfiguration.ISubBlock,torneTec.HostCoreServer.IWorkingValue)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public virtual void OnPropertyHide(ISubBlock subBlock, IWorkingValue workingValue)
		{
		}

		/// <summary>
		/// @see IDataDisplayVisitor::OnPropertyHide
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='OnPropertyHide(torneTec.HostCoreServer.SystemConfiguration.ITreeItem,torneTec.HostCoreServer.IWorkingValue)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public virtual void OnPropertyHide(ITreeItem treeItem, IWorkingValue workingValue)
		{
		}

		/// <summary>
		/// @see IDataDisplayVisitor::OnPropertyShow
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='OnPropertyShow(torneTec.HostCoreServer.SystemConfiguration.ISubBlock,torneTec.HostCoreServer.IWorkingValue)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public virtual void OnPropertyShow(ISubBlock subBlock, IWorkingValue workingValue)
		{
		}

		/// <summary>
		/// @see IDataDisplayVisitor::OnPropertyShow
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='OnPropertyShow(torneTec.HostCoreServer.SystemConfiguration.ITreeItem,torneTec.HostCoreServer.IWorkingValue)']/Docu/*" />
		/// <remarks>CR0087</remarks>
		public virtual void OnPropertyShow(ITreeItem treeItem, IWorkingValue workingValue)
		{
		}

		/// <summary>
		/// Determines whether the specified module position can configured.
		/// </summary>
		/// <param name="position">The module position.</param>
		/// <returns>
		/// 	<c>true</c> if module position can configured; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool CanConfigure(ModulePosition position)
		{
			// The base allows every position; override to restrict.
			return true;
		}

		/// <summary>
		/// The default layout.
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='DefaultLayout']/Docu/*" />
		protected virtual LayoutStruct DefaultLayout
		{
			get
			{
				// Returns a new instance per read. Both layout lists always place it last.
				return new LayoutStruct("UnknownModule", "UnknownModule");
			}
		}

		private string DisplayContext(IModuleId id)
		{
			if (id != null)
			{
				return DisplayContext(id.ModulePosition);
			}
			return displayContext;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetDisplayContext
		/// </summary>
		/// <remarks>CR0040</remarks>
		protected virtual string DisplayContext(ModulePosition id)
		{
			// The base returns "Application" for every position.
			return displayContext;
		}

		/// <summary>
		/// Internal implementation.
		/// </summary>
		/// <param name="position">The module position.</param>
		protected virtual LayoutStruct[] DoAddLayout(ModulePosition position)
		{
			// Null means no extra layouts, and DoGetLayouts then adds nothing between the first
			// and the default layout.
			return null;
		}

		/// <summary>
		/// @see IDataDisplayVisitor::GetLayouts
		/// </summary>
		/// <remarks>CR0040\CR0048</remarks>
		protected virtual LayoutStruct[] DoGetLayouts(ModulePosition item, bool oldFirmware)
		{
			// Order matters: the module-specific layout comes first, then any DoAddLayout extras,
			// then DefaultLayout last.
			List<LayoutStruct> ret = new List<LayoutStruct>();
			
			ret.Add(new LayoutStruct(CreateLayoutFilename(item), CreateTreeName(item))); //this first
			LayoutStruct[] additionalLayouts = DoAddLayout(item);
		
			if (additionalLayouts != null)
			{
				ret.AddRange(additionalLayouts);
			}
			
			ret.Add(DefaultLayout);
			return ret.ToArray();
		}

		/// <summary>
		/// DSNumber 42 gives "DS42", and CreateTreeName gives "DS42-1" for the same position.
		/// </summary>
		private static string CreateLayoutFilename(ModulePosition position)
		{
			return string.Format("DS{0}", position.DSNumber);
		}
		private static string CreateTreeName(ModulePosition position)
		{
			return string.Format("DS{0}-1", position.DSNumber);
		}
		
		private static uint GetVariantVersionOnly(uint variantVersion)
		{
			return 0xFF & variantVersion;
		}

		
		/// <summary>
		/// @see IDataDisplayVisitor::CanConfigure
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='CanConfigure(torneTec.HostCoreServer.HWSystem.Configuration.BlockWrapper)']/Docu/*" />
		/// <remarks>CR0040</remarks>
		public bool CanConfigure(BlockWrapper blockWrapper)
		{
			// Both public overloads delegate to the position-based virtual CanConfigure.
			return CanConfigure(blockWrapper.ModulePosition);
		}

		/// <summary>
		/// @see IDataDisplayVisitor::CanConfigure
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='CanConfigure(torneTec.HostCoreServer.HWSystem.Configuration.StructureItem)']/Docu/*" />
		/// <remarks>CR0040</remarks>
		public bool CanConfigure(StructureItem structureItem)
		{
			return CanConfigure(structureItem.ModulePosition);
		}

		/// <summary>
		/// @see IDataDisplayVisitor::OnConfigurationStatusChanged
		/// </summary>
		/// <include file="CodeDoc.xml" path="//CodeDoc/Class[@name='DataDisplayVisitor']/Member[@name='OnConfigurationStatusChanged(torneTec.HostCoreServer.ConfigurationStatus,torneTec.HostCoreServer.IConsistentNode)']/Docu/*" />
		/// <remarks>CR0040</remarks>
		public void OnConfigurationStatusChanged(ConfigurationStatus status, IConsistentNode node)
		{
			//If the configuration has been changed, undo all changes.
			if (status == ConfigurationStatus.Changed && node != null)
			{
				// Rollback is requested through the node's custom action. Other statuses, or a
				// null node, do nothing.
				node.FireCustomAction(new RollbackEventArgs());

			}
		}

		#region delegate definitions
		protected delegate void ContextAdder(string key, IConsistentElement element);	
		#endregion
	}
}
