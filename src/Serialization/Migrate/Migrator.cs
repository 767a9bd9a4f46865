namespace torneTec.HostCoreServer.HWSystem.Serialization.Migrate
{
    /// <summary>
    /// Older versions wrote the selection and the module blocks into one "HWSystem" node below
    /// the node they were given; the current layout holds them in the given node itself.
    /// </summary>
    public class Migrator
    {
        internal const string OldRootName = "HWSystem";

        /// <summary>
        /// The node that holds the selection (child 0) and the module blocks (child 1).
        /// </summary>
        internal ICoreSerializeNode Migrate(ICoreSerializeNode node)
        {
            ICoreSerializeNode first = node.Nodes.Item(0);
            return first.Name == OldRootName ? first : node;
        }
    }
}
