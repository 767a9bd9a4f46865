using System;
using System.Runtime.InteropServices;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.HWSystem.DataStorage;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
  /// <summary>Visual representation of one structure in hardware configuration tree.</summary>
  /// <remarks>
  /// <para><see cref="TopologyWrapper"/> is used within the host core server.
  /// </para>
  /// </remarks>
  /// <seealso cref="StructureItem"/>
  /// <implements cref="ITopologyGetter"/>
  public class TopologyWrapper : StructureItem, ITopologyGetter
  {
    #region Consts

    #endregion

    #region Fields

    private readonly HWSystemSpecification application;
    /// <summary>
    /// Stays null until SetTopology is called, so HWTopology returns null before that.
    /// </summary>
    private ITopology topology;
    #endregion

    #region Construction and Destruction

    /// <summary>Creates a new instance of the <see cref="TopologyWrapper"/> class.</summary>
    /// <param name="memento">Containing all relevant informations of object of hardware topology.</param>
    /// <param name="childFinder">Responsible for finding child objects.</param>
    /// <param name="treeItems">Container holding all tree items.</param>
    /// <param name="hwConfig">Hardware configration data (mainly node information) describing behavior of  
    /// some modules.</param>
    /// <param name="application">The application.</param>
    internal TopologyWrapper(IHWMemento memento, IModulePositionCompare childFinder, ITreeItemCollection treeItems,
      HWConfigCollection hwConfig, HWSystemSpecification application)
      : base(memento, childFinder, treeItems, hwConfig)
    {
      this.application = application;
    }

    #endregion

    #region Methods

    #endregion

    #region Properties

    /// <summary>Returns the top configuration component and serves as entry point for all application functionalities.
    /// </summary>
    /// <returns>Configuration proxy instance.</returns>
    public HWSystemSpecification Application
    {
      // The specification is handed to COM callers as an interface pointer.
      [return: MarshalAs(UnmanagedType.Interface)]
      get { return this.application; }
    }

		/// <summary>Internal topology element.</summary>
		/// <value>Complete structure of this topology element.</value>
		public ITopology HWTopology
		{
			get { return this.topology; }
		}
		#endregion

    #region Internal Members

    /// <summary>
    /// Returns null when node is null or is not an IDataModelNode.
    /// </summary>
    internal static IConsistentNode Convert(INode node)
    {
      return (node as IDataModelNode)?.ConsistentNode;
    }

    /// <summary>
    /// Returns null when value is null or is not an IDataModelValue.
    /// </summary>
    internal static IConsistentValue Convert(IValue value)
    {
      return (value as IDataModelValue)?.ConsistentValue;
    }

    /// <summary>
    /// The topology is set after construction and may be replaced by later calls.
    /// </summary>
    internal void SetTopology(ITopology topology)
    {
      this.topology = topology;
    }
    #endregion
  }
}
