// Stand-in for the host SDK's device layer (DeviceLayerInterface): the device properties the AOC
// plug-in binds its view model to, a plain class the host fills from its device catalogue, and a
// catalogue of one device.
namespace DeviceLayerInterface
{
    using DeviceLayerInterface.FeatureProperties;

    /// <summary>
    /// The properties of a device type, as the host's device catalogue gives them.
    /// </summary>
    public interface IDeviceProperties
    {
    }

    public enum AocEnablingMode
    {
        AocNotEnabled,
        AocEnabled,
        AocEnabledWithPwmDisabled,
        AocEnabledFailedGps
    }

    public enum AocDefaultMode
    {
        AocAsDefault,
        AocAsDefaultOffsetZero
    }

    /// <summary>
    /// Device properties filled by the host; a property left null is not reported by the device.
    /// </summary>
    public class DeviceProperties : IDeviceProperties, IPropertiesAoc, IPropertiesAocPwm
    {
        public int? AocMaxCurrent { get; set; }

        public int? AocMinCurrent { get; set; }

        public AocEnablingMode? AocEnablingMode { get; set; }

        public AocDefaultMode? AocDefaultMode { get; set; }

        public bool? ShowNtcOnLedSetWarningOnAocTab { get; set; }

        public int? AocPwmNumberOfPoints { get; set; }

        public int? AocPwmCurrentPoint1 { get; set; }

        public int? AocPwmCurrentPoint2 { get; set; }

        public int? AocPwmCurrentPoint3 { get; set; }

        public int? AocPwmCurrentPoint4 { get; set; }

        public int? AocPwmPulseWidthPoint1 { get; set; }

        public int? AocPwmPulseWidthPoint2 { get; set; }

        public int? AocPwmPulseWidthPoint3 { get; set; }

        public int? AocPwmPulseWidthPoint4 { get; set; }
    }

    /// <summary>
    /// The host's device catalogue; this stand-in holds one AOC device with PWM control.
    /// </summary>
    public static class DeviceCatalogue
    {
        /// <summary>
        /// A fresh copy of the AOC device's properties: limits and a four-point current/pulse-width curve.
        /// </summary>
        public static DeviceProperties AocPwmDevice()
        {
            return new DeviceProperties
            {
                AocMinCurrent = 300,
                AocMaxCurrent = 1200,
                AocEnablingMode = AocEnablingMode.AocEnabled,
                AocDefaultMode = AocDefaultMode.AocAsDefault,
                AocPwmNumberOfPoints = 4,
                AocPwmCurrentPoint1 = 300,
                AocPwmCurrentPoint2 = 500,
                AocPwmCurrentPoint3 = 800,
                AocPwmCurrentPoint4 = 1200,
                AocPwmPulseWidthPoint1 = 1000,
                AocPwmPulseWidthPoint2 = 1800,
                AocPwmPulseWidthPoint3 = 2600,
                AocPwmPulseWidthPoint4 = 4000
            };
        }
    }
}

namespace DeviceLayerInterface.FeatureProperties
{
    public interface IPropertiesAoc
    {
        int? AocMaxCurrent { get; }

        int? AocMinCurrent { get; }

        AocEnablingMode? AocEnablingMode { get; }

        AocDefaultMode? AocDefaultMode { get; }

        bool? ShowNtcOnLedSetWarningOnAocTab { get; }
    }

    /// <summary>
    /// The current/pulse-width curve of a device with PWM control: up to four points.
    /// </summary>
    public interface IPropertiesAocPwm
    {
        int? AocPwmNumberOfPoints { get; }

        int? AocPwmCurrentPoint1 { get; }

        int? AocPwmCurrentPoint2 { get; }

        int? AocPwmCurrentPoint3 { get; }

        int? AocPwmCurrentPoint4 { get; }

        int? AocPwmPulseWidthPoint1 { get; }

        int? AocPwmPulseWidthPoint2 { get; }

        int? AocPwmPulseWidthPoint3 { get; }

        int? AocPwmPulseWidthPoint4 { get; }
    }
}
