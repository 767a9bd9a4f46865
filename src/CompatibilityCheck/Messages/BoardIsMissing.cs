using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Messages
{
    /// <summary>
    /// Raised when a board listed in the stored setup is not found; reported as module 211/54, code
    /// 1.
    /// </summary>
    public class BoardIsMissing : BaseMessage
    {
        public BoardIsMissing(string board, string slot) : base(Severity.Error)
        {
            ModuleName = "CompatibilityCheck";
            MainModuleNumber = MessageHandlerConstants.mainModuleNo;
            SubModuleNumber = 54;
            MessageCode = 1;
            DialogFormat = DialogFormat.AllUserModesLegacy;

            // The board comes first and the slot second, so the message text must refer to them in
            // that order.
            AddParameter(board);
            AddParameter(slot);
        }
    }
}
