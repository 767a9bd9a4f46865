/*
 * Maps a module position to the editing class that describes it: the system entry, or a board
 * class picked by DS number. Module types other than System and IONode yield null, so callers must
 * check the result.
 */
using torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.TopologyEditing;

namespace torneTec.HostCoreServer.HWSystem.Builder.Interfaces
{
    public static class TopologyClassFactory
    {
        public static ITopologyClass Get(ModulePosition position)
        {
            switch (position.ModuleType)
            {
                case "System":
                    return new TopologyClass(position);

                case "IONode":
                    // Unknown DS numbers fall back to the generic IO board class.
                    switch (position.DSNumber)
                    {
                        case 2601:
                            return new ActorBoardClass(position);
                        case 2621:
                            return new SensorBoardClass(position);
                        case 2671:
                            return new BusBoardClass(position);
                        default:
                            return new IOBoardClass(position);
                    }
            }

            return null;
        }

        public static ITopologyClass Get(string moduleType)
        {
            // The position only carries the type; for IONode, DS number 0 selects IOBoardClass.
            return Get(new ModulePosition(1, 0, 0, 0, 0, 0, moduleType));
        }
    }
}
