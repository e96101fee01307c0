using System;
using System.Linq;
using System.Text;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// The Saturn IP.BIN: the disc's first 16 sectors (32 KiB), its header fields big-endian.
    /// </summary>
    public class IPBin
    {
        public const string AllAreas = "JTUBKAEL";
        private const int AreaCodes = 0xE00;
        private static readonly byte[] AreaCodeStart = { 0xA0, 0x0E, 0x00, 0x09 };

        public byte[] Data { get; } = new byte[32768];

        public IPBin(byte[] data)
        {
            Array.Copy(data, Data, Math.Min(data.Length, Data.Length));
        }

        public string HardwareTitle => Text(0x00, 16);
        public string MakerID => Text(0x10, 16);
        public string ProductNumber => Text(0x20, 10);
        public string Version => Text(0x2A, 6);
        public string ReleaseDate => Text(0x30, 8);
        public string DeviceInformation => Text(0x38, 8);
        public string CompatibleAreaSymbols => Text(0x40, 10);
        public string CompatiblePeripherals => Text(0x50, 16);
        public string GameTitle => Text(0x60, 112);
        public uint IPSize => Word(0xE0);
        public uint StackM => Word(0xE8);
        public uint StackS => Word(0xEC);
        public uint ReadAddress => Word(0xF0);
        public uint ReadSize => Word(0xF4);

        private string Text(int offset, int length) => Encoding.ASCII.GetString(Data, offset, length).TrimEnd(' ', '\0');

        private uint Word(int offset) => (uint)(Data[offset] << 24 | Data[offset + 1] << 16 | Data[offset + 2] << 8 | Data[offset + 3]);

        private void SetWord(int offset, uint value)
        {
            for (int i = 0; i < 4; i++)
                Data[offset + i] = (byte)(value >> (24 - 8 * i));
        }

        /// <summary>The area-code blocks that follow the security code, 32 bytes each.</summary>
        private int AreaCodeCount()
        {
            int count = 0;
            while (AreaCodes + count * 32 + 4 <= Data.Length && Data.Skip(AreaCodes + count * 32).Take(4).SequenceEqual(AreaCodeStart))
                count++;
            return count;
        }

        public bool ContainsXBand() => CompatiblePeripherals.Contains('X');

        public void RegionFree()
        {
            var count = AreaCodeCount();
            var added = (AllAreas.Length - count) * 32;
            if (added > 0)
            {
                // the code that follows the area codes moves behind the new blocks, and the IP grows by them
                var end = (int)Math.Min(IPSize, (uint)Data.Length - (uint)added);
                var from = AreaCodes + count * 32;
                if (end > from)
                    Array.Copy(Data, from, Data, from + added, end - from);
                SetWord(0xE0, IPSize + (uint)added);
            }
            Encoding.ASCII.GetBytes(AllAreas.PadRight(10)).CopyTo(Data, 0x40);
            for (int i = 0; i < AllAreas.Length; i++)
            {
                AreaCodeStart.CopyTo(Data, AreaCodes + i * 32);
                Encoding.ASCII.GetBytes(AreaName(AllAreas[i]).PadRight(28)).CopyTo(Data, AreaCodes + i * 32 + 4);
            }
        }

        private static string AreaName(char area) => area switch
        {
            'J' => "For JAPAN.",
            'T' => "For TAIWAN and PHILIPINES.",
            'U' => "For USA and CANADA.",
            'B' => "For BRAZIL.",
            'K' => "For KOREA.",
            'A' => "For ASIA PAL area.",
            'E' => "For EUROPE.",
            _ => "For LATIN AMERICA."
        };

        public void FastBoot()
        {
            // The boot logo runs from the code right after the area codes: rts (000B) and nop (0009) there return to the BIOS at once.
            new byte[] { 0x00, 0x0B, 0x00, 0x09 }.CopyTo(Data, AreaCodes + AreaCodeCount() * 32);
        }
    }
}
