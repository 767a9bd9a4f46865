using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;
using IPort = torneTec.HostCoreServer.SystemConfiguration.IPort;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
	/// <summary><see cref="IChannel"/> implementation for I/O channels.</summary>
	public class ModuleChannelWrapper : IChannel, ISubBlock
	{
		#region Construction

		/// <summary>
		/// The parent must not be null: Id, ports, CanConfigure, IsUsed and every display member
		/// read from it.
		/// </summary>
		internal ModuleChannelWrapper(BlockWrapper parent, IModuleChannel channel)
		{
			this.channel = channel;
			this.parent = parent;
		}

		#endregion

		#region IChannel members

		/// <summary>Address of this channel.</summary>
		/// <remarks>Is the empty string.</remarks>
		public string Address
		{
			get { return ""; }
		}

		/// <summary>Collection of <see cref="IArrangement"/> objects.</summary>
		public ICollection Arrangements
		{
			// The list itself is returned, not a copy, so the lock only covers reading the field.
			get { lock (this.syncRoot) return this.arrangements; }
		}

		/// <summary>Gets the module channel object.</summary>
		public IModuleChannel Channel
		{
			get { return this.channel; }
		}

		/// <summary>XML configuration data of the board or I/O node.</summary>
		public IConsistentNode ConfigData
		{
			get { return TopologyWrapper.Convert(this.channel.ConfigData); }
		}

		/// <summary>Custom <see cref="IConsistentElement"/> objects for this channel.</summary>
		public IDictionary<string, IConsistentElement> Contexts
		{
			get { return this.DisplayVisitor.GetContexts(this); }
		}

		/// <summary>Display context for property view.</summary>
		public string DisplayContext
		{
			get { return this.DisplayVisitor.GetDisplayContext(this); }
		}

		/// <summary>Returns the ID for this block.</summary>
		public string Id
		{
			// The id comes from the parent block's position, so all channels of one block report
			// the same id.
			get { return this.parent.ModulePosition.GetId(); }
		}

		/// <summary>Inner ports of the channel.</summary>
		public ICollection InnerPorts
		{
			get
			{
				// Ports are built on first access and cached. Pins that change later are not
				// picked up. Inner ports are the channel pins whose port type is not "Connector".
				// OuterPorts holds exactly the "Connector" pins, so the two sets split the
				// channel's pins between them.
				if (this.innerPorts == null)
				{
					List<IPort> ports = new List<IPort>();
					// The finder reads ChannelNo 0 as the module's own ports and ChannelNo n as
					// channel index n-1.
					foreach (IModulePort signal in this.parent.SignalFinder.CopyPinsExcludingTypes<IModulePort>(this.channel.ChannelNo, new string[] { "Connector" }))
						ports.Add(new ModulePortWrapper(signal, this, true));
					this.innerPorts = ports.ToArray();
				}
				return this.innerPorts;
			}
		}

		/// <summary>Gets a value indicating whether the block has configurable parameters.</summary>
		public bool IsConfigurable
		{
			get { return true; }
		}

		/// <summary>Gets a value indicating whether the block can be deleted by the user.</summary>
		public bool IsDeletable
		{
			get { return false; }
		}

		/// <summary>Indicates whether this module channel is connected to a signal chain element.</summary>
		public bool IsUsed
		{
			get { return this.used; }
			set
			{
				// The parent's change event fires only on a real change. Setting the same value
				// does nothing.
				if (this.used != value)
				{
					this.used = value;
					this.parent.FireChangedEvent();
				}
			}
		}

		/// <summary>Custom <see cref="LayoutStruct"/> objects for this channel.</summary>
		public IEnumerable<LayoutStruct> Layouts
		{
			get { return this.DisplayVisitor.GetLayouts(this); }
		}

		/// <summary>Module channel's name.</summary>
		public string Name
		{
			get { return this.channel.Name; }
		}

		/// <summary>Outer ports of the channel.</summary>
		public ICollection OuterPorts
		{
			get
			{
				if (this.outerPorts == null)
				{
					List<IPort> ports = new List<IPort>();
					// Built once and cached like InnerPorts, using the complementary "Connector"
					// filter.
					foreach (IModulePort signal in this.parent.SignalFinder.CopyPinsIncludingTypes<IModulePort>(this.channel.ChannelNo, new string[] { "Connector" }))
						ports.Add(new ModulePortWrapper(signal, this, false));
					this.outerPorts = ports.ToArray();
				}
				return this.outerPorts;
			}
		}

		/// <summary>Block's parent block. Is null for <see cref="IBlock"/> objects.</summary>
		public ISubBlock ParentBlock
		{
			get { return this.parent; }
		}

		/// <summary>Provides a list of strings, indicating all pin roles defined for port pins.
		/// In addition, pin roles can be queried per alias.</summary>
		public ICollection<string> PinRoles
		{
			get { return new string[0]; }
		}

		/// <summary>Provides the module port pins (within module channels) and device pins.</summary>
		public ICollection<IPin> Pins
		{
			get { return new IPin[0]; }
		}

		/// <summary>PreSelection object for this channel.</summary>
		public string PreSelectionId
		{
			get { return this.DisplayVisitor.GetPreSelectionId(this); }
		}

		/// <summary>Collection of <see cref="ISubBlock"/> objects. Has no function in <see cref="IBlock"/> context.</summary>
		public ICollection SubBlocks
		{
			get { return null; }
		}

		/// <summary>Gets the TreeItem representing this Block, can be null if there is none.</summary>
		public ITreeItem TreeItem
		{
			get { lock (this.syncRoot) return null; }
		}

		/// <summary>Gets whether this block is visible in the tree.</summary>
		public bool Visible
		{
			get { return true; }
		}

		#endregion

		/// <summary>Checks if the channel can be configured.</summary>
		/// <param name="selectedItem">The item selected in the tree.</param>
		/// <returns>True if the channel can be configured, otherwise false.</returns>
		public bool CanConfigure(object selectedItem)
		{
			// Only a null selection or this channel itself can pass. The parent then decides, with
			// itself passed as the selected item.
			if (selectedItem != null && selectedItem != this)
				return false;
			return this.parent.CanConfigure(parent);
		}

		/// <summary>Returns the roles of the pin.</summary>
		/// <param name="pin">The pin.</param>
		/// <returns>Always an empty collection.</returns>
		public ICollection<string> GetPinRoles(IPin pin)
		{
			return new string[0];
		}

		/// <summary>Returns all pins for a certain PinRole</summary>
		/// <param name="role">Role of the pins.</param>
		public ICollection<IPin> GetPins(string role)
		{
			return new IPin[0];
		}
		/// <summary>Will be called when the status of this object has changed.</summary>
		public void OnConfigurationStatusChanged(ConfigurationStatus status)
		{
			// ConfigData converts the channel's node on every call. It is not cached.
			this.DisplayVisitor.OnConfigurationStatusChanged(status, this.ConfigData);
		}

		/// <summary>
		/// Call this method when a registered property is hidden.
		/// This method is used to deactivate actions when a property view
		/// is closed.
		/// </summary>
		public void OnPropertyHide(IWorkingValue workingValue)
		{
			this.DisplayVisitor.OnPropertyHide(this, workingValue);
		}

		/// <summary>
		/// Call this method when a registered property is shown.
		/// This method is used activate actions when a property view
		/// is selected.
		/// </summary>
		public void OnPropertyShow(IWorkingValue workingValue)
		{
			this.DisplayVisitor.OnPropertyShow(this, workingValue);
		}

		/// <summary>Returns the preselection id for this object.</summary>
		/// <param name="selectedItem">Selected item in the tree.</param>
		/// <param name="preSelectionId">The found preselection id.</param>
		/// <returns>Returns true if this object can be preselected, false
		/// in all other cases.</returns>
		public bool TryGetPreSelectionId(object selectedItem, out string preSelectionId)
		{
			// A channel is never preselectable through this method, while PreSelectionId still
			// asks the display visitor.
			preSelectionId = null; // default null
			return false;
		}

		/// <summary>The model object.</summary>
		private readonly IModuleChannel channel;

		/// <summary>The wrapper object.</summary>
		private readonly BlockWrapper parent;

		/// <summary>Indicates whether this module channel is connected to a signal chain element.</summary>
		private bool used;

		/// <summary>Inner ports of the channel.</summary>
		private IPort[] innerPorts;

		/// <summary>Outer ports of the channel.</summary>
		private IPort[] outerPorts;

		/// <summary>List of <see cref="IArrangement"/> objects.</summary>
		private List<IArrangement> arrangements = new List<IArrangement>();

		/// <summary>Is used to write lock some methods in case they are called concurrently.</summary>
		private readonly object syncRoot = new object();

        /// <summary>
        /// Gets the display visitor.
        /// </summary>
        private IDataDisplayVisitor DisplayVisitor
        {
            get
            {
                // Layouts, contexts, display context, preselection and property show and hide all
                // go to the parent's visitor. The product-specific visitor of the block therefore
                // decides them.
                return this.parent.DisplayVisitor;
            }
        }

        #region ISubBlock Members


        public event EventHandler RefreshDisplay;

        #endregion
    }
}
