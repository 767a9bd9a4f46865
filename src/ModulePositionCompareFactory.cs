using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem
{
    /// <summary>
    /// Every application type arranges its positions the same way, so each caller gets a
    /// ModulePositionCompare.
    /// </summary>
    public static class ModulePositionCompareFactory
    {
        public static IModulePositionCompare GetComparer(object configuration, string applicationType)
        {
            return new ModulePositionCompare();
        }
    }
}
