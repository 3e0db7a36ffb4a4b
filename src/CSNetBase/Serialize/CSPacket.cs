/*
 * Holds packet size constants and a reversible byte scramble. Encrypt swaps bit pairs and then
 * XORs with a rolling key, Decrypt undoes this in place, and the key is passed by ref so both
 * sides advance it per byte from the same seed.
 */
using System;

namespace CSNetBase
{
    public class CSPacket
    {
        //sizeof(uint32)+sizeof(uint16)
        public const uint s_uHeaderLen = 6;
        public const uint s_MaxBuffSize = 1024 * 1024;
        public const uint ZSOCKX_BUFFSIZE = 1460;
        public CSPacket()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        //加密也在此文件里实现

        public const byte bitMask1 = 0xcc;
        public const byte bitMask2 = 0x33;

        //byte[] 操作算法，加密
        public UInt32 NextEncKey(UInt32 uSeed)
        {
            // One linear congruential step, wrapping modulo 2^32 in the default unchecked context.
            return uSeed * 214013 + 2531011;
        }

        // Encrypt for cs socket
        protected void Encrypt(ref byte[] Des, int nDesStartIdx,  byte[] Src, int nSrcStartIdx, int nLen, ref UInt32 ulEncKey)
        {
            int i;
            for (i = nSrcStartIdx; i < Math.Min(Src.Length, nSrcStartIdx + nLen); ++i)
            {
                int j = nDesStartIdx + i - nSrcStartIdx;
                // Stops when the destination is full, advancing the key only for bytes written.
                if(j >= Des.Length)
                {       
                    return;
                }
                // Moves bits 2-3 and 6-7 down two places and bits 0-1 and 4-5 up two: 0x0C becomes
                // 0x03.
                Des[j] = (byte)(((Src[i] & bitMask1) >> 2) | ((Src[i] & bitMask2) << 2));
                Des[j] ^= (byte)ulEncKey;
                ulEncKey = NextEncKey(ulEncKey);
            }
        }

        //Decrypt for cs socket
        protected void Decrypt(ref byte[] Des, int nDesStartIdx, int nLen, ref UInt32 ulEncKey)
        {
            int i;
            for (i = nDesStartIdx; i < Math.Min(Des.Length,nDesStartIdx + nLen); ++i)
            {
                // Reverses Encrypt's order, XOR first and then the swap, which is its own inverse.
                Des[i] = (byte)(Des[i] ^ ulEncKey);
                ulEncKey = NextEncKey(ulEncKey);
                Des[i] = (byte)(((Des[i] & bitMask1) >> 2) | ((Des[i] & bitMask2) << 2));
            }
        }
    }
}
