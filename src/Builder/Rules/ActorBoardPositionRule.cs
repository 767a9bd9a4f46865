/*
 * Keeps only the lowest-slot DS 2601 position; equal slots keep the first one seen, since
 * replacing needs a strictly smaller slot.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Rules
{
    class ActorBoardPositionRule : PositionRuleBase
    {
        public ActorBoardPositionRule()
            : base(2601)
        {
        }

        protected override bool IsBetter(ModulePosition latestPosition, ModulePosition position)
        {
            return latestPosition.Slot > position.Slot;
        }
    }
}
