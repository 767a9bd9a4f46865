/*
 * Builds an error-severity compatibility message that reports a parameter by name together with
 * its value, which may be any object.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class NewParameter : BaseMessage
    {
        public NewParameter(string name, object value) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            // Code 5 keeps this message apart from the other sub-module 54 compatibility messages.
            MessageCode = 5;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            AddParameter(name);
            AddParameter(value);
        }
    }
}
