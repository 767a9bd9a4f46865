/*
 * Builds an error-severity compatibility message that carries the identical pins as one parameter,
 * passed as an object rather than a string.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class ConnectionIdentical : BaseMessage
    {
        public ConnectionIdentical(object identicalPins) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            // Code 9 is the highest code used by the compatibility messages in sub-module 54.
            MessageCode = 9;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            AddParameter(identicalPins);
        }
    }
}
