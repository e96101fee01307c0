/*
 * Turns 2048-byte data blocks into 2352-byte raw CD sectors: a 16-byte sync and address header
 * from a running counter, a 4-byte EDC over header and data, eight zeros, then P and Q parity
 * filled in place from tables built in the constructor. The counter and header array are shared,
 * so each GetHeader or GenerateECC call advances the next sector's address.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// Computes the ECC block for "Mode 1" CD data sectors.
    /// </summary>
    public class ECC
    {
        /// <summary>
        /// ecc_f_lut[x] is x times 2 in GF(2^8) with polynomial 0x11d; ecc_b_lut undoes a multiply
        /// by 3, since i ^ 2i is 3i.
        /// </summary>
        readonly byte[] ecc_f_lut = new byte[256];
        readonly byte[] ecc_b_lut = new byte[256];
        readonly uint[] edc_lut = new uint[256];

        const uint P_MajorCount = 86;
        const uint P_MinorCount = 24;
        const uint P_MajorMult = 2;
        const uint P_MinorInc = 86;
        const uint P_Offset = 2076;
        const uint Q_MajorCount = 52;
        const uint Q_MinorCount = 43;
        const uint Q_MajorMult = 86;
        const uint Q_MinorInc = 88;
        const uint Q_Offset = 2248;

        public ECC()
        {
            for (int i = 0; i < 256; i++)
            {
                uint j = (uint)((i << 1) ^ ((i & 0x80) == 0 ? 0 : 0x11d));
                ecc_f_lut[i] = (byte)j;
                ecc_b_lut[i ^ j] = (byte)i;
                uint edc = (uint)i;
                for (int k = 0; k < 8; k++)
                    edc = (edc >> 1) ^ ((edc & 1) == 0 ? 0 : 0xd8018001);
                edc_lut[i] = edc;
            }
        }

        byte[] syncHeader = new byte[] { 0x00, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x00, 0x00, 0x00, 0x00, 0x01 };
        /// <summary>
        /// Starting at 150 makes GetHeader write the first address as 00:02:00.
        /// </summary>
        public int SectorCount = 150;

        private void ComputeBlock(byte[] src, uint major_count, uint minor_count, uint major_mult, uint minor_inc, uint offset)
        {
            uint size = major_count * minor_count;
            for (uint major = 0; major < major_count; ++major)
            {
                // Each column starts at its own byte pair, 12 bytes past the sync: for P, major 5
                // starts at 2*2+1 = 5; for Q, major 3 at 1*86+1 = 87. The index then steps by
                // minor_inc and wraps within size.
                uint index = (major >> 1) * major_mult + (major & 1);
                byte ecc_a = 0;
                byte ecc_b = 0;
                for (uint minor = 0; minor < minor_count; ++minor)
                {
                    byte temp;
                    try
                    {
                        temp = src[index + 12];
                        index += minor_inc;
                        if (index >= size) index -= size;
                        ecc_a ^= temp;
                        ecc_b ^= temp;
                        ecc_a = ecc_f_lut[ecc_a];
                    }
                    catch(Exception)
                    {
                    }
                }
                ecc_a = ecc_f_lut[ecc_a];
                ecc_a = ecc_b_lut[ecc_a ^ ecc_b];
                // P fills 2076..2247 and Q fills 2248..2351.
                src[major + offset] = ecc_a;
                src[major + offset + major_count] = (byte)(ecc_a ^ ecc_b);
            }
        }

        private byte[] ComputeBlock(byte[] src)
        {
            uint edc = 0;
            foreach (byte s in src)
                edc = (edc >> 8) ^ edc_lut[(edc ^ s) & 0xff];
            // 4 EDC bytes, 8 zeros and room for 172 P and 104 Q bytes bring 2064 bytes up to 2352.
            byte[] arr = new byte[288];
            arr[0] = (byte)(edc & 0xff);
            arr[1] = (byte)((edc >> 8) & 0xff);
            arr[2] = (byte)((edc >> 16) & 0xff);
            arr[3] = (byte)((edc >> 24) & 0xff);
            for (int i = 0; i < 8; i++)
                arr[4 + i] = 0x00;
            return arr;
        }

        public byte[] GetHeader(byte mode)
        {
            int a = SectorCount;
            int f, s, m;
            f = a % 75;
            // Splits the count into BCD minutes, seconds and frames at 75 frames per second: 4575
            // gives 01:01:00.
            s = (a = (a - f) / 75) % 60;
            m = (a -= s) / 60;
            syncHeader[12] = (byte)((m / 10) * 16 + (m % 10));
            syncHeader[13] = (byte)((s / 10) * 16 + (s % 10));
            syncHeader[14] = (byte)((f / 10) * 16 + (f % 10));
            syncHeader[15] = mode;
            SectorCount++;
            return syncHeader;
        }

        public byte[] GenerateECC(byte[] sector, byte mode)
        {
            GetHeader(mode);
            byte[] list = syncHeader.Concat(sector).ToArray();
            list = list.Concat(ComputeBlock(list)).ToArray();
            ComputeBlock(list, P_MajorCount, P_MinorCount, P_MajorMult, P_MinorInc, P_Offset);
            // Q runs after P because its columns reach into the P parity bytes.
            ComputeBlock(list, Q_MajorCount, Q_MinorCount, Q_MajorMult, Q_MinorInc, Q_Offset);
            return list;
        }

        public byte[] Convert(byte[] bin, byte mode)
        {
            List<byte> sectors = new List<byte>();
            // Integer division drops any tail shorter than 2048 bytes: 5000 input bytes give two
            // sectors.
            for (int i = 0; i < bin.Length / 2048; i++)
            {
                byte[] szero = new byte[2048];
                System.Array.Copy(bin, i * 2048, szero, 0, 2048);
                sectors.AddRange(GenerateECC(szero, mode));
            }
            return sectors.ToArray();
        }
    }
}
