/*
 * Creates channel pins for the signals connected to a memento's pin and caches them by pin id, so
 * repeated Create calls hand back the same IPin objects for the same pin.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    internal class PinContainer : IPinContainer
    {
        private readonly HWConfigCollection hwConfig;
        private Dictionary<string, IPin> pins = new Dictionary<string, IPin>();

        internal PinContainer(HWConfigCollection hwConfig)
        {
            this.hwConfig = hwConfig;
        }

        public ICollection<IPin> Create(ISignalMemento signalMemento)
        {
            // The result has one entry per connected signal; a new ChannelPin takes the signal's
            // name and pin but the type of the memento's pin.
            ICollection<ISignal> signals = hwConfig.GetConnectedPins(signalMemento.Pin);
            IPin[] result = new IPin[signals.Count];
            int i = 0;
            foreach (ISignal signal in signals)
            {
                IPin newPin;
                if (!pins.TryGetValue(signal.Pin.Id, out newPin))
                {
                    newPin = new ChannelPin(signal.Name, signal.Pin, signalMemento.Pin.Type);
                    pins.Add(signal.Pin.Id, newPin);
                }
                result[i] = newPin;
                i++;
            }
            return result;
        }

        public string GetRole(IPin pin)
        {
            // Returns an empty string for any pin that is not a ChannelPin.
            string result = "";
            ChannelPin chPin = pin as ChannelPin;
            if (chPin != null)
            {
                result = chPin.PinRole;
            }
            return result;
        }
    }
}
