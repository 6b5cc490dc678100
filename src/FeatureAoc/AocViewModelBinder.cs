/*
 * Fills an AoC view model with current limits, modes and PWM curve points read from device
 * properties. BindViewModel checks the model, then passes the properties, cast to the AoC
 * interface, to the AoC initializer. That initializer copies limits and modes, then calls the PWM
 * initializer with the same properties cast to the PWM interface. Each device value is applied
 * only when it is non-null. Once the PWM step is done, the chosen device enums are mapped to the
 * view model's switch and mode values, and an unmapped enum value throws ArgumentException.
 */
namespace FeatureAoc
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DeviceLayerInterface;
    using DeviceLayerInterface.FeatureProperties;

    using FeatureGenerics;
    using FeatureGenerics.ViewModel;

    /// <summary>
    /// Provides functionality to fill the view model data from device properties.
    /// </summary>
    internal static class AocViewModelBinder
    {
        /// <summary>
        /// Method to fill default values in AocViewModelData and AocPwmViewModelData from DeviceProperties.
        /// </summary>
        /// <param name="properties">Device properties.</param>
        /// <param name="model">AocViewModelData object.</param>
        internal static void BindViewModel(IDeviceProperties properties, FeatureViewModel model)
        {
            // A null model is reported as ArgumentException, not ArgumentNullException.
            if(model == null)
            {
                throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
            }

            // The pattern both checks the type and binds aocModel, so a view model of any other
            // type fails with InvalidCastException carrying its feature id.
            if(!(model is AocViewModelData aocModel))
            {
                throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
            }

            // The `as` cast yields null when properties is null or lacks the AoC interface, and
            // the initializer then falls back to defaults instead of throwing.
            InitializeAocViewModelFromDeviceProperties(properties as IPropertiesAoc, aocModel);
        }

        /// <summary>
        /// Method to fill default ranges from AoC+PWM properties.
        /// </summary>
        /// <param name="properties">AoC+PWM or AoC properties object.</param>
        /// <param name="model">AocViewModelData object.</param>
        private static void InitializeAocViewModelFromDeviceProperties(IPropertiesAoc properties, AocViewModelData model)
        {
            // Without a device value the default mode falls back to AocAsDefault, which later maps
            // to MinimumValue.
            AocDefaultMode actualAocMode = AocDefaultMode.AocAsDefault;
            // The fallback enabling mode mirrors the model's own setting: Enable becomes
            // AocEnabled and any other value becomes AocNotEnabled, so binding without a device
            // value keeps the current switch state.
            AocEnablingMode actualEnablingMode = model.EnablingMode == AocViewModelData.AocEnablingMode.Enable ? AocEnablingMode.AocEnabled : AocEnablingMode.AocNotEnabled;

            if(properties != null)
            {
                if(properties.AocMaxCurrent != null)
                {
                    // The casts unwrap nullable values that the surrounding check has already
                    // proven non-null.
                    model.AocValue.Max = (int)properties.AocMaxCurrent;
                }

                if(properties.AocMinCurrent != null)
                {
                    model.AocValue.Min = (int)properties.AocMinCurrent;
                }

                if(properties.AocEnablingMode != null)
                {
                    actualEnablingMode = (AocEnablingMode)properties.AocEnablingMode;
                }

                if(properties.AocDefaultMode != null)
                {
                    actualAocMode = (AocDefaultMode)properties.AocDefaultMode;
                }

                if(properties.ShowNtcOnLedSetWarningOnAocTab != null)
                {
                    model.ShowNtcOnLedSetWarning = (bool)properties.ShowNtcOnLedSetWarningOnAocTab;
                }
            }

            // This runs after the AoC limits are copied, so PWM points, when present, overwrite
            // AocValue.Min and Max.
            InitializeAocPwmViewModelFromDeviceProperties(properties as IPropertiesAocPwm, model);

            // The switch and the mode differ for AocEnabledWithPwmDisabled: HasEnabled becomes
            // false while the mode becomes Enable.
            model.HasEnabled = GetAocEnabled(actualEnablingMode);
            model.ApplyModes(ConvertFromAocEnablingModeToAocEnablingModeViewModelEnum(actualEnablingMode), ConvertFromAocDefaultModeToAocDefaultModeViewModelEnum(actualAocMode));
        }

        /// <summary>
        /// Method to fill default ranges from AoC+PWM properties.
        /// </summary>
        /// <param name="properties">AoC+PWM properties object.</param>
        /// <param name="model">AocViewModelData object.</param>
        private static void InitializeAocPwmViewModelFromDeviceProperties(IPropertiesAocPwm properties, AocViewModelData model)
        {
            // With no PWM properties or no point count, the method returns before touching
            // AocValues and PwmWidthValues, so both lists keep their earlier contents.
            if(properties != null)
            {
                if(properties.AocPwmNumberOfPoints != null)
                {
                    model.NumberOfPoints = (int)properties.AocPwmNumberOfPoints;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // Exactly four points are read whatever NumberOfPoints says.
            var aocValues = new List<int?> { properties.AocPwmCurrentPoint1, properties.AocPwmCurrentPoint2, properties.AocPwmCurrentPoint3, properties.AocPwmCurrentPoint4 };
            var pwmWidthValues = new List<int?> { properties.AocPwmPulseWidthPoint1, properties.AocPwmPulseWidthPoint2, properties.AocPwmPulseWidthPoint3, properties.AocPwmPulseWidthPoint4 };

            model.AocValues.Clear();
            model.PwmWidthValues.Clear();
            // Null entries are skipped rather than stored, so later points shift down and the two
            // lists can differ in length. For example, a null second current point leaves three
            // currents with the third point at index 1.
            foreach(var item in aocValues)
            {
                if(item != null)
                {
                    model.AocValues.Add((int)item);
                }
            }

            foreach(var item in pwmWidthValues)
            {
                if(item != null)
                {
                    model.PwmWidthValues.Add((int)item);
                }
            }

            // Min and Max come from the first and last stored currents in point order, not from
            // the smallest and largest. For example, currents 100, 200, null, 350 give Min 100 and
            // Max 350. If all four currents are null, the limits set earlier are kept.
            if(model.AocValues.Any())
            {
                model.AocValue.Min = model.AocValues.First();
                model.AocValue.Max = model.AocValues.Last();
            }
        }

        /// <summary>
        /// Method to convert AocEnablingMode device properties enum to view model enum.
        /// </summary>
        /// <param name="enablingMode">AocEnablingMode device properties enum.</param>
        /// <returns>AocEnablingModeViewModel view model enum.</returns>
        private static AocViewModelData.AocEnablingMode ConvertFromAocEnablingModeToAocEnablingModeViewModelEnum(AocEnablingMode enablingMode)
        {
            // All three enabled device states collapse to Enable, and only AocNotEnabled maps to
            // ExternalRSet.
            switch(enablingMode)
            {
                case AocEnablingMode.AocNotEnabled:
                    return AocViewModelData.AocEnablingMode.ExternalRSet;
                case AocEnablingMode.AocEnabledWithPwmDisabled:
                case AocEnablingMode.AocEnabled:
                case AocEnablingMode.AocEnabledFailedGps:
                    return AocViewModelData.AocEnablingMode.Enable;
                default:
                    throw new ArgumentException(Strings.LocalizedTextTwo);
            }
        }

        /// <summary>
        /// Method to convert AocEnablingMode device properties enum to AOC and PWM enabled switch value.
        /// </summary>
        /// <param name="enablingMode">AocEnablingMode device properties enum.</param>
        /// <returns>AOC and PWM enabled switch value.</returns>
        private static bool GetAocEnabled(AocEnablingMode enablingMode)
        {
            // PWM counts as switched on only in AocEnabled and AocEnabledFailedGps, and
            // AocEnabledWithPwmDisabled reports false here.
            switch(enablingMode)
            {
                case AocEnablingMode.AocNotEnabled:
                case AocEnablingMode.AocEnabledWithPwmDisabled:
                    return false;
                case AocEnablingMode.AocEnabled:
                case AocEnablingMode.AocEnabledFailedGps:
                    return true;
                default:
                    throw new ArgumentException(Strings.LocalizedTextTwo);
            }
        }

        /// <summary>
        /// Method to convert AocDefaultMode device properties enum to view model enum.
        /// </summary>
        /// <param name="defaultMode">AocDefaultMode device properties enum.</param>
        /// <returns>AocDefaultModeViewModel view model enum.</returns>
        private static AocViewModelData.AocDefaultMode ConvertFromAocDefaultModeToAocDefaultModeViewModelEnum(AocDefaultMode defaultMode)
        {
            // Only the two listed device default modes are mapped: the zero-offset mode becomes
            // FixedValue and plain AocAsDefault becomes MinimumValue.
            switch(defaultMode)
            {
                case AocDefaultMode.AocAsDefaultOffsetZero:
                    return AocViewModelData.AocDefaultMode.FixedValue;
                case AocDefaultMode.AocAsDefault:
                    return AocViewModelData.AocDefaultMode.MinimumValue;
                default:
                    throw new ArgumentException(Strings.LocalizedTextOne);
            }
        }
    }
}
