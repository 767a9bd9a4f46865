/*
 * Detects changes to a configuration's tree and reports them once through TreesChanged. The
 * constructor records the tree root and item collection at that moment; Dispose then compares them
 * with the current state and raises an update event for the present root, or a removal event for
 * the old root when the tree is gone. Handler exceptions are swallowed and all subscribers are
 * dropped afterwards, so the event fires at most once.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Log;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  public class TreesEventBroker : ITreesEventBroker
  {
    #region Fields

    private readonly ILogger logger = LoggerFactory.GetLogger(typeof(TreesEventBroker));

    private ITreeContainer configuration;

    private bool disposed;

    private ITreeItem oldTreeRoot;

    private ICollection<IStructureItem> previousItems;

    #endregion

    #region Construction and Destruction

    public TreesEventBroker(ITreeContainer configuration)
    {
      this.configuration = configuration;
      this.oldTreeRoot = configuration.TreeRoot;
      this.previousItems = configuration.AllTreeItems;
    }

    #endregion

    /// <summary>
    /// Delegate to subscribe for updates on hardware structures.
    /// Inform SCALEXIO / HOS subscribers only,
    /// DataAccessModel is done in TreeWatcher, because it has to wait for a refresh.
    /// </summary>
    public event EventHandler<TreesChangedEventArgs> TreesChanged;

    #region Properties

    public ILogger Logger => this.logger;

    #endregion

    public void Dispose()
    {
      // Guards repeat calls so Fire runs at most once.
      if (!this.disposed)
      {
        this.disposed = true;

        try
        {
          this.Fire();
        }
        catch
        {
          // only possible exception: target exception
        }
        finally
        {
          // Runs even if a handler threw, releasing every subscriber.
          this.TreesChanged = null;
        }
      }
    }

    #region Methods

    protected virtual bool CheckRedrawNecessary()
    {
      // Differing counts, e.g. 4 items now against 5 recorded, mean a redraw without checking
      // membership.
      if (this.configuration.AllTreeItems.Count != this.previousItems.Count)
      {
        return true;
      }

      // Equal counts still need a redraw if any current item is absent from the recorded
      // collection, such as one item replaced by another.
      foreach (IStructureItem item in this.configuration.AllTreeItems)
      {
        if (false == this.previousItems.Contains(item))
        {
          return true;
        }
      }

      return false;
    }

    private void Fire()
    {
      if (this.configuration.TreeRoot != null)
      {
        this.FireTreesEvent(TreeModification.Update);
      }

      // Removal is reported only when a root existed at construction and none exists now.
      if (this.configuration.TreeRoot == null && this.oldTreeRoot != null)
      {
        this.FireTreesRemoveEvent();
      }
    }

    private void FireTreesEvent(TreeModification modification)
    {
      if (this.CheckRedrawNecessary() && (this.TreesChanged != null) && (this.configuration.TreeRoot != null))
      {
        this.Logger.Debug("TreeChanged");
        Dictionary<ITreeItem, TreeModification> changedtrees = new Dictionary<ITreeItem, TreeModification>();
        changedtrees.Add(this.configuration.TreeRoot, modification);
        this.TreesChanged(this, new TreesChangedEventArgs(null, changedtrees));
      }
    }

    private void FireTreesRemoveEvent()
    {
      if (this.CheckRedrawNecessary() && (this.TreesChanged != null) && (this.oldTreeRoot != null))
      {
        this.Logger.Debug("TreeRemoved");
        Dictionary<ITreeItem, TreeModification> changedtrees = new Dictionary<ITreeItem, TreeModification>();
        // The old root is reported because the current one is null.
        changedtrees.Add(this.oldTreeRoot, TreeModification.TreesRemoved);
        this.TreesChanged(this, new TreesChangedEventArgs(null, changedtrees));
      }
    }

    #endregion
  }
}
