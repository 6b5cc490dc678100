using CommLayer;
using DeviceLayerInterface;
using FeatureAoc;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;

/// <summary>
/// Joins the plug-in's parts as the host does, for the tests.
/// </summary>
internal static class Host
{
    internal static readonly FeatureAoc.FeatureAoc Plugin = new FeatureAoc.FeatureAoc();

    /// <summary>The PWM version goes with the script whose handler controls the PWM.</summary>
    internal static int Version(string scriptId)
    {
        return scriptId == PluginRegistry.WriteToDeviceScriptId ? 3 : 1;
    }

    internal static AocViewModelData Model(int version, DeviceProperties properties = null)
    {
        FeatureViewModel model = Plugin.GetViewModel(version);
        Plugin.InitializeViewModel(properties ?? DeviceCatalogue.AocPwmDevice(), model);
        return (AocViewModelData)model;
    }

    /// <summary>A model set to the given flag and value, corrected so its PWM width follows the value.</summary>
    internal static AocViewModelData Model(int version, bool enabled, int value)
    {
        AocViewModelData model = Model(version);
        model.FeatureEnabled = enabled;
        model.PwmEnabled = enabled;
        model.AocValue.Value = value;
        model.Correct();
        return model;
    }

    internal static FeatureDataHandlerBase Handler(FeatureViewModel model, string scriptId, ICommunicationManager device, NetworkNode node)
    {
        FeatureDataHandlerBase handler = Plugin.GetDataHandler(model);
        handler.Script = Plugin.GetScript(scriptId, device);
        handler.ReadNode = node;
        handler.WriteNode = node;
        return handler;
    }

    internal static void Write(AocViewModelData model, string scriptId, ICommunicationManager device, NetworkNode node)
    {
        FeatureDataHandlerBase handler = Handler(model, scriptId, device, node);
        handler.WriteEnabled();
        handler.WriteConfiguration();
    }

    internal static void Read(AocViewModelData model, string scriptId, ICommunicationManager device, NetworkNode node)
    {
        FeatureDataHandlerBase handler = Handler(model, scriptId, device, node);
        handler.ReadEnabled();
        handler.ReadConfiguration();
    }
}
