/*
 * Carries a module position together with a selected flag that is fixed at construction and read
 * through Selected.
 */
namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    using torneTec.HostCoreServer.HWSystem.Frame;

    internal class ChannelSelectionEventArgs : ModulePositionEventArgs
    {
        private readonly bool selected;
        #region Constructors

        internal ChannelSelectionEventArgs(ModulePosition position, bool selected)
            : base(position)
        {
            this.selected = selected;
        }

        #endregion Constructors

        #region Properties

        public bool Selected
        {
            get
            {
                return this.selected;
            }
        }

        #endregion Properties
    }
}
