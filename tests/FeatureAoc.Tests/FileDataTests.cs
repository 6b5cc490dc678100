/*
 * Checks the file round trip of the feature: a view model goes through the file data handler into
 * FeatureData and back into a fresh model, and the handler's error messages are collected. Each
 * test builds its handlers with FileHandler, so all handlers in one test report into the same
 * _errors list.
 */
using System.Collections.Generic;
using CommLayer;
using FeatureAoc;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Parameter;
using NetworkLayout;
using Utility;
using Xunit;

public class FileDataTests
{
    private readonly List<string> _errors = new List<string>();

    private IFileDataHandler FileHandler(AocViewModelData model)
    {
        NetworkNode node = new NetworkNode();
        // The write-to-device script id goes with PWM version 3 (see Host.Version), which matches
        // the version-3 models used here.
        FeatureDataHandlerBase handler = Host.Handler(model, PluginRegistry.WriteToDeviceScriptId, new StandInDevice(node), node);
        handler.ErrorMessage += (sender, text) => _errors.Add(text);
        return (IFileDataHandler)handler;
    }

    [Fact]
    public void SavedDataLoadsBackWithWidthFromTheCurve()
    {
        AocViewModelData saved = Host.Model(3, true, 700);
        saved.Validate();
        FeatureData data = FileHandler(saved).GetFeatureData(true);

        // The saved items hold only the enable flag and the value (see the Serialize check in
        // ViewModelTests), so a width of 2333 can only come from deriving it again from the value.
        var loaded = (AocViewModelData)FileHandler(Host.Model(3)).SetFeatureData(data, true, true);

        Assert.True(loaded.FeatureEnabled);
        Assert.True(loaded.PwmEnabled);
        Assert.Equal(700, loaded.AocValue.Value);
        Assert.Equal(2333, loaded.PwmWidth);
        Assert.True(loaded.IsValid);
        Assert.Empty(_errors);
    }

    [Fact]
    public void InvalidDataIsNotSaved()
    {
        // 1500 is above the default maximum of 1200, so Validate leaves the model invalid before
        // it is saved.
        AocViewModelData model = Host.Model(3, true, 1500);
        model.Validate();

        FeatureData data = FileHandler(model).GetFeatureData(true);

        Assert.Empty(data.ItemData);
        Assert.Single(_errors);
    }

    [Fact]
    public void DataLackingAnItemIsNotLoaded()
    {
        FeatureData data = FileHandler(Host.Model(3, true, 700)).GetFeatureData(true);
        // The Aoc entry is the one the loader needs, so its removal must make loading fail with
        // exactly one error.
        data.ItemData.Remove(FeatureSet.Aoc.Value);

        Assert.Null(FileHandler(Host.Model(3)).SetFeatureData(data, true, false));
        Assert.Single(_errors);
    }
}
