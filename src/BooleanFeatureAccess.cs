/*
 * Reports and changes a boolean feature held as a two-byte field in one memory bank. Both the
 * enabled state and the value come from the same address, taken from entry 9. Reads are answered
 * asynchronously through the handlers, which add rows to the base status script. Writes are
 * wrapped in unlock, write, lock, and replies are parsed with BitConverter in host byte order.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using Utility;

class BooleanFeatureAccess : AocStatusScript
{
   private const ushort FEATURE_MB = 52999;
   private const byte VALUE_ADDR = FEATURE_MB - 52993;

   public BooleanFeatureAccess(ICommunicationManager commManager) : base(commManager)
   {
   }

   public override List<ushort> UsedMemoryBanks()
   {
      return new List<ushort>() { (ushort)ResourceTables.GetIntEntry(7) };
   }

   protected override void OnEnabledRequested(NetworkNode node)
   {
      // A single read serves the enabled check. It is the same read that OnValueRequested issues,
      // with a different handler.
      ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), (byte)ResourceTables.GetIntEntry(3), HandleEnabledMessage, node);
   }

   protected override void OnValueRequested(NetworkNode node)
   {
      ReadMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), (byte)ResourceTables.GetIntEntry(3), HandleValueMessage, node);
   }

   protected override void OnEnabledWriteRequested(bool enabled, NetworkNode node)
   {
      // New arrays are zero-filled, so enabling writes all zeros. Disabling sets the two positions
      // at entries 1 and 0 to entry 14.
      byte[] value = new byte[ResourceTables.GetIntEntry(3)];
      if (!enabled)
      {
         value[ResourceTables.GetIntEntry(1)] = (byte)ResourceTables.GetIntEntry(14);
         value[ResourceTables.GetIntEntry(0)] = (byte)ResourceTables.GetIntEntry(14);
      }

      UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
      WriteMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), value, node);
      LockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
   }

   protected override void OnValueWriteRequested(int value, NetworkNode node)
   {
      // Value is 2 bytes long
      byte[] data = Conversion.ToLittleEndianByteArray((ushort)value);

      UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
      WriteMemoryBank((ushort)ResourceTables.GetIntEntry(7), (byte)ResourceTables.GetIntEntry(9), data, node);
      LockMemoryBank((ushort)ResourceTables.GetIntEntry(7), node);
   }

   protected override void HandleEnabledMessage(CommunicationMessage message)
   {
      // The field is read in host byte order. The result is 1 or 0 depending on whether it equals
      // entry 2, and that number is then compared with entry 1 to decide the row.
      bool matches = BitConverter.ToUInt16(message.Data, ResourceTables.GetIntEntry(1)) == ResourceTables.GetIntEntry(2);
      AddEnabledRow((matches ? 1 : 0) == ResourceTables.GetIntEntry(1));
   }

   protected override void HandleValueMessage(CommunicationMessage message)
   {
      // Unlike the other access scripts, there is no byte reversal here, so the two bytes are
      // combined in host order.
      int value = BitConverter.ToUInt16(message.Data, ResourceTables.GetIntEntry(1));
      AddValueRow(value);
   }
}
