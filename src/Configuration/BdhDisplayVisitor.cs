using torneTec.HostCoreServer.AssemblyLoad;
using torneTec.HostCoreServer.HWSystem.Builder.Adders;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  /// <summary>
  /// Implements the IDataDisplayVistor for BDH.
  /// </summary>
  [DisplayVisitor("BDH")]
  public class BdhDisplayVisitor : DataDisplayVisitor
  {
    /// <summary>
    /// Creates the layout for the given position
    /// </summary>
    /// <param name="position">The module position</param>
    protected override LayoutStruct[] DoAddLayout(ModulePosition position)
    {
      // Every position gets the same IOBoard layout.
      return new LayoutStruct[] { new LayoutStruct("SmartHil_IOBoard", "IOBoard") };
    }

    /// <summary>
    /// Determines which elements must be in the global context.
    /// </summary>
    /// <param name="treeItem">The tree item for which the contexts are determined.</param>
    /// <param name="adder">The delegate to add a context.</param>
    protected override void AddContexts(ITreeItem treeItem, ContextAdder adder)
    {
      // Contexts are added only for tree items that implement ITopologyGetter and have a topology.
      ITopologyGetter getter = treeItem as ITopologyGetter;
      if (getter != null && getter.HWTopology != null)
        AddTopologyContexts(getter.HWTopology, adder);
    }

    /// <summary>Gets the layouts for an ISubBlock (e.g. module channel)</summary>
    /// <param name="item">The context of the block  </param>
    /// <param name="oldFirmware">This parameter is ignored.</param>
    protected override LayoutStruct[] DoGetLayouts(ModulePosition item, bool oldFirmware)
    {
      switch(item.ModuleType)
      {
        case "System":
          // "System" gets its own layout. Other types use the base layouts, and oldFirmware makes
          // no difference here.
          return new LayoutStruct[] { new LayoutStruct("SmartHilSystem.layout", "System") };
      }
      return base.DoGetLayouts(item, oldFirmware);
    }

    private static void AddTopologyContexts(ITopology topology, ContextAdder adder)
    {
      foreach (IHardwareObject ioNode in topology.GetElements("IONode"))
      {
        // Only the first IONode with DSNumber 2901 becomes the "BatteryControl" context. The casts
        // throw InvalidCastException for elements that are not IHWSystemTreeItem.
        if (ioNode.ModulePosition.DSNumber == BatteryControlBoardAdder.ControlBoardDsNumber)
        {
          IConsistentElement dm = GetDataModelNode(((IHWSystemTreeItem)ioNode).Properties);
          adder("BatteryControl", dm);
          break;
        }
      }
      foreach (IHardwareObject cn in topology.GetElements("CN"))
      {
        IConsistentElement dm = GetDataModelNode(((IHWSystemTreeItem)cn).Properties);
        // Every CN is passed under the same key "CN". How repeats are handled depends on the
        // adder.
        adder("CN", dm);
      }

    }
  }
}
