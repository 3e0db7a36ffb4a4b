/*
 * Gathers the fixed 18-byte handshake, possibly across several receives. IsDone turns true once
 * exactly 18 bytes are in, and Reset starts over without clearing the bytes.
 */
using System;


namespace CSNetBase
{
    public class CSVerifyPacket
	{
		public CSVerifyPacket()
		{
			mnRecved = 0;
			data = new byte[s_nVerifyDataLen];
		}

        public bool IsDone
        {
            get { return mnRecved == s_nVerifyDataLen; }
        }

        public void Reset()
        {
            mnRecved = 0;
        }

		public void AppendBuffer( byte[] recvBuffer, int transfered )
		{
			// Extra bytes are ignored, and copying always starts at recvBuffer index 0: receiving
			// 10 bytes then 12 copies 10, then 8.
			int bytestocopy = Math.Min( transfered, s_nVerifyDataLen - mnRecved );
			if ( bytestocopy > 0 )
			{
				Array.Copy( recvBuffer, 0, data, mnRecved, bytestocopy );
				mnRecved += bytestocopy;
			}
		}
		public   const int s_nVerifyDataLen = 18;
		protected int      mnRecved;
		public   byte[]   data;
	}
}
