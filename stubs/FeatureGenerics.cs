// Stand-in for the host SDK's feature generics (FeatureGenerics, FeatureGenerics.Interfaces): the
// plug-in interface the host loads, the script ids it asks for, and the texts the plug-in reads.
namespace FeatureGenerics
{
    /// <summary>
    /// The ids of the scripts the host asks a plug-in for.
    /// </summary>
    public static class PluginRegistry
    {
        public const string ReadFromDeviceScriptId = "ReadFromDevice";

        public const string ValidateDataScriptId = "ValidateData";

        public const string SaveToParameterMemoryScriptId = "SaveToParameterMemory";

        public const string WriteToDeviceScriptId = "WriteToDevice";
    }

    /// <summary>
    /// The privileges of the user; nothing in this stand-in limits them.
    /// </summary>
    public class PrivilegesData
    {
    }

    public static class FeatureGenericStrings
    {
        public const string ViewModel_Enabled = "Enabled";

        public const string ViewModel_MilliAmpere = "mA";

        public const string Validator_ViewModelIsNull = "The view model is null.";

        public const string Validator_ViewModelTypeIncorrect = "The view model of feature {0} has an incorrect type.";

        public const string Validator_IncorrectModelProvided = "The view model is not a {0}.";

        public const string Script_FeatureValueNotWithinRange = "{0} is not within {1}.";

        public const string DataHandler_Error_WhileLoadingFeatureValues = "The values of feature {0} could not be loaded.";
    }
}

namespace FeatureGenerics.Interfaces
{
    using CommLayer;
    using DeviceLayerInterface;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;

    /// <summary>
    /// A feature known to the host, by its id.
    /// </summary>
    public interface IFeatures
    {
        string FeatureId { get; }
    }

    /// <summary>
    /// The plug-in of one feature, as the host loads it.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }
}
