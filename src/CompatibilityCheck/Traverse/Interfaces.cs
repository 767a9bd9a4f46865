using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Diffs;

namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Traverse
{
    /// <summary>
    /// How the parameters of an element differ between the stored setup and the other topology.
    /// </summary>
    public interface IParameterResult
    {
        IEnumerable<NewParameter> Added { get; }

        IEnumerable<MissingParameter> Missing { get; }

        IEnumerable<ChangedParameter> Changed { get; }
    }

    /// <summary>
    /// One element of the stored setup; a missing one has no parameter differences or children.
    /// </summary>
    public interface IHWObjectResult : IParameterResult
    {
        bool IsMissing { get; }

        IEnumerable<IHWObjectResult> Children { get; }
    }

    /// <summary>
    /// A board, with its channels in use.
    /// </summary>
    public interface IBoardResult : IHWObjectResult
    {
        string Name { get; }

        string Slot { get; }

        IEnumerable<IChannelResult> Channels { get; }
    }

    public interface IChannelResult : IParameterResult
    {
        string Address { get; }

        IEnumerable<ISignalResult> Signals { get; }
    }

    /// <summary>
    /// The pins a signal is wired to: only in the stored setup, only in the other, or in both.
    /// </summary>
    public interface ISignalResult
    {
        string Name { get; }

        IEnumerable<string> Missing { get; }

        IEnumerable<string> Added { get; }

        IEnumerable<string> Identical { get; }
    }
}
