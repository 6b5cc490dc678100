// Stand-in for the device: not a rebuild of it, only memory banks of bytes behind the communication
// manager, so the plug-in's scripts can write to a device and read back what they wrote.
namespace CommLayer
{
    using System;
    using System.Collections.Generic;
    using NetworkLayout;

    /// <summary>
    /// A device on one node: 256 bytes a bank, all zero at the start, each bank locked until unlocked.
    /// </summary>
    public class StandInDevice : ICommunicationManager
    {
        private const int BANK_SIZE = 256;

        private readonly NetworkNode _node;
        private readonly Dictionary<ushort, byte[]> _banks = new Dictionary<ushort, byte[]>();
        private readonly HashSet<ushort> _unlockedBanks = new HashSet<ushort>();

        public StandInDevice(NetworkNode node)
        {
            _node = node;
        }

        public byte[] ReadMemoryBank(NetworkNode node, ushort bank, byte address, byte length)
        {
            if (node != _node || address + length > BANK_SIZE)
            {
                return null;
            }

            byte[] data = new byte[length];
            Array.Copy(Bank(bank), address, data, 0, length);
            return data;
        }

        public bool WriteMemoryBank(NetworkNode node, ushort bank, byte address, byte[] data)
        {
            if (node != _node || !_unlockedBanks.Contains(bank) || address + data.Length > BANK_SIZE)
            {
                return false;
            }

            Array.Copy(data, 0, Bank(bank), address, data.Length);
            return true;
        }

        public bool UnlockMemoryBank(NetworkNode node, ushort bank)
        {
            if (node != _node)
            {
                return false;
            }

            _unlockedBanks.Add(bank);
            return true;
        }

        public bool LockMemoryBank(NetworkNode node, ushort bank)
        {
            if (node != _node)
            {
                return false;
            }

            _unlockedBanks.Remove(bank);
            return true;
        }

        private byte[] Bank(ushort bank)
        {
            if (!_banks.TryGetValue(bank, out byte[] memory))
            {
                memory = new byte[BANK_SIZE];
                _banks.Add(bank, memory);
            }
            return memory;
        }
    }
}
