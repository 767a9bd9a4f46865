/*
 * Keeps only the highest-slot DS 2671 position; equal slots keep the first one seen, since
 * replacing needs a strictly larger slot.
 */
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Rules
{
    class BusBoardPositionRule : PositionRuleBase
    {
        public BusBoardPositionRule()
            : base(2671)
        {
        }

        protected override bool IsBetter(ModulePosition latestPosition, ModulePosition position)
        {
            return latestPosition.Slot < position.Slot;
        }
    }
}
