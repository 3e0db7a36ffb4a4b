/*
 * Keeps one TCP client connection to a server and moves packets between the socket's asynchronous
 * completions and a caller that polls Update. Start opens the connection. Once connected, Update
 * reads an 18-byte handshake that sets the sequence counters and serial number, and marks the
 * socket verified when its version matches m_nVer. After that, each Update hands one queued
 * incoming packet to every stub, starts sends for one queued outgoing packet, and starts a receive
 * if bytes are waiting. Completion callbacks never close the socket; they set mThreadExceptionFlag
 * under lock(this), and the next Update turns it into Close.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;


namespace CSNetBase
{
    /// <summary>
    /// Pairs a reusable receive argument object with a flag, so the poll code starts a new receive
    /// on it only after the previous one has completed.
    /// </summary>
    public class MySocketAsyncEventArgs
    {
        public SocketAsyncEventArgs mAsyncArgs;
        /// <summary>
        /// False while a receive is outstanding; the poll methods clear it before ReceiveAsync, and
        /// the completion handlers set it back, including on their error paths.
        /// </summary>
        public bool mbRecvDone = true;
        /// <summary>
        /// Only the flag is restored; the argument object and its buffer are kept and reused by the
        /// next connection.
        /// </summary>
        public void Reset()
        {
            mbRecvDone = true;
        }
    }
    public class CSClientSocket
	{
		/// <summary>
		/// The order matters: Update and the poll methods compare states with &lt; and ==, so None
		/// &lt; Started (connect pending) &lt; Connected (awaiting handshake) &lt; Verified
		/// (packets flow).
		/// </summary>
		public enum ClientState
		{
			ClientState_None = 0,
			ClientState_Started,
			ClientState_Connected,
			ClientState_Verified
		};
		/// <summary>
		/// Carries an error from a completion thread to Update, which calls Close with errorCode
		/// and then resets the flag.
		/// </summary>
		public struct ThreadExceptionFlag
		{
			public bool        bSignaled;
			public SocketError errorCode;
			public void Reset()
			{
				bSignaled = false;
				errorCode = SocketError.Success;
			}
		};

		public CSClientSocket()
		{
			m_uSocketSN = 0;
			m_uSeqRcv   = 0;
			m_uSeqSnd   = 0;
		}
		public ClientState GetSocketState()
		{
			return m_eSockState;
		}
		public UInt32 GetSocketSN()
		{
			return m_uSocketSN;
		}
		public void SetCallback( IClientSocketCallback callback )
		{
			mCallback = callback;
		}

		/// <summary>
		/// Returns all per-connection state to its start: state None, both packet queues and
		/// partial buffers emptied, deadline and pending error cleared, counters zeroed. It also
		/// removes every stub, so stubs must be added after Start, not before.
		/// </summary>
		private void ClearContext()
		{
			m_eSockState  = ClientState.ClientState_None;

			m_lStub.Clear();

			mVerifyPacket.Reset();

			mVerifyRecvArgs.Reset();

			mRecvPacketBuff.Clear();

			mDataRecvArgs.Reset();

			m_lOutPacket.Clear();;

			m_lInPacket.Clear();

			mConnectTimeOut = 0;

			mThreadExceptionFlag.Reset();

			m_uSocketSN   = 0;
			m_uSeqRcv     = 0;
			m_uSeqSnd     = 0;

			
		}

		/// <summary>
		/// IPAddress.Parse accepts only a literal address, with no name lookup, and throws
		/// FormatException for anything else.
		/// </summary>
		public void Start( String sAddr, int nPort )
		{
			IPAddress addr = IPAddress.Parse( sAddr );
			IPEndPoint ep = new IPEndPoint( addr, nPort );
			ConnectServer( ep );
		}
		public void Start( long nIP, int nPort )
		{
			IPEndPoint ep = new IPEndPoint( nIP, nPort );
			ConnectServer( ep );
		}
		/// <summary>
		/// Under the lock, drops any previous socket, creates a new IPv4 TCP socket, resets context
		/// and begins ConnectAsync with OnConnect as its completion handler.
		/// </summary>
		private void ConnectServer( IPEndPoint EPhost )
        {
            lock (this)
            {
                if (m_sock != null)
                {
                    // Shutdown can throw on a socket that never connected; the catch still closes
                    // it so the old handle is released.
                    try
                    {
                        m_sock.Shutdown(SocketShutdown.Both);
                        m_sock.Close();
                    }
                    catch
                    {
                        m_sock.Close();
                    }
                    m_sock = null;
                }
				
				m_sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				
				// Resetting inside the same lock means no queued packet, stub or pending error
				// from an earlier connection carries into this one.
				ClearContext();
                
				SocketAsyncEventArgs args = new SocketAsyncEventArgs();
				args.UserToken = m_sock;
                args.RemoteEndPoint = EPhost;
                args.Completed += new EventHandler<SocketAsyncEventArgs>( OnConnect );
                // ConnectAsync returns false when it finished synchronously; Completed is then not
                // raised, so the outcome must be read from args here.
                bool bIOSetPending = m_sock.ConnectAsync(args);
                // Only a synchronous failure reaches OnConnectError; asynchronous failures come
                // through OnConnect and the exception flag instead.
                if (!bIOSetPending && args.SocketError != SocketError.Success && mCallback != null)
                {
                    mCallback.OnConnectError();
                }
            	// TickCount counts milliseconds, so the connect has five seconds: started at
            	// 100000, Update closes with TimedOut once TickCount passes 105000.
            	mConnectTimeOut = Environment.TickCount + 5000;
				// A synchronous success goes straight to Connected. Any other outcome, including a
				// synchronous failure, leaves Started, and OnConnect or the timeout moves it on.
				m_eSockState = !bIOSetPending && args.SocketError == SocketError.Success ? ClientState.ClientState_Connected : ClientState.ClientState_Started;
			}
		}

		/// <summary>
		/// PeekOnePacket offers each packet to stubs in the order they were added.
		/// </summary>
		public void AddStub( CSStub stub )
		{
			m_lStub.AddLast( stub );
		}
		public void ClearStubs()
		{
			m_lStub.Clear();
		}
		public void RemoveStub( CSStub stub )
		{
			m_lStub.Remove( stub );
		}

		/// <summary>
		/// Hook for subclasses; Update calls it before Close when polling throws a SocketException
		/// with the NotConnected code.
		/// </summary>
		public virtual void OnErrorDisconnect()
		{
		}


		/// <summary>
		/// Hook for subclasses; Update calls it before Close when polling throws a SocketException
		/// with code 10040.
		/// </summary>
		public virtual void OnErrorPacketBroken()
		{
		}

		
		/// <summary>
		/// Drops the socket and sets state None, then calls OnClose once and detaches the callback.
		/// A later Close or reconnect reports nothing until SetCallback is called again.
		/// </summary>
		public void Close( SocketError errorCode )
		{
			lock ( this )
			{
				// With m_sock already null from an earlier Close, the untyped catch also takes the
				// resulting exception, so repeated calls still finish.
				try
				{
					m_sock.Shutdown( SocketShutdown.Both );
					m_sock.Close();
				}
				catch
				{
                    m_sock = null;
				}
				m_sock = null;
				m_eSockState = ClientState.ClientState_None;
				if ( mCallback != null )
				{
					mCallback.OnClose( errorCode );
					mCallback = null;
				}
			}
		}

		/// <summary>
		/// Adds the packet at the front; OnPollWrite takes from the back, so packets leave in call
		/// order, one per Update and only once verified.
		/// </summary>
		public void SendPacket( CSOutPacket outPacket )
		{
			lock ( this )
			{
				m_lOutPacket.AddFirst( outPacket );
			}
		}

		/// <summary>
		/// Drives the connection from the caller's thread, in a fixed order: pending callback
		/// error, then the connect deadline, then the handshake, then dispatch and I/O. Each call
		/// takes at most one of these paths.
		/// </summary>
		public void Update()
		{
			// Read without the lock: a state of None, as after Close, makes Update do nothing.
			if ( m_eSockState < ClientState.ClientState_Started )
			{
				return;
			}

			lock ( this )
			{
				if ( mThreadExceptionFlag.bSignaled )
				{
					// Close runs while this lock is held; Monitor locks are re-entrant, so Close's
					// own lock(this) does not block.
					Close( mThreadExceptionFlag.errorCode );
					mThreadExceptionFlag.Reset();
					return;
				}
			}


			if ( m_eSockState < ClientState.ClientState_Connected )
			{
				// A deadline of 0 means none is set; clearing it after it fires keeps the timeout
				// from closing twice.
				if ( mConnectTimeOut > 0 && Environment.TickCount > mConnectTimeOut )
				{
					Close( SocketError.TimedOut );
					mConnectTimeOut = 0;
				}
				return;
			}

			// Connected but not yet verified: only the handshake is read, and nothing is
			// dispatched or sent.
			if ( m_eSockState == ClientState.ClientState_Connected )
			{
                OnPeekVerifyPacket();
               
				return;
			}
			
			// Dispatch comes before I/O, so a packet that a read completes is handed to stubs on a
			// later Update, one packet per call.
			PeekOnePacket();

			try
			{
                OnPollWrite();
				OnPollRead();
            }
			catch ( SocketException e )
			{
				if ( e.ErrorCode == (int)SocketError.NotConnected )
				{
					OnErrorDisconnect();
				}
                if( e.ErrorCode == 10040 )
                {
                    OnErrorPacketBroken();
                }
                // Every SocketException from polling closes the connection with its code, after
                // the matching hook above has run.
                Close( (SocketError)e.ErrorCode );
			}
		}
		/// <summary>
		/// Takes the oldest received packet and copies it into a new CSInPacket, so stubs run
		/// without the lock held. The first lock avoids allocating a packet when the queue is
		/// empty.
		/// </summary>
		private void PeekOnePacket()
		{
			lock ( this )
			{
				if ( m_eSockState < ClientState.ClientState_Verified )
				{
					return;
				}
				if ( m_lInPacket.Count <= 0 )
				{
					return;
				}
			}
			
			CSInPacket pktTmp = new CSInPacket();
			lock ( this )
			{
				// Re-checked because OnReceive's error path can empty the queue between the two
				// locks.
				if ( m_lInPacket.Count > 0 )
				{
					pktTmp.CopyFrom( m_lInPacket.First.Value );
					m_lInPacket.RemoveFirst();
				}
			}
			// A zero-length packet, or one taken while no stub is registered, is removed and
			// discarded.
			if ( pktTmp.GetDataLen() > 0 )
			{
				if ( m_lStub.Count <= 0 )
				{
					return;
				}
				foreach( CSStub stub in m_lStub )
				{
					// Saving and restoring Offset lets every stub read the packet from the same
					// position, whatever the previous stub consumed.
					UInt32 nJump = pktTmp.Offset;
					stub.ProcessPacket( ref pktTmp );
					pktTmp.SetOffset( nJump );
				}
			}
		}
        /// <summary>
        /// Starts one receive into an s_nVerifyDataLen buffer when bytes are waiting and no
        /// handshake receive is outstanding. On a synchronous completion it calls OnVerify
        /// directly, still inside the lock.
        /// </summary>
        private void OnPeekVerifyPacket()
        {
            lock (this)
            {
                if ( m_sock !=null && m_sock.Available > 0 && mVerifyRecvArgs.mbRecvDone)
                {
                    if (mVerifyRecvArgs.mAsyncArgs == null)
                    {
                        mVerifyRecvArgs.mAsyncArgs = new SocketAsyncEventArgs();
                        byte[] pbyRecvBuff = new byte[CSVerifyPacket.s_nVerifyDataLen];
                        mVerifyRecvArgs.mAsyncArgs.SetBuffer(pbyRecvBuff, 0, pbyRecvBuff.Length);
                        mVerifyRecvArgs.mAsyncArgs.Completed += OnVerify;
                    }
                    mVerifyRecvArgs.mbRecvDone = false;
                    if (!m_sock.ReceiveAsync(mVerifyRecvArgs.mAsyncArgs))
                    {
                        OnVerify(null, mVerifyRecvArgs.mAsyncArgs);
                    }
                }
            }
        }

		/// <summary>
		/// Splits the oldest queued packet into byte pieces with MakeBufferList, which gets m_nVer
		/// and m_uSeqSnd by reference. It then starts one SendAsync per piece, each with its own
		/// argument object.
		/// </summary>
		private void OnPollWrite()
		{
			lock ( this )
			{
				if ( m_eSockState < ClientState.ClientState_Verified )
				{
					// Update catches this, calls OnErrorDisconnect and closes with NotConnected.
					throw new SocketException( (int)SocketError.NotConnected );
				}
				if ( m_lOutPacket.Count > 0 )
				{
					LinkedList<byte[]> lStrs = new LinkedList<byte[]>();
					m_lOutPacket.Last.Value.MakeBufferList( ref lStrs, m_nVer, ref m_uSeqSnd );
					m_lOutPacket.RemoveLast();

					foreach ( byte[] piece in lStrs )
					{
						SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
						sendArgs.UserToken = m_sock;
						sendArgs.SetBuffer( piece, 0, piece.Length);
						sendArgs.Completed += OnSend;
						if ( !m_sock.SendAsync( sendArgs ) )
						{
							OnSend( null, sendArgs );
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Follows the same pattern as OnPeekVerifyPacket, but with a 1024*1024-byte buffer and
		/// OnReceive as the handler.
		/// </summary>
		private void OnPollRead()
		{
			lock ( this )
			{
				if ( m_eSockState < ClientState.ClientState_Verified )
				{
					throw new SocketException( (int)SocketError.NotConnected );
				}
                
				if ( m_sock.Available > 0 && mDataRecvArgs.mbRecvDone)
                {
                    if (mDataRecvArgs.mAsyncArgs == null)
                    {
                        mDataRecvArgs.mAsyncArgs = new SocketAsyncEventArgs();
                        byte[] pbyRecvBuff = new byte[1024 * 1024];
                        mDataRecvArgs.mAsyncArgs.SetBuffer(pbyRecvBuff, 0, pbyRecvBuff.Length);
                        mDataRecvArgs.mAsyncArgs.Completed += OnReceive;
                    }
                    mDataRecvArgs.mbRecvDone = false;
                    if (!m_sock.ReceiveAsync(mDataRecvArgs.mAsyncArgs))
                    {
                        OnReceive(null, mDataRecvArgs.mAsyncArgs);
                    }
                }
			}
		}

		/// <summary>
		/// On success the state moves to Connected. Any failure is rethrown only to reach the
		/// catch, which signals AddressNotAvailable whatever the actual error.
		/// </summary>
		private void OnConnect( object sender, SocketAsyncEventArgs e )
		{
			try
			{
				lock ( this )
				{
					if ( e.SocketError == SocketError.Success )
					{
						m_eSockState = ClientState.ClientState_Connected;
					}
					else
					{
						throw new SocketException( (int)e.SocketError );
					}
				}
			}
			catch ( SocketException )
			{
				lock ( this )
				{
					mThreadExceptionFlag.bSignaled = true;
					mThreadExceptionFlag.errorCode = SocketError.AddressNotAvailable;
				}
			}
		}
		/// <summary>
		/// Accumulates handshake bytes until 18 have arrived, then parses the leading length, the
		/// send sequence at 4, the receive sequence at 8, the serial number at 12 and a UInt16
		/// version at 16. The counters are stored before the version check.
		/// </summary>
		private void OnVerify( object sender, SocketAsyncEventArgs e )
		{
			try
			{
				if ( e.SocketError == SocketError.Success )
				{
					lock ( this )
					{
						mVerifyPacket.AppendBuffer( e.Buffer, e.BytesTransferred );
						if ( mVerifyPacket.IsDone )
						{
							Int32 nLen = BitConverter.ToInt32( mVerifyPacket.data, 0 );
							// The length field excludes its own four bytes: 14 + 4 = 18 passes,
							// and any other value fails with 10093.
							if ( nLen + sizeof(Int32) != CSVerifyPacket.s_nVerifyDataLen )
							{
								throw new SocketException( 10093 );
							}
							m_uSeqSnd    = BitConverter.ToUInt32( mVerifyPacket.data, 4 );
							m_uSeqRcv    = BitConverter.ToUInt32( mVerifyPacket.data, 8 );
							m_uSocketSN  = BitConverter.ToUInt32( mVerifyPacket.data, 12 );
							UInt16 nVer  = BitConverter.ToUInt16( mVerifyPacket.data, 16 );

							// Only a version equal to m_nVer (1007) reaches Verified; any other
							// fails with 10092 through the flag.
							if ( nVer == m_nVer )
							{
								m_eSockState = ClientState.ClientState_Verified;
							}
							else
							{
								throw new SocketException( 10092 );
							}
						}
                        mVerifyRecvArgs.mbRecvDone = true;
					}
				}
				else
				{
                    mVerifyRecvArgs.mbRecvDone = true;
					throw new SocketException( (int)e.SocketError );
				}
			}
			catch ( SocketException ex )
			{
				lock ( this )
				{
                    mVerifyRecvArgs.mbRecvDone = true;
					mThreadExceptionFlag.bSignaled = true;
					mThreadExceptionFlag.errorCode = (SocketError)ex.ErrorCode;
				}
			}
		}
		/// <summary>
		/// Feeds received bytes through mRecvPacketBuff, which can hold a partial packet across
		/// calls. Each AppendBuffer consumes nUsedBytes from nOffset, so one receive can complete
		/// several packets.
		/// </summary>
		private void OnReceive( object sender, SocketAsyncEventArgs e )
		{
			try
			{
				if ( e.SocketError == SocketError.Success )
				{
					lock ( this )
					{
						CSInPacket.InPacketState eState = CSInPacket.InPacketState.RS_HEADER;
						int nUsedBytes = 0;
						int nOffset = 0;
						while ( nOffset < e.BytesTransferred )
						{
                            mRecvPacketBuff.AppendBuffer(e.Buffer, e.BytesTransferred, nOffset, out eState, out nUsedBytes);
							nOffset += nUsedBytes;
							// When the buffer's state is past RS_HEADER while the eState from
							// AppendBuffer is at or before it, DecodeSeqBase with m_uSeqRcv must
							// give m_nVer, or the receive fails with 10043.
							if ( mRecvPacketBuff.GetState() > CSInPacket.InPacketState.RS_HEADER && eState <= CSInPacket.InPacketState.RS_HEADER &&
								mRecvPacketBuff.DecodeSeqBase( m_uSeqRcv ) != m_nVer )
							{
								throw new SocketException( 10043 );
							}
							// The limit is 1048576 bytes: a data length of 1048577 fails the
							// receive with 10040, and 1048576 passes.
							if ( mRecvPacketBuff.GetDataLen() > 1024 * 1024 )
                            {
								throw new SocketException( 10040 );
							}
							if ( mRecvPacketBuff.GetState() == CSInPacket.InPacketState.RS_COMPLETED )
							{
								// Decrypt takes m_uSeqRcv by reference, so each completed packet
								// is decrypted with the counter left by the previous one.
								mRecvPacketBuff.Decrypt( ref m_uSeqRcv );
								CSInPacket packet = new CSInPacket();
								packet.CopyFrom( mRecvPacketBuff );
								m_lInPacket.AddLast( packet );
								// Clearing readies the buffer for the next packet in the same
								// receive.
								mRecvPacketBuff.Clear();
							}
						}
                        mDataRecvArgs.mbRecvDone = true;
					}
				}
				else
				{
                    mDataRecvArgs.mbRecvDone = true;
					throw new SocketException( (int)e.SocketError );
				}
			}
			catch ( SocketException ex )
			{
				lock ( this )
				{
					// On any receive error, packets that are queued but not yet dispatched are
					// discarded along with the partial buffer.
					m_lInPacket.Clear();
					mRecvPacketBuff.Clear();
					mThreadExceptionFlag.bSignaled = true;
					mThreadExceptionFlag.errorCode = (SocketError)ex.ErrorCode;
                    mDataRecvArgs.mbRecvDone = true;
				}
			}
		}
        /// <summary>
        /// Empty, so send completions change no state and their argument objects are not reused.
        /// </summary>
        protected void OnSend(object sender, SocketAsyncEventArgs e) 
		{
		}


		/// <summary>
		/// Must match the handshake's version field and the value decoded from each header; it is
		/// also passed to MakeBufferList.
		/// </summary>
		public const ushort m_nVer = 1007;

		private uint      m_uSocketSN;
		/// <summary>
		/// Set by the handshake, then passed by reference to Decrypt and MakeBufferList, so they
		/// carry state from packet to packet until the next Start.
		/// </summary>
		private uint      m_uSeqRcv;
		private uint      m_uSeqSnd;


		private ClientState        m_eSockState;
		private Socket             m_sock;
		private int                mConnectTimeOut;

		/// <summary>
		/// Written by completion callbacks, then read and reset by Update, always under lock(this).
		/// </summary>
		private ThreadExceptionFlag   mThreadExceptionFlag;
		protected IClientSocketCallback mCallback;
		private LinkedList<CSStub>	m_lStub = new LinkedList<CSStub>();

		private CSVerifyPacket        mVerifyPacket = new CSVerifyPacket();
        private CSInPacket            mRecvPacketBuff = new CSInPacket();
		/// <summary>
		/// The front holds the newest outgoing packet and the back the oldest.
		/// </summary>
		private LinkedList<CSOutPacket> m_lOutPacket = new LinkedList<CSOutPacket>();
		/// <summary>
		/// Receive order: OnReceive appends at the back and PeekOnePacket takes from the front.
		/// </summary>
		private LinkedList<CSInPacket>  m_lInPacket  = new LinkedList<CSInPacket>();

        private MySocketAsyncEventArgs mVerifyRecvArgs = new MySocketAsyncEventArgs();
        private MySocketAsyncEventArgs mDataRecvArgs = new MySocketAsyncEventArgs();
	}
}
