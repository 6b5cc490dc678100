/*
 * Checks how the plug-in's view model is created, bound to device properties, validated,
 * corrected, compared, copied and serialized. Most tests get a bound model through Host.Model,
 * which builds from DeviceCatalogue.AocPwmDevice unless other properties are passed. The
 * Host.Model overload that also takes a flag and a value calls Correct, so those models already
 * carry the width derived from the curve.
 */
using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureAoc;
using FeatureGenerics.ViewModel;
using Utility;
using Xunit;

public class ViewModelTests
{
    [Fact]
    public void PluginHandsOutItsViewModel()
    {
        // Before binding, the model carries plug-in defaults: value 300, limits 300 to 1200,
        // period 4000.
        var model = Assert.IsType<AocViewModel>(new FeatureAoc.FeatureAoc().GetViewModel(3));

        Assert.Equal(300, model.AocValue.Value);
        Assert.Equal(300, model.AocValue.Min);
        Assert.Equal(1200, model.AocValue.Max);
        Assert.Equal(4000, model.PwmPeriod);
        Assert.Equal(FeatureSet.Aoc.FeatureId, model.FeatureId);
    }

    [Fact]
    public void BindingBringsLimitsCurveModesAndWarningIntoTheModel()
    {
        DeviceProperties properties = DeviceCatalogue.AocPwmDevice();
        // With no number of curve points, the limits come from AocMinCurrent and AocMaxCurrent.
        properties.AocPwmNumberOfPoints = null;
        properties.AocMinCurrent = 250;
        properties.AocMaxCurrent = 1500;
        Assert.Equal((250, 1500), Limits(Host.Model(1, properties)));

        properties = DeviceCatalogue.AocPwmDevice();
        // Without point 2 and with point 4 set, three curve points remain. The value limits are
        // then expected to match the first and last curve values, 300 and 1100.
        properties.AocPwmCurrentPoint2 = null;
        properties.AocPwmPulseWidthPoint2 = null;
        properties.AocPwmCurrentPoint4 = 1100;
        properties.AocEnablingMode = AocEnablingMode.AocEnabledWithPwmDisabled;
        properties.AocDefaultMode = AocDefaultMode.AocAsDefaultOffsetZero;
        properties.ShowNtcOnLedSetWarningOnAocTab = true;
        AocViewModelData model = Host.Model(3, properties);

        Assert.Equal(new List<int> { 300, 800, 1100 }, model.AocValues);
        Assert.Equal(new List<int> { 1000, 2600, 4000 }, model.PwmWidthValues);
        Assert.Equal((300, 1100), Limits(model));
        // AocEnabledWithPwmDisabled maps to Enable with HasEnabled false, and the offset-zero
        // default maps to FixedValue.
        Assert.Equal(AocViewModelData.AocEnablingMode.Enable, model.EnablingMode);
        Assert.Equal(AocViewModelData.AocDefaultMode.FixedValue, model.DefaultMode);
        Assert.False(model.HasEnabled);
        Assert.True(model.FeatureEnabled);
        Assert.Equal(400, model.AocValue.Value);
        Assert.True(model.ShowNtcOnLedSetWarning);
    }

    [Theory]
    [InlineData(AocEnablingMode.AocNotEnabled, AocViewModelData.AocEnablingMode.ExternalRSet, false)]
    [InlineData(AocEnablingMode.AocEnabledFailedGps, AocViewModelData.AocEnablingMode.Enable, true)]
    public void EnablingModeOfTheDeviceIsBoundAndKeptWhenNoLongerReported(AocEnablingMode mode, AocViewModelData.AocEnablingMode expected, bool hasEnabled)
    {
        DeviceProperties properties = DeviceCatalogue.AocPwmDevice();
        properties.AocEnablingMode = mode;
        AocViewModelData model = Host.Model(1, properties);
        Assert.Equal((expected, hasEnabled), (model.EnablingMode, model.HasEnabled));

        // If a later binding reports no enabling mode, the mode and HasEnabled bound before must
        // stay.
        properties.AocEnablingMode = null;
        Host.Plugin.InitializeViewModel(properties, model);
        Assert.Equal((expected, hasEnabled), (model.EnablingMode, model.HasEnabled));
    }

    [Fact]
    public void BindingRefusesWhatItCannotBind()
    {
        Assert.Throws<ArgumentException>(() => Host.Plugin.InitializeViewModel(DeviceCatalogue.AocPwmDevice(), null));
        Assert.Throws<InvalidCastException>(() => Host.Plugin.InitializeViewModel(DeviceCatalogue.AocPwmDevice(), new OtherViewModel()));

        DeviceProperties properties = DeviceCatalogue.AocPwmDevice();
        // A default mode cast from 9 has no mapping, so binding throws.
        properties.AocDefaultMode = (AocDefaultMode)9;
        Assert.Throws<ArgumentException>(() => Host.Model(1, properties));
    }

    [Fact]
    public void WidthThatDoesNotFollowTheValueIsCorrected()
    {
        AocViewModelData model = Host.Model(3, true, 700);
        // Changing the value without calling Correct leaves the old width, so the value fails
        // validation. Correct derives the width again, and the model becomes valid.
        model.AocValue.Value = 900;
        model.Validate();
        Assert.Equal(ParameterStatus.Error, model.AocValue.Status);
        Assert.False(model.IsValid);

        model.Correct();
        model.Validate();
        Assert.True(model.IsValid);
    }

    [Theory]
    [InlineData(700, 2333)]
    [InlineData(1300, 4000)]
    [InlineData(250, 1000)]
    public void WidthIsInterpolatedFromTheCurve(int value, int width)
    {
        Assert.Equal(width, Host.Model(3, true, value).PwmWidth);
    }

    [Fact]
    public void TooFewCurvePointsKeepTheWidth()
    {
        DeviceProperties properties = DeviceCatalogue.AocPwmDevice();
        // With point 3 gone, there are too few points to interpolate, so Correct keeps the width
        // that was set by hand.
        properties.AocPwmCurrentPoint3 = null;
        AocViewModelData model = Host.Model(3, properties);
        model.PwmWidth = 1234;
        model.AocValue.Value = 700;

        model.Correct();

        Assert.Equal(1234, model.PwmWidth);
    }

    [Fact]
    public void ModelsCompareCopyAndClone()
    {
        AocViewModelData model = Host.Model(3, true, 700);
        var clone = (AocViewModelData)model.Clone();
        Assert.True(model.EqualsViewModelFromDevice(clone, true, true));

        clone.AocValue.Value = 800;
        Assert.Equal(700, model.AocValue.Value);
        // A value difference counts only when the third argument is true. A flag difference counts
        // even when it is false.
        Assert.False(model.EqualsViewModelFromDevice(clone, true, true));
        Assert.True(model.EqualsViewModelFromDevice(clone, true, false));
        clone.FeatureEnabled = false;
        Assert.False(model.EqualsViewModelFromDevice(clone, true, false));
        model.FeatureEnabled = false;
        Assert.True(model.EqualsViewModelFromDevice(clone, true, true));

        // ExtendedEquals also compares DefaultMode, which EqualsViewModelFromDevice does not check
        // here.
        Assert.True(model.ExtendedEquals(clone));
        clone.DefaultMode = AocViewModelData.AocDefaultMode.FixedValue;
        Assert.False(model.ExtendedEquals(clone));

        AocViewModelData copy = Host.Model(3);
        copy.Copy(clone);
        // Copy takes the values without linking them: a later edit of the clone leaves the copy at
        // 800.
        clone.AocValue.Value = 900;
        Assert.Equal(800, copy.AocValue.Value);
        Assert.False(copy.FeatureEnabled);

        List<SerializedFeatureItemData> items = model.Serialize()[0].ItemValues;
        // By this point model.FeatureEnabled is false, so the first item reads "False"; the value
        // 700 follows it.
        Assert.Equal(new[] { "False", "700" }, items.ConvertAll(item => item.Value));
    }

    [Fact]
    public void EditOfTheValueRaisesTheChangeEvent()
    {
        AocViewModelData model = Host.Model(1);
        var changes = new List<bool>();
        model.ViewModelChanged += (sender, edited) => changes.Add(edited);

        model.AocValue.Value = 700;
        Assert.Equal(new[] { true }, changes);

        changes.Clear();
        // Copy raises no change marked as an edit, while a direct edit of the value raises one
        // with true.
        model.Copy(Host.Model(1, true, 800));
        Assert.DoesNotContain(true, changes);
        Assert.Equal(800, model.AocValue.Value);
    }

    private static (int, int) Limits(AocViewModelData model)
    {
        return (model.AocValue.Min, model.AocValue.Max);
    }

    /// <summary>A view model of another feature.</summary>
    private sealed class OtherViewModel : FeatureViewModel
    {
        public OtherViewModel()
            : base("Other", "Other", 1, null)
        {
        }

        public override object Clone() => throw new NotSupportedException();

        public override List<SerializedFeatureItemData> Serialize() => throw new NotSupportedException();

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) => false;

        public override void InitializeParameterDictionary()
        {
        }
    }
}
