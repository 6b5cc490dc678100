namespace FeatureAoc
{
    using Utility;

    using CommLayer;
    using DeviceLayerInterface;

    using FeatureGenerics;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;

    using NetworkLayout;

    /// <summary>
    /// Represents the concrete of Feature AOC.
    /// </summary>
    public class FeatureAoc : IFeaturePlugin
    {
        /// <summary>Gets feature Id.</summary>
        public string FeatureId
        {
            // Taken from the shared FeatureSet, so the plug-in id matches the id given to the view
            // model.
            get { return FeatureSet.Aoc.FeatureId; }
        }

        /// <summary>
        /// Gets the specified script
        /// </summary>
        /// <param name="scriptId">Script type</param>
        /// <param name="commManager">Communication manager</param>
        /// <param name="specialParametersObject">Special parameters for read</param>
        /// <returns>The script, or null if the script type is unknown.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // Each known script id returns a new script bound to the given communication manager.
            if(scriptId == PluginRegistry.ReadFromDeviceScriptId)
            {
                return new BooleanFeatureAccess(commManager);
            }
            else if(scriptId == PluginRegistry.ValidateDataScriptId)
            {
                return new AocEnableAccess(commManager);
            }
            else if(scriptId == PluginRegistry.SaveToParameterMemoryScriptId)
            {
                return new ValueFeatureAccess(commManager);
            }
            else if(scriptId == PluginRegistry.WriteToDeviceScriptId)
            {
                return new AocPwmHandler(commManager);
            }
            // Unknown script ids give null, so callers must check before running a script.
            return null;
        }

        /// <summary>
        /// Gets the specified view model
        /// </summary>
        /// <param name="featureVersion">Feature version</param>
        /// <param name="featureId">Feature id</param>
        /// <param name="readableName">Readable name</param>
        /// <param name="specialParametersObject">Special parameters</param>
        /// <returns>AOC view model</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            // featureId, readableName and specialParametersObject are not used. The id and name
            // always come from FeatureSet.Aoc.
            return new AocViewModel(FeatureSet.Aoc.FeatureId, FeatureSet.Aoc.ShortName, featureVersion);
        }

        /// <summary>
        /// Device properties initializer method.
        /// </summary>
        /// <param name="properties">Device properties.</param>
        /// <param name="viewModel">View model of the current feature.</param>
        /// <param name="readNode">Node read from layout.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Throws when viewModel is null or not AocViewModelData. The device properties are
            // used only where they are not null.
            AocViewModelBinder.BindViewModel(properties, viewModel);
        }

        /// <summary>
        /// Gets the data handler to handle the feature.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        /// <param name="featureSet">Features mapping.</param>
        /// <param name="privilegesData">Privileges to determine inside the handle if the data can be edited.</param>
        /// <returns>Data handler.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as-cast gives the handler null when the view model is not an AocViewModel.
            return new AocFeatureDataHandler(viewModel as AocViewModel);
        }
    }
}
