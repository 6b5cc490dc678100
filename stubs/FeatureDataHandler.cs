// Stand-in for the host SDK's data handling (FeatureGenerics.DataHandler, FeatureGenerics.Parameter):
// the handler base that runs a feature's reads and writes through its script, and the data the host
// saves to and loads from its files.
namespace FeatureGenerics.DataHandler
{
    using System;
    using CommLayerInterface;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;

    public abstract class FeatureDataHandlerBase
    {
        protected FeatureDataHandlerBase(FeatureViewModel model, IFeatures features)
        {
            Model = model;
            FeatureId = features.FeatureId;
        }

        /// <summary>
        /// Raised with a text the host shows to the user.
        /// </summary>
        public event EventHandler<string> ErrorMessage;

        public FeatureViewModel Model { get; }

        /// <summary>
        /// Where a read gathers its results: a clone of the model taken when the read starts, copied
        /// into the model when it ends.
        /// </summary>
        public FeatureViewModel TempModel { get; private set; }

        public FeatureScript Script { get; set; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        public string FeatureId { get; }

        public abstract void ReadEnabled();

        public abstract void ReadConfiguration();

        public abstract void WriteEnabled();

        public abstract void WriteConfiguration();

        public abstract void HandleFeatureDataReceived(string featureName);

        /// <summary>
        /// Runs a read or write of the script; a failed one is reported, a read whose replies came is
        /// handed to HandleFeatureDataReceived.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action action, string featureName)
        {
            FeatureViewModel atStart = (FeatureViewModel)Model.Clone();
            action();

            (ReadWriteStatus status, bool isRead) = Script.GetOutcome(featureName);
            if (status == ReadWriteStatus.Fail)
            {
                InvokeErrorMessage(string.Format("{0} could not be {1} the device.", featureName, isRead ? "read from" : "written to"));
                return;
            }

            if (isRead)
            {
                TempModel = atStart;
                HandleFeatureDataReceived(featureName);
                Model.Copy(TempModel);
            }
        }

        protected void InvokeErrorMessage(string text)
        {
            ErrorMessage?.Invoke(this, text);
        }
    }

    /// <summary>
    /// A handler whose feature data the host saves to and loads from its files.
    /// </summary>
    public interface IFileDataHandler
    {
        FeatureGenerics.Parameter.FeatureData GetFeatureData(bool allowSaving);

        FeatureViewModel SetFeatureData(FeatureGenerics.Parameter.FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);

        bool IsDataValidForSaving();
    }
}

namespace FeatureGenerics.Parameter
{
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// The saved data of one feature: its items by name.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }

        public int? FeatureIdExtension { get; }

        public int FeatureVersion { get; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }
}
