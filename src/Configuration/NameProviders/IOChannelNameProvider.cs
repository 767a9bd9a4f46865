/*
 * Names an IO channel from its module position: GetName gives "Channel n", and GetName(property)
 * also answers "Address" with unit, slot and channel.
 */
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    [NameProvider(Type = "IOChannel")]
    public class IOChannelNameProvider : INameProvider
    {
        private readonly IStructureItem channel;

        public IOChannelNameProvider(IStructureItem channel)
		{
	    	this.channel = channel;
		}


        public string GetName(string property)
        {
            // Property names must match exactly and case-sensitively; any other name, null
            // included, yields an empty string.
            switch (property)
            {
                case "Address":
                    return this.CreateAddress();

                case "Name":
                    return this.GetName();

                default:
                    return "";
            }
        }

        public string GetName()
        {
            return string.Format("Channel {0}", this.channel.ModulePosition.Channel);
        }

        private string CreateAddress()
		{
            // The layer is shown as Unit. Example: layer 1, slot 4 and channel 2 give "Unit: 1,
            // Slot: 4, Channel: 2".
            return string.Format("Unit: {0}, Slot: {1}, Channel: {2}", this.channel.ModulePosition.Layer, this.channel.ModulePosition.Slot, this.channel.ModulePosition.Channel);
		}

#pragma warning disable 67
        public event System.EventHandler Changed;
#pragma warning restore 67
    }
}
