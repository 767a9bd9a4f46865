using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.AssemblyLoad;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces;
using torneTec.HostCoreServer.HWSystem.Frame;
using System.Collections.Specialized;

namespace torneTec.HostCoreServer.HWSystem.Configuration
{
    /// <summary>
    /// Implements the IDataDisplayVistor for PSSC.
    /// </summary>
    [DisplayVisitor("PSSC")]
    public class PsscDisplayVisitor : DataDisplayVisitor
    {
        private IRunTask module;

        /// <summary>
        /// The module is injected through the parameter named "ConfigurationElement". While it is
        /// null, property show and hide only gather data and run no tasks.
        /// </summary>
        [Parameter("ConfigurationElement")]
        public IRunTask Module
        {
            get { return this.module; }
            set { this.module = value; }
        }

        /// <summary>
        /// Invokes the module for activating the monitoring
        /// </summary>
        /// <param name="hwObject">The hardware object</param>
        /// <param name="workingNode">The working node</param>
        /// <param name="monitoringType">The monitoring type</param>
        internal static void StartCustomAction(IHardwareObject hwObject, IWorkingNode workingNode, string monitoringType)
        {
            // When hwObject is not an IRunTask nothing runs. Activation runs before execution, and
            // both get the same data.
            IRunTask module = hwObject as IRunTask;
            Dictionary<string, object> data = new Dictionary<string, object>(2);

            data.Add("Monitoring", workingNode);
            data.Add("MonitoringType", monitoringType);
            data.Add("HardwareObject", hwObject);
            if (module != null)
            {
                module.Run("Monitoring.Activation.SelfTest", data);
                module.Run("Monitoring.Execution.SelfTest", data);
            }

        }

        /// <summary>
        /// Invokes the module for deactivating the monitoring
        /// </summary>
        /// <param name="subBlock">The element</param>
        /// <param name="workingValue">The working property</param>
        public override void OnPropertyHide(torneTec.HostCoreServer.SystemConfiguration.ISubBlock subBlock, IWorkingValue workingValue)
        {
            OnPropertyHide(workingValue);
        }

        /// <summary>
        /// Invokes the module for deactivating the monitoring
        /// </summary>
        /// <param name="treeItem">The element</param>
        /// <param name="workingValue">The working property</param>
        public override void OnPropertyHide(torneTec.HostCoreServer.SystemConfiguration.ITreeItem treeItem, IWorkingValue workingValue)
        {
            OnPropertyHide(workingValue);
        }

        /// <summary>
        /// Invokes the module for activating the monitoring
        /// </summary>
        /// <param name="subBlock">The element</param>
        /// <param name="workingValue">The working property</param>
        public override void OnPropertyShow(torneTec.HostCoreServer.SystemConfiguration.ISubBlock subBlock, IWorkingValue workingValue)
        {
            if (subBlock is IRunTask)
                OnPropertyShow(workingValue);
            else
            {
                OnPropertyShow(workingValue);
            }
        }

        /// <summary>
        /// Invokes the module for activating the monitoring
        /// </summary>
        /// <param name="treeItem">The element</param>
        /// <param name="workingValue">The working property</param>
        public override void OnPropertyShow(torneTec.HostCoreServer.SystemConfiguration.ITreeItem treeItem, IWorkingValue workingValue)
        {
            OnPropertyShow(workingValue);
        }

        private static uint GetChannelNo(IConsistentElement element)
        {
            if (element != null)
            {
                // "Channel 3" or "Channel3" yields 3, but only when the element sits directly
                // under the root. Otherwise the search moves to the parent. Reaching null gives 0.
                // Digits beyond the uint range make Convert.ToUInt32 throw OverflowException.
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(element.Name, @"Channel *(?<slot>[0-9]+)");
                if (m.Success && element.Parent == element.Root)
                    return Convert.ToUInt32(m.Groups["slot"].Value);
                else
                    return GetChannelNo(element.Parent);
            }
            else
                return 0;
        }

        private static IWorkingNode GetSystemMonitoringNode(IWorkingElement element)
        {
            if (element != null)
            {
                // Returns the element itself or its nearest ancestor named "System Monitoring" or
                // "Signal Monitoring". The result is null when none exists or when the match is
                // not an IWorkingNode.
                if (element.Name == "System Monitoring" || element.Name == "Signal Monitoring")
                    return element as IWorkingNode;
                else
                    return GetSystemMonitoringNode(element.Parent);
            }
            else
                return null;
        }

        private void OnPropertyHide(IWorkingValue workingValue)
        {
            IWorkingNode monitoring = GetSystemMonitoringNode(workingValue);
            Dictionary<string, object> data = new Dictionary<string, object>(2);

            data.Add("Monitoring", monitoring);
            data.Add("Channel", GetChannelNo(workingValue.ConsistentElement));
            if (Module != null)
            {
                // The execution tasks are stopped before the deactivation task runs, which is the
                // reverse of the order in OnPropertyShow.
                Module.Stop("Monitoring.Execution.Signal Monitoring");
                Module.Stop("Monitoring.Execution.System Monitoring");
                Module.Stop("Monitioring.Execution.Analog");
                Module.Stop("Monitioring.Execution.Digital");
                Module.Run("Monitoring.Deactivation.Analog", data);
            }
            
        }

        private void OnPropertyShow(IWorkingValue workingValue)
        {
            IWorkingNode monitoring = GetSystemMonitoringNode(workingValue);
            Dictionary<string, object> data = new Dictionary<string, object>(2);

            data.Add("Monitoring", monitoring);
            data.Add("Channel", GetChannelNo(workingValue.ConsistentElement));
            if (Module != null)
            {
                // Activation runs first, then the execution tasks. All of them get the same data.
                Module.Run("Monitoring.Activation.Analog", data);
                Module.Run("Monitoring.Execution.Signal Monitoring", data);
                Module.Run("Monitoring.Execution.System Monitoring", data);
                Module.Run("Monitioring.Execution.Analog", data);
                Module.Run("Monitioring.Execution.Digital", data);
            }

        }

        /// <summary>Checks if for given object the layout can be changed</summary>
        /// <param name="position">The id of the object</param>
        protected override bool CanConfigure(ModulePosition position)
        {
            bool result = true;
            // Only "System" positions are excluded from configuration.
            if (position.ModuleType == "System")
                result = false;
            return result;
        }

        /// <summary>
        /// Checks whether the plugin for the module, given by its ID, is installed or not.
        /// </summary>
        public static bool IsPluginInstalled(ModulePosition position, int genericFlags)
        {
            // CreateMask() with no argument returns 1, so bit 0 of genericFlags grants "installed"
            // without asking a loader. For example, flags 3 return true at once, while flags 2
            // fall through to the loader lookup.
            BitVector32 flags = new BitVector32(genericFlags);
            int grantMask = BitVector32.CreateMask();

            if (flags[grantMask])
                return true;

            IPluginLoader loader = null;

            try
            {
                // Any exception while creating the loader counts as "not installed".
                loader = AssemblyLoader.CreateObjectHavingAttribute<IPluginLoader>(
                    new PluginLoaderAttribute(position.Type));
            }
            catch
            {
            }

            bool result = false;

            if (loader != null)
                result = loader.IsPluginInstalled(position);

            return result;
        }

        /// <summary>Gets the layouts for an ISubBlock (e.g. module channel)</summary>
        /// <param name="item">The context of the block  </param>
        /// <param name="oldFirmware">If true, the old layout must be returned.</param>
        protected override LayoutStruct[] DoGetLayouts(ModulePosition item, bool oldFirmware)
        {
            // With old firmware only the default layout is offered.
            if (oldFirmware)
                return new LayoutStruct[] { DefaultLayout };
            else
                return base.DoGetLayouts(item, oldFirmware);
        }

        /// <summary>Gets the device context  </summary>
        /// <param name="id">The id of the object  </param>
        protected override string DisplayContext(ModulePosition id)
        {
            // Flag value 2 leaves bit 0 clear, so a loader is always asked. Positions without an
            // installed plugin are shown as "ReadOnly".
            if (IsPluginInstalled(id, 2))
                return base.DisplayContext(id);
            else
                return "ReadOnly";
        }
    }
}
