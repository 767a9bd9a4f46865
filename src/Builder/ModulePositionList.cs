/*
 * Collects module positions that pass every constraint, checked against the objects already in use
 * and the prototype container given at construction. A position already held, by its own equality,
 * is dropped before any constraint is asked, and kept positions enumerate in the order they were
 * added.
 */
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using System;
using System.Collections;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Builder
{
    class ModulePositionList : IAdderList, IEnumerable<ModulePosition>
    {
        private readonly IEnumerable<IConstraint> constraints;
        private readonly IPrototypeContainer prototypes;
        private readonly List<ModulePosition> positions = new List<ModulePosition>();
        private readonly IEnumerable<IHardwareObject> usedObjects;

        internal ModulePositionList(IEnumerable<IHardwareObject> usedObjects, IEnumerable<IConstraint> constraints,
            IPrototypeContainer prototypes)
        {
            this.usedObjects = usedObjects;
            this.constraints = constraints;
            this.prototypes = prototypes;
        }

        public void Add(ModulePosition position)
        {
            if (!positions.Contains(position))
            {
                var accepted = true;
                foreach (var constraint in constraints)
                {
                    // Once one constraint rejects, the && skips IsValidPosition for the rest of
                    // the loop; with no constraints every new position is accepted.
                    accepted = accepted && constraint.IsValidPosition(position, usedObjects, prototypes);
                }

                if (accepted)
                {
                    positions.Add(position);
                }
            }
        }

        public IEnumerator<ModulePosition> GetEnumerator()
        {
            return positions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return positions.GetEnumerator();
        }
    }
}
