// Stand-in for the host's hidden resource tables. The plug-in keeps its values and strings behind
// these calls; this stand-in decodes none of them. ResourceTables serves the settings of the stand-in
// device (StandInDevice), fitted to how the scripts use each entry; ResourceLookup gives a placeholder
// that names the entry asked for.
namespace Utility
{
    using System;

    public static class ResourceTables
    {
        public static int GetIntEntry(int entry)
        {
            switch (entry)
            {
                case 0: return 1;       // one-byte length
                case 1: return 0;       // first index, the "off" code
                case 2: return 0xFFFF;  // the word that marks AOC unset
                case 3: return 2;       // two-byte length, the "on" code, index of the width's low byte
                case 4: return 4000;    // PWM period written
                case 5: return 4;       // address and length of the 4-byte PWM block
                case 6: return 2;       // PWM bank
                case 7: return 1;       // AOC bank
                case 8: return 16;      // enabled byte in the AOC bank, value word in the parameter bank
                case 9: return 18;      // value word in the AOC bank
                case 10: return 3;      // index of the width's high byte
                case 11: return 0x7F;   // clears the enable flag in that byte
                case 12: return 0x80;   // sets the enable flag in that byte
                case 13: return 65534;  // highest value WriteValue accepts
                case 14: return 0xFF;   // fill byte of a disable write
                case 15: return 3;      // parameter-memory bank
                case 16: return 20;     // enabled byte in the parameter bank
                default: throw new ArgumentOutOfRangeException(nameof(entry));
            }
        }
    }

    public static class ResourceLookup
    {
        public static string dl(int entry)
        {
            return "<text " + entry + ">";
        }
    }
}
