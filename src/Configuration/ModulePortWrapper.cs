using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.DataStorage;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    /// <summary>
    /// <see cref="ICorePort"/> implementation based on module ports.
    /// </summary>
    public class ModulePortWrapper : ICorePort, ISignalChainElement
    {
        /// <summary>Raised when link information of this port has been changed.</summary>
        public event EventHandler PortChanged;

        /// <summary>The base port to use.</summary>
        private BasePort basePort;

        /// <summary>Current parent: the module channel or module the port belongs to.</summary>
        private ISubBlock parent;

        /// <summary>Whether the port is an inner port of its parent.</summary>
        private bool innerPort;

        /// <summary>Position of the signal.</summary>
        private SignalPosition position;

        /// <summary>Is used to write lock some methods in case they are called concurrently.</summary>
        private readonly object syncRoot = new object();

        /// <summary>Links the user has established.</summary>
        private readonly List<ILink> userRoutingLinks = new List<ILink>();

        /// <summary>
        /// Connector ports take their position from Position and are outer ports. Members that
        /// read basePort need Properties to be an IDataModelNode, otherwise basePort stays null.
        /// </summary>
        internal ModulePortWrapper(IConnectorPort port, ISubBlock parent)
        {
            this.parent = parent;
            this.position = port.Position;
            IDataModelNode dm = port.Properties as IDataModelNode;
            if (dm != null)
                this.basePort = new BasePort(dm.ConsistentNode);
        }
        /// <summary>
        /// Module ports take their position from SignalPosition. The same IDataModelNode
        /// requirement applies as for connector ports.
        /// </summary>
        internal ModulePortWrapper(IModulePort port, ISubBlock parent, bool innerPort)
        {
            this.parent = parent;
            this.innerPort = innerPort;
            this.position = port.SignalPosition;
            IDataModelNode dm = port.Properties as IDataModelNode;
            if (dm != null)
                this.basePort = new BasePort(dm.ConsistentNode);
        }

        #region IPort Members

        /// <summary>Gets the direction of signal flow of this port. See <see cref="SignalDirection"/> for more details.</summary>
        public SignalDirection Direction
        {
            get
            {
                lock(this.syncRoot)
                {
                    return this.basePort.Direction;
                }
            }
        }

        /// <summary>Gets the direction of signal flow of this port without locking.</summary>
        SignalDirection SystemConfiguration.IPort.Direction
        {
            // Callers that go through SystemConfiguration.IPort get the direction without taking
            // syncRoot. The public Direction takes the lock.
            get { return this.basePort.Direction; }
        }

        /// <summary>Indicates whether a port can be used for a new link.</summary>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>Indicates whether this port can be deleted by the user.</summary>
        /// <remarks>Is always false.</remarks>
        public bool IsDeletable
        {
            get { return false; }
        }

        /// <summary>Indicates whether this is an inner port of the parent module channel or not.</summary>
        public bool IsInnerPort
        {
            get
            {
                lock(this.syncRoot)
                {
                    return this.innerPort;
                }
            }
        }

        /// <summary>Collection of signal chain links connected to this port. The items are of type <see cref="ILink"/>.</summary>
        public ICollection Links
        {
            // AsReadOnly returns a read-only view over the list, not a snapshot, so later changes
            // to the list show through.
            get { lock(this.syncRoot) return this.userRoutingLinks.AsReadOnly(); }
        }

        /// <summary>Access to the module object this port belongs to.</summary>
        public IBlock MainBlock
        {
            get
            {
                lock(this.syncRoot)
                {
                    return (parent.ParentBlock ?? parent) as IBlock;
                }
            }
        }

        /// <summary>Indicates whether the port allows multiple links. Should be <c>true</c> for digital inports,
        /// <c>false</c> for all other ports.</summary>
        public bool MultipleLinksAllowed
        {
            get
            {
                lock(this.syncRoot)
                {
                    return this.basePort.MultipleLinksAllowed;
                }
            }
        }

        /// <summary>Name of the port. Might be null.</summary>
        public string Name
        {
            get { return this.basePort.Name; }
        }

        /// <summary>Type of this port. Same as <see cref="Type"/> except for input-outport pairing.
        /// Input-outport pairing may set <see cref="Type"/> to a subtype.</summary>
        public string OwnType
        {
            get
            {
                return this.basePort.OwnType;
            }
        }

        /// <summary>Access to the module channel or module this port belongs to.</summary>
        public ISubBlock Parent
        {
            get { return this.parent; }
        }

        /// <summary>States the possible input-inport pairs. The members are null if the port is an inport.</summary>
        public PortState PortState
        {
            get
            {
                lock(this.syncRoot)
                {
                    return this.basePort.PortState;
                }
            }
        }

        /// <summary>Gets the SignalPosition of the class that implements <see cref="IPort"/>.</summary>
        public SignalPosition Position
        {
            // The position is set once in the constructor and never changes, so no lock is taken.
            get { return position; }
        }

        /// <summary>Will build a wellformed <see cref="ConsistentNode"/> without <see cref="WorkingNode"/> for the
        /// <see cref="INodeVisualizationPlugIn"/>. If properties are asked to provide a customized view, they provide it for this node.
        /// If the property is a <see cref="ConsistentNode"/> that is pure written to xml files, should null be expected here.</summary>
        public IConsistentNode Properties
        {
            get
            {
                return this.basePort.Properties;
            }
        }

        /// <summary>Type of this port. In output-inport pairing this is the hashed <see cref="OwnType"/> of the outport.</summary>
        public string Type
        {
            get
            {
                lock(this.syncRoot)
                {
                    // Type returns OwnType unchanged here, so no pairing subtype applies to these
                    // ports.
                    return this.basePort.OwnType;
                }
            }
        }

        /// <summary>Presentation hint for where to place the port. <see cref="PortDirection.None"/> means the view isn't specified yet.</summary>
        public PortDirection ViewDirection
        {
            get
            {
                lock(this.syncRoot)
                {
                    // IN ports are placed on the right and OUT ports on the left. Any other
                    // direction gives None. Reading Direction takes syncRoot again on the same
                    // thread, which Monitor allows.
                    if (Direction == SignalDirection.IN)
                        return PortDirection.Right;
                    if (Direction == SignalDirection.OUT)
                        return PortDirection.Left;
                    return PortDirection.None;
                }
            }
        }

        /// <summary>Indicates the number of array elements of a port. 0 or 1 means a non-array port.</summary>
        public int Width
        {
            get
            {
                lock(this.syncRoot)
                {
                    return this.basePort.Width;
                }
            }
        }

        /// <summary>Just to enable inheritance. Currently not used.</summary>
        /// <param name="link"></param>
        /// <param name="arrangement"></param>
        public void AddLink(ILink link, IArrangement arrangement)
        {
        }

        /// <summary>Shall be called by the signal chain handling of the application, if a link shall be added.</summary>
        /// <param name="link">SignalChain link to be added.</param>
        public void AddLink(ILink link)
        {
        }

        /// <summary>Gets the ID of the <see cref="IModule"/>, or the empty string if the object doesn't have an ID.</summary>
        public string GetId()
        {
            // Ports report no id of their own.
            return "";
        }

        /// <summary>Shall be called by the signal chain handling of the application, if a link shall be removed.</summary>
        /// <param name="link">SignalChain link to be removed.</param>
        public void RemoveLink(ILink link)
        {
        }

        #endregion

        #region ISignalChainElement Members

        /// <summary>Applications should call this function to transit objects from the Initialized stage to the Registered stage.
        /// See <see href="section_3.html">explanation of signal chain life cycle</see>.</summary>
        /// <param name="link"></param>
        public void LinkCreated(ILink link)
        {
        }

        #endregion
    }
}
