using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Builder.Rules
{
    class SensorBoardPositionRule : PositionRuleBase
    {
        private const uint BusSlot = 13;

        public SensorBoardPositionRule()
            : base(2621)
        {
        }

        /// <summary>
        /// Keeps the highest slot other than 13 for DS 2621. Slots 4, 13 and 9 leave 9. Slot 13 is
        /// kept only if no other slot is offered.
        /// </summary>
        protected override bool IsBetter(ModulePosition latestPosition, ModulePosition position)
        {
            return (latestPosition.Slot < position.Slot || latestPosition.Slot == BusSlot) && !(position.Slot == BusSlot);
        }
    }
}
