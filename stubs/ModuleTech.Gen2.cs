// Stand-in for the reader module's SDK (namespace ModuleTech.Gen2): the Gen2 tag filter that
// the stand-in reader in ModuleTech.cs applies to the EPCs of its field.
using System;

namespace ModuleTech.Gen2
{
    public class Gen2
    {
        public enum MemBank { EPC }
    }

    public class Gen2TagFilter : TagFilter
    {
        private readonly int bitLength;
        private readonly byte[] mask;
        private readonly int bitPointer;
        private readonly bool invert;

        public Gen2TagFilter(int bitLength, byte[] mask, Gen2.MemBank bank, int bitPointer, bool invert)
        {
            this.bitLength = bitLength;
            this.mask = mask;
            this.bitPointer = bitPointer;
            this.invert = invert;
        }

        /// <summary>Compares the mask with the EPC bank from bitPointer; bit 32 is the EPC's first bit.</summary>
        internal override bool Matches(byte[] epc)
        {
            int start = bitPointer - 32;
            bool match = start >= 0 && start + bitLength <= epc.Length * 8;
            for (int i = 0; match && i < bitLength; i++)
                match = Bit(epc, start + i) == Bit(mask, i);
            return match != invert;
        }

        private static int Bit(byte[] data, int index)
        {
            return (data[index / 8] >> (7 - index % 8)) & 1;
        }
    }
}
