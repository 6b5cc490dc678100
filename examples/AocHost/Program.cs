// Plays the host's part: loads the AOC plug-in, binds its view model to a device of the stand-in
// catalogue, writes it to the stand-in device, reads it back, then saves and loads it.
// Usage: dotnet run --project examples/AocHost -- <script-id> <enabled> <value>
using System;
using System.Collections.Generic;
using CommLayer;
using DeviceLayerInterface;
using FeatureAoc;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;

internal static class Program
{
    private static int Main(string[] args)
    {
        string scriptId = args[0];
        IFeaturePlugin plugin = new FeatureAoc.FeatureAoc();
        NetworkNode node = new NetworkNode();
        ICommunicationManager device = new StandInDevice(node);
        // The PWM version goes with the script whose handler controls the PWM.
        int version = scriptId == PluginRegistry.WriteToDeviceScriptId ? 3 : 1;

        AocViewModelData model = NewModel(plugin, version);
        model.FeatureEnabled = bool.Parse(args[1]);
        model.PwmEnabled = model.FeatureEnabled;
        model.AocValue.Value = int.Parse(args[2]);
        model.Correct();
        model.Validate();

        FeatureDataHandlerBase writer = NewHandler(plugin, model);
        writer.Script = plugin.GetScript(scriptId, device);
        if (writer.Script == null)
        {
            Console.WriteLine("Unknown script id: " + scriptId);
            return 1;
        }
        writer.WriteNode = node;
        writer.WriteEnabled();
        writer.WriteConfiguration();

        // Each read's results are copied from the handler's TempModel into the model it reads into.
        AocViewModelData read = NewModel(plugin, version);
        FeatureDataHandlerBase reader = NewHandler(plugin, read);
        reader.Script = plugin.GetScript(scriptId, device);
        reader.ReadNode = node;
        reader.ReadEnabled();
        reader.ReadConfiguration();
        read.Validate();

        Print(read.Serialize(), "");
        Console.WriteLine("PWM period {0}, width {1}, enabled {2}; valid {3}", read.PwmPeriod, read.PwmWidth, read.PwmEnabled, read.IsValid);

        IFileDataHandler loader = (IFileDataHandler)NewHandler(plugin, NewModel(plugin, version));
        FeatureViewModel loaded = loader.SetFeatureData(((IFileDataHandler)reader).GetFeatureData(true), true, true);
        if (loaded is AocViewModelData data)
        {
            Console.WriteLine("Loaded: enabled {0}, value {1}", data.FeatureEnabled, data.AocValue.Value);
        }
        return 0;
    }

    private static AocViewModelData NewModel(IFeaturePlugin plugin, int version)
    {
        FeatureViewModel model = plugin.GetViewModel(version);
        plugin.InitializeViewModel(DeviceCatalogue.AocPwmDevice(), model);
        return (AocViewModelData)model;
    }

    private static FeatureDataHandlerBase NewHandler(IFeaturePlugin plugin, FeatureViewModel model)
    {
        FeatureDataHandlerBase handler = plugin.GetDataHandler(model);
        handler.ErrorMessage += (sender, text) => Console.WriteLine("Error: " + text);
        return handler;
    }

    private static void Print(List<SerializedFeatureItemData> items, string indent)
    {
        foreach (SerializedFeatureItemData item in items)
        {
            Console.WriteLine("{0}{1}: {2} {3}", indent, item.Name, item.Value, item.Unit);
            Print(item.ItemValues, indent + "  ");
        }
    }
}
