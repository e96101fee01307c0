/*
 * Turns 2048-byte user-data blocks into 2352-byte raw CD sectors. Each block gets a 16-byte sync
 * and address header, then a 4-byte EDC checksum, eight zero bytes, and P and Q parity bytes
 * computed in place. The constructor builds the lookup tables once. GetHeader stamps the running
 * address and advances SectorCount, so the order of GenerateECC calls fixes each sector's address.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SegaSaturnPatcher.ISO9660
{
    public class ECC
    {
        private readonly byte[] ecc_f_lut = new byte[0x100];
        private readonly byte[] ecc_b_lut = new byte[0x100];
        private readonly uint[] edc_lut = new uint[0x100];
        private readonly byte[] syncHeader = new byte[] 
        { 0x00 , 0xFF , 0xFF , 0xFF , 0xFF , 0xFF , 0xFF , 0xFF , 0xFF , 0xFF , 0xFF , 0x00 , 0x00 , 0x00 , 0x00 , 0x01 };
        /// <summary>
        /// Address of the next sector in frames. The starting value of 150 gives a first header of
        /// 00:02:00 at 75 frames per second.
        /// </summary>
        public int SectorCount = 0x96;

        public ECC()
        {
            for (int i = 0; i < 0x100; ++i)
            {
                // Doubles i in GF(256) modulo 0x11D. ecc_b_lut maps i^2i back to i for the parity
                // solve.
                uint j = (uint)((i << 1) ^ ((i & 0x80) > 0 ? 0x11D : 0));
                ecc_f_lut[i] = (byte)j;
                ecc_b_lut[i ^ j] = (byte)i;
                uint edc = (uint)i;
                for (int k = 0; k < 8; ++k)
                {
                    // Builds a bytewise, reflected CRC table for polynomial 0xD8018001.
                    edc = (edc >> 1) ^ ((edc & 1) > 0 ? 0xD8018001 : 0);
                }
                edc_lut[i] = edc;
            }
        }

        private void ComputeBlock(byte[] src, uint major_count, uint minor_count, uint major_mult, uint minor_inc, uint offset)
        {
            uint size = major_count * minor_count;
            for (uint major = 0; major < major_count; ++major)
            {
                // Even and odd majors start on adjacent bytes, so each byte pair forms its own
                // codeword.
                uint dword = ((major >> 1) * major_mult) + (major & 1);
                byte a = 0;
                byte b = 0;
                for (uint minor = 0; minor < minor_count; ++minor)
                {
                    byte c;
                    try
                    {
                        // The 0x0C skew makes index 0 the header's address bytes, so parity covers
                        // address, mode and data.
                        c = src[dword + 0x0C];
                        dword += minor_inc;
                        if (dword >= size) dword -= size;
                        a ^= c;
                        b ^= c;
                        a = ecc_f_lut[a];
                    }
                    catch(Exception)
                    {
                    }
                }
                // Writes the pair of parity bytes major_count apart. P writes 86 pairs at 0x81C
                // and Q writes 52 pairs at 0x8C8, ending at byte 2352.
                src[offset + major + major_count] = (src[offset + major] = ecc_b_lut[ecc_f_lut[a] ^ b]);
                src[offset + major + major_count] ^= b;
            }
        }

        private byte[] ComputeBlock(byte[] src)
        {
            uint edc = 0;
            foreach (byte b in src)
            {
                edc = (edc >> 8) ^ edc_lut[(edc ^ b) & 0xFF];
            }
            // Holds 4 EDC bytes, 8 zero bytes and 276 zero parity slots. 16 + 2048 + 288 = 2352.
            byte[] edc_out = new byte[0x120];
            edc_out[0x00] = (byte)((edc >> 0x00) & 0xFF);
            edc_out[0x01] = (byte)((edc >> 0x08) & 0xFF);
            edc_out[0x02] = (byte)((edc >> 0x10) & 0xFF);
            edc_out[0x03] = (byte)((edc >> 0x18) & 0xFF);

            for (int i = 0; i < 0x08; ++i)
            {
                edc_out[0x04 + i] = 0x00;
            }
            return edc_out;
        }
        public byte[] GetHeader(byte mode)
        {
            int sectorCount = SectorCount;
            // For 4650 frames, n1=62 and frames=0, then n2=1 and n1=2. In BCD this gives 01 02 00.
            int n1 = sectorCount / 75;
            int frames = sectorCount - (n1 * 75);
            int n2 = n1 / 60;
            n1 -= n2 * 60;
            syncHeader[0x0C] = (byte)(((n2 / 10) * 0x10) + (n2 % 10));
            syncHeader[0x0D] = (byte)(((n1 / 10) * 0x10) + (n1 % 10));
            syncHeader[0x0E] = (byte)(((frames / 10) * 0x10) + (frames % 10));
            syncHeader[0x0F] = mode;
            ++SectorCount;
            // Returns the shared array, which the next call overwrites.
            return syncHeader;
        }

        public byte[] GenerateECC(byte[] sector, byte mode)
        {
            GetHeader(mode);
            byte[] w = syncHeader.Concat(sector).ToArray();
            w = w.Concat(ComputeBlock(w)).ToArray();
            ComputeBlock(w, 0x56, 0x18, 0x02, 0x56, 0x81C);
            ComputeBlock(w, 0x34, 0x2B, 0x56, 0x58, 0x8C8);
            return w;
        }

        public byte[] Convert(byte[] bin, byte mode)
        {
            var output = new List<byte>();
            var temp = new byte[0x800];
            // Integer division drops any trailing partial block.
            for(var i = 0; i < bin.Length / 0x800; i++)
            {
                Array.Copy(bin, i * 0x800, temp, 0, 0x800);
                output.AddRange(GenerateECC(temp, mode));
            }
            return output.ToArray();
        }
    }
}
