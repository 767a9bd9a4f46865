/*
 * Builds an error-severity compatibility message for a parameter given by name and value; unlike
 * the other name parameters here, this name is typed as object.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class ParameterIsMissing : BaseMessage
    {
        public ParameterIsMissing(object name, object value) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            // Code 6 under sub-module 54.
            MessageCode = 6;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            AddParameter(name);
            AddParameter(value);
        }
    }
}
