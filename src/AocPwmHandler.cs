using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Utility;

class AocPwmHandler : AocFeatureScript
{
    /// <summary>
    /// Carries the result of the first enabled read over to the handler of the second read.
    /// </summary>
    private bool _enabledValue = false;

    public AocPwmHandler(ICommunicationManager commManager)
        : base(commManager, null)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        List<ushort> usedMemoryBankList = new List<ushort>();
        usedMemoryBankList.Add((ushort)ResourceTables.GetIntEntry(6));
        usedMemoryBankList.Add((ushort)ResourceTables.GetIntEntry(7));
        return usedMemoryBankList;
    }

    protected override void OnEnabledRequested(NetworkNode node)
    {
        // The first read must come before the second, because its response sets _enabledValue and
        // the second response publishes a result that depends on it.
        ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7),
                       (byte)ResourceTables.GetIntEntry(8),
                       1,                                     // specifies no. of bytes to read on the above mentioned memory bank ID
                       HandleStatusMessage,                   // specifies the callback method which shall be invoked when the response is received
                       node);                                 // specifies the current network node

        ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7),
                       (byte)ResourceTables.GetIntEntry(9),
                       (byte)ResourceTables.GetIntEntry(3),
                       HandleStatusMessage,
                       node);
    }

    protected override void OnValueRequested(NetworkNode node)
    {
        ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), (byte)ResourceTables.GetIntEntry(3), HandleValueMessage, node);
    }

    protected override void OnPwmStateRequested(NetworkNode node)
    {
        ReadMemoryBank((ushort)ResourceTables.GetIntEntry(6), (byte)ResourceTables.GetIntEntry(5), (byte)ResourceTables.GetIntEntry(5), HandlePwmStateMessage, node);
    }

    protected override void WriteEnabled(bool enabled, NetworkNode node)
    {
        const int BYTE_LENGTH = 1;

        byte enabledByte = (byte)(enabled ? ResourceTables.GetIntEntry(3) : 0);

        UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);

        WriteMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(8), new byte[BYTE_LENGTH] { enabledByte }, node);
        LockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
    }

    protected override void WriteValue(int value, NetworkNode node)
    {
        byte[] valueBytes = BitConverter.GetBytes(Convert.ToUInt16(value));

        // Bank 7 expects the value's high byte first, so the bytes are reversed on little-endian
        // hosts. For example, 1000 (0x03E8) is written as 03 E8.
        if (BitConverter.IsLittleEndian)       // covert data from Litte -> Big because DAC uses BigEndian, while PC uses LittleEndian
        {
            Array.Reverse(valueBytes);
        }

        // Entry 3 sets the buffer length. Indexes 0 and 1 are written next, so it must be at least
        // 2.
        byte[] data = new byte[ResourceTables.GetIntEntry(3)];
        data[0] = valueBytes[0];     // fill array with newly calculated value
        data[1] = valueBytes[1];

        UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
        WriteMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), data, node);
        LockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
    }

    protected override void WritePwmControl(bool featureEnabled, int pwmWidthValue, NetworkNode node)
    {
        byte[] pwmPeriod = BitConverter.GetBytes(Convert.ToUInt16(ResourceTables.GetIntEntry(4)));

        // This reverses only on big-endian hosts, so bank 6 always gets the low byte first, e.g.
        // 1000 is written as E8 03. This is the opposite order to bank 7.
        if (BitConverter.IsLittleEndian == false)
        {
            Array.Reverse(pwmPeriod);
        }

        byte[] pwmWidth = BitConverter.GetBytes(Convert.ToUInt16(pwmWidthValue));

        if (BitConverter.IsLittleEndian == false)
        {
            Array.Reverse(pwmWidth);
        }

        byte[] data = new byte[ResourceTables.GetIntEntry(5)];

        data[0] = pwmPeriod[0];
        data[1] = pwmPeriod[1];
        data[ResourceTables.GetIntEntry(3)] = pwmWidth[0];

        // The enable flag shares the high byte of the pulse width. Entry 12 sets the flag bits and
        // entry 11 clears them, so widths that use those bits lose them.
        data[ResourceTables.GetIntEntry(10)] = featureEnabled ? (byte)(pwmWidth[1] | ResourceTables.GetIntEntry(12))
                                                              : (byte)(pwmWidth[1] & ResourceTables.GetIntEntry(11));

        // Every write is wrapped in an unlock and a relock of the same bank. Writing without
        // unlocking first, or skipping the relock, would leave the bank in the wrong state.
        UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(6), node);

        WriteMemoryBank((ushort)ResourceTables.GetIntEntry(6), (byte)ResourceTables.GetIntEntry(5), data, node);
        LockMemoryBank((ushort)ResourceTables.GetIntEntry(6), node);
    }

    protected override void HandleStatusMessage(CommunicationMessage message)
    {
        if (message.DC == ResourceTables.GetIntEntry(7) && message.Addr == ResourceTables.GetIntEntry(8))
        {
            // Only the exact value that WriteEnabled writes counts as enabled. Any other byte,
            // including zero, reads as disabled.
            _enabledValue = message.Data[0] == ResourceTables.GetIntEntry(3);
            return;
        }

        if (message.DC == ResourceTables.GetIntEntry(7) && message.Addr == ResourceTables.GetIntEntry(9))     // checking for valid message
        {
            byte[] readBytes = message.Data;
            if (BitConverter.IsLittleEndian)       // covert data from Big -> Litte because DAC uses BigEndian, while PC uses LittleEndian
            {
                Array.Reverse(readBytes);
            }

            int aocValue = BitConverter.ToUInt16(readBytes, 0);
            // Both conditions must hold: the stored flag is set and the value does not equal
            // entry 2. This row is only added when the second read's response arrives.
            bool enabled = _enabledValue && aocValue != ResourceTables.GetIntEntry(2);

            FeatureData[FeatureSet.Aoc.Enabled].Rows.Add(enabled);
        }
    }

    protected override void HandleValueMessage(CommunicationMessage message)
    {
        byte[] readBytes = message.Data;
        if (BitConverter.IsLittleEndian)       // covert data from Big -> Litte because DAC uses BigEndian, while PC uses LittleEndian
        {
            // This reverses message.Data in place, so anything else holding that array sees the
            // swapped order.
            Array.Reverse(readBytes);
        }

        int aocValue = BitConverter.ToUInt16(readBytes, 0);
        FeatureData[FeatureSet.Aoc.Value].Rows.Add(aocValue);
    }

    protected override void HandlePwmStateMessage(CommunicationMessage message)
    {
        byte[] readBytes = message.Data;

        byte[] periodTemp = new byte[ResourceTables.GetIntEntry(3)];
        periodTemp[0] = readBytes[0];
        periodTemp[1] = readBytes[1];

        byte[] pwmWidthTemp = new byte[ResourceTables.GetIntEntry(3)];
        pwmWidthTemp[0] = readBytes[ResourceTables.GetIntEntry(3)];
        pwmWidthTemp[1] = readBytes[ResourceTables.GetIntEntry(10)];

        if (BitConverter.IsLittleEndian == false)
        {
            Array.Reverse(periodTemp);
            Array.Reverse(pwmWidthTemp);
        }

        // BitArray numbers bits starting from the least significant bit of byte 0. The last index
        // is therefore bit 7 of the high width byte, which holds the enable flag.
        BitArray octetsInBitField = new BitArray(pwmWidthTemp);
        bool pwmEnabled = octetsInBitField[octetsInBitField.Length - 1];

        // The flag bits are masked off only after they have been read, so the published pulse
        // width excludes them.
        pwmWidthTemp[1] = (byte)(pwmWidthTemp[1] & ResourceTables.GetIntEntry(11));

        FeatureData[FeatureSet.Aoc.PwmPeriod].Rows.Add(BitConverter.ToUInt16(periodTemp, 0));
        FeatureData[FeatureSet.Aoc.PwmPulseWidth].Rows.Add(BitConverter.ToInt16(pwmWidthTemp, 0));
        FeatureData[FeatureSet.Aoc.PwmEnabled].Rows.Add(pwmEnabled);
    }
}
