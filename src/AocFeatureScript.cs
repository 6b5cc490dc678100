using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// The base class from which all AutoAoc feature scripts must be derived. 
/// This class takes care of some common initiation tasks to simplify deriving classes.
/// </summary>
internal abstract class AocFeatureScript : FeatureScript
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AocFeatureScript"/> class.
    /// </summary>
    /// <param name="commManager">The communication manager.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    protected AocFeatureScript(ICommunicationManager commManager, Utility.Types.CancellationToken cancellationToken = null)
        : base(commManager, cancellationToken)
    {
        // Create the data tables for this feature
        DataTable aocEnabledTable = new DataTable(FeatureSet.Aoc.Enabled);
        // Each table and its single column share one key name, and that same key is used to
        // register the table in FeatureData.
        aocEnabledTable.Columns.Add(FeatureSet.Aoc.Enabled, typeof(bool));
        DataTable aocValueTable = new DataTable(FeatureSet.Aoc.Value);
        aocValueTable.Columns.Add(FeatureSet.Aoc.Value, typeof(Int32));
        DataTable aocPwmEnabledTable = new DataTable(FeatureSet.Aoc.PwmEnabled);
        aocPwmEnabledTable.Columns.Add(FeatureSet.Aoc.PwmEnabled, typeof(bool));
        DataTable aocPwmPeriodTable = new DataTable(FeatureSet.Aoc.PwmPeriod);
        aocPwmPeriodTable.Columns.Add(FeatureSet.Aoc.PwmPeriod, typeof(Int32));
        DataTable aocPwmPulseWidthTable = new DataTable(FeatureSet.Aoc.PwmPulseWidth);
        aocPwmPulseWidthTable.Columns.Add(FeatureSet.Aoc.PwmPulseWidth, typeof(Int32));

        //---------------------------------------------------------------------
        // Add the data tables to the FeatureScript.FeatureData data structure
        //---------------------------------------------------------------------    
        FeatureData.Add(FeatureSet.Aoc.Value, aocValueTable);
        // The keys added here must be unique in FeatureData; a derived class must not add these
        // keys again.
        FeatureData.Add(FeatureSet.Aoc.Enabled, aocEnabledTable);
        FeatureData.Add(FeatureSet.Aoc.PwmPulseWidth, aocPwmPulseWidthTable);
        FeatureData.Add(FeatureSet.Aoc.PwmPeriod, aocPwmPeriodTable);
        FeatureData.Add(FeatureSet.Aoc.PwmEnabled, aocPwmEnabledTable);
    }

    /// <summary>
    /// Starts getting the parameter Aoc.Value from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void RequestValue(NetworkNode node)
    {
        // The old value is cleared before the read is queued, so the table stays empty until a
        // reply fills it or the read fails.
        FeatureData[FeatureSet.Aoc.Value].Clear();

        // Reads are queued with the Fail status and writes with Pass; the key passed here is the
        // one whose outcome is reported.
        QueueAction(() => OnValueRequested(node), FeatureSet.Aoc.Value, ReadWriteStatus.Fail, node);
    }

    /// <summary>
    /// Starts getting the parameter Aoc.Enabled from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void RequestEnabled(NetworkNode node)
    {
        FeatureData[FeatureSet.Aoc.Enabled].Clear();

        QueueAction(() => OnEnabledRequested(node), FeatureSet.Aoc.Enabled, ReadWriteStatus.Fail, node);
    }

    /// <summary>
    /// Starts getting the AOC PWM control data from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void RequestPwmState(NetworkNode node)
    {
        // All three PWM tables are cleared together because a single PwmCtrl request refills all
        // of them.
        FeatureData[FeatureSet.Aoc.PwmPeriod].Clear();

        FeatureData[FeatureSet.Aoc.PwmPulseWidth].Clear();

        FeatureData[FeatureSet.Aoc.PwmEnabled].Clear();

        // The action is keyed on PwmCtrl, not on any of the three tables just cleared.
        QueueAction(() => OnPwmStateRequested(node), FeatureSet.Aoc.PwmCtrl, ReadWriteStatus.Fail, node);
    }

    /// <summary>
    ///  Starts setting the AOC enabled flag on the target.
    /// </summary>
    /// <param name="enabled">Whether AOC is enabled on the target.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void SetEnabled(bool enabled, NetworkNode node)
    {
        // Unlike the read requests, the set methods do not clear the cached table before queuing
        // the write.
        QueueAction(() => WriteEnabled(enabled, node), FeatureSet.Aoc.Enabled, ReadWriteStatus.Pass, node);
    }

    /// <summary>
    /// Starts setting the AOC value on the target.
    /// </summary>
    /// <param name="value">The value to be set in the target.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void SetValue(Int32 value, NetworkNode node)
    {
        QueueAction(() => WriteValue(value, node), FeatureSet.Aoc.Value, ReadWriteStatus.Pass, node);
    }

    /// <summary>
    /// Requests the target to set the PwmEnabled and PwnWidth.
    /// </summary>
    /// <param name="featureEnabled">Indicates whether AOC is enabled.</param>
    /// <param name="pwmWidthValue">PWM Width value.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>  
    internal void SetPwmControl(Boolean featureEnabled, Int32 pwmWidthValue, NetworkNode node)
    {
        // The enabled flag and pulse width are written together in one PwmCtrl action, so a
        // derived class must send both in the same command.
        QueueAction(() => WritePwmControl(featureEnabled, pwmWidthValue, node), FeatureSet.Aoc.PwmCtrl, ReadWriteStatus.Pass, node);
    }

    /// <summary>
    /// Starts getting the Aoc Value from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void OnValueRequested(NetworkNode node);

    /// <summary>
    /// Starts getting the Aoc Enabled from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void OnEnabledRequested(NetworkNode node);

    /// <summary>
    /// Starts getting the AOC PWM enabled and pulse width data from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void OnPwmStateRequested(NetworkNode node);

    /// <summary>
    /// Starts setting the AOC enabled flag in the target.
    /// </summary>
    /// <param name="enabled">Indicates whether AOC is enabled.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void WriteEnabled(bool enabled, NetworkNode node);

    /// <summary>
    /// Starts setting the AOC value in the target.
    /// </summary>
    /// <param name="value">The AOC value.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void WriteValue(Int32 value, NetworkNode node);

    /// <summary>
    /// Starts writing the PWM control data to the target.
    /// </summary>
    /// <param name="featureEnabled">Indicates whether AOC is enabled.</param>
    /// <param name="pwmWidthValue">PWM Width.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void WritePwmControl(Boolean featureEnabled, Int32 pwmWidthValue, NetworkNode node);

    /// <summary>
    /// Handles a status response from the target.
    /// </summary>
    /// <param name="message">The CommunicationMessage returned from the target.</param>
    protected abstract void HandleStatusMessage(CommunicationMessage message);

    /// <summary>
    /// Handles the Aoc.Value response from the target.
    /// </summary>
    /// <param name="message">The CommunicationMessage returned from the target.</param>
    protected abstract void HandleValueMessage(CommunicationMessage message);

    /// <summary>
    /// Handles the AOC PWM state response from the target.
    /// </summary>
    /// <param name="message">The CommunicationMessage returned from the target.</param>
    protected abstract void HandlePwmStateMessage(CommunicationMessage message);
}
