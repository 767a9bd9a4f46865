/*
 * Builds an error-severity compatibility message that names a signal and the pins it lacks, with
 * both passed in as strings.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    public class MissingOldPins : BaseMessage
    {
        public MissingOldPins(string signal, string missingPins) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            MessageCode = 8;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            // The signal is added first and the missing pins second, because parameters are
            // matched by position.
            AddParameter(signal);
            AddParameter(missingPins);
        }
    }
}
