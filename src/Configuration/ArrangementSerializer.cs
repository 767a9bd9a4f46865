/*
 * Keeps the HWConfigCollection passed to its constructor. Its private arrangement members take a
 * serialize node and a sub-block; the deserializing one reads each element's value as a string.
 */
namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.SystemConfiguration;

    internal class ArrangementSerializer
    {
        /// <summary>
        /// Set once in the constructor and not used by the shown members.
        /// </summary>
        private HWConfigCollection conf;

        internal ArrangementSerializer(HWConfigCollection conf)
        {
            this.conf = conf;
        }

        private void DeserializeArrangements(ICoreSerializeNode subNode, ISubBlock block)
        {
            for (int i = 0; i < subNode.Elements.Count; i++)
            {
                string str = (string)subNode.Elements.Item(i).Value;
            }
        }

        private static void SerializeArrangements(ICoreSerializeNode arrangementNode, ISubBlock block)
        {
        }
    }
}
