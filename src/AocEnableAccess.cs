/*
 * Reads and writes one memory bank of a network node to report and change a feature's enabled
 * state and its two-byte value, using bank ids, addresses and lengths taken from ResourceTables
 * entries. The request methods start asynchronous reads whose replies come back through the two
 * handlers, which add rows to the base status script. Every write is wrapped in unlock, write,
 * lock on the same bank. Two-byte values are sent and parsed high byte first.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using Utility;

class AocEnableAccess : AocStatusScript
{

   private const ushort FEATURE_MB = 52999;
   private const byte VALUE_ADDR = 6;
   private const byte ENABLED_ADDR = 5;
   private const byte AOC_ENABLED = 2;
   private const byte AOC_DISABLED = 0;
   /// <summary>
   /// Set by the reply from the address in entry 8 and read when the reply from the address in
   /// entry 9 arrives. It keeps its last value between requests.
   /// </summary>
   private bool _enabledValue = false;

   public AocEnableAccess(ICommunicationManager commManager) : base(commManager)
   {
   }

   /// <summary>
   /// Reports the single bank, from entry 7, that every read and write in this class targets.
   /// </summary>
   public override List<ushort> UsedMemoryBanks()
   {
      return new List<ushort>() { (ushort)ResourceTables.GetIntEntry(7) };
   }

   /// <summary>
   /// Both reads are answered by HandleEnabledMessage. The first sets _enabledValue and the second
   /// adds the row, so the row reflects the fresh flag only when the replies arrive in this order.
   /// </summary>
   protected override void OnEnabledRequested(NetworkNode node)
   {
      ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(8), (byte)ResourceTables.GetIntEntry(0), HandleEnabledMessage, node);
      ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), (byte)ResourceTables.GetIntEntry(3), HandleEnabledMessage, node);
   }

   protected override void OnValueRequested(NetworkNode node)
   {
      ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), (byte)ResourceTables.GetIntEntry(3), HandleValueMessage, node);
   }

   protected override void OnEnabledWriteRequested(bool enabled, NetworkNode node)
   {
      // The flag byte is entry 3 when enabling and entry 1 otherwise. HandleEnabledMessage
      // compares it against entry 3 when it is read back.
      byte value = enabled ? (byte)ResourceTables.GetIntEntry(3) : (byte)ResourceTables.GetIntEntry(1);

      // A new buffer is zero-filled, so any byte other than the flag at index entry 1 is sent as
      // zero.
      byte[] data = new byte[ResourceTables.GetIntEntry(0)];
      data[ResourceTables.GetIntEntry(1)] = value;

      UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
      WriteMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(8), data, node);
      LockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
   }

   /// <summary>
   /// Convert.ToUInt16 throws OverflowException outside 0..65535. For 300 on a little-endian host,
   /// GetBytes gives {0x2C, 0x01}, and the reverse sends {0x01, 0x2C}, high byte first.
   /// </summary>
   protected override void OnValueWriteRequested(int value, NetworkNode node)
   {
      // Value is 2 bytes long    
      byte[] data = System.BitConverter.GetBytes(System.Convert.ToUInt16(value));

      // NOTE: Convert to 2 byte value (Data is in form byte, byte)
      if (BitConverter.IsLittleEndian)
         Array.Reverse(data);

      UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
      WriteMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), data, node);
      LockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
   }

   protected override void HandleEnabledMessage(CommunicationMessage message)
   {
      // The reply is told apart by its address, because both reads share this handler. The flag
      // reply only updates the cached field and adds no row.
      if (message.DC == ResourceTables.GetIntEntry(7) && message.Addr == ResourceTables.GetIntEntry(8))
      {
         _enabledValue = (message.Data[ResourceTables.GetIntEntry(1)] == ResourceTables.GetIntEntry(3));
      }
      else if (message.DC == ResourceTables.GetIntEntry(7))
      {
         if (message.Addr == ResourceTables.GetIntEntry(9))
         {
            // NOTE: Convert to 2 byte value (Data is in form byte, byte)
            byte[] data = message.Data;

            // Reversing the big-endian bytes puts them in host order, so ToUInt16 reads {0x01,
            // 0x2C} as 300.
            if (BitConverter.IsLittleEndian)
               Array.Reverse(data);

            int messageValue = BitConverter.ToUInt16(data, ResourceTables.GetIntEntry(1));

            // When the cached flag is set, the row depends on whether entry 0 is nonzero.
            // Otherwise the feature counts as enabled only when the value equals entry 2.
            if (_enabledValue)
            {
               AddEnabledRow(ResourceTables.GetIntEntry(0) != 0);
            }
            else
            {
               AddEnabledRow(messageValue == ResourceTables.GetIntEntry(2));
            }
         }
      }

   }

   protected override void HandleValueMessage(CommunicationMessage message)
   {
      // NOTE: Convert to 2 byte value (Data is in form byte, byte)
      byte[] data = message.Data;

      // The same high-byte-first decoding as the value branch of HandleEnabledMessage, applied to
      // the reply from OnValueRequested.
      if (BitConverter.IsLittleEndian)
         Array.Reverse(data);

      int value = BitConverter.ToUInt16(data, ResourceTables.GetIntEntry(1));
      AddValueRow(value);
   }
}
