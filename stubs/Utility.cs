// Stand-in for the host SDK's utility library (Utility, Utility.Types): the feature keys, the byte
// conversion and the localized resource that the AOC plug-in reads.
namespace Utility
{
    using FeatureGenerics.Interfaces;

    /// <summary>
    /// The features the host knows, with the keys of their items.
    /// </summary>
    public static class FeatureSet
    {
        public static readonly AocFeature Aoc = new AocFeature();
    }

    /// <summary>
    /// The AOC feature: its id, its short name and the keys of its items.
    /// </summary>
    public sealed class AocFeature : IFeatures
    {
        public string FeatureId => "Aoc";

        public string ShortName => "AOC";

        public string Enabled => "Aoc.Enabled";

        public string Value => "Aoc.Value";

        public string PwmCtrl => "Aoc.PwmCtrl";

        public string PwmPeriod => "Aoc.PwmPeriod";

        public string PwmPulseWidth => "Aoc.PwmPulseWidth";

        public string PwmEnabled => "Aoc.PwmEnabled";
    }

    public static class Conversion
    {
        /// <summary>
        /// Gives the two bytes of a value, low byte first, whatever the byte order of this machine.
        /// </summary>
        public static byte[] ToLittleEndianByteArray(ushort value)
        {
            return new byte[] { (byte)value, (byte)(value >> 8) };
        }
    }

    /// <summary>
    /// A text of the host's resources; this stand-in holds one language only.
    /// </summary>
    public sealed class LocalizedResource
    {
        private readonly string _text;

        public LocalizedResource(string text)
        {
            _text = text;
        }

        public string Localize()
        {
            return _text;
        }
    }

    public static class FeatureResources
    {
        public static readonly LocalizedResource Aoc_AocViewModel_GetViewModel_Invalid_Type =
            new LocalizedResource("The view model to copy from is not an AOC view model.");
    }
}

namespace Utility.Types
{
    /// <summary>
    /// Lets the host cancel a script; the stand-in scripts run each action at once, so nothing
    /// waits to be cancelled.
    /// </summary>
    public class CancellationToken
    {
    }
}
