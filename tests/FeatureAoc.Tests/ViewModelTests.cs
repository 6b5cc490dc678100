using FeatureAoc;
using Utility;
using Xunit;

public class ViewModelTests
{
    [Fact]
    public void PluginHandsOutItsViewModel()
    {
        var model = Assert.IsType<AocViewModel>(new FeatureAoc.FeatureAoc().GetViewModel(3));

        Assert.Equal(300, model.AocValue.Value);
        Assert.Equal(300, model.AocValue.Min);
        Assert.Equal(1200, model.AocValue.Max);
        Assert.Equal(4000, model.PwmPeriod);
        Assert.Equal(FeatureSet.Aoc.FeatureId, model.FeatureId);
    }
}
