/*
 * Builds an error-severity compatibility message with three parameters: a parameter name, its
 * value and the value it changed to.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class ParameterChanged : BaseMessage
    {
        public ParameterChanged(string name, object value, object changedValue) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            MessageCode = 4;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            // The parameters go in as name, old value, then changed value, so the message text
            // sees them in those positions.
            AddParameter(name);
            AddParameter(value);
            AddParameter(changedValue);
        }
    }
}
