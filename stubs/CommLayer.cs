// Stand-in for the host SDK's communication layer (CommLayer, CommLayerInterface, NetworkLayout):
// the members the AOC plug-in and the stand-in script base call.
namespace CommLayer
{
    using NetworkLayout;

    /// <summary>
    /// Reaches the memory banks of the devices on the network.
    /// </summary>
    public interface ICommunicationManager
    {
        /// <summary>Reads bytes from a memory bank; null when the node gives no reply.</summary>
        byte[] ReadMemoryBank(NetworkNode node, ushort bank, byte address, byte length);

        /// <summary>Writes bytes to a memory bank; false when the node refuses the write.</summary>
        bool WriteMemoryBank(NetworkNode node, ushort bank, byte address, byte[] data);

        /// <summary>Unlocks a memory bank for writing; false when the node refuses.</summary>
        bool UnlockMemoryBank(NetworkNode node, ushort bank);

        /// <summary>Locks a memory bank again; false when the node refuses.</summary>
        bool LockMemoryBank(NetworkNode node, ushort bank);
    }
}

namespace CommLayerInterface
{
    /// <summary>
    /// Outcome of a read or write action.
    /// </summary>
    public enum ReadWriteStatus
    {
        Pass,
        Fail
    }

    /// <summary>
    /// A reply from a device: the bank (DC), the address and the bytes read there.
    /// </summary>
    public class CommunicationMessage
    {
        public CommunicationMessage(ushort dc, byte addr, byte[] data)
        {
            DC = dc;
            Addr = addr;
            Data = data;
        }

        public ushort DC { get; }

        public byte Addr { get; }

        public byte[] Data { get; }
    }
}

namespace NetworkLayout
{
    /// <summary>
    /// A node of the network layout; the stand-in device answers only for its own node.
    /// </summary>
    public class NetworkNode
    {
    }
}
