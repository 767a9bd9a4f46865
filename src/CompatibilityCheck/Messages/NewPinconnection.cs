/*
 * Builds an error-severity compatibility message that names a signal and the pins added to it,
 * with both passed as strings.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class NewPinconnection : BaseMessage
    {
        public NewPinconnection(string signal, string addedPins) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            MessageCode = 7;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            // The order is signal, then added pins, which is the same shape as the missing-pins
            // message under code 8.
            AddParameter(signal);
            AddParameter(addedPins);
        }
    }
}
