/*
 * Holds the view model for the AOC feature and tells the host whenever the AOC value changes. A
 * handler on AocValue.ValueChanged is attached at construction. Copy detaches it, takes over the
 * base data and the AOC-specific settings from another AocViewModelData, reattaches the handler,
 * and then raises one change notification.
 */
using FeatureGenerics.ViewModel;
using System;
using Utility;

namespace FeatureAoc
{
   public sealed class AocViewModel : AocViewModelData
   {
      public AocViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
         : base(featureId, readableName, featureVersion, featureIdExtension)
      {
         SubscribeEvents();
      }

      public override void Copy(FeatureViewModel model)
      {
         // With the handler detached, value changes during the copy do not each raise a
         // notification.
         UnsubscribeEvents();

         base.Copy(model);
         // The base copy has already run when a model of the wrong type raises the exception.
         if (!(model is AocViewModelData data))
            throw new ArgumentException(FeatureResources.Aoc_AocViewModel_GetViewModel_Invalid_Type.Localize());

         EnablingMode = data.EnablingMode;
         DefaultMode = data.DefaultMode;

         ShowNtcOnLedSetWarning = data.ShowNtcOnLedSetWarning;

         // Subscribes to whichever AocValue instance the model holds after the copy.
         SubscribeEvents();
         // Raises one notification for the whole copy, with an argument taken from entry 1.
         InvokeViewModelChanged(ResourceTables.GetIntEntry(1) != 0);
      }

      private void SubscribeEvents()
      {
         AocValue.ValueChanged += OnAocValueChanged;
      }

      private void UnsubscribeEvents()
      {
         AocValue.ValueChanged -= OnAocValueChanged;
      }

      private void OnAocValueChanged(object sender, EventArgs e)
      {
         // Each edit of the AOC value notifies the host.
         InvokeViewModelChanged(true);
      }
   }
}
