// Stand-in for the host SDK's view model base (FeatureGenerics.ViewModel): the feature view model,
// its parameters with their limits and status, and the tree the host shows.
namespace FeatureGenerics.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public enum ParameterStatus
    {
        Ok,
        Error
    }

    public abstract class FeatureViewModel
    {
        protected bool _enabled;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised when the model changes; true when an edit changed it.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public bool FeatureEnabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Whether the feature has a switch of its own.
        /// </summary>
        public bool HasEnabled { get; set; }

        public Dictionary<string, Parameter> Parameters { get; set; } = new Dictionary<string, Parameter>();

        public Action<FeatureViewModel> ValidateModelDelegate { get; set; }

        public Action<FeatureViewModel> CorrectModelDelegate { get; set; }

        public bool IsValid
        {
            get { return Parameters.Values.All(parameter => parameter.Status == ParameterStatus.Ok); }
        }

        /// <summary>
        /// Checks each parameter against its limits, then runs the feature's own validation.
        /// </summary>
        public void Validate()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.CheckRange();
            }
            ValidateModelDelegate?.Invoke(this);
        }

        /// <summary>
        /// Runs the feature's own correction of the model.
        /// </summary>
        public void Correct()
        {
            CorrectModelDelegate?.Invoke(this);
        }

        /// <summary>
        /// Copies the enabled flags and each parameter's value, limits and status into this model's
        /// own parameters.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            _enabled = model._enabled;
            HasEnabled = model.HasEnabled;
            foreach (KeyValuePair<string, Parameter> entry in Parameters)
            {
                if (model.Parameters.TryGetValue(entry.Key, out Parameter source))
                {
                    entry.Value.CopyFrom(source);
                }
            }
        }

        public abstract object Clone();

        public abstract List<SerializedFeatureItemData> Serialize();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        /// <summary>
        /// Comparisons a feature adds to the generic ones; none here.
        /// </summary>
        public virtual bool ExtendedEquals(FeatureViewModel other)
        {
            return true;
        }

        public abstract void InitializeParameterDictionary();

        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            if (compareEnable && FeatureEnabled != other.FeatureEnabled)
            {
                return false;
            }
            return !compareConfiguration || Parameters.All(entry =>
                other.Parameters.TryGetValue(entry.Key, out Parameter parameter) && entry.Value.HasSameValue(parameter));
        }

        protected void InvokeViewModelChanged(bool edited)
        {
            ViewModelChanged?.Invoke(this, edited);
        }
    }

    public abstract class Parameter
    {
        protected Parameter(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public event EventHandler ValueChanged;

        public string Name { get; }

        public string DisplayName { get; }

        public string Unit { get; set; } = "";

        public ParameterStatus Status { get; set; }

        public string StatusMessage { get; set; } = "";

        public abstract SerializedFeatureItemData Serialize();

        internal abstract void CheckRange();

        internal abstract void CopyFrom(Parameter source);

        internal abstract bool HasSameValue(Parameter other);

        protected void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T _value;

        public Parameter(string name, string displayName)
            : base(name, displayName)
        {
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }
                _value = value;
                OnValueChanged();
            }
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public override SerializedFeatureItemData Serialize()
        {
            return new SerializedFeatureItemData(DisplayName, Value.ToString(), Unit, null);
        }

        internal override void CheckRange()
        {
            bool inRange = Value.CompareTo(Min) >= 0 && Value.CompareTo(Max) <= 0;
            Status = inRange ? ParameterStatus.Ok : ParameterStatus.Error;
            StatusMessage = inRange ? "" : string.Format("{0} must lie between {1} and {2} {3}.", DisplayName, Min, Max, Unit);
        }

        internal override void CopyFrom(Parameter source)
        {
            Parameter<T> typed = (Parameter<T>)source;
            Min = typed.Min;
            Max = typed.Max;
            Value = typed.Value;
            Unit = typed.Unit;
            Status = typed.Status;
            StatusMessage = typed.StatusMessage;
        }

        internal override bool HasSameValue(Parameter other)
        {
            return other is Parameter<T> typed && EqualityComparer<T>.Default.Equals(Value, typed.Value);
        }
    }

    /// <summary>
    /// One entry of the tree the host shows: a name, a value with its unit, and the entries below it.
    /// </summary>
    public class SerializedFeatureItemData
    {
        public SerializedFeatureItemData(string name, string value, string unit, List<SerializedFeatureItemData> itemValues)
        {
            Name = name;
            Value = value;
            Unit = unit;
            ItemValues = itemValues ?? new List<SerializedFeatureItemData>();
        }

        public string Name { get; }

        public string Value { get; }

        public string Unit { get; }

        public List<SerializedFeatureItemData> ItemValues { get; }
    }
}
