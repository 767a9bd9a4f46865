/*
 * Supplies the display name of a block and is tagged as name provider for PS and SC blocks. It
 * raises Changed when the Name values of the block's sub-blocks change. The constructor subscribes
 * to the ActionEvent of each sub-block's Configuration\GlobalConfiguration\Name value and to the
 * block's own ConfigData for rollbacks. Value events record which name values changed, and Commit
 * events remove them again. Once every recorded value has been committed, Changed fires and
 * tracking resets. A SetValue event whose old and new values differ fires Changed at once, and a
 * rollback discards all pending tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.DataModelActions;
using torneTec.HostCoreServer.HWSystem.DataStorage;

namespace torneTec.HostCoreServer.HWSystem.Configuration.NameProviders
{
    [NameProvider(Type = "PS", ObjectType = "Block")]
    [NameProvider(Type = "SC", ObjectType = "Block")]
    public class BlockNameProvider : INameProvider
    {
        /// <summary>
        /// Tracks changed name values that are not yet committed; BlockChanged is true only after
        /// at least one change was recorded and every recorded value was removed again.
        /// </summary>
        private class BlockChangedWatcher
        {
            /// <summary>
            /// Set by the first recorded change and cleared only by Reset, so Remove alone never
            /// clears it.
            /// </summary>
            private bool blockChanged = false;

            /// <summary>
            /// Holds each distinct sender at most once, because Add ignores a sender that is
            /// already listed.
            /// </summary>
            private List<object> changedValues = new List<object>(); 

            private readonly object syncNameChanged = new object();
            public bool BlockChanged
            {
                get
                {
                    bool result = false;
                    // Example: after Add(a), Add(b) and Remove(a) one entry is left, so the result
                    // is false; after Remove(b) it is true until Reset is called.
                    if (this.blockChanged && this.changedValues.Count == 0)
                    {
                        result = true;
                    }
                    return result;
                }
            }

            public void Add(object changedElement)
            {
                if (false == this.changedValues.Contains(changedElement))
                {
                    this.changedValues.Add(changedElement);
                    this.blockChanged = true;
                }
            }
            /// <summary>
            /// Removing an element that is not in the list changes nothing.
            /// </summary>
            public void Remove(object committedElement)
            {
                this.changedValues.Remove(committedElement);
            }


            public void Reset()
            {
                this.blockChanged = false;
                this.changedValues.Clear();
            }
        }
        
        private readonly BlockChangedWatcher blockChangedWatcher = new BlockChangedWatcher();

        private readonly BlockWrapper item;


        public event EventHandler Changed;

        /// <summary>
        /// Subscribes at once, so only sub-blocks that already have a Name value at this point are
        /// watched.
        /// </summary>
        public BlockNameProvider(BlockWrapper item)
        {
            this.item = item;
            this.InitDataModelAndEvents();
        }

        /// <summary>
        /// Blocks provide no names for single properties, so every property yields an empty string.
        /// </summary>
        public string GetName(string property)
        {
            return "";
        }

        public string GetName()
        {
            return item.InternalName;
        }

        [Action(ActionTarget.Value)]
        [Action(ActionTarget.SetValue)]
        [Action(ActionTarget.Commit)]
        private void ChannelNameChanged(object sender, ActionEventArgs e)
        {

            switch (e.Target)
            {
                case ActionTarget.Value:
                    var changedEvent = e as ValueChangedActionEventArgs;
                    // Only a real change is tracked; Value events with equal old and new values
                    // (per object.Equals), or of another event type, are ignored.
                    if (changedEvent != null && false == Equals(changedEvent.OldValue, changedEvent.NewValue))
                    {
                        this.blockChangedWatcher.Add(sender);
                    }
                    break;
                case ActionTarget.Commit:
                    // Removing the sender before the check lets the last pending commit bring the
                    // count to zero and fire the event.
                    this.blockChangedWatcher.Remove(sender);
                    // Fire BlockChanged event in 2 cases:
                    //      1. A SubBlock's name has commited and changed.
                    //      2. The SubBlocks' Name values are some of the BlockChanges.
                    if (this.blockChangedWatcher.BlockChanged)
                    {
                        FireBlockChangedEvent();
                        // Resetting after firing clears blockChanged, so a later commit fires
                        // nothing until a new change is recorded.
                        this.blockChangedWatcher.Reset();
                    }
                    break;

                case ActionTarget.SetValue:
                    // Fire BlockChanged event in 1 case:
                    //      1. A SubBlock's silently changed its Name value and raised an ActionTarget.SetValue event.
                    if (false == ValueSetEquals(e))
                    {
                        // A SetValue event that is not a ValueSetActionEventArgs also counts as
                        // unequal here, since ValueSetEquals returns false for it.
                        FireBlockChangedEvent();
                    }
                    break;
            }
        }

        /// <summary>
        /// A rollback on the block's own configuration discards pending name changes, so a later
        /// commit cannot fire Changed for edits that were undone.
        /// </summary>
        [Action(ActionTarget.Rollback)]
        private void RolledBack(object sender, ActionEventArgs e)
        {
            var rolledBack = e as RollbackEventArgs;
            if (rolledBack != null)
            {
                this.blockChangedWatcher.Reset();
            }
        }

        /// <summary>
        /// True only for a ValueSetActionEventArgs whose values are equal:
        /// OldValue.Equals(NewValue) when OldValue is set, or both values null. Example: old null
        /// and new "X" give false, and any other event type gives false.
        /// </summary>
        internal static bool ValueSetEquals(ActionEventArgs e)
        {
            var valueSetEvent = e as ValueSetActionEventArgs;
            if (valueSetEvent != null)
            {
                if (valueSetEvent.OldValue != null)
                {
                    return valueSetEvent.OldValue.Equals(valueSetEvent.NewValue);
                }

                if (valueSetEvent.OldValue == null && valueSetEvent.NewValue == null)
                {
                    // Referential equals is ok.
                    return true;
                }
            }
            return false;
        }

        private void DisconnectDataModelAndEvents()
        {
            foreach (ISubBlock subBlock in this.item.SubBlocks)
            {
                IConsistentValue value;
                if (subBlock.ConfigData.TryGetValue(string.Join(
                        '\\'.ToString(),
                        new string[] { "Configuration", "GlobalConfiguration", "Name" }), out value))
                {
                    value.ActionEvent -= this.ChannelNameChanged;
                }
            }
            this.item.ConfigData.ActionEvent -= this.RolledBack;
        }

        /// <summary>
        /// Raises Changed with this provider as sender and empty EventArgs; nothing happens when
        /// there are no subscribers.
        /// </summary>
        private void FireBlockChangedEvent()
        {
            if (this.Changed != null)
            {
                this.Changed(this, new EventArgs());
            }
        }

        private void InitDataModelAndEvents()
        {
            // Sub-blocks with no value at the backslash-joined path
            // Configuration\GlobalConfiguration\Name are skipped and never trigger Changed.
            foreach (ISubBlock subBlock in this.item.SubBlocks)
            {
                IConsistentValue value;
                if (subBlock.ConfigData.TryGetValue(string.Join(
                        '\\'.ToString(),
                        new string[] { "Configuration", "GlobalConfiguration", "Name" }), out value))
                {
                    value.ActionEvent += this.ChannelNameChanged;
                }
            }
            // Rollback events come from the block's own ConfigData, not from its sub-blocks.
            this.item.ConfigData.ActionEvent += this.RolledBack;
        }
    }
}
