/*
 * Holds the module numbers and the module name used by message handling, as static fields.
 */
namespace torneTec.HostCoreServer.HWSystem
{
    static class MessageHandlerConstants
    {
        internal static int mainModuleNo = 211;

        internal static int subModuleNo = 13;

        internal static string moduleString = "HWSystem";
    }
}
