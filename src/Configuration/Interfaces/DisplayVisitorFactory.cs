/*
 * Resolves the IDataDisplayVisitor for an application. Get asks AssemblyLoader for an object that
 * implements the interface and is marked with a DisplayVisitorAttribute for that application. When
 * no such object is returned, Get hands back a shared no-op visitor. That fallback reports items
 * as not configurable and returns empty contexts, layouts, display contexts and ids. It ignores
 * property show, property hide and status notifications.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces
{
    public static class DisplayVisitorFactory
    {
        /// <summary>
        /// Holds no state, so a single instance can serve every application that has no visitor of
        /// its own.
        /// </summary>
        private class DefaultVisitor : IDataDisplayVisitor
        {
            public bool CanConfigure(BlockWrapper blockWrapper)
            {
                return false;
            }

            public bool CanConfigure(StructureItem structureItem)
            {
                return false;
            }

            public void OnConfigurationStatusChanged(ConfigurationStatus status, IConsistentNode node)
            {
                return;
            }

            /// <summary>
            /// Each read builds a new empty dictionary, so a caller that adds entries to the
            /// returned contexts does not affect later calls or other callers.
            /// </summary>
            private IDictionary<string, IConsistentElement> Contexts => new Dictionary<string, IConsistentElement>();

            /// <summary>
            /// Each read returns a new empty array, so enumerating the layouts yields nothing.
            /// </summary>
            private IEnumerable<LayoutStruct> Layouts => new LayoutStruct[0];

            public IDictionary<string, IConsistentElement> GetContexts(ISubBlock subBlock)
            {
                return this.Contexts;
            }

            public IDictionary<string, IConsistentElement> GetContexts(ITreeItem treeItem)
            {
                return this.Contexts;
            }

            public string GetDisplayContext(ISubBlock subBlock)
            {
                return "";
            }

            public string GetDisplayContext(ITreeItem treeItem)
            {
                return "";
            }

            public IEnumerable<LayoutStruct> GetLayouts(ISubBlock subBlock)
            {
                return this.Layouts;
            }

            public IEnumerable<LayoutStruct> GetLayouts(ITreeItem treeItem)
            {
                return this.Layouts;
            }

            public string GetPreSelectionId(ISubBlock subBlock)
            {
                return "";
            }

            public string GetPreSelectionId(ITreeItem treeItem)
            {
                return "";
            }

            public void OnPropertyHide(ISubBlock subBlock, IWorkingValue workingValue)
            {
                return;
            }

            public void OnPropertyHide(ITreeItem treeItem, IWorkingValue workingValue)
            {
                return;
            }

            public void OnPropertyShow(ISubBlock subBlock, IWorkingValue workingValue)
            {
                return;
            }

            public void OnPropertyShow(ITreeItem treeItem, IWorkingValue workingValue)
            {
                return;
            }
        }
        private const int defaultWaitTime = -1;

        /// <summary>
        /// Shared fallback that Get returns whenever the loader produces no visitor for the
        /// requested application.
        /// </summary>
        private static IDataDisplayVisitor defaultVisitor = new DefaultVisitor();
        public static IDataDisplayVisitor Get(string application)
        {
            // The attribute built here carries the application name that a candidate's own
            // DisplayVisitorAttribute must match.
            IDataDisplayVisitor visitor = AssemblyLoader.CreateObjectHavingAttribute<IDataDisplayVisitor>(new DisplayVisitorAttribute(application));
            // A null result is replaced by the shared fallback, so Get never returns null.
            if (visitor == null)
            {
                visitor = DisplayVisitorFactory.defaultVisitor;
            }
            return visitor;
        }
    }
}
