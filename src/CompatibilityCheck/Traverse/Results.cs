/*
 * Result objects that CompatibilityCheck fills while it walks a topology. ParameterResult
 * computes, once in its constructor, which name/value pairs are added, missing or changed.
 * HWObjectResult, BoardResult and ChannelResult build on it and collect children, channels or
 * signals through their Add methods, in the order those calls are made. SignalResult splits two
 * pin lists into pins found only on one side or on both.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Diffs;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Traverse
{
    /// <summary>
    /// Holds the parameter differences computed in the constructor; the three lists are never
    /// changed after construction.
    /// </summary>
    internal class ParameterResult : IParameterResult
    {
        private readonly List<NewParameter> added = new List<NewParameter>();
        private readonly List<ChangedParameter> changed = new List<ChangedParameter>();
        private readonly List<MissingParameter> missing = new List<MissingParameter>();

        /// <summary>
        /// Compares the parameters of both sides; either side may be null, which has none.
        /// </summary>
        internal ParameterResult(IEnumerable<KeyValuePair<string, object>> stored, IEnumerable<KeyValuePair<string, object>> other)
        {
            // Enumerable.ToDictionary throws ArgumentException if one side lists the same
            // parameter name twice.
            Dictionary<string, object> storedValues = ToDictionary(stored);
            Dictionary<string, object> otherValues = ToDictionary(other);
            // Example: stored {A=1, B=2} and other {B=3, C=4} give Missing A=1, Changed B 2→3 and,
            // from the second loop, Added C=4.
            foreach (KeyValuePair<string, object> parameter in storedValues)
            {
                object otherValue;
                if (!otherValues.TryGetValue(parameter.Key, out otherValue))
                {
                    missing.Add(new MissingParameter(parameter.Key, parameter.Value));
                }
                else if (!Equals(parameter.Value, otherValue))
                {
                    // The static object.Equals treats two nulls as equal, but boxed values of
                    // different types, such as int 1 and uint 1, count as changed.
                    changed.Add(new ChangedParameter(parameter.Key, parameter.Value, otherValue));
                }
            }
            foreach (KeyValuePair<string, object> parameter in otherValues)
            {
                if (!storedValues.ContainsKey(parameter.Key))
                {
                    added.Add(new NewParameter(parameter.Key, parameter.Value));
                }
            }
        }

        public IEnumerable<NewParameter> Added
        {
            get { return added; }
        }

        public IEnumerable<MissingParameter> Missing
        {
            get { return missing; }
        }

        public IEnumerable<ChangedParameter> Changed
        {
            get { return changed; }
        }

        private static Dictionary<string, object> ToDictionary(IEnumerable<KeyValuePair<string, object>> parameters)
        {
            // A null side becomes an empty dictionary, so every parameter of the other side is
            // reported as missing or added.
            return parameters == null ? new Dictionary<string, object>() : parameters.ToDictionary(p => p.Key, p => p.Value);
        }
    }

    internal class HWObjectResult : ParameterResult, IHWObjectResult
    {
        private readonly List<IHWObjectResult> children = new List<IHWObjectResult>();

        internal HWObjectResult(IEnumerable<KeyValuePair<string, object>> stored, IEnumerable<KeyValuePair<string, object>> other)
            : base(stored, other)
        {
            // Only a null other side makes the element missing; an empty but non-null parameter
            // set does not.
            IsMissing = other == null;
        }

        public bool IsMissing { get; private set; }

        public IEnumerable<IHWObjectResult> Children
        {
            get { return children; }
        }

        internal void Add(IHWObjectResult child)
        {
            children.Add(child);
        }
    }

    internal class BoardResult : HWObjectResult, IBoardResult
    {
        private readonly List<IChannelResult> channels = new List<IChannelResult>();

        internal BoardResult(string name, uint slot, IEnumerable<KeyValuePair<string, object>> stored,
            IEnumerable<KeyValuePair<string, object>> other)
            : base(stored, other)
        {
            Name = name;
            // The slot number is kept as its decimal string, so slot 3 becomes "3".
            Slot = slot.ToString();
        }

        public string Name { get; private set; }

        public string Slot { get; private set; }

        public IEnumerable<IChannelResult> Channels
        {
            get { return channels; }
        }

        internal void Add(IChannelResult channel)
        {
            channels.Add(channel);
        }
    }

    internal class ChannelResult : ParameterResult, IChannelResult
    {
        private readonly List<ISignalResult> signals = new List<ISignalResult>();

        internal ChannelResult(string address, IEnumerable<KeyValuePair<string, object>> stored,
            IEnumerable<KeyValuePair<string, object>> other)
            : base(stored, other)
        {
            Address = address;
        }

        public string Address { get; private set; }

        public IEnumerable<ISignalResult> Signals
        {
            get { return signals; }
        }

        internal void Add(ISignalResult signal)
        {
            signals.Add(signal);
        }
    }

    internal class SignalResult : ISignalResult
    {
        internal SignalResult(string name, ICollection<string> storedPins, ICollection<string> otherPins)
        {
            Name = name;
            // Except and Intersect work as sets and drop duplicates. Example: stored {P1, P2} and
            // other {P2, P3} give Missing P1, Added P3 and Identical P2.
            Missing = storedPins.Except(otherPins).ToList();
            Added = otherPins.Except(storedPins).ToList();
            Identical = storedPins.Intersect(otherPins).ToList();
        }

        public string Name { get; private set; }

        public IEnumerable<string> Missing { get; private set; }

        public IEnumerable<string> Added { get; private set; }

        public IEnumerable<string> Identical { get; private set; }
    }
}
