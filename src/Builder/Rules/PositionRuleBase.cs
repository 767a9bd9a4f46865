/*
 * Reduces positions to at most one of a given DS number, chosen by the subclass's IsBetter, and
 * passes all others through. Filtering is lazy, so nothing runs until the result is enumerated.
 */
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Builder.Rules
{
    abstract class PositionRuleBase : IRule
    {
        private readonly uint dsNumber;

        protected PositionRuleBase(uint dsNumber)
        {
            this.dsNumber = dsNumber;
        }

        public IEnumerable<ModulePosition> Filter(IEnumerable<ModulePosition> positions)
        {
            return FilterPositions(positions);
        }

        private IEnumerable<ModulePosition> FilterPositions(IEnumerable<ModulePosition> unfilteredPositions)
        {
            ModulePosition latestPosition = null;

            // Other DS numbers are yielded in input order; the kept match comes last, after the
            // input ends. Example: slots 3 and 5 of the rule's DS plus one other module yield the
            // other module, then the winner.
            foreach (var position in unfilteredPositions)
            {
                if (position.DSNumber == dsNumber)
                {
                    if (latestPosition == null || IsBetter(latestPosition, position))
                    {
                        latestPosition = position;
                    }
                }
                else
                {
                    yield return position;
                }
            }

            if (latestPosition != null)
            {
                yield return latestPosition;
            }
        }

        protected abstract bool IsBetter(ModulePosition latestPosition, ModulePosition position);
    }
}
