using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces
{
    /// <summary>
    /// Provides methods for torneTec's configuration tool to get display informations for a given Block(ISubBlock) or Structure Item(ITreeItem)
    /// </summary>
    public interface IDataDisplayVisitor
    {
        /// <summary>
        /// Returns all property contexts for subBlock
        /// </summary>
        /// <param name="subBlock">ISubBlock to visit</param>
        /// <returns>A dictionary of all contexts whose key is the context type.</returns>
        IDictionary<string, IConsistentElement> GetContexts(ISubBlock subBlock);
        /// <summary>
        /// Returns all property contexts for the item
        /// </summary>
        /// <param name="treeItem">ConfigData of item to visit</param>
        /// <returns>A dictionary of all contexts whose key is the context type.</returns>
        IDictionary<string, IConsistentElement> GetContexts(ITreeItem treeItem);
        
        /// <summary>
        /// Returns the property context to be displayed for subBlock initially
        /// </summary>
        /// <param name="subBlock">ISubBlock to visit</param>
        /// <returns>The context to be displayed</returns>
        string GetDisplayContext(ISubBlock subBlock);
        /// <summary>
        /// Returns the property context to be displayed for an item in the structure tree initially
        /// </summary>
        /// <param name="treeItem">ConfigData of item to visit</param>
        /// <returns>The context to be displayed</returns>
        string GetDisplayContext(ITreeItem treeItem);

        /// <summary>
        /// Returns an top-to-down ordered list of LayoutStruct that explains how a page should be decorated.
        /// </summary>
        /// <param name="subBlock">The ISubBlock to show the page for</param>
        /// <returns>List of LayoutStruct which describes the order a page is decorated</returns>
        IEnumerable<LayoutStruct> GetLayouts(ISubBlock subBlock);
        /// <summary>
        /// Returns an top-to-down ordered list of LayoutStruct that explains how a page should be decorated.
        /// </summary>
        /// <param name="treeItem">ConfigData of item to visit</param>
        /// <returns>List of LayoutStruct which describes the order a page is decorated</returns>
        IEnumerable<LayoutStruct> GetLayouts(ITreeItem treeItem);

        /// <summary>
        /// Returns the global id of an ISubBlock
        /// </summary>
        /// <param name="subBlock">ISubBlock to visit</param>
        /// <returns>Id as string</returns>
        string GetPreSelectionId(ISubBlock subBlock);

        /// <summary>
        /// Returns the global id of an ConfigData
        /// </summary>
        /// <param name="treeItem">ConfigData to visit</param>
        /// <returns>Id as string</returns>
        string GetPreSelectionId(ITreeItem treeItem);

        /// <summary>
        /// Called when a user wants to hide a workingValue in the gui.
        /// Does not depend on visibility-checks of the value. Will be called for every workingValue that a user wants to be invisible.
        /// </summary>
        void OnPropertyHide(ISubBlock subBlock, IWorkingValue workingValue);

        /// <summary>
        /// Called when a user wants to hide a workingValue in the gui.
        /// Does not depend on visibility-checks of the value. Will be called for every workingValue that a user wants to be invisible.
        /// </summary>
        void OnPropertyHide(ITreeItem treeItem, IWorkingValue workingValue);

        /// <summary>
        /// Called when a user wants to show a workingValue in the gui.
        /// Does not depend on visibility-checks of the value. Will be called for every workingValue that a user wants to be visible.
        /// </summary>
        void OnPropertyShow(ISubBlock subBlock, IWorkingValue workingValue);

        /// <summary>
        /// Called when a user wants to show an workingValue in the gui.
        /// Does not depend on visibility-checks of the value. Will be called for every workingValue that a user wants to be visible.
        /// </summary>
        void OnPropertyShow(ITreeItem treeItem, IWorkingValue workingValue);

        /// <summary>
        /// Returns if The SubBlock is editable.
        /// </summary>
        /// <param name="blockWrapper">The ISubBlock which might be read-only</param>
        bool CanConfigure(BlockWrapper blockWrapper);

        /// <summary>
        /// Returns if The structure item is editable.
        /// </summary>
        /// <param name="structureItem">The IStructureItem which might be read-only</param>
        bool CanConfigure(StructureItem structureItem);

        /// <summary>
        /// Called when the status of the configuration tool changes
        /// </summary>
        void OnConfigurationStatusChanged(ConfigurationStatus status, IConsistentNode node);
    }
}
