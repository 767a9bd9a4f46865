/*
 * Acts as a tree root for one library system that only groups child items. Its name and item type
 * are the system string, its state is always consistent and it reports the topology component. It
 * has no block, properties or parent and cannot create blocks, so Create returns null and
 * IsBlockCreatable false. SubTreeItems exposes the live child list rather than a copy.
 */
using torneTec.HostCoreServer.SystemConfiguration;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.HWLib
{
    class HWLibRootItem : ITreeItem
    {
        /// <summary>
        /// Filled only through Add, in call order.
        /// </summary>
        private readonly List<ITreeItem> childs = new List<ITreeItem>();
        private readonly string system;

        internal HWLibRootItem(string system)
        {
            this.system = system;
        }

        public ComponentType Component
        {
            get
            {
                return ComponentType.Topology;
            }
        }

        public IBlock ExistingBlock
        {
            get
            {
                return null;
            }
        }

        public System.Collections.IList ExistingBlocks
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return system;
            }
        }

        public ITreeItem Parent
        {
            get
            {
                return null;
            }
        }

        public IConsistentNode Properties
        {
            get
            {
                return null;
            }
        }

        public ItemState State
        {
            get
            {
                return ItemState.Consistent;
            }
        }

        public System.Collections.ICollection SubTreeItems
        {
            get
            {
                return childs;
            }
        }

        public string TreeItemType
        {
            get
            {
                return system;
            }
        }

        public IBlock Create(IArrangement arrangement, IBlock follower)
        {
            return null;
        }

        public bool IsBlockCreatable()
        {
            return false;
        }

        /// <summary>
        /// Appends without checking for duplicates or null.
        /// </summary>
        internal void Add(ITreeItem item)
        {
            childs.Add(item);
        }
    }
}
