using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.HWSystem.Factory;
using torneTec.HostCoreServer.HWSystem.DataStorage;
using torneTec.HostCoreServer.AssemblyLoad;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  /// <summary>Visual representation of one structure in hardware configuration tree.</summary>
  /// <remarks>
  /// <para><see cref="StructureItem"/> is used within the host core server.
  /// </para>
  /// </remarks>
  /// <implements cref="ITreeItem"/>
  /// <implements cref="IStructureItem"/>
  /// <implements cref="IModuleId"/>
  /// <implements cref="IAdapterPlugin"/>
  [ComVisible(true)]
  public class StructureItem : ITreeItem, IStructureItem, IModuleId, IAdapterPlugin, TopologyEditing.ITopologyElement
  {
    #region Consts

    #endregion

    #region Fields

    private readonly IModulePositionCompare childFinder;

    private readonly HWConfigCollection hwConfig;

    /// <summary>
    /// Default Id provider of structureitem. Null if no provider is needed, for example for structures.
    /// </summary>
    private readonly INameProvider nameProvider;

    /// <summary>
    /// Static position of this item. Used to identify the item and to show it on INTERFACE's tree.
    /// </summary>
    private readonly ModulePosition position;

    /// <summary>
    /// Guards only the lazy creation of the display visitor.
    /// </summary>
    private readonly object syncRoot = new object();

    /// <summary>
    /// Delegate used when something on this item changes.
    /// </summary>
    public event EventHandler RefreshDisplay;

    /// <summary>
    /// Internal name of this item.
    /// </summary>
    private string name;

    /// <summary>
    /// Built on first use from hwConfig and dropped by Update, so the next access rebuilds it from
    /// current data.
    /// </summary>
    private IDataDisplayVisitor displayVisitor;

    /// <summary>State of this item.</summary>
    private ItemState state;

    /// <summary>
    /// Holds the node from the last memento whose Properties was an IDataModelNode, and stays null
    /// until such a memento arrives.
    /// </summary>
    private IConsistentNode topologyData;

    /// <summary>
    /// Container which holds all tree items.
    /// </summary>
    private readonly ITreeItemCollection treeItemContainer;

    #endregion

    #region Construction and Destruction

    /// <summary>Creates a new instance of the <see cref="StructureItem"/> class.</summary>
    /// <param name="memento">Containing all relevant informations of object of hardware topology.</param>
    /// <param name="childFinder">Responsible for finding child objects.</param>
    /// <param name="treeItems">Container holding all tree items.</param>
    /// <param name="hwConfig">Hardware configration data (mainly node information) describing behavior of  
    /// some modules.</param>
    internal StructureItem(IHWMemento memento, IModulePositionCompare childFinder, ITreeItemCollection treeItems,
      HWConfigCollection hwConfig)
    {
      this.treeItemContainer = treeItems;
      this.childFinder = childFinder;
      this.hwConfig = hwConfig;
      // The position must be set before the name provider is created, because the factory reads
      // ModulePosition.
      this.position = memento.ModulePosition;
      // The factory receives this item before Update has run, so name and properties are still
      // null at that point.
      this.nameProvider = NameProviderFactory.Create(this.ModulePosition.ModuleType, this);

      // Update runs last and fills in the name and properties from the memento.
      this.Update(memento);
    }

    #endregion

    #region Methods

    /// <summary>Sets the internal state of the item.</summary>
    /// <param name="state">The state.</param>
    internal void SetState(ItemState state)
    {
      this.state = state;
    }

    #endregion

    #region Properties

    /// <summary>The component type.</summary>
    /// <value>Type of the component.</value>
    public ComponentType Component
    {
      get
      { // only HwSystem needed here.
        return ComponentType.HwSystem;
      }
    }

    /// <summary>
    /// Each access may create the display visitor, which reads hwConfig.
    /// </summary>
    public IDictionary<string, IConsistentElement> Contexts { [return: MarshalAs(UnmanagedType.Interface)] get { return this.DisplayVisitor.GetContexts(this); } }

    /// <summary>Display context is used for GUI properties, online status, twin line etc.</summary>
    /// <value>Returns a unique name based on binary import path.</value>
    public string DisplayContext { [return: MarshalAs(UnmanagedType.BStr)] get { return this.DisplayVisitor.GetDisplayContext(this); } }

    /// <summary>Returns the existing COM interface. Used in COM proxy object only.</summary>
    /// <value>The existing block.</value>
    /// <returns>The first block this item controls.</returns>
    public IBlock ExistingBlock { [return: MarshalAs(UnmanagedType.Interface)] get { return this.ConfigElement; } }

    /// <summary>Gets a list with the single existing block.</summary>
    /// <value>List containing the block of this item.</value>
    /// <returns>List containing the block of this item. The list is empty if no block exists.</returns>
    public System.Collections.IList ExistingBlocks
    {
      get
      {
        // An empty array is returned rather than null, so the list holds zero or one block. Each
        // access looks the block up in hwConfig.
        if (null == this.ExistingBlock)
        {
          return new object[] { };
        }
        return new object[] { this.ExistingBlock };
      }
    }

    /// <summary>Returns the internal name of this node.</summary>
    /// <value>Internal name of this node.</value>
    public string InternalName { [return: MarshalAs(UnmanagedType.BStr)] get { return this.name; } }

    /// <summary>Configurable objects implement this interface.</summary>
    /// <value>
    /// 	<c>true</c> if this instance is configurable; otherwise, <c>false</c>.
    /// </value>
    /// <returns>True if object can be configured, false otherwise.</returns>
    public bool IsConfigurable
    {
      get
      {
        return true;
      }
    }

    public IEnumerable<LayoutStruct> Layouts { [return: MarshalAs(UnmanagedType.Interface)] get { return this.DisplayVisitor.GetLayouts(this); } }

    public ModulePosition ModulePosition
    {
      [return: MarshalAs(UnmanagedType.Struct)]
      get
      {
        return this.position;
      }
    }

    /// <summary>Gets the internal name or using <see cref="NameProvider"/> to get readable name.</summary>
    /// <value>The name of the item.</value>
    /// <returns>Name of the item, which is readable for user.</returns>
    public string Name
    {
      get
      {
        // Without a name provider, the internal name from the last memento is shown.
        if (null == this.NameProvider)
        {
          return this.name;
        }
        return this.NameProvider.GetName();
      }
    }

    /// <summary>Return the item's parent. Will be null if the item is the topmost element in the tree.</summary>
    /// <value>The parent item.</value>
    /// <returns>The tree item which is the parent of this item or null if the item is the topmost element in the
    /// tree.</returns>
    public ITreeItem Parent
    {
      get
      {
        // GetParent yields null for the topmost item. GetItem can also yield null if the parent
        // position has no registered item.
        ModulePosition position = this.ChildFinder.GetParent(this.TreeItemContainer, this.position);

        return (position != null) ? this.TreeItemContainer.GetItem(position) : null;
      }
    }

    /// <summary>Id which is used by INTERFACE to preselect elements when refreshing their trees.</summary>
    /// <value>Preselection id used by INTERFACE.</value>
    /// <returns>String to identify the item.</returns>
    public string PreSelectionId { [return: MarshalAs(UnmanagedType.BStr)] get { return this.DisplayVisitor.GetPreSelectionId(this); } }

    public IConsistentNode Properties { [return: MarshalAs(UnmanagedType.Interface)] get { return this.topologyData; } }

    /// <summary>State of this item.</summary>
    /// <value>State of the item.</value>
    /// <returns>State of this item e.g. exists, not exists.</returns>
    public ItemState State
    {
      [return: MarshalAs(UnmanagedType.SysInt)]
      get
      {
        return this.state;
      }
    }

    /// <summary>Returns a list of sub items.</summary>
    /// <value>Collection with child items.</value>
    /// <returns>Collection with child items.</returns>
    public IList<IStructureItem> SubItems
    {
      [return: MarshalAs(UnmanagedType.Interface)]
      get
      {
        // The child list is queried and a new array built on every access. An entry is null where
        // a child position has no item in the container.
        IList<ModulePosition> childs = this.ChildFinder.GetDirectSubelements(this.TreeItemContainer, this.position);
        IStructureItem[] items = new IStructureItem[childs.Count];

        for (int x = 0; x < childs.Count; x++)
        {
          items[x] = this.TreeItemContainer.GetItem(childs[x]);
        }
        return items;
      }
    }

    /// <summary>Collection of sub items.</summary>
    /// <value>Collection of sub items.</value>
    [System.Runtime.InteropServices.ComVisible(false)]
    public System.Collections.ICollection SubTreeItems
    {
      // Marshalled as a SafeArray of IUnknown. This property is hidden from COM even though the
      // class is visible.
      [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]
      get
      {
        IList<ModulePosition> childs = this.ChildFinder.GetDirectSubelements(this.TreeItemContainer, this.position);
        ITreeItem[] items = new ITreeItem[childs.Count];

        for (int x = 0; x < childs.Count; x++)
        {
          items[x] = this.TreeItemContainer.GetItem(childs[x]);
        }
        return items;
      }
    }

    /// <summary>Returns internal collection with all tree items of this host core server.</summary>
    /// <value>Collection of all tree items.</value>
    public ITreeItemCollection TreeItemContainer
    {
      [return: MarshalAs(UnmanagedType.Interface)]
      get
      {
        return this.treeItemContainer;
      }
    }

    /// <summary>Gets the type of this structure item, like board, channel etc.</summary>
    /// <value>The type of the tree item.</value>
    /// <returns>String representing the type of this item.</returns>
    public string TreeItemType { [return: MarshalAs(UnmanagedType.BStr)] get { return this.position.ModuleType; } }

    private IDataDisplayVisitor DisplayVisitor
    {
      get
      {
        // The lock ensures concurrent callers create and configure only one visitor per cache
        // cycle.
        lock (this.syncRoot)
        {
          if (null == this.displayVisitor)
          {
            // The visitor is chosen by the application, then given this position's hardware object
            // as its configuration element before first use.
            this.displayVisitor = DisplayVisitorFactory.Get(this.hwConfig.Application);

            IHardwareObject hardware = this.hwConfig.GetTopologyObject(this.ModulePosition);

            PropertySetter.Set(this.displayVisitor, ParameterCreator.Create
              .Add("ConfigurationElement", hardware)
              .Finish);
          }
          return this.displayVisitor;
        }
      }
    }

    #endregion

    #region Internal Members

    protected HWConfigCollection HwConfig
    {
      get { return this.hwConfig; }
    }

    /// <summary>Internal getter method of <see cref="NameProvider"/>.</summary>
    /// <value>The name provider.</value>
    /// <returns>Name provider of this structure item.</returns>
    protected INameProvider NameProvider
    {
      get { return this.nameProvider; }
    }

    private IModulePositionCompare ChildFinder
    {
      get { return this.childFinder; }
    }

    private BlockWrapper ConfigElement
    {
      get
      {
        return this.hwConfig.GetConfigElement(this.position);
      }
    }

    #endregion

    #region ITopologyElement Members

    /// <summary>Returns true if the node can be configured. False otherwise.</summary>
    /// <param name="selectedItem">The item which is currently selected in the UI.</param>
    /// <returns>True if the selected item (or the context) is configurable.</returns>
    public bool CanConfigure(object selectedItem)
    {
      // Only a null selection or this item itself can be configured here. Any other selection
      // returns false without asking the visitor.
      if (selectedItem != null && selectedItem != this)
      {
        return false;
      }
      return this.DisplayVisitor.CanConfigure(this);
    }

    /// <summary>Create the provided IConfigElement.</summary>
    /// <param name="arrangement">The arrangement to use.</param>
    /// <param name="follower">Block to be created.</param>
    /// <returns>The resulting block.</returns>
    public IBlock Create(IArrangement arrangement, IBlock follower)
    {
      return null;
    }

    #endregion

    #region ITreeItem Members

    /// <summary>Gets the topology class.</summary>
    /// <returns>For structure topology it may be fix IOSlot.</returns>
    public TopologyEditing.ITopologyClass GetTopologyClass()
    {
      return Builder.Interfaces.TopologyClassFactory.Get(this.ModulePosition);
    }

    /// <summary>Return <c>true</c> if a block can be created for this <see cref="T:torneTec.HostCoreServer.SystemConfiguration.ITreeItem"/>.</summary>
    /// <returns>Returns <c>true</c> if the the block is creatable; otherwise <c>false</c>.</returns>
    public bool IsBlockCreatable()
    {
      // Structure items never offer block creation.
      return false;
    }

    public void OnConfigurationStatusChanged(ConfigurationStatus status)
    {
      // The root is passed on only when Properties is set and its root is an IConsistentNode,
      // otherwise as null.
      this.DisplayVisitor.OnConfigurationStatusChanged(status, this.Properties?.Root as IConsistentNode);
    }

    /// <summary>Called when a property is hidden.</summary>
    /// <param name="workingValue">The working copy.</param>
    public void OnPropertyHide(IWorkingValue workingValue)
    {
      this.DisplayVisitor.OnPropertyHide(this, workingValue);
    }

    /// <summary>Called when a property is shown.</summary>
    /// <param name="workingValue">The working copy.</param>
    public void OnPropertyShow(IWorkingValue workingValue)
    {
      this.DisplayVisitor.OnPropertyShow(this, workingValue);
    }

    public override string ToString()
    {
      // The text is the position, not the display name.
      return this.position.ToString();
    }

    /// <summary>Tries to get the pre-selection id. If this method returns true this <see cref="ITreeItem"/> is
    /// preselectable by the <see cref="T:torneTec.HostCoreServer.SystemConfiguration.ITreeItemFactory"/> using a custom
    /// strategy.</summary>
    /// <param name="selectedItem">The item which is currently selected in the UI.</param>
    /// <param name="preSelectionId">Pre selection id used by TreeView.Restore method.</param>
    /// <returns>True if <see cref="ITreeItemFactory"/> should use a customized way to find preselectable items.
    /// </returns>
    public bool TryGetPreSelectionId(object selectedItem, out string preSelectionId)
    {
      preSelectionId = null;
      // Returning false makes the factory use its standard preselection strategy.
      return false;   // use standard strategy
    }

    #endregion

    #region IUpdateInformation Members

    /// <summary>Updates all contained data from the passed memento.</summary>
    /// <param name="memento">Contains all required data to update the structure item.</param>
    public virtual void Update(IHWMemento memento)
    {
      // The name is always overwritten. The properties change only when the memento carries an
      // IDataModelNode, so other mementos keep the previous ones.
      this.name = memento.Name;

      if (memento.Properties is IDataModelNode properties)
      {
        this.topologyData = properties.ConsistentNode;
      }

      // Dropping the cached visitor forces it to be rebuilt with the updated data on next access.
      lock (this.syncRoot)
      {
        this.displayVisitor = null;
      }
    }

    #endregion

    #region Conditional Members

    #endregion

    #region Invariant

    /// <summary>
    /// Calls are removed from builds without the DEBUG symbol.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    private void CheckInvariant()
    {
    }

    #endregion
  }
}
