namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.SystemConfiguration;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A wrapper for an IWorkingNode or an IConsistentNode.
    /// This class is for reading only. Changes will not be recorded.
    /// </summary>
    public class BasePort
    {
        /// <summary>
        /// The getters below read data without a null check, so a non-null node must be set through
        /// the constructor or Properties before they are used.
        /// </summary>
        private IConsistentNode data;
        private List<ILink> mappingLinks = new List<ILink>();
        private HWSystem.Frame.INode node;

        /// <summary>Initializes a new instance of the <see cref="T:HostCoreServer.HWSystem.Configuration.BasePort" /> class.</summary>
        /// <param name="data">The data.</param>
        public BasePort(IConsistentNode data)
        {
            if (data != null)
            {
                this.data = data;
            }
        }

        /// <summary>Gets the type of the data.</summary>
        /// <value>The type of the data.</value>
        public string DataType
        {
            get
            {
                IConsistentValue value;
                // Null when the key is absent.
                if (data.TryGetValue("DataType", out value))
                {
                    return value.ToString();
                }
                return null;
            }
        }

        /// <summary>Gets the direction.</summary>
        /// <value>The direction.</value>
        public SignalDirection Direction
        {
            get
            {
                IConsistentValue value;
                if (data.TryGetValue("Direction", out value))
                {
                    // Parsed case-insensitively from the stored text, e.g. "input" gives
                    // SignalDirection.Input. Unknown text throws ArgumentException. An absent key
                    // gives Input.
                    return (SignalDirection)Enum.Parse(typeof(SignalDirection), value.Value.ToString(), true);
                }
                return SignalDirection.Input;
            }
        }

        /// <summary>Gets the links.</summary>
        /// <value>The links.</value>
        public ICollection Links =>  mappingLinks.AsReadOnly();

        /// <summary>Gets a value indicating whether [multiple links allowed].</summary>
        /// <value>
        /// 	<c>true</c> if [multiple links allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool MultipleLinksAllowed
        {
            get
            {
                IConsistentValue value;
                // False when the key is absent. The cast throws if the stored value is not a bool.
                return (data.TryGetValue("MultipleLinksAllowed", out value) && ((bool)value.Value));
            }
        }

        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                IConsistentValue value;
                if (data.TryGetValue("Name", out value))
                {
                    return value.Value.ToString();
                }
                return null;
            }
        }

        /// <summary>Gets the type of the own.</summary>
        /// <value>The type of the own.</value>
        public string OwnType
        {
            get
            {
                IConsistentValue value;
                if (data.TryGetValue("OwnType", out value))
                {
                    return value.Value.ToString();
                }
                return null;
            }
        }

        /// <summary>Gets the state of the port.</summary>
        /// <value>The state of the port.</value>
        public PortState PortState
        {
            get
            {
                IConsistentValue value;
                if (data.TryGetValue("PortState", out value))
                {
                    // Same case-insensitive parse as Direction; an absent key gives Normal.
                    return (PortState)Enum.Parse(typeof(PortState), value.Value.ToString(), true);
                }
                return PortState.Normal;
            }
        }

        /// <summary>Gets or sets the properties.</summary>
        /// <value>The properties.</value>
        public IConsistentNode Properties
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        /// <summary>Gets the width.</summary>
        /// <value>The width.</value>
        public int Width
        {
            get
            {
                IConsistentValue value;
                if (data.TryGetValue("Width", out value))
                {
                    // Convert.ToInt32 also accepts numeric text, e.g. "8" gives 8. An absent key
                    // gives 0.
                    return Convert.ToInt32(value.Value);
                }
                return 0;
            }
        }

        /// <summary>Adds the link.</summary>
        /// <param name="link">The link.</param>
        /// <param name="arrangement">The arrangement.</param>
        public void AddLink(ILink link, IArrangement arrangement)
        {
        }

        /// <summary>Adds the link.</summary>
        /// <param name="link">The link.</param>
        public void AddLink(ILink link)
        {
        }

        /// <summary>Removes the link.</summary>
        /// <param name="link">The link.</param>
        public void RemoveLink(ILink link)
        {
            // Removing a link that is not held throws ArgumentException rather than being ignored.
            if (mappingLinks.Contains(link))
            {
                mappingLinks.Remove(link);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        private void AddData(string name, object value)
        {
            node.AddValue(name, value);
        }

        /// <summary>
        /// Defines some property names, the port use.
        /// </summary>
        internal struct DefaultProperties
        {
            public const string DataType = "DataType";
            public const string Direction = "Direction";
            public const string DisplayState = "DisplayState";
            public const string MultipleLinksAllowed = "MultipleLinksAllowed";
            public const string Name = "Name";
            public const string OwnType = "OwnType";
            public const string PortState = "PortState";
            public const string Width = "Width";
        }
    }
}
