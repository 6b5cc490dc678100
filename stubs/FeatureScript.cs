// Stand-in for the host SDK's script base (FeatureGenerics.Scripts): runs each action a script
// queues against the communication manager at once and keeps the outcome under the action's key.
namespace FeatureGenerics.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using CommLayer;
    using CommLayerInterface;
    using NetworkLayout;

    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;
        private readonly Dictionary<string, (ReadWriteStatus Status, bool IsRead)> _outcomes =
            new Dictionary<string, (ReadWriteStatus Status, bool IsRead)>();

        private int _readsSent;
        private int _repliesReceived;
        private bool _refused;

        protected FeatureScript(ICommunicationManager commManager, Utility.Types.CancellationToken cancellationToken)
        {
            _commManager = commManager;
        }

        /// <summary>
        /// The script's result tables, by name.
        /// </summary>
        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        /// <summary>
        /// The memory banks the script may touch; a read or write of another bank is refused.
        /// </summary>
        public abstract List<ushort> UsedMemoryBanks();

        public DataTable GetData(string name)
        {
            return FeatureData[name];
        }

        /// <summary>
        /// The outcome of the last action queued under the key, and whether that action was a read.
        /// </summary>
        public (ReadWriteStatus Status, bool IsRead) GetOutcome(string key)
        {
            return _outcomes[key];
        }

        /// <summary>
        /// Runs the action. Reads are queued as Fail and pass once every read the action sent got its
        /// reply; writes are queued as Pass and fail when the device refuses one.
        /// </summary>
        protected void QueueAction(Action action, string key, ReadWriteStatus status, NetworkNode node)
        {
            bool isRead = status == ReadWriteStatus.Fail;
            _readsSent = 0;
            _repliesReceived = 0;
            _refused = false;

            action();

            if (isRead && _readsSent > 0 && _repliesReceived == _readsSent)
            {
                status = ReadWriteStatus.Pass;
            }
            else if (!isRead && _refused)
            {
                status = ReadWriteStatus.Fail;
            }
            _outcomes[key] = (status, isRead);
        }

        protected void ReadMemoryBank(ushort bank, byte address, byte length, Action<CommunicationMessage> callback, NetworkNode node)
        {
            _readsSent++;
            byte[] data = UsedMemoryBanks().Contains(bank) ? _commManager.ReadMemoryBank(node, bank, address, length) : null;
            if (data == null)
            {
                return;
            }

            _repliesReceived++;
            callback(new CommunicationMessage(bank, address, data));
        }

        protected void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node)
        {
            RecordAnswer(UsedMemoryBanks().Contains(bank) && _commManager.WriteMemoryBank(node, bank, address, data));
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            RecordAnswer(UsedMemoryBanks().Contains(bank) && _commManager.UnlockMemoryBank(node, bank));
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            RecordAnswer(UsedMemoryBanks().Contains(bank) && _commManager.LockMemoryBank(node, bank));
        }

        private void RecordAnswer(bool accepted)
        {
            _refused |= !accepted;
        }
    }
}
