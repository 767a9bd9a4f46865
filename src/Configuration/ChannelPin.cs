/*
 * Represents one pin as an immutable value. The name and role come from its constructor, while Id
 * and LocalNumber are read live from the pin position it holds. It can be built from a signal
 * memento, which supplies the name and position.
 */
namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    using torneTec.HostCoreServer.HWSystem.Frame;
    using torneTec.HostCoreServer.SystemConfiguration;

    internal class ChannelPin : IPin
    {
        private readonly string name;
        private readonly IPinPosition position;
        private readonly string pinRole;
        #region Properties

        public string PinRole
        {
            get
            {
                return this.pinRole;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Chains to the main constructor with the signal's Name and Pin, so the pin shows the
        /// signal's name.
        /// </summary>
        internal ChannelPin(ISignalMemento signal, string pinRole)
            : this(signal.Name, signal.Pin, pinRole)
        {
        }
        /// <summary>
        /// Returns the pin name, so string formatting shows the same text as Name.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
        internal ChannelPin(string name, IPinPosition position, string pinRole)
        {
            this.name = name;
            this.position = position;
            this.pinRole = pinRole;
        }

        #endregion Constructors

        #region IPin Members

        public string Id
        {
            get
            {
                return this.position.Id;
            }
        }

        public int LocalNumber
        {
            get
            {
                // The position's pin number is converted to int by an explicit cast.
                return (int)this.position.PinNumber;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        #endregion IPin Members
    }
}
