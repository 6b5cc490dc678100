/*
 * Moves one feature's data between a device script, the view model and saved files. Each read or
 * write picks its call by the concrete type of Script (status script, feature script or PWM
 * handler) and runs it through ExecuteReadWriteFunction under a feature name. When results arrive,
 * HandleFeatureDataReceived copies them into TempData. GetFeatureData packs CurrentData into
 * enabled and value tables for saving, and SetFeatureData applies such tables to a clone of
 * CurrentData, validates it and returns it.
 */
using System.Data;
using CommLayer;
using Utility;
using FeatureAoc;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Parameter;
using FeatureGenerics.ViewModel;

internal class AocFeatureDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Construction

    public AocFeatureDataHandler(AocViewModel viewModel)
      : base(viewModel, FeatureSet.Aoc)
    {
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// Casts Model, so this throws InvalidCastException if the base class holds any other model
    /// type.
    /// </summary>
    private AocViewModelData CurrentData
    {
        get
        {
            return (AocViewModelData)Model;
        }
    }

    /// <summary>
    /// Read results land in this model, not in CurrentData, so values read from the device stay
    /// apart from the values being edited.
    /// </summary>
    private AocViewModelData TempData
    {
        get
        {
            return (AocViewModelData)TempModel;
        }
    }

    #endregion

    #region FeatureDataHandlerBase methods

    #region ReadEnabled

    /// <summary>
    /// The status script is checked first, and its return skips the feature-script check. A script
    /// of neither type requests nothing.
    /// </summary>
    public override void ReadEnabled()
    {
        AocStatusScript aocScript = Script as AocStatusScript;
        if (aocScript != null)
        {
            ExecuteReadWriteFunction(() => aocScript.RequestEnabled(ReadNode), FeatureSet.Aoc.Enabled);
            return;
        }

        AocFeatureScript aocPwmScript = Script as AocFeatureScript;
        if (aocPwmScript != null)
        {
            ExecuteReadWriteFunction(() => aocPwmScript.RequestEnabled(ReadNode), FeatureSet.Aoc.Enabled);
        }
    }

    #endregion

    #region ReadConfiguration

    /// <summary>
    /// Unlike ReadEnabled, the fallback here is AocPwmHandler, which sends two requests. Each runs
    /// under its own feature name, so HandleFeatureDataReceived handles the value and the PWM state
    /// separately.
    /// </summary>
    public override void ReadConfiguration()
    {
        AocStatusScript aocScript = Script as AocStatusScript;
        if (aocScript != null)
        {
            ExecuteReadWriteFunction(() => aocScript.RequestValue(ReadNode), FeatureSet.Aoc.Value);
            return;
        }

        AocPwmHandler aocPwmHandler = Script as AocPwmHandler;
        if (aocPwmHandler != null)
        {
            ExecuteReadWriteFunction(() => aocPwmHandler.RequestValue(ReadNode), FeatureSet.Aoc.Value);
            ExecuteReadWriteFunction(() => aocPwmHandler.RequestPwmState(ReadNode), FeatureSet.Aoc.PwmCtrl);
        }
    }

    #endregion

    #region WriteEnabled

    public override void WriteEnabled()
    {
        AocStatusScript aocScript = Script as AocStatusScript;
        if (aocScript != null)
        {
            ExecuteReadWriteFunction(() => aocScript.WriteEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.Aoc.Enabled);
            return;
        }

        AocFeatureScript aocPwmScript = Script as AocFeatureScript;
        if (aocPwmScript != null)
        {
            ExecuteReadWriteFunction(() => aocPwmScript.SetEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.Aoc.Enabled);
        }
    }

    #endregion

    #region WriteConfiguration

    /// <summary>
    /// The status-script value write runs only while the feature is enabled. The PWM handler path
    /// runs either way and passes the enabled flag to SetPwmControl instead. Neither branch returns
    /// early, so a script of both types would get both writes.
    /// </summary>
    public override void WriteConfiguration()
    {
        if (Model.FeatureEnabled)
        {
            AocStatusScript script = Script as AocStatusScript;
            if (script != null)
            {
                ExecuteReadWriteFunction(() => script.WriteValue(CurrentData.AocValue.Value, WriteNode), FeatureSet.Aoc.Value);
            }
        }

        AocPwmHandler aocPwmHandler = Script as AocPwmHandler;
        if (aocPwmHandler != null)
        {
            ExecuteReadWriteFunction(() => aocPwmHandler.SetValue(CurrentData.AocValue.Value, WriteNode), FeatureSet.Aoc.Value);
            ExecuteReadWriteFunction(() => aocPwmHandler.SetPwmControl(CurrentData.FeatureEnabled, CurrentData.PwmWidth, WriteNode), FeatureSet.Aoc.PwmCtrl);
        }
    }

    #endregion

    #region HandleFeatureDataReceived

    /// <summary>
    /// Every branch reads row 0 of the returned table, so an empty table throws. A feature name
    /// that matches no branch is ignored.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.Aoc.Enabled)
        {
            DataTable dt = Script.GetData(featureName);
            TempData.FeatureEnabled = dt.Rows[0].Field<bool>(FeatureSet.Aoc.Enabled);
        }
        else if (featureName == FeatureSet.Aoc.Value)
        {
            DataTable dt = Script.GetData(featureName);
            int value = dt.Rows[0].Field<int>(FeatureSet.Aoc.Value);
            // A value of 300 from a script that is not ValueFeatureAccess is dropped, and TempData
            // keeps its previous value. ValueFeatureAccess scripts store any value, 300 included.
            bool isOtherScript = !(Script is ValueFeatureAccess);
            if (isOtherScript && value == 300)
            {
                return;
            }
            TempData.AocValue.Value = value;
        }
        else if (featureName == FeatureSet.Aoc.PwmCtrl)
        {
            // The period, pulse width and PWM state go into TempData like the other read results.
            DataTable dt = Script.GetData(FeatureSet.Aoc.PwmPeriod);
            // The PwmCtrl name sets off three GetData lookups under different names, one for each
            // stored field.
            TempData.PwmPeriod = dt.Rows[0].Field<int>(FeatureSet.Aoc.PwmPeriod);

            dt = Script.GetData(FeatureSet.Aoc.PwmPulseWidth);
            TempData.PwmWidth = dt.Rows[0].Field<int>(FeatureSet.Aoc.PwmPulseWidth);

            dt = Script.GetData(FeatureSet.Aoc.PwmEnabled);
            TempData.PwmEnabled = dt.Rows[0].Field<bool>(FeatureSet.Aoc.PwmEnabled);
        }
    }

    #endregion

    #endregion

    #region IFilesModel Members

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    #endregion

    #region IFileDataHandler Members

    /// <summary>
    /// Invalid data raises an error message and returns a FeatureData with no items, not null. When
    /// allowSaving is false, the result is also empty but no message is shown. Only the enabled
    /// flag and the value are saved. The PWM fields are left out.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData features = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        if (!CurrentData.IsValid)
        {
            string msg = "Values set are not valid. Please correct them before saving the features.";
            InvokeErrorMessage(msg);
            return features;
        }

        if (allowSaving)
        {
            DataTable aocEnabled = new DataTable(FeatureSet.Aoc.Enabled);
            aocEnabled.Columns.Add(FeatureSet.Aoc.Enabled, typeof(bool));
            aocEnabled.Rows.Add(CurrentData.FeatureEnabled);

            FeatureItemData aocState = new FeatureItemData
            {
                ItemName = FeatureSet.Aoc.Enabled,
                FeatureData = aocEnabled
            };

            DataTable aocValue = new DataTable(FeatureSet.Aoc.Value);
            aocValue.Columns.Add(FeatureSet.Aoc.Value, typeof(int));
            aocValue.Rows.Add(CurrentData.AocValue.Value);

            FeatureItemData aocValueData = new FeatureItemData
            {
                ItemName = FeatureSet.Aoc.Value,
                FeatureData = aocValue
            };

            // Dictionary.Add throws on a duplicate key. The collection is new and the two names
            // differ, so both adds succeed.
            features.ItemData.Add(aocState.ItemName, aocState);
            features.ItemData.Add(aocValueData.ItemName, aocValueData);
        }

        return features;
    }

    /// <summary>
    /// Both items must be present, even when neither loading flag is set, or the method returns
    /// null after reporting the error. Working on a clone leaves CurrentData untouched until the
    /// caller applies the returned model.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data,
        bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.Aoc.Enabled) ||
            !data.ItemData.ContainsKey(FeatureSet.Aoc.Value))
        {
            string msg = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(msg);
            return null;
        }

        AocViewModelData model = (AocViewModelData)CurrentData.Clone();

        if (allowLoadingEnabled)
        {
            FeatureItemData aocEnabled = data.ItemData[FeatureSet.Aoc.Enabled];
            model.FeatureEnabled = (bool)aocEnabled.FeatureData.Rows[0][FeatureSet.Aoc.Enabled];
            // The file holds no separate PWM state, so PWM enabled follows the loaded feature
            // flag.
            model.PwmEnabled = model.FeatureEnabled;
        }

        if (allowLoadingConfiguration &&
            data.ItemData.ContainsKey(FeatureSet.Aoc.Value))
        {
            FeatureItemData aocData = data.ItemData[FeatureSet.Aoc.Value];
            model.AocValue.Value = (int)aocData.FeatureData.Rows[0][FeatureSet.Aoc.Value];
            // The file holds no pulse width, so the width is rebuilt from the loaded value through
            // InterpolatePwmWidth.
            model.PwmWidth = model.InterpolatePwmWidth();
        }

        // Validation runs even when both flags are false, so the caller always receives a
        // validated clone.
        model.Validate();
        return model;
    }

    #endregion
}
