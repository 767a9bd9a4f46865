/*
 * Lookup table from module position to structure item, filled through Add, emptied through Reset,
 * and enumerable as positions, items or raw key/value pairs depending on the interface used.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  /// <summary>Representation of all interface elements.</summary>
  internal class TreeItemCollection : ITreeItemCollection
  {
    #region Consts

    #endregion

    #region Fields

    private IDictionary<ModulePosition, IStructureItem> allTreeItems =
      new Dictionary<ModulePosition, IStructureItem>();

    #endregion

    #region Methods

    /// <summary>
    /// Typed enumeration over the keys yields positions only.
    /// </summary>
    public IEnumerator<ModulePosition> GetEnumerator()
    {
      return allTreeItems.Keys.GetEnumerator();
    }

    public IStructureItem GetItem(ModulePosition position)
    {
      IStructureItem item;

      // Unknown positions leave item at null, so callers receive null instead of an exception.
      this.allTreeItems.TryGetValue(position, out item);

      return item;
    }

    internal void Add(ModulePosition position, IStructureItem item)
    {
      // Duplicate positions are ignored: the first item registered for a position stays.
      if (false == this.allTreeItems.ContainsKey(position))
      {
        this.allTreeItems.Add(position, item);
      }
    }

    IEnumerator<IStructureItem> IEnumerable<IStructureItem>.GetEnumerator()
    {
      return this.allTreeItems.Values.GetEnumerator();
    }

    internal void Reset()
    {
      this.allTreeItems.Clear();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      // Non-generic enumeration yields KeyValuePair entries, not positions or items.
      return this.allTreeItems.GetEnumerator();
    }

    #endregion

    #region Properties

    #endregion

    #region IEnumerable Members

    #endregion
  }
}
