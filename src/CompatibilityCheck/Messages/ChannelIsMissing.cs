/*
 * Builds an error-severity compatibility message whose only parameter is the given channel
 * address.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class ChannelIsMissing : BaseMessage
    {
        public ChannelIsMissing(string address) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            // Codes 1 to 9 under sub-module 54 each belong to one compatibility message; this one
            // uses 2.
            MessageCode = 2;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            AddParameter(address);
        }
    }
}
