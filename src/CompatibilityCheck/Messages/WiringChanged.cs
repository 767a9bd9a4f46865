/*
 * Builds an error-severity compatibility message with two positional parameters, the first a
 * string and the second any object.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class WiringChanged : BaseMessage
    {
        public WiringChanged(string param1, object param2) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            // Code 3 under sub-module 54, the sub-module that all of these compatibility messages
            // share.
            MessageCode = 3;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            AddParameter(param1);
            AddParameter(param2);
        }
    }
}
