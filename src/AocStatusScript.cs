using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// This class provides the script services for reading and writing the AOC enabled flag and value.
/// </summary>
internal abstract class AocStatusScript : FeatureScript
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AocStatusScript"/> class.
    /// </summary>
    /// <param name="commManager">The communication manager.</param>
    protected AocStatusScript(ICommunicationManager commManager)
        : base(commManager, null)
    {
        // Create the data tables for this feature
        DataTable aocEnabledTable = new DataTable(FeatureSet.Aoc.Enabled);
        // The column name matches the table key; AddEnabledRow depends on this single column.
        aocEnabledTable.Columns.Add(FeatureSet.Aoc.Enabled, typeof(bool));
        // This class registers only the enabled and value tables, with no PWM tables.
        FeatureData.Add(FeatureSet.Aoc.Enabled, aocEnabledTable);

        DataTable aocValueTable = new DataTable(FeatureSet.Aoc.Value);
        aocValueTable.Columns.Add(FeatureSet.Aoc.Value, typeof(int));
        FeatureData.Add(FeatureSet.Aoc.Value, aocValueTable);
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
    /// Starts setting the AOC enabled flag on the target.
    /// </summary>
    /// <param name="enabled">Indicates whether AOC is enabled.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void WriteEnabled(bool enabled, NetworkNode node)
    {
        // The cached flag is cleared before the write, so stale data is not read while the write
        // is pending.
        FeatureData[FeatureSet.Aoc.Enabled].Clear();

        QueueAction(() => OnEnabledWriteRequested(enabled, node), FeatureSet.Aoc.Enabled, ReadWriteStatus.Pass, node);
    }

    /// <summary>
    /// Starts getting the parameter Aoc.Value from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void RequestValue(NetworkNode node)
    {
        FeatureData[FeatureSet.Aoc.Value].Clear();

        QueueAction(() => OnValueRequested(node), FeatureSet.Aoc.Value, ReadWriteStatus.Fail, node);
    }

    /// <summary>
    /// Starts setting the AOC value on the target.
    /// </summary>
    /// <param name="aocValue">The value to be set in the target.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    internal void WriteValue(int aocValue, NetworkNode node)
    {
        // Values above the resource-table limit or below zero are rejected before anything is
        // queued or cleared. The bounds are inclusive, so zero and the limit itself are accepted.
        if (aocValue > ResourceTables.GetIntEntry(13) || aocValue < 0)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ResourceLookup.dl(8205), ResourceLookup.dl(8198)));
        }

        // The cache is cleared only after the range check passes, so a rejected value leaves the
        // cached value in place.
        FeatureData[FeatureSet.Aoc.Value].Clear();

        QueueAction(() => OnValueWriteRequested(aocValue, node), FeatureSet.Aoc.Value, ReadWriteStatus.Pass, node);
    }

    /// <summary>
    /// Adds a row holding the AOC value to the feature data.
    /// </summary>
    /// <param name="aocValue">The AOC value.</param>
    protected void AddValueRow(int aocValue)
    {
        // Each call appends a row rather than replacing one; callers rely on the clear in the
        // request methods to keep a single current row.
        FeatureData[FeatureSet.Aoc.Value].Rows.Add(new object[] { aocValue });
    }

    /// <summary>
    /// Adds a row holding the AOC enabled flag to the feature data.
    /// </summary>
    /// <param name="enabled">Indicates whether AOC is enabled.</param>
    protected void AddEnabledRow(bool enabled)
    {
        // Rows are appended, so a second reply without an earlier clear leaves two rows.
        FeatureData[FeatureSet.Aoc.Enabled].Rows.Add(new object[] { enabled });
    }

    /// <summary>
    /// Starts getting the Aoc Enabled from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void OnEnabledRequested(NetworkNode node);

    /// <summary>
    /// Starts getting the Aoc Value from the target.
    /// </summary>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void OnValueRequested(NetworkNode node);

    /// <summary>
    /// Starts setting the AOC enabled flag in the target.
    /// </summary>
    /// <param name="enabled">Indicates whether AOC is enabled.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void OnEnabledWriteRequested(bool enabled, NetworkNode node);

    /// <summary>
    /// Starts setting the AOC value in the target.
    /// </summary>
    /// <param name="value">The AOC value.</param>
    /// <param name="node">The <see cref="NetworkNode"/> for the <see cref="ModuleNode"/> associated with this script.</param>
    protected abstract void OnValueWriteRequested(int value, NetworkNode node);

    /// <summary>
    /// Handles the Aoc.Enabled response from the target.
    /// </summary>
    /// <param name="message">The CommunicationMessage returned from the target.</param>
    protected abstract void HandleEnabledMessage(CommunicationMessage message);

    /// <summary>
    /// Handles the Aoc.Value response from the target.
    /// </summary>
    /// <param name="message">The CommunicationMessage returned from the target.</param>
    protected abstract void HandleValueMessage(CommunicationMessage message);
}
