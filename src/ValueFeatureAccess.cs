/*
 * Reports and changes a feature that stores a one-byte enabled flag and a two-byte value in one
 * memory bank, using the bank from entry 15. The flag is at the address from entry 16 and the
 * value at the address from entry 8. Reads are answered asynchronously through the two handlers,
 * which add rows to the base status script. Writes are wrapped in unlock, write, lock on that
 * bank. The value travels high byte first.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Utility;

class ValueFeatureAccess : AocStatusScript
{
   private const ushort FEATURE_MB = 52074;
   private const byte VALUE_ADDR = FEATURE_MB - 52069;
   private const byte ENABLED_ADDR = 14;

   public ValueFeatureAccess(ICommunicationManager commManager) : base(commManager)
   {

   }

   public override List<ushort> UsedMemoryBanks()
   {
      return new List<ushort>() { (ushort)ResourceTables.GetIntEntry(15) };
   }

   protected override void OnEnabledRequested(NetworkNode node)
   {
      // Reads the number of bytes given by entry 0, and HandleEnabledMessage inspects only the
      // byte at index entry 1.
      ReadMemoryBank((ushort)ResourceTables.GetIntEntry(15), (byte)ResourceTables.GetIntEntry(16), (byte)ResourceTables.GetIntEntry(0), HandleEnabledMessage, node);
   }

   protected override void OnValueRequested(NetworkNode node)
   {
      ReadMemoryBank((ushort)ResourceTables.GetIntEntry(15), (byte)ResourceTables.GetIntEntry(8), (byte)ResourceTables.GetIntEntry(3), HandleValueMessage, node);
   }

   protected override void OnEnabledWriteRequested(bool enabled, NetworkNode node)
   {
      // The flag is entry 0 when enabling and entry 1 otherwise. The enabled check treats only
      // entry 0 as enabled, so the write and the read agree.
      byte value = enabled ? (byte)ResourceTables.GetIntEntry(0) : (byte)ResourceTables.GetIntEntry(1);

      // The buffer is zero-filled, and its length is the same entry 0 that OnEnabledRequested
      // reads.
      byte[] data = new byte[ResourceTables.GetIntEntry(0)];
      data[ResourceTables.GetIntEntry(1)] = value;

      UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(15), node);
      WriteMemoryBank((ushort)ResourceTables.GetIntEntry(15), (byte)ResourceTables.GetIntEntry(16), data, node);
      LockMemoryBank((ushort)ResourceTables.GetIntEntry(15), node);
   }

   protected override void OnValueWriteRequested(int value, NetworkNode node)
   {
      // Convert.ToUInt16 throws OverflowException for values below 0 or above 65535, so those are
      // never written.
      byte[] data = System.BitConverter.GetBytes(System.Convert.ToUInt16(value));

      // NOTE: Convert to 2 byte value (Data is in form byte, byte)
      if (BitConverter.IsLittleEndian)
         Array.Reverse(data);

      UnlockMemoryBank((ushort)ResourceTables.GetIntEntry(15), node);
      WriteMemoryBank((ushort)ResourceTables.GetIntEntry(15), (byte)ResourceTables.GetIntEntry(8), data, node);
      LockMemoryBank((ushort)ResourceTables.GetIntEntry(15), node);
   }

   protected override void HandleEnabledMessage(CommunicationMessage message)
   {
      // Any flag byte other than entry 0, including the disabling value, reports as not enabled.
      byte value = message.Data[ResourceTables.GetIntEntry(1)];
      AddEnabledRow(value == ResourceTables.GetIntEntry(0));
   }

   protected override void HandleValueMessage(CommunicationMessage message)
   {
      byte[] data = message.Data;

      // Reversing the high-byte-first reply puts it in host order before ToUInt16 reads it at
      // offset entry 1.
      if (BitConverter.IsLittleEndian)
         Array.Reverse(data);

      int value = BitConverter.ToUInt16(data, ResourceTables.GetIntEntry(1));
      AddValueRow(value);
   }

}
