/*
 * Declares building pins from a signal memento and looking up the role name of a pin.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces
{
    internal interface IPinContainer
    {
        ICollection<IPin> Create(ISignalMemento signal);
        string GetRole(IPin pin);
    }
}
