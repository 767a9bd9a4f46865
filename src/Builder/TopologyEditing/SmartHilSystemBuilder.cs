/*
 * Implements topology editing for a SmartHil system over a shared HWSystemSpecification and a
 * lazily created TopologyBuilder. Creating the System element seeds a fixed rack, unit, CN,
 * battery control board and CON. Other creations and deletions go straight to the builder, after
 * the topology is cloned if it is online. GetCreatableElementClasses answers what may be added
 * below a parent: attribute-loaded adders propose module positions into a list built with four
 * constraints, optional rules filter them, and the remaining positions become topology classes.
 * Copy, insert, paste and move are not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using torneTec.HostCoreServer.HWSystem.Builder.Adders;
using torneTec.HostCoreServer.HWSystem.Builder.Interfaces;
using torneTec.HostCoreServer.HWSystem.Builder.Rules;
using torneTec.HostCoreServer.HWSystem.Configuration;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.TopologyEditing;

namespace torneTec.HostCoreServer.HWSystem.Builder.TopologyEditing
{
    /// <summary>
    /// This SystemBuilder extension can be used in order to add support for SmartHil of torneTec.
    /// It offers the possibility to add SmartHil boards to an already existing system.
    /// </summary>
    public class SmartHilSystemBuilder : ITopologyBuilder
    {
        /// <summary>
        /// Name of the diagnostic BooleanSwitch; when that switch is enabled, ApplyTornetecRules
        /// skips the rules.
        /// </summary>
        private const string ApplyRulesKey = "HWSystem_SystemBuilder_Rules_Skip";
        /// <summary>
        /// Last slot of the regular board stack, used by SensorBoardAdder and SlotConstraint; slots
        /// 14 and 16 are fixed exceptions.
        /// </summary>
        internal const uint MaxSlotCount = 13;
        private const string System = "System";
        private const string SmartHil = "SmartHil";
        private const string IOChannel = "IOChannel";
        /// <summary>
        /// Adders carrying the SmartHil adder attribute, created once in the constructor and run
        /// for every creatable-classes query.
        /// </summary>
        private IList<IItemAdder> adders;


        /// <summary>
        /// Read it through the TopologyBuilder property, which creates it and resyncs it with
        /// hwSystem.Topology.
        /// </summary>
        private TopologyBuilder builder;
        private readonly HWSystemSpecification hwSystem;
        private IEnumerable<IRule> rules;
        /// <summary>
        /// Cleared in the constructor when the switch is enabled.
        /// </summary>
        private bool applyRules = true;
        private IModulePositionCompare positionCompare = new ModulePositionCompare();

        /// <summary>
        /// Constructor for getting connection to a defined tree structure
        /// </summary>
        /// <param name="hwSystem">TopologySpecification that should be handled</param>
        public SmartHilSystemBuilder(HWSystemSpecification hwSystem)
        {
            this.hwSystem = hwSystem;

            var attr = new AdderAttribute(SmartHil);
            // Loads the item adders marked with the SmartHil attribute, as
            // BatteryControlBoardAdder, FiuAdder and SensorBoardAdder are.
            adders = AssemblyLoader.CreateObjectsHavingAttribute<IItemAdder>(attr);

            // ApplyTornetecRules runs these in this order, each filtering the previous rule's
            // output.
            rules = new IRule[]
            {
                new ActorBoardPositionRule(),
                new BusBoardPositionRule(),
                new SensorBoardPositionRule()
            };

            // The switch is read once here, so toggling it later does not affect an existing
            // builder.
            applyRules = !boolSwitch.Enabled;
        }

        /// <summary>
        /// Copying is not supported; callers always get null.
        /// </summary>
        public ITopologyElement CopyElement(ITopologyElement element, ITopologyElement parent, ITopologyElement follower, bool deepCopy)
        {
            return null;
        }

        public ITopologyElement CreateElement(ITopologyClass topologyClass, ITopologyElement parent, ITopologyElement follower)
        {
            // Only hardware-system classes can be created; anything else yields null without
            // touching the topology.
            var hwSystemClass = topologyClass as TopologyHWSystemClassBase;
            if (hwSystemClass == null)
                return null;

            // Cloning comes before AddElement so an online topology is not changed in place; the
            // new element is then looked up by position in the possibly replaced topology.
            CloneIfOnline();
            AddElement(hwSystemClass);
            return (ITopologyElement)HWSystem.GetTreeItem(hwSystemClass.Position);
        }

        private void AddElement(TopologyHWSystemClassBase hwSystemClass)
        {
            switch (hwSystemClass.Position.ModuleType)
            {
                case System:
                    // Resets the builder and publishes its fresh topology before the fixed
                    // skeleton is added.
                    Init();
                    // Skeleton every new system starts with: a rack, a unit, a CN board and a CON
                    // at slot 1, and the battery control board at slot 16.
                    TopologyBuilder.Add(new ModulePosition(1, 1, 0, 0, 0, 0, "Rack"));
                    TopologyBuilder.Add(new ModulePosition(1, 1, 1, 0, 0, 0, "Unit"));
                    TopologyBuilder.Add(new ModulePosition(1, 1, 1, 1, 1, 2510, "CN"));
                    TopologyBuilder.Add(new ModulePosition(1, 1, 1, 1, 16, BatteryControlBoardAdder.ControlBoardDsNumber, "IONode"));
                    TopologyBuilder.Add(new ModulePosition(1, 1, 1, 1, 1, 0, "CON"));
                    break;
                default:
                    // Any other class is added at the position it carries, with no further check
                    // here.
                    TopologyBuilder.Add(hwSystemClass.Position);
                    break;
            }
        }

        public void DeleteElement(ITopologyElement element)
        {
            // Elements without a module position are silently ignored.
            var idElement = element as IModuleId;
            if (idElement == null)
                return;

            CloneIfOnline();
            TopologyBuilder.Remove(idElement.ModulePosition);
        }

        public ICollection<ITopologyClass> GetCreatableElementClasses(ITopologyElement parent, ITopologyElement follower)
        {
            ICollection<ITopologyClass> result = null;

            var parentAsItem = parent as ITreeItem;
            var parentAsIModuleId = parent as IModuleId;
            var parentIsNull = (parent == null);
            // Items in the Unknown state count as unused and get the special answers below.
            var isUnused = (parentAsItem != null && parentAsItem.State == ItemState.Unknown);

            // With no parent and no topology yet, only a System can be created to start one.
            if (parentIsNull && !DoesTopologyExist() && result == null)
                result = new ITopologyClass[] { TopologyClassFactory.Get(System) };

            // An unused System parent offers System again; an unused element of another type
            // offers nothing.
            if (result == null && isUnused && parentAsIModuleId != null && parentAsIModuleId.ModulePosition.ModuleType == System)
                result = new ITopologyClass[] { TopologyClassFactory.Get(System) };

            if (result == null && isUnused && parentAsIModuleId != null && parentAsIModuleId.ModulePosition.ModuleType != System)
                result = new ITopologyClass[0];

            // A used parent found in the current topology gets the adders' proposals,
            // rule-filtered; positions with no matching topology class are dropped.
            if (parent != null && result == null && !isUnused && parentAsIModuleId != null)
            {
                var hwObj = TopologyBuilder.GetResult().GetHWObject(parentAsIModuleId.ModulePosition);
                if (hwObj != null)
                {
                    var positionList = CreateListOfPossibleElements(hwObj);
                    var filtered = ApplyTornetecRules(positionList);
                    result = CreateTopologyClasses(filtered);
                }
            }

            // Paths that set nothing, such as a null parent while a topology exists, return the
            // shared empty array, so callers never get null.
            result = ReturnDefaultWhenNull(result);
            return result;
        }

        private static ICollection<ITopologyClass> ReturnDefaultWhenNull(ICollection<ITopologyClass> result)
        {
            if (result == null)
                result = DefaultTopologyClassResult;
            return result;
        }

        /// <summary>
        /// Shared empty array; as with any array, adding to it through ICollection throws.
        /// </summary>
        private static readonly ICollection<ITopologyClass> DefaultTopologyClassResult = new ITopologyClass[0];

        private bool DoesTopologyExist()
        {
            return hwSystem.Topology != null;
        }

        /// <summary>
        /// Unused items, Systems, IOChannels, CN boards and elements without a module position can
        /// never be deleted.
        /// </summary>
        public bool IsDeletable(ITopologyElement element)
        {
            var item = element as ITreeItem;
            if (item != null)
            {
                if (item.State == ItemState.Unknown)
                    return false;
            }

            var idElement = element as IModuleId;
            if (idElement == null)
                return false;

            var result = true;
            switch (idElement.ModulePosition.ModuleType)
            {
                case System:
                case IOChannel:
                case "CN":
                    result = false;
                    break;
            }

            return result;
        }

        public bool IsInsertable(ITopologyElement element, ITopologyElement parent, ITopologyElement follower)
        {
            return false;
        }

        public bool IsPasteable(ITopologyElement element, ITopologyElement parent, ITopologyElement follower)
        {
            return false;
        }

        public bool IsMovable(ITopologyElement element, ITopologyElement parent, ITopologyElement follower)
        {
            return false;
        }

        public void MoveElement(ITopologyElement element, ITopologyElement parent, ITopologyElement follower)
        {
        }


        private HWSystemSpecification HWSystem
        {
            get { return hwSystem; }
        }

        /// <summary>
        /// Created on first use, then re-pointed whenever the specification holds a different
        /// topology object than the builder's result, so topologies set elsewhere are picked up.
        /// </summary>
        private TopologyBuilder TopologyBuilder
        {
            get
            {
                if (builder == null)
                {
                    builder = new TopologyBuilder();
                    builder.UpdateTopology(hwSystem.Topology);
                }

                if (builder.GetResult() != hwSystem.Topology)
                {
                    builder.UpdateTopology(hwSystem.Topology);
                }

                return builder;
            }
        }

        private IEnumerable<ModulePosition> ApplyTornetecRules(IEnumerable<ModulePosition> modulePositions)
        {
            var filtered = modulePositions;
            // With rules disabled, positions pass through unfiltered.
            if (applyRules)
            {
                foreach (var rule in rules)
                {
                    filtered = rule.Filter(filtered);
                }
            }

            return filtered;
        }

        /// <summary>
        /// An online topology is not edited in place: the clone becomes both the builder's working
        /// topology and the specification's before any change.
        /// </summary>
        private void CloneIfOnline()
        {
            var topology = TopologyBuilder.GetResult();
            if (topology.Online)
            {
                topology = (ITopology)((ICloneable)topology).Clone();
                TopologyBuilder.UpdateTopology(topology);
                hwSystem.SetTopology(topology);
            }
        }

        /// <summary>
        /// Each adder appends candidate positions for the parent; the builder itself serves as the
        /// adders' prototype container.
        /// </summary>
        private IEnumerable<ModulePosition> CreateListOfPossibleElements(IHardwareObject parent)
        {
            var allPositions = InitializeModuleList();

            foreach (var adder in adders)
            {
                adder.Add(allPositions, parent, TopologyBuilder);
            }

            return allPositions;
        }

        private ModulePositionList InitializeModuleList()
        {
            // Candidates are judged against the existing elements: module type not "Failed", slot
            // range free and inside the stack, FIU only in slot 14, battery control only in slot
            // 16.
            return new ModulePositionList(GetExistingHardwareElements(),
                new IConstraint[]
                {
                    new Constraints.ValidModuleTypeConstraint(),
                    new Constraints.SlotConstraint(), new Constraints.FiuBoardConstraint(),
                    new Constraints.BatteryControlConstraint()
                }, TopologyBuilder);
        }

        /// <summary>
        /// Builds a new list on each call.
        /// </summary>
        private static List<ITopologyClass> CreateTopologyClasses(IEnumerable<ModulePosition> filtered)
        {
            var topologyClasses = new List<ITopologyClass>();
            foreach (var position in filtered)
            {
                var topologyClass = TopologyClassFactory.Get(position);
                if (topologyClass != null)
                {
                    topologyClasses.Add(topologyClass);
                }
            }

            return topologyClasses;
        }

        private ICollection<IHardwareObject> GetExistingHardwareElements()
        {
            return TopologyBuilder.GetResult().GetElements(null);
        }

        /// <summary>
        /// Publishing the builder's fresh topology keeps the two in sync; otherwise the next
        /// TopologyBuilder access would reload the old topology.
        /// </summary>
        private void Init()
        {
            TopologyBuilder.Init();
            var topology = TopologyBuilder.GetResult();
            HWSystem.SetTopology(topology);
        }

        /// <summary>
        /// Static, so all builder instances share one switch, and it exists before any constructor
        /// reads it.
        /// </summary>
        static BooleanSwitch boolSwitch = new BooleanSwitch(ApplyRulesKey, "Disables torneTec rules");
    }
}
