using System;
using System.Diagnostics;
using System.Collections.Generic;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
	/// <summary>
	/// A structure item without configuration support.
	/// This means this channel cannot configured and cannot be linked directly
	/// to other configuration blocks.
	/// </summary>
	/// <remarks>CR0040</remarks>
	internal class ChannelStructureItem : StructureItem, IChannel, IDisplayItemEvent
	{
		private string id;
		private IPin[] pins;

		internal ChannelStructureItem(IHWMemento memento, string id, string address, IModulePositionCompare childFinder, ITreeItemCollection treeItems, HWConfigCollection hwConfig)
			: base(memento, childFinder, treeItems, hwConfig)
		{
		}

		#region public implementation of IChannel
		/// <summary>
		/// @see torneTec::HostCoreServer::SystemConfiguration::IChannel::Address
		/// </summary>
		public string Address
		{
			// Returns an empty string, not null, when no NameProvider is set.
			get
			{
				if (NameProvider == null)
				{
					return "";
				}
				return NameProvider.GetName("Address");
			}
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::SystemConfiguration::IChannel::Id
		/// </summary>
		public string Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::SystemConfiguration::IChannel::IsUsed
		/// </summary>
		public bool IsUsed
		{
			get
			{
				// Selection is stored in HwConfig by ModulePosition, so every item with an equal
				// position reports the same state.
				return HwConfig.IsSelected(ModulePosition);
			}
			set
			{
				// The setter never writes to HwConfig itself. It only raises DataChanged, and only
				// when the value differs from the current selection.
				if (IsUsed != value)
				{
					FireDataChangedEvent(value);
				}
			}
		}
		/// <summary>
		/// @see torneTec::HostCoreServer::SystemConfiguration::IChannel::PinRoles
		/// </summary>
		public ICollection<string> PinRoles
		{
			get
			{
				// Returns distinct roles in first-seen order over the Id-sorted pins, so roles A,
				// B, A give [A, B]. Update must have run first, because pins is only assigned
				// there.
				List<string> roles = new List<string>(pins.Length);
				foreach (IPin pin in pins)
				{
					string role = PinContainer.GetRole(pin);
					if (!roles.Contains(role))
					{
						roles.Add(role);
					}
				}
				return roles;
			}
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::SystemConfiguration::IChannel::Pins
		/// </summary>
		
		public ICollection<IPin> Pins
		{
			get
			{
				return pins;
			}
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::SystemConfiguration::IChannel::GetPinRoles
		/// </summary>
		public ICollection<string> GetPinRoles(IPin pin)
		{
			//Should never be used in a display visitor context since channel items are not visited to retrieve properties
			return new string[] { PinContainer.GetRole(pin) };
		}

		/// <summary>
		/// @see torneTec::HostCoreServer::SystemConfiguration::IChannel::GetPins
		/// </summary>
		public ICollection<IPin> GetPins(string role)
		{
			//Should never be used in a display visitor context since channel items are not visited to retrieve properties
			return Array.FindAll<IPin>(pins, delegate(IPin pin) { return PinContainer.GetRole(pin) == role; });
		}
		#endregion

		#region internal implementation
		/// <summary>
		/// @see StructureItem::Update
		/// </summary>
		public override void Update(IHWMemento memento)
		{
			// Every Update rebuilds pins and id from the new memento and replaces the previous
			// ones. Base state is updated first.
			base.Update(memento);
			
			// Gets pins delivered from memento.
			pins = CreatePins(memento);

			// Creates ChId (is necessary for synchronizing HDBC and PDBC).
			CreateChannelId();

			CheckInvariant();
		}

		private IPinContainer PinContainer
		{
			get
			{
				return HwConfig.PinContainer;
			}
		}

		/// <summary>
		/// If the DEBUG mode is on there will be consistency checks
		/// </summary>
		[Conditional("DEBUG")]
		private void CheckInvariant()
		{
		}

		/// <summary>
		/// Normally we do not create a channel address. Instead we
		/// create an id, which represents the structure item's identifier.
		/// </summary>
		private void CreateChannelId()
		{
			// The id tracks ModulePosition as of the last Update.
			this.id = ModulePosition.GetId();
		}

		/// <summary>
		/// Creates pins from the memento.
		/// </summary>
		/// <remarks>CR0053\CR0054</remarks>
		private IPin[] CreatePins(IHWMemento memento)
		{
			IPin[] ret;
			// Mementos that are not IIOChannelMemento yield an empty pin array, so PinRoles and
			// GetPins then return empty collections.
			IIOChannelMemento iChannelMemento = memento as IIOChannelMemento;
			if (iChannelMemento != null)
			{
				//Channel has IO signals
				List<IPin> pinCandidates = new List<IPin>(iChannelMemento.SignalCount);
				foreach (IIOSignalMemento signalMemento in iChannelMemento.Signals)
				{
					ICollection<IPin> pins = PinContainer.Create(signalMemento);
					pinCandidates.AddRange(pins);
				}

				//Sorts the pins using the Id to guaranty a defined order of controldesk pins.
				pinCandidates.Sort(new Comparison<IPin>(delegate(IPin pin1, IPin pin2) { return String.Compare(pin1.Id, pin2.Id); }));
				// The sort uses the culture-sensitive String.Compare, and List.Sort is not stable,
				// so pins with equal Ids keep no defined relative order.
				ret = pinCandidates.ToArray();
			}
			else
			{
				//Morph channel etc.
				ret = new IPin[] { };
			}
			return ret;
		}

		/// <remarks>CR0054</remarks>
		private void FireDataChangedEvent(bool selected)
		{
			if (DataChanged != null)
			{
				DataChanged(this, new ChannelSelectionEventArgs(ModulePosition, selected));
			}
		}
		#endregion

		#region IDisplayItemEvent Members

		/// <summary>Occurs whenever the object's data has been changed.</summary>
		public event EventHandler<ModulePositionEventArgs> DataChanged;

		#endregion
	}
}
