using FeatureAoc;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

/// <summary>
/// This class provides a validation layer for setting Aoc feature data.
/// </summary>
internal static class FeatureViewModelValidator
{
    /// <summary>
    /// Version 3 requires the PWM period to equal this value; any other period read from the target
    /// marks the AOC value as an error.
    /// </summary>
    private const int FIXED_PWM_PERIOD = 4000;

    /// <summary>
    /// Implements AOC validation for tool files.
    /// </summary>
    /// <param name="viewModel">The view model to validate against.</param>
    internal static void ValidateViewModel(FeatureViewModel viewModel)
    {
        // A null view model is reported as an argument error rather than a null reference.
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        // Only AOC view model data can be validated here; any other view model type is rejected.
        if (viewModel is AocViewModelData aocViewModel)
        {
            ValidateViewModel(aocViewModel);
        }
        else
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(AocViewModelData)));
        }
    }

    /// <summary>
    /// Implements AOC validation for the target.
    /// </summary>
    /// <param name="viewModel">The view model to validate against.</param>
    internal static void ResetViewModel(FeatureViewModel viewModel)
    {
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        if (viewModel is AocViewModelData aocViewModel)
        {
            ResetViewModel(aocViewModel);
        }
        else
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(AocViewModelData)));
        }
    }

    /// <summary>
    /// Implements validation for tool files specifically for the AOC feature.
    /// </summary>
    /// <param name="viewModel">The view model to validate against.</param>
    private static void ValidateViewModel(AocViewModelData viewModel)
    {
        // Only feature version 3 carries PWM settings, so every other version passes validation
        // unchanged.
        if (viewModel.FeatureVersion != 3)
        {
            return;
        }

        // All three checks write the same error status and message, so several failures read the
        // same as one and a later check cannot clear an earlier one.
        if (viewModel.FeatureEnabled != viewModel.PwmEnabled)
        {
            viewModel.AocValue.Status = ParameterStatus.Error;
            viewModel.AocValue.StatusMessage = Strings.LocalizedTextTwo;
        }

        if (viewModel.PwmPeriod != FIXED_PWM_PERIOD)
        {
            viewModel.AocValue.Status = ParameterStatus.Error;
            viewModel.AocValue.StatusMessage = Strings.LocalizedTextTwo;
        }

        // The pulse width must equal the width interpolated from the current view model, so a
        // changed set value without a new width fails here.
        if (viewModel.PwmWidth != viewModel.InterpolatePwmWidth())
        {
            viewModel.AocValue.Status = ParameterStatus.Error;
            viewModel.AocValue.StatusMessage = Strings.LocalizedTextTwo;
        }
    }

    /// <summary>
    /// Implements validation for the target specifically for the AOC feature.
    /// </summary>
    /// <param name="viewModel">The view model to validate against.</param>
    private static void ResetViewModel(AocViewModelData viewModel)
    {
        // Other versions are left untouched, including their status.
        if (viewModel.FeatureVersion != 3)
        {
            return;
        }

        // The width is recomputed before the status is set to Ok, so the view model leaves here
        // already passing the width check.
        viewModel.PwmWidth = viewModel.InterpolatePwmWidth();
        // The enabled flag is made to follow the PWM enabled flag, not the other way round, so the
        // PWM state read from the target wins.
        viewModel.FeatureEnabled = viewModel.PwmEnabled;
        viewModel.AocValue.Status = ParameterStatus.Ok;
        viewModel.AocValue.StatusMessage = string.Empty;
    }
}
