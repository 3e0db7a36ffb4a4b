// One connection of the game server's stand-in: the 18-byte verify packet on accept, then the client's framing and
// cipher (CSInPacket / CSOutPacket), one key stream per direction.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CSNetBase;

namespace GameServer
{
	public class Session
	{
		public const ushort Version = 1007;
		private const int CSVerifyDataLen = 18;

		public Account mAccount;

		private Server mServer;
		private Socket mSocket;
		private uint mnRecvKey;
		private uint mnSendKey;
		private uint mnSN;

		public Session(Server server, Socket socket, uint nRecvKey, uint nSendKey, uint nSN)
		{
			mServer = server;
			mSocket = socket;
			mnRecvKey = nRecvKey;
			mnSendKey = nSendKey;
			mnSN = nSN;
		}

		// The address the client reached this server at, as LoginAck carries it (IPAddress(long) order).
		public uint LocalIP
		{
			get { return BitConverter.ToUInt32(((IPEndPoint)mSocket.LocalEndPoint).Address.GetAddressBytes(), 0); }
		}

		public void Start()
		{
			byte[] verify = new byte[CSVerifyDataLen];
			BitConverter.GetBytes(CSVerifyDataLen - 4).CopyTo(verify, 0);
			BitConverter.GetBytes(mnRecvKey).CopyTo(verify, 4);
			BitConverter.GetBytes(mnSendKey).CopyTo(verify, 8);
			BitConverter.GetBytes(mnSN).CopyTo(verify, 12);
			BitConverter.GetBytes(Version).CopyTo(verify, 16);
			try
			{
				mSocket.Send(verify);
			}
			catch (SocketException)
			{
				Close();
				return;
			}
			Thread thread = new Thread(ReceiveLoop);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Send(CSOutPacket packet)
		{
			lock (this)
			{
				LinkedList<byte[]> lPieces = new LinkedList<byte[]>();
				packet.MakeBufferList(ref lPieces, Version, ref mnSendKey);
				List<byte> lBytes = new List<byte>();
				foreach (byte[] piece in lPieces)
				{
					lBytes.AddRange(piece);
				}
				try
				{
					mSocket.Send(lBytes.ToArray());
				}
				catch (Exception)
				{
				}
			}
		}

		public void Close()
		{
			try
			{
				mSocket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			mSocket.Close();
		}

		private void ReceiveLoop()
		{
			byte[] buffer = new byte[64 * 1024];
			CSInPacket packet = new CSInPacket();
			try
			{
				while (true)
				{
					int nRead = mSocket.Receive(buffer);
					if (nRead <= 0)
					{
						break;
					}
					int nOffset = 0;
					while (nOffset < nRead)
					{
						CSInPacket.InPacketState ePrevState;
						int nUsed;
						packet.AppendBuffer(buffer, nRead, nOffset, out ePrevState, out nUsed);
						nOffset += nUsed;
						if (packet.GetState() == CSInPacket.InPacketState.RS_COMPLETED)
						{
							if (packet.DecodeSeqBase(mnRecvKey) != Version)
							{
								throw new SocketException((int)SocketError.VersionNotSupported);
							}
							packet.Decrypt(ref mnRecvKey);
							mServer.Dispatch(this, packet);
							packet = new CSInPacket();
						}
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception e)
			{
				Console.WriteLine("GameServer: " + e);
			}
			Close();
			mServer.Remove(this);
		}
	}
}
