/*
 * Exposes an HWSystemSpecification through a read-only property named Get.
 */
namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces
{
    public interface IConfigurationGetter
    {
        HWSystemSpecification Get { get; }
    }
}
