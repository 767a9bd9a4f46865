using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  /// <summary>Helper class not intended for external use.</summary>
  internal class SignalFinder : ISignalFinder
  {
    private readonly IModuleConfiguration module;

    /// <summary>Creates a finder for the pins of the given module.</summary>
    internal SignalFinder(IModuleConfiguration module)
    {
      this.module = module;
    }

    /// <summary>
    /// Takes the pins of the module channel, leaving out pins of the given types.
    /// </summary>
    /// <typeparam name="T">Interface type of inner or outer pins.</typeparam>
    /// <param name="pinTypes">The types of the pins to leave out</param>
    /// <param name="channelNo">The channel no of the searched module channel</param>
    /// <returns>A list of search pins.</returns>
    public IList<T> CopyPinsExcludingTypes<T>(uint channelNo, string[] pinTypes) where T : class
    {
      // With the same types, the excluding and including calls split a channel's pins between
      // them. A null or empty type list returns all pins from both calls.
      return CopyPins<T>(channelNo,
        new CompareSignalType(SignalExcludingType),
        pinTypes);
    }

    /// <summary>
    /// Takes the pins of the module channel that have one of the given types.
    /// </summary>
    /// <typeparam name="T">Interface type of inner or outer pins.</typeparam>
    /// <param name="pinTypes">The types of the pins to return</param>
    /// <param name="channelNo">The channel no of the searched module channel</param>
    /// <returns>A list of search pins.</returns>
    public IList<T> CopyPinsIncludingTypes<T>(uint channelNo, string[] pinTypes) where T : class
    {
      return CopyPins<T>(channelNo,
        new CompareSignalType(SignalMatchingType),
        pinTypes);
    }

    private IList<T> CopyPins<T>(uint channelNo, CompareSignalType comparer, string[] pinTypes) where T : class
    {
      List<T> result = new List<T>();
      foreach (IModulePort signal in GetSignals(channelNo, comparer, pinTypes))
      {
        // Ports that do not implement T are dropped without error.
        T pin = signal as T;
        if (pin != null)
          result.Add(pin);
      }
      // The array is a fixed-size IList, so adding to or removing from it throws
      // NotSupportedException.
      return result.ToArray();
    }

    private List<IModulePort> GetSignals(uint channelNo, CompareSignalType comparer, string[] signalTypes)
    {
      List<IModulePort> list = new List<IModulePort>();
      ICollection<IModulePort> signals;
      // Channel 0 selects the module's own ports, and channel n reads Channels[n - 1]. For
      // example, channelNo 3 reads index 2.
      if(channelNo == 0)
        signals = this.module.ModulePorts;
      else
        signals = this.module.Channels[(int)channelNo - 1].ModulePorts;
      foreach (IModulePort signal in signals)
      {
        if (TypeDoesMatch(signal, comparer, signalTypes))
          list.Add(signal);
      }
      return list;
    }

    private bool SignalExcludingType(IModulePort signal, string[] signalTypes)
    {
      return !SignalMatchingType(signal, signalTypes);
    }

    private bool SignalMatchingType(IModulePort signal, string[] signalTypes)
    {
      return Array.Exists<string>(signalTypes,
        delegate(string type)
        {
          // Port types are compared by exact, case-sensitive string equality.
          if (signal.SignalPosition.PortType == type)
            return true;
          return false;
        });
    }

    private bool TypeDoesMatch(IModulePort signal, CompareSignalType comparer, string[] signalTypes)
    {
      bool result = false;
      if ((signalTypes == null) || (signalTypes.Length == 0))
        result = true;
      else
        result = comparer(signal, signalTypes);
      return result;
    }
  }
}
