using System;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using System.Linq;
using FeatureGenerics;

namespace FeatureAoc
{
    public class AocViewModelData : FeatureViewModel
    {
        #region Public Classes

        public enum AocEnablingMode
        {
            Enable,
            ExternalRSet
        }

        public enum AocDefaultMode
        {
            MinimumValue,
            FixedValue
        }

        #endregion

        #region Fields
        private const int FIXED_PWM_PERIOD = 4000;
        #endregion

        #region Properties

        public List<int> AocValues { get; set; } = new List<int>();

        public Parameter<int> AocValue
        {
            get { return (Parameter<int>)Parameters[AocParameters.AocValue]; }
        }

        public List<int> PwmWidthValues { get; set; } = new List<int>();

        public bool ShowNtcOnLedSetWarning { get; set; }

        public AocEnablingMode EnablingMode { get; set; }

        public AocDefaultMode DefaultMode { get; set; }
        public int NumberOfPoints { get; set; }

        public int PwmWidth { get; set; }

        public int PwmPeriod { get; set; }

        public bool PwmEnabled { get; set; }

        #endregion

        #region Constructors

        public AocViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            _enabled = false;
            UpdateRanges();

            // The calibration lists are still empty at this point, so this returns the current
            // PwmWidth, which is 0.
            PwmWidth = InterpolatePwmWidth();
            ShowNtcOnLedSetWarning = false;

            ValidateModelDelegate = FeatureViewModelValidator.ValidateViewModel;
            CorrectModelDelegate = FeatureViewModelValidator.ResetViewModel;
        }

        private AocViewModelData(AocViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            ValidateModelDelegate = FeatureViewModelValidator.ValidateViewModel;
            NumberOfPoints = model.NumberOfPoints;
            EnablingMode = model.EnablingMode;
            DefaultMode = model.DefaultMode;
            PwmPeriod = model.PwmPeriod;
            // The calibration lists are shared by reference with the source model, not copied, so
            // a change to one list shows in both models.
            AocValues = model.AocValues;
            ShowNtcOnLedSetWarning = model.ShowNtcOnLedSetWarning;
            CorrectModelDelegate = FeatureViewModelValidator.ResetViewModel;
            PwmWidthValues = model.PwmWidthValues;
            // base.Copy runs before PwmWidth and PwmEnabled are assigned, so those two always end
            // up holding the source values whatever the base copy does.
            base.Copy(model);
            PwmWidth = model.PwmWidth;
            PwmEnabled = model.PwmEnabled;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Serializes the data model to the necessary TreeView list format for the GUI configuration tool.
        /// </summary>
        /// <returns> The serialized data model.</returns>
        public override List<SerializedFeatureItemData> Serialize()
        {
            var data = new List<SerializedFeatureItemData>();

            var featureConfiguration =
                new SerializedFeatureItemData(ReadableName, "", "", null);

            featureConfiguration.ItemValues.Add(new SerializedFeatureItemData(FeatureGenericStrings.ViewModel_Enabled,
                FeatureEnabled.ToString(), "", null));

            foreach (var entry in Parameters)
            {
                featureConfiguration.ItemValues.Add(entry.Value.Serialize());
            }

            data.Add(featureConfiguration);

            return data;
        }

        /// <summary>
        /// Returns a copy of this view model instance.
        /// </summary>
        /// <returns>A copy of this view model instance</returns>
        public override object Clone()
        {
            return new AocViewModelData(this);
        }

        /// <summary>
        /// Compares this view model with another one
        /// </summary>
        /// <param name="other"> View model to compare.</param>
        /// <param name="compareEnable"> Informs whether the comparison includes the enabled flag of the feature.</param>
        /// <param name="compareConfiguration"> Informs whether the comparison includes comparing the parameters of this view model.</param>
        /// <returns>True if both view models are equal, false if not.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var otherModel = other as AocViewModelData;
            if (otherModel == null)
            {
                return false;
            }

            // When the enabled flag is compared and both features are disabled, the parameter
            // values are not relevant and the models count as equal.
            if (compareEnable && !FeatureEnabled && !otherModel.FeatureEnabled)
            {
                return true;
            }
            return EqualsWithParams(otherModel, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copies the values of the given view model to this instance.
        /// </summary>
        /// <param name="model">The view model to copy.</param>
        public override void Copy(FeatureViewModel model)
        {
            // The cast throws InvalidCastException if a model of another feature type is passed
            // in.
            var aocModel = (AocViewModelData)model;

            PwmWidthValues = aocModel.PwmWidthValues;
            NumberOfPoints = aocModel.NumberOfPoints;
            PwmPeriod = aocModel.PwmPeriod;
            PwmWidth = aocModel.PwmWidth;
            PwmEnabled = aocModel.PwmEnabled;
            ShowNtcOnLedSetWarning = aocModel.ShowNtcOnLedSetWarning;
            AocValues = aocModel.AocValues;
            base.Copy(model);
            // Listeners are notified only after both the local fields and the base state have been
            // copied.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Extended equals used for additional comparisons to adapt the
        /// view model behavior that is specific to the physical controller the
        /// feature belongs to.
        /// </summary>
        /// <param name="other"> Featureviewmodel to compare with.</param>
        /// <returns>True, if the value sis equal, false on inequality</returns>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var otherModel = other as AocViewModelData;
            if (otherModel == null)
            {
                return false;
            }

            if (EnablingMode == otherModel.EnablingMode)
            {
                return DefaultMode == otherModel.DefaultMode;
            }
            return false;
        }

        /// <summary>
        /// This replaces the whole dictionary, so any parameter range or value set earlier is lost.
        /// It therefore has to run before UpdateRanges.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter> { { AocParameters.AocValue, new Parameter<int>(AocParameters.AocValue, Strings.LocalizedTextOne) { Unit = FeatureGenericStrings.ViewModel_MilliAmpere } } };
        }
        #endregion

        #region Internal Methods

        internal void ApplyModes(AocEnablingMode enablingMode, AocDefaultMode defaultMode)
        {
            EnablingMode = enablingMode;
            // The enabled state is refreshed after the enabling mode is set and before the default
            // value is applied.
            RefreshState();
            DefaultMode = defaultMode;

            UpdateDefaultAocValue();
        }

        internal int InterpolatePwmWidth()
        {
            // Without enough calibration points on either list, or with none configured, the
            // previously stored width is kept unchanged.
            if (AocValues.Count < NumberOfPoints || PwmWidthValues.Count < NumberOfPoints || NumberOfPoints == 0)
                return PwmWidth;

            // Interpolation uses only the first NumberOfPoints calibration entries, which are
            // expected in ascending order; below is the last point not above the current value,
            // above is the first point strictly greater.
            var closeBelowAocValue = AocValues.Take(NumberOfPoints).LastOrDefault(x => x <= AocValue.Value);
            var closeAboveAocValue = AocValues.Take(NumberOfPoints).FirstOrDefault(x => x > AocValue.Value);

            // FindIndex returns the first matching position, so duplicate calibration values
            // resolve to their earliest index. A result of zero or not found both fall back to
            // index 0.
            var indexOfCloseBelowAocValue = AocValues.FindIndex(x => x == closeBelowAocValue) > 0 ? AocValues.FindIndex(x => x == closeBelowAocValue) : 0;

            // When no point lies above the current value, the last entry of the whole list is used,
            // not the last of the first NumberOfPoints. A value below the first point takes index 0
            // on both sides, so the width is clamped to the first point's width.
            var indexOfCloseAboveAocValue = closeAboveAocValue > AocValue.Value ? AocValues.FindIndex(x => x == closeAboveAocValue) : AocValues.Count - 1;

            var below = PwmWidthValues[indexOfCloseBelowAocValue];
            var above = PwmWidthValues[indexOfCloseAboveAocValue];

            // use direct proportionality formula
            // (x - x0) / (x1 - x0) = (y - y0) / (y1 - y0) 

            return (AocValue.Value - closeBelowAocValue) * (above - below) / (closeAboveAocValue - closeBelowAocValue) + below;
        }
        #endregion

        #region Private Methods

        private void RefreshState()
        {
            // The feature counts as enabled only when HasEnabled is false.
            _enabled = HasEnabled == false;
        }

        private void UpdateDefaultAocValue()
        {
            var curAocValue = AocValue.Value;
            switch (DefaultMode)
            {
                case AocDefaultMode.FixedValue:
                    // In the fixed mode the value is set to 400, which lies inside the 300 to 1200
                    // range set by UpdateRanges.
                    curAocValue = 400;
                    break;
                case AocDefaultMode.MinimumValue:
                    curAocValue = AocValue.Min;
                    break;
            }

            AocValue.Value = curAocValue;
        }

        /// <summary>
        /// The value range for the output current is 300 to 1200, and the value starts at its
        /// minimum. This must run after InitializeParameterDictionary, because it indexes the
        /// parameter that method creates.
        /// </summary>
        private void UpdateRanges()
        {
            AocValue.Min = 300;
            AocValue.Max = 1200;
            AocValue.Value = 300;
            PwmPeriod = FIXED_PWM_PERIOD;
        }
        #endregion
    }
}
