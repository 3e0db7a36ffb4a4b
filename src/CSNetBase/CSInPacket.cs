/*
 * Rebuilds one length-prefixed packet from socket reads, then reads typed fields out of it at a
 * moving offset. AppendBuffer copies incoming bytes into the shared mRecvBuff in two stages. The
 * first stage is a 6-byte header: a 2-byte sequence followed by a 4-byte payload length, both read
 * back with DecodeUSHORT and DecodeUINT. The second stage is exactly that many payload bytes, and
 * the state moves RS_HEADER → RS_DATA → RS_COMPLETED. Once complete, the caller can Decrypt the
 * payload in place and call the Decode methods in the order the sender wrote the fields; every
 * read goes through CheckRead, which throws SocketException past the stored bytes. Clear resets
 * lengths, offset and state so the same instance can collect the next packet.
 */
using System.Net.Sockets;
using System;

namespace CSNetBase
{
    /// <summary>
    /// An instance holds at most one packet at a time. Bytes belonging to a following packet are
    /// never taken: AppendBuffer reports how many it used and leaves the rest in the caller's
    /// buffer.
    /// </summary>
    public class CSInPacket : CSPacket
    {
        /// <summary>
        /// Changed only by AppendBuffer and reset by Clear. A new instance starts in RS_HEADER
        /// because that member has the enum's default value 0.
        /// </summary>
        public enum InPacketState : int
        {
            /// <summary>
            /// Collecting the six header bytes; m_uDataLen is not known yet.
            /// </summary>
            RS_HEADER,
            /// <summary>
            /// Header parsed; collecting the m_uDataLen payload bytes that follow it.
            /// </summary>
            RS_DATA,
            RS_COMPLETED, //패킷에 대한 처리가 완료되어 새로이 패킷을 받을수 있음을 의미
        }

        private InPacketState m_eState;
        /// <summary>
        /// Read position into mRecvBuff, counted from the first header byte. Parsing the header
        /// leaves it at 6, the first payload byte, so payload decoding starts there without further
        /// setup.
        /// </summary>
        private uint m_uOffset;
        /// <summary>
        /// Bytes stored for the current packet, header included. Reads are bounded by this value,
        /// not by mRecvBuff.Length, so stale bytes left from an earlier, larger packet are never
        /// read.
        /// </summary>
        private uint m_uRawLen;
        /// <summary>
        /// Payload length from header bytes 2-5; the packet is complete once m_uRawLen reaches 6
        /// plus this value.
        /// </summary>
        private uint m_uDataLen;
        /// <summary>
        /// Sequence value from header bytes 0-1, stored as received; DecodeSeqBase combines it with
        /// a key on request.
        /// </summary>
        private ushort m_uRawSeq;
        /// <summary>
        /// Starts at 128 bytes and only ever grows, by doubling. Clear does not shrink it, so
        /// capacity reached by one large packet is reused for later ones.
        /// </summary>
        private byte[] mRecvBuff = new byte[128];

        public CSInPacket() { }

        /// <summary>
        /// Appends uSize bytes at m_uRawLen. The s_MaxBuffSize test runs first, so an oversized
        /// packet throws before any allocation. Growth doubles the current length until the data
        /// fits: 100 bytes stored plus 200 new needs 300, so 128 becomes 256 and then 512.
        /// </summary>
        private void RawAppendBuffer(byte[] recvBuffer, int nStartIdx, uint uSize)
        {
            if (m_uRawLen + uSize > s_MaxBuffSize)
            {
                throw new SocketException((int)SocketError.MessageSize);
            }

            if (m_uRawLen + uSize > mRecvBuff.Length)
            {
                int nAllocSize = mRecvBuff.Length;

                while (m_uRawLen + uSize > nAllocSize)
                    nAllocSize *= 2;

                byte[] tmpRecvBuff = new byte[nAllocSize];
                // The old contents keep their indices in the new array, so m_uOffset and m_uRawLen
                // stay valid after the swap.
                mRecvBuff.CopyTo(tmpRecvBuff, 0);
                mRecvBuff = tmpRecvBuff;
            }

            // Array.Copy throws if recvBuffer does not hold uSize bytes starting at nStartIdx, so
            // callers must bound uSize by what was actually received.
            Array.Copy(recvBuffer, nStartIdx, mRecvBuff, m_uRawLen, uSize);
            // Advanced only after a successful copy, so a thrown exception leaves the stored
            // length unchanged.
            m_uRawLen += uSize;
        }

        /// <summary>
        /// Throws unless uSize bytes remain between m_uOffset and m_uRawLen. The first test keeps
        /// the unsigned m_uRawLen - uSize from wrapping around. Example: with 10 bytes stored and a
        /// 4-byte read, offset 8 throws because 8 &gt; 6, while offset 6 passes.
        /// </summary>
        private void CheckRead(uint uSize)
        {
            if (uSize > m_uRawLen || m_uOffset > m_uRawLen - uSize)
            {
                throw new SocketException((int)SocketError.MessageSize);
            }
        }

        /// <summary>
        /// Copies every state field and all of rhs's buffer. It reallocates only when this buffer
        /// is shorter; a longer buffer keeps its own bytes past rhs's length, and those lie beyond
        /// the copied m_uRawLen.
        /// </summary>
        public void CopyFrom(CSInPacket rhs)
        {
            m_eState = rhs.m_eState;
            m_uOffset = rhs.m_uOffset;
            m_uRawLen = rhs.m_uRawLen;
            m_uDataLen = rhs.m_uDataLen;
            m_uRawSeq = rhs.m_uRawSeq;

            if (mRecvBuff.Length < rhs.mRecvBuff.Length)
            {
                mRecvBuff = new byte[rhs.mRecvBuff.Length];
            }

            // CopyTo copies the whole source array, not just rhs's stored bytes, which is why the
            // destination is first made at least as long.
            rhs.mRecvBuff.CopyTo(mRecvBuff, 0);
        }

        public InPacketState GetState() { return m_eState; }
        /// <summary>
        /// Resets collection to an empty header without clearing or shrinking mRecvBuff. It must
        /// run after RS_COMPLETED before more bytes are appended, because AppendBuffer throws when
        /// fed data in that state.
        /// </summary>
        public void Clear()
        {
            m_eState = InPacketState.RS_HEADER;

            // Resetting the offset to 0 is what makes the header reads in AppendBuffer start at
            // byte 0.
            m_uOffset = 0;
            m_uRawLen = 0;
            m_uDataLen = 0;
            m_uRawSeq = 0;
        }

        /// <summary>
        /// XORs the stored sequence with the high 16 bits of uSeqKey; the low 16 bits are ignored.
        /// Example: key 0x00050000 with stored value 0x0003 gives 0x0006.
        /// </summary>
        public ushort DecodeSeqBase(uint uSeqKey) { return (ushort)(m_uRawSeq ^ ((uSeqKey >> 16) & 0xFFFF)); }
        public uint GetDataLen() { return m_uDataLen; }

        public uint Offset { get { return this.m_uOffset; } }
        /// <summary>
        /// Moves the read position only when the new value is below m_uDataLen. Any other value is
        /// ignored without an error, and the offset stays where it was.
        /// </summary>
        public void SetOffset(uint uOffset) { m_uOffset = uOffset < this.m_uDataLen ? uOffset : this.m_uOffset; }

        /// <summary>
        /// Takes bytes from recvBuffer between nStartIdx and transfered into the current packet,
        /// never past the packet's end. uAppended tells the caller how many bytes were used so the
        /// rest can start the next packet. Example: empty header, 14 bytes available, payload
        /// length 4. The call takes 6 header bytes and then 4 payload bytes, reaches RS_COMPLETED,
        /// sets uAppended to 10 and leaves 4 bytes for the caller.
        /// </summary>
        public void AppendBuffer(byte[] recvBuffer, 	//수신 버퍼
                                         int transfered,	//수신 량
                                         int nStartIdx, 		//수신 버퍼의 시작 인덱스
                                         out InPacketState ePrevState,
                                         out int uAppended)
        {
            // Both out values are set first so the early return below still leaves them defined;
            // ePrevState lets the caller see whether this call finished the header or the packet.
            ePrevState = m_eState;
            uAppended = 0;

            // A start index at or past the end of recvBuffer counts as nothing to append, not as
            // an error.
            if (recvBuffer.Length <= nStartIdx) return;

            // The subtraction treats transfered as the end index of valid bytes in recvBuffer, not
            // as a count starting at nStartIdx.
            int uRemaining = transfered - nStartIdx;

            if (m_eState == InPacketState.RS_HEADER)
            {
                // The header is capped at six bytes. A larger stored length throws here, before 6
                // - m_uRawLen would wrap as an unsigned value.
                if (m_uRawLen > 6)
                {
                    throw new SocketException((int)SocketError.NoBufferSpaceAvailable);
                }

                // Takes only what the header still lacks, so a header split across reads is
                // finished over several calls; with 2 bytes stored and 10 available, this takes 4.
                uint uAppending = Math.Min((uint)uRemaining, 6 - m_uRawLen);
                RawAppendBuffer(recvBuffer, nStartIdx, uAppending);
                // Both values are decoded only after all six bytes are present, never from a
                // partial header.
                if (m_uRawLen >= 6) //헤더를 모두 수집한 경우
                {
                    m_eState = InPacketState.RS_DATA;
                    // With m_uOffset at 0 on a new or cleared packet, these two reads consume
                    // bytes 0-1 and 2-5, leaving the offset at 6 for payload decoding.
                    m_uRawSeq = DecodeUSHORT();
                    m_uDataLen = DecodeUINT();
                }

                // If this call's bytes ended inside or exactly at the end of the header, it
                // returns in RS_HEADER or RS_DATA. Even a zero-length payload is marked complete
                // only by a later call.
                uRemaining -= (int)uAppending;
                uAppended += (int)uAppending;
                if (uRemaining <= 0)
                {
                    return;
                }
            }

            //
            // RS_DATA 상태이거나 위에서 RS_HEADER상태였다가 RS_DATA상태로 전이된 경우가 여기서 처리된다
            //
            if (m_eState != InPacketState.RS_DATA)
            {
                // Reached in RS_COMPLETED, because the header branch is skipped there. This
                // happens when Clear was not called after the previous packet.
                throw new SocketException((int)SocketError.MessageSize);
            }
            // Guards the unsigned subtraction below: if more than header plus payload were stored,
            // 6 + m_uDataLen - m_uRawLen would wrap to a huge value.
            if (m_uRawLen > 6 + m_uDataLen)
            {
                throw new SocketException((int)SocketError.NoBufferSpaceAvailable);
            }

            // Caps the copy at the payload bytes still missing, so a following packet's bytes stay
            // in recvBuffer. Example: payload length 100 with m_uRawLen 46 (40 payload bytes
            // stored) and 80 bytes available takes 60.
            uint uDataAppending = Math.Min((uint)uRemaining, 6 + m_uDataLen - m_uRawLen);
            // The source index skips any header bytes already taken from recvBuffer earlier in
            // this same call.
            this.RawAppendBuffer(recvBuffer, nStartIdx + uAppended, uDataAppending);

            //포인터가 프로토콜 길이 만큼 이동했다면 패킷 수집의 완료로 간주
            if (m_uRawLen >= 6 + m_uDataLen)
            {
                // 데이터 수집 경우가 m_uRawLen >= 6 + m_uDataLen 으로 이 곳에서만 처리된다.
                m_eState = InPacketState.RS_COMPLETED;
            }

            // uAppended now covers header and payload bytes taken in this call together.
            uAppended += (int)uDataAppending;
        }

        /// <summary>
        /// Decrypts the payload in place through the four-argument Decrypt overload, starting after
        /// the 6-byte header and covering m_uDataLen bytes; the header is left as received.
        /// ulDecKey passes by ref, so any change that overload makes reaches the caller. Payload
        /// fields decoded before this call see the bytes as received.
        /// </summary>
        public void Decrypt(ref uint ulDecKey)
        {
            Decrypt(ref mRecvBuff, 6, (int)m_uDataLen, ref ulDecKey);
        }

        /// <summary>
        /// Every reader follows the same pattern: CheckRead, then read at m_uOffset, then advance
        /// by the width. A failed read throws before the offset moves.
        /// </summary>
        public byte DecodeBYTE()
        {
            CheckRead(1);
            byte ret = mRecvBuff[m_uOffset];
            m_uOffset += 1;
            return ret;
        }

        /// <summary>
        /// BitConverter reads in the host's byte order (BitConverter.IsLittleEndian reports which),
        /// so multi-byte fields decode correctly only when the sender used that same order.
        /// </summary>
        public UInt16 DecodeUSHORT()
        {
            CheckRead(2);
            UInt16 ret = BitConverter.ToUInt16(mRecvBuff, (int)(m_uOffset)); m_uOffset += 2;
            return ret;
        }

        public Int16 DecodeSHORT()
        {
            CheckRead(2);
            Int16 ret = BitConverter.ToInt16(mRecvBuff, (int)(m_uOffset)); m_uOffset += 2;
            return ret;
        }

        /// <summary>
        /// Also used by AppendBuffer to take the payload length from header bytes 2-5.
        /// </summary>
        public UInt32 DecodeUINT()
        {
            CheckRead(4);
            UInt32 ret = BitConverter.ToUInt32(mRecvBuff, (int)(m_uOffset)); m_uOffset += 4;
            return ret;
        }

        /// <summary>
        /// Reads exactly the same four bytes and type as DecodeUINT; the two names are
        /// interchangeable here.
        /// </summary>
        public UInt32 DecodeULONG()
        {
            CheckRead(4);
            UInt32 ret = BitConverter.ToUInt32(mRecvBuff, (int)(m_uOffset)); m_uOffset += 4;
            return ret;
        }

        public Int32 DecodeINT()
        {
            CheckRead(4);
            Int32 ret = BitConverter.ToInt32(mRecvBuff, (int)(m_uOffset)); m_uOffset += 4;
            return ret;
        }

        /// <summary>
        /// Same four-byte signed read as DecodeINT.
        /// </summary>
        public Int32 DecodeLONG()
        {
            CheckRead(4);
            Int32 ret = BitConverter.ToInt32(mRecvBuff, (int)(m_uOffset)); m_uOffset += 4;
            return ret;
        }

        /// <summary>
        /// Eight bytes. The record decoders use this for the Int64 serial fields of cards, items,
        /// mails and logs.
        /// </summary>
        public Int64 DecodeINT64()
        {
            CheckRead(8);
            Int64 ret = BitConverter.ToInt64(mRecvBuff, (int)(m_uOffset)); m_uOffset += 8;
            return ret;
        }

        //
        // read the C# float or unity float from incoming packet
        //

        public float DecodeFLOAT()
        {
            CheckRead(4);
            float ret = BitConverter.ToSingle(mRecvBuff, (int)(m_uOffset)); m_uOffset += 4;
            return ret;
        }

        /// <summary>
        /// Reads a 2-byte count of UTF-16 code units, then that many 2-byte chars. Only the count
        /// goes through CheckRead; the loop stops early if fewer than two stored bytes remain,
        /// returning a shorter string without throwing. Example: count 3 consumes 2 + 6 bytes and
        /// advances the offset by 8. Count 0 consumes 2 bytes and returns an empty string.
        /// </summary>
        public string DecodeSTRING()
        {
            CheckRead(2);
            UInt16 nLen = BitConverter.ToUInt16(mRecvBuff, (int)m_uOffset);
            m_uOffset += 2;

            string strString = string.Empty;

            for (UInt16 idx = 0; idx < nLen && m_uOffset + 2 <= m_uRawLen; ++idx)
            {
                // Each ToChar takes two bytes in host byte order. A surrogate pair arrives as two
                // separate chars and still forms one character in the result.
                strString += BitConverter.ToChar(mRecvBuff, (int)m_uOffset);
                m_uOffset += 2;
            }

            return strString;
        }

        /// <summary>
        /// Record decoders read fields strictly in written order and build a new object each call.
        /// A read out of place shifts every later field, and a read past the data throws,
        /// discarding the partly built object.
        /// </summary>
        public ServerInfo DecodeServerInfo()
        {
            ServerInfo ret = new ServerInfo();
            ret.nServerId = DecodeULONG();
            ret.sServerName = DecodeSTRING();
            ret.nServerType = DecodeULONG();
            ret.nServerIP = DecodeULONG();
            ret.nServerPort = DecodeULONG();
            ret.nUserCnt = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// Sixteen bytes of unsigned 2-byte parts; day of week is read between month and day.
        /// </summary>
        public MSystemTime DecodeMSystemTime()
        {
            MSystemTime ret = new MSystemTime();
            ret.wYear = DecodeUSHORT();
            ret.wMonth = DecodeUSHORT();
            ret.wDayOfWeek = DecodeUSHORT();
            ret.wDay = DecodeUSHORT();
            ret.wHour = DecodeUSHORT();
            ret.wMinute = DecodeUSHORT();
            ret.wSecond = DecodeUSHORT();
            ret.wMilliseconds = DecodeUSHORT();
            return ret;
        }

        /// <summary>
        /// Eight bytes, id then count; many other records embed this one.
        /// </summary>
        public ItemBase DecodeItemBase()
        {
            ItemBase ret = new ItemBase();
            ret.nItemID = DecodeULONG();
            ret.nItemCount = DecodeULONG();
            return ret;
        }

        public FriendPtItem DecodeFriendPtItem()
        {
            FriendPtItem ret = new FriendPtItem();
            ret.ItemData = DecodeItemBase();
            ret.nFriendPoint = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// List decoders read a 4-byte element count, then call the element decoder that many
        /// times. A count of 0 leaves the list empty. A count larger than the data makes an element
        /// read hit CheckRead and throw SocketException.
        /// </summary>
        public FriendPtItemList DecodeFriendPtItemList()
        {
            FriendPtItemList ret = new FriendPtItemList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.Item.Add(DecodeFriendPtItem());
            return ret;
        }

        /// <summary>
        /// ShopID precedes the embedded ItemBase, so each entry is 4 + 8 + 4 + 4 = 20 bytes.
        /// </summary>
        public CashItemData DecodeCashItemData()
        {
            CashItemData ret = new CashItemData();
            ret.ShopID = DecodeULONG();
            ret.ItemData = DecodeItemBase();
            ret.nNeedCash = DecodeULONG();
            ret.AddGMoney = DecodeULONG();
            return ret;
        }

        public CashItemList DecodeCashItemList()
        {
            CashItemList ret = new CashItemList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.Item.Add(DecodeCashItemData());
            return ret;
        }

        /// <summary>
        /// Three 4-byte amounts, then an ItemBase: 20 bytes per entry.
        /// </summary>
        public DaliyRewardItem DecodeDaliyRewardItem()
        {
            DaliyRewardItem ret = new DaliyRewardItem();
            ret.Day = DecodeULONG();
            ret.Cash = DecodeULONG();
            ret.Gmoney = DecodeULONG();
            ret.ItemData = DecodeItemBase();
            return ret;
        }

        /// <summary>
        /// Rank is read before the count, so the item count sits at bytes 4-7 of each entry.
        /// </summary>
        public VIPDaliyRewardItem DecodeVIPDaliyRewardItem()
        {
            VIPDaliyRewardItem ret = new VIPDaliyRewardItem();
            ret.Rank = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ItemData.Add(DecodeItemBase());
            return ret;
        }

        /// <summary>
        /// Two count-prefixed lists back to back; the second count is read only after every daily
        /// entry has been consumed.
        /// </summary>
        public DaliyRewardList DecodeDaliyRewardList()
        {
            DaliyRewardList ret = new DaliyRewardList();
            ret.CurrentDay = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.Item.Add(DecodeDaliyRewardItem());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.VipItem.Add(DecodeVIPDaliyRewardItem());
            return ret;
        }

        /// <summary>
        /// Two length-prefixed strings; an empty code arrives as count 0 and decodes to an empty
        /// string.
        /// </summary>
        public InviteData DecodeInviteData()
        {
            InviteData ret = new InviteData();
            ret.sMyInviteCode = DecodeSTRING();
            ret.sRecvInviteCode = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// nResult is read signed with DecodeLONG while nASN is unsigned; each entry is 8 bytes.
        /// </summary>
        public FriendBatRet DecodeFriendBatRet()
        {
            FriendBatRet ret = new FriendBatRet();
            ret.nResult = DecodeLONG();
            ret.nASN = DecodeULONG();
            return ret;
        }

        public FriendBatRetList DecodeFriendBatRetList()
        {
            FriendBatRetList ret = new FriendBatRetList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lRet.Add(DecodeFriendBatRet());
            return ret;
        }

        /// <summary>
        /// Twelve bytes per entry: a signed 4-byte result, then an 8-byte serial.
        /// </summary>
        public SRLBatRet DecodeSRLBatRet()
        {
            SRLBatRet ret = new SRLBatRet();
            ret.nResult = DecodeLONG();
            ret.nSrl = DecodeINT64();
            return ret;
        }

        public SRLBatRetList DecodeSRLBatRetList()
        {
            SRLBatRetList ret = new SRLBatRetList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lRet.Add(DecodeSRLBatRet());
            return ret;
        }

        /// <summary>
        /// Two fixed 4-byte numbers, then two strings. nSequenceKey is only returned as data;
        /// nothing in this class stores it.
        /// </summary>
        public AuthInfo DecodeAuthInfo()
        {
            AuthInfo ret = new AuthInfo();
            ret.nASN = DecodeULONG();
            ret.nSequenceKey = DecodeULONG();
            ret.sAccount = DecodeSTRING();
            ret.sMyInviteCode = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// Mixes widths: nGMoney and nCash are 8-byte signed, fNextUpdate is a float, and two
        /// strings sit between fixed fields. The position of each later field therefore depends on
        /// those string lengths. Each formation list has its own count.
        /// </summary>
        public AccountInfo DecodeAccountInfo()
        {
            AccountInfo ret = new AccountInfo();
            ret.nASN = DecodeULONG();
            ret.sCharName = DecodeSTRING();
            ret.nExpAll = DecodeULONG();
            ret.nGMoney = DecodeINT64();
            ret.nCash = DecodeINT64();
            ret.nRank = DecodeULONG();
            ret.nHealth = DecodeULONG();
            ret.fNextUpdate = DecodeFLOAT();
            ret.nTutorialState = DecodeULONG();
            ret.nAutoOption = DecodeULONG();
            ret.sMyInviteCode = DecodeSTRING();
            ret.nFriendPt = DecodeULONG();
            ret.nFriendFight = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.FormationCardSrls.Add(DecodeINT64());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.PKFormationCardSrls.Add(DecodeINT64());
            return ret;
        }

        /// <summary>
        /// One 8-byte serial and nine 4-byte values (44 bytes), one byte for nSkillNeedUpdate, then
        /// a count-prefixed list of 4-byte skill ids.
        /// </summary>
        public CardInfo DecodeCardInfo()
        {
            CardInfo ret = new CardInfo();
            ret.nCardSrl = DecodeINT64();
            ret.nCardID = DecodeULONG();
            ret.nPersonality = DecodeULONG();
            ret.nExpAll = DecodeULONG();
            ret.nHP = DecodeULONG();
            ret.nAtk = DecodeULONG();
            ret.nAgi = DecodeULONG();
            ret.nMP = DecodeULONG();
            ret.nDef = DecodeULONG();
            ret.nWis = DecodeULONG();
            ret.nSkillNeedUpdate = DecodeBYTE();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.LearnSkillList.Add(DecodeULONG());
            return ret;
        }

        /// <summary>
        /// Each card entry has its own length because of its skill list, so cards can only be read
        /// one after another.
        /// </summary>
        public CardInventory DecodeCardInventory()
        {
            CardInventory ret = new CardInventory();
            ret.nASN = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.CardList.Add(DecodeCardInfo());
            return ret;
        }

        /// <summary>
        /// Sixteen bytes: 8-byte serial, 4-byte id, 4-byte count.
        /// </summary>
        public ItemInfo DecodeItemInfo()
        {
            ItemInfo ret = new ItemInfo();
            ret.nItemSrl = DecodeINT64();
            ret.nItemID = DecodeULONG();
            ret.nItemCount = DecodeULONG();
            return ret;
        }

        public ItemInventory DecodeItemInventory()
        {
            ItemInventory ret = new ItemInventory();
            ret.nASN = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ItemList.Add(DecodeItemInfo());
            return ret;
        }

        /// <summary>
        /// Eighteen bytes: 8-byte serial, 4-byte id, then the end date as three unsigned 2-byte
        /// parts.
        /// </summary>
        public TimeBaseItemInfo DecodeTimeBaseItemInfo()
        {
            TimeBaseItemInfo ret = new TimeBaseItemInfo();
            ret.nItemSrl = DecodeINT64();
            ret.nItemID = DecodeULONG();
            ret.wEndYear = DecodeUSHORT();
            ret.wEndMonth = DecodeUSHORT();
            ret.wEndDay = DecodeUSHORT();
            return ret;
        }

        public TimeBaseItemInventory DecodeTimeBaseItemInventory()
        {
            TimeBaseItemInventory ret = new TimeBaseItemInventory();
            ret.nASN = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ItemList.Add(DecodeTimeBaseItemInfo());
            return ret;
        }

        /// <summary>
        /// Eleven 4-byte values, two strings, then three signed 2-byte date parts. These use
        /// DecodeSHORT, unlike the unsigned date parts in TimeBaseItemInfo.
        /// </summary>
        public AccountRecords DecodeAccountRecords()
        {
            AccountRecords ret = new AccountRecords();
            ret.nLv = DecodeULONG();
            ret.nOverall = DecodeULONG();
            ret.nLeaderCardID = DecodeULONG();
            ret.nVipRank = DecodeULONG();
            ret.nRank = DecodeULONG();
            ret.nHonorPoint = DecodeULONG();
            ret.nTotalMatchCnt = DecodeULONG();
            ret.nTotalWinCnt = DecodeULONG();
            ret.nTotalLoseCnt = DecodeULONG();
            ret.nCurFriendCnt = DecodeULONG();
            ret.nCurCardCnt = DecodeULONG();
            ret.sShortResume = DecodeSTRING();
            ret.sCharName = DecodeSTRING();
            ret.nLastUpdateYear = DecodeSHORT();
            ret.nLastUpdateMonth = DecodeSHORT();
            ret.nLastUpdateDay = DecodeSHORT();
            return ret;
        }

        /// <summary>
        /// Occupies 4 + 4n bytes; three ids take 16.
        /// </summary>
        public IDList DecodeIDList()
        {
            IDList ret = new IDList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.IDs.Add(DecodeULONG());
            return ret;
        }

        /// <summary>
        /// Occupies 4 + 8n bytes, since each serial is eight bytes.
        /// </summary>
        public SRLList DecodeSRLList()
        {
            SRLList ret = new SRLList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.Srl.Add(DecodeINT64());
            return ret;
        }

        /// <summary>
        /// DecodeAccountRecords returns a new object, replacing the one the class constructor
        /// created.
        /// </summary>
        public AccountRecordServerData DecodeAccountRecordServerData()
        {
            AccountRecordServerData ret = new AccountRecordServerData();
            ret.nASN = DecodeULONG();
            ret.records = DecodeAccountRecords();
            return ret;
        }

        public AccountRecordAckData DecodeAccountRecordAckData()
        {
            AccountRecordAckData ret = new AccountRecordAckData();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.dataList.Add(DecodeAccountRecordServerData());
            return ret;
        }

        /// <summary>
        /// Two one-byte flags sit between the ASN and the records block.
        /// </summary>
        public FriendData DecodeFriendData()
        {
            FriendData ret = new FriendData();
            ret.nASN = DecodeULONG();
            ret.bFighted = DecodeBYTE();
            ret.bNew = DecodeBYTE();
            ret.records = DecodeAccountRecords();
            return ret;
        }

        public FriendDataPack DecodeFriendDataPack()
        {
            FriendDataPack ret = new FriendDataPack();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.dataList.Add(DecodeFriendData());
            return ret;
        }

        /// <summary>
        /// Three strings precede the creation date, so where the date sits depends on their
        /// lengths. All three attachment lists carry 8-byte serials only.
        /// </summary>
        public MailData DecodeMailData()
        {
            MailData ret = new MailData();
            ret.nMailSrl = DecodeINT64();
            ret.nSenderASN = DecodeULONG();
            ret.sSenderName = DecodeSTRING();
            ret.sMailTitle = DecodeSTRING();
            ret.sMailContent = DecodeSTRING();
            ret.nCreateYear = DecodeSHORT();
            ret.nCreateMonth = DecodeSHORT();
            ret.nCreateDay = DecodeSHORT();
            ret.nAttachGMoney = DecodeINT64();
            ret.nAttachExp = DecodeULONG();
            ret.nAttachCash = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lAttachItems.Add(DecodeINT64());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lAttachCards.Add(DecodeINT64());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lAttachTimebaseItems.Add(DecodeINT64());
            return ret;
        }

        /// <summary>
        /// Unlike MailData, attached items here are full ItemBase records of 8 bytes each; cards
        /// and time-based items remain 8-byte serials.
        /// </summary>
        public SendMailData DecodeSendMailData()
        {
            SendMailData ret = new SendMailData();
            ret.sMailTitle = DecodeSTRING();
            ret.sMailContent = DecodeSTRING();
            ret.nAttachGMoney = DecodeINT64();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lAttachItems.Add(DecodeItemBase());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lAttachCards.Add(DecodeINT64());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lAttachTimebaseItems.Add(DecodeINT64());
            return ret;
        }

        /// <summary>
        /// The list holds 4-byte card ids, not 8-byte serials.
        /// </summary>
        public AcquireCard DecodeAcquireCard()
        {
            AcquireCard ret = new AcquireCard();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.CardList.Add(DecodeULONG());
            return ret;
        }

        /// <summary>
        /// Three 4-byte amounts, then drops as ItemBase records and cards as 4-byte ids, each list
        /// with its own count.
        /// </summary>
        public GameNodeReward DecodeGameNodeReward()
        {
            GameNodeReward ret = new GameNodeReward();
            ret.GMoney = DecodeULONG();
            ret.Cash = DecodeULONG();
            ret.Exp = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.DropList.Add(DecodeItemBase());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.Cards.Add(DecodeULONG());
            return ret;
        }

        /// <summary>
        /// Five bytes: a 4-byte id and a one-byte earned flag.
        /// </summary>
        public ItemEarnStatus DecodeItemEarnStatus()
        {
            ItemEarnStatus ret = new ItemEarnStatus();
            ret.ItemId = DecodeULONG();
            ret.Earned = DecodeBYTE();
            return ret;
        }

        /// <summary>
        /// The two MSystemTime blocks follow the status list, so they are found only after every
        /// status has been read.
        /// </summary>
        public CardDungeonInfo DecodeCardDungeonInfo()
        {
            CardDungeonInfo ret = new CardDungeonInfo();
            ret.nDungeonId = DecodeULONG();
            ret.nDungeonType = DecodeULONG();
            ret.sDungeonName = DecodeSTRING();
            ret.nDifficulty = DecodeULONG();
            ret.fProgress = DecodeFLOAT();
            ret.fItemProgress = DecodeFLOAT();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.CardStatus.Add(DecodeItemEarnStatus());
            ret.stStart = DecodeMSystemTime();
            ret.stEnd = DecodeMSystemTime();
            return ret;
        }

        /// <summary>
        /// Three strings mixed with fixed fields, then the dungeon list. Each dungeon holds its own
        /// status list, so the whole map is read depth-first in one pass.
        /// </summary>
        public CardMapInfo DecodeCardMapInfo()
        {
            CardMapInfo ret = new CardMapInfo();
            ret.nMapId = DecodeULONG();
            ret.sMapName = DecodeSTRING();
            ret.nMapStatus = DecodeULONG();
            ret.PosX = DecodeFLOAT();
            ret.PosY = DecodeFLOAT();
            ret.MapIconGroup = DecodeSTRING();
            ret.MapIconElement = DecodeSTRING();
            ret.EnterLv = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.DungeonList.Add(DecodeCardDungeonInfo());
            return ret;
        }

        public UserMapInfo DecodeUserMapInfo()
        {
            UserMapInfo ret = new UserMapInfo();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.MapList.Add(DecodeCardMapInfo());
            return ret;
        }

        /// <summary>
        /// The embedded GameNodeReward, including both of its lists, is read in full before the
        /// item status count.
        /// </summary>
        public CardChapterInfo DecodeCardChapterInfo()
        {
            CardChapterInfo ret = new CardChapterInfo();
            ret.nChapterId = DecodeULONG();
            ret.sBGGroup = DecodeSTRING();
            ret.sBGElement = DecodeSTRING();
            ret.sChapterName = DecodeSTRING();
            ret.nCash = DecodeULONG();
            ret.nEnergy = DecodeULONG();
            ret.fProgress = DecodeFLOAT();
            ret.reward = DecodeGameNodeReward();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ItemStatus.Add(DecodeItemEarnStatus());
            return ret;
        }

        /// <summary>
        /// Two ids and two names precede the chapter list; each chapter is variable length because
        /// of its strings and reward lists.
        /// </summary>
        public CardDungeonChapterInfo DecodeCardDungeonChapterInfo()
        {
            CardDungeonChapterInfo ret = new CardDungeonChapterInfo();
            ret.nMapId = DecodeULONG();
            ret.nDungeonId = DecodeULONG();
            ret.sMapName = DecodeSTRING();
            ret.sDungeonName = DecodeSTRING();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ChapterList.Add(DecodeCardChapterInfo());
            return ret;
        }

        /// <summary>
        /// Six 4-byte values, 24 bytes per entry.
        /// </summary>
        public NpcCardInfo DecodeNpcCardInfo()
        {
            NpcCardInfo ret = new NpcCardInfo();
            ret.CardId = DecodeULONG();
            ret.CardLv = DecodeULONG();
            ret.Atk = DecodeULONG();
            ret.Def = DecodeULONG();
            ret.Agi = DecodeULONG();
            ret.Wis = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// Four 4-byte stats, then count-prefixed 24-byte NpcCardInfo entries; two cards take 16 +
        /// 4 + 48 = 68 bytes.
        /// </summary>
        public EnemyInfo DecodeEnemyInfo()
        {
            EnemyInfo ret = new EnemyInfo();
            ret.Overall = DecodeULONG();
            ret.HP = DecodeULONG();
            ret.Atk = DecodeULONG();
            ret.Def = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.EnemyCards.Add(DecodeNpcCardInfo());
            return ret;
        }

        /// <summary>
        /// The HP and MP pairs are 2-byte unsigned here, not the 4-byte values used in CardInfo.
        /// Three one-byte flags follow nTimeLeft, before the nested enemy and drop blocks.
        /// </summary>
        public BattleNodeInfo DecodeBattleNodeInfo()
        {
            BattleNodeInfo ret = new BattleNodeInfo();
            ret.nEnemyLeaderID = DecodeULONG();
            ret.nHP = DecodeUSHORT();
            ret.nHPMax = DecodeUSHORT();
            ret.nMP = DecodeUSHORT();
            ret.nMPMax = DecodeUSHORT();
            ret.nTimeLeft = DecodeULONG();
            ret.bSkip = DecodeBYTE();
            ret.bBossType = DecodeBYTE();
            ret.bInvite = DecodeBYTE();
            ret.enemyInfo = DecodeEnemyInfo();
            ret.Drop = DecodeGameNodeReward();
            return ret;
        }

        public GameNodeInfo DecodeGameNodeInfo()
        {
            GameNodeInfo ret = new GameNodeInfo();
            ret.nNodeID = DecodeULONG();
            ret.nNodeType = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lBattleData.Add(DecodeBattleNodeInfo());
            return ret;
        }

        /// <summary>
        /// Four 4-byte ids and index, then the node list; each node nests its own battle list.
        /// </summary>
        public GameNodeList DecodeGameNodeList()
        {
            GameNodeList ret = new GameNodeList();
            ret.nMapId = DecodeULONG();
            ret.nDungeonId = DecodeULONG();
            ret.nChapterId = DecodeULONG();
            ret.nCurNodeIdx = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.NodeList.Add(DecodeGameNodeInfo());
            return ret;
        }

        /// <summary>
        /// An 8-byte card serial, then sixteen 4-byte values: 72 bytes.
        /// </summary>
        public MyCardAction DecodeMyCardAction()
        {
            MyCardAction ret = new MyCardAction();
            ret.CardSrl = DecodeINT64();
            ret.AddBuff = DecodeULONG();
            ret.AddDebuff = DecodeULONG();
            ret.DamageType = DecodeULONG();
            ret.UseSkill = DecodeULONG();
            ret.MaxHP = DecodeULONG();
            ret.HP = DecodeULONG();
            ret.HPRecover = DecodeULONG();
            ret.HPDamage = DecodeULONG();
            ret.MaxMP = DecodeULONG();
            ret.MP = DecodeULONG();
            ret.MPRecover = DecodeULONG();
            ret.MPUsed = DecodeULONG();
            ret.CurAtk = DecodeULONG();
            ret.CurDef = DecodeULONG();
            ret.CurAgi = DecodeULONG();
            ret.CurWis = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// The same value fields as MyCardAction, but the 8-byte serial is replaced by two 4-byte
        /// fields, ID and Idx. That makes eighteen 4-byte fields, also 72 bytes.
        /// </summary>
        public EnemyCardAction DecodeEnemyCardAction()
        {
            EnemyCardAction ret = new EnemyCardAction();
            ret.ID = DecodeULONG();
            ret.Idx = DecodeULONG();
            ret.AddBuff = DecodeULONG();
            ret.AddDebuff = DecodeULONG();
            ret.DamageType = DecodeULONG();
            ret.UseSkill = DecodeULONG();
            ret.MaxHP = DecodeULONG();
            ret.HP = DecodeULONG();
            ret.HPRecover = DecodeULONG();
            ret.HPDamage = DecodeULONG();
            ret.MaxMP = DecodeULONG();
            ret.MP = DecodeULONG();
            ret.MPRecover = DecodeULONG();
            ret.MPUsed = DecodeULONG();
            ret.CurAtk = DecodeULONG();
            ret.CurDef = DecodeULONG();
            ret.CurAgi = DecodeULONG();
            ret.CurWis = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// My card, then the enemy card: a fixed 144 bytes per round.
        /// </summary>
        public BattleRound DecodeBattleRound()
        {
            BattleRound ret = new BattleRound();
            ret.MyCard = DecodeMyCardAction();
            ret.EnemyCard = DecodeEnemyCardAction();
            return ret;
        }

        /// <summary>
        /// After the variable-length EnemyInfo, the rounds take 4 + 144 × count bytes; three rounds
        /// take 436.
        /// </summary>
        public CardBattleLog DecodeCardBattleLog()
        {
            CardBattleLog ret = new CardBattleLog();
            ret.bWon = DecodeBYTE();
            ret.ReviveMoney = DecodeULONG();
            ret.UseEnergy = DecodeULONG();
            ret.enemyInfo = DecodeEnemyInfo();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.BattleRounds.Add(DecodeBattleRound());
            return ret;
        }

        /// <summary>
        /// Reads the reward, the battle log and the recommended-friends list in turn. A length
        /// error in any of them throws, and no GameNodeDetail is returned.
        /// </summary>
        public GameNodeDetail DecodeGameNodeDetail()
        {
            GameNodeDetail ret = new GameNodeDetail();
            ret.nChapterId = DecodeULONG();
            ret.nCurNodeIdx = DecodeULONG();
            ret.nRandomBossNodeSrl = DecodeINT64();
            ret.bInviteFriend = DecodeBYTE();
            ret.bRespawn = DecodeBYTE();
            ret.nodeReward = DecodeGameNodeReward();
            ret.BattleLog = DecodeCardBattleLog();
            ret.RecommendFriend = DecodeAccountRecordAckData();
            return ret;
        }

        public CardFormation DecodeCardFormation()
        {
            CardFormation ret = new CardFormation();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.CardSrls.Add(DecodeINT64());
            return ret;
        }

        /// <summary>
        /// An 8-byte base serial, then count-prefixed 8-byte material serials.
        /// </summary>
        public CardEnhanceProcess DecodeCardEnhanceProcess()
        {
            CardEnhanceProcess ret = new CardEnhanceProcess();
            ret.BaseCardSrl = DecodeINT64();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.MaterialCardSrls.Add(DecodeINT64());
            return ret;
        }

        /// <summary>
        /// Two 8-byte serials, one full CardInfo, then the used items as 16-byte ItemInfo records.
        /// </summary>
        public CardUpgradeResult DecodeCardUpgradeResult()
        {
            CardUpgradeResult ret = new CardUpgradeResult();
            ret.BaseCard = DecodeINT64();
            ret.BaseCardMat = DecodeINT64();
            ret.CardUpgraded = DecodeCardInfo();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.UsedItems.Add(DecodeItemInfo());
            return ret;
        }

        /// <summary>
        /// Five consecutive count-prefixed lists; an empty list still takes its 4-byte count.
        /// </summary>
        public MailPack DecodeMailPack()
        {
            MailPack ret = new MailPack();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lNewMailData.Add(DecodeMailData());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lReadMailData.Add(DecodeMailData());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.CardList.Add(DecodeCardInfo());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ItemList.Add(DecodeItemInfo());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.TimebaseItemList.Add(DecodeTimeBaseItemInfo());
            return ret;
        }

        /// <summary>
        /// A full MailData first, then three count-prefixed lists of full card, item and time-based
        /// item records.
        /// </summary>
        public MailNewCame DecodeMailNewCame()
        {
            MailNewCame ret = new MailNewCame();
            ret.mailData = DecodeMailData();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.CardList.Add(DecodeCardInfo());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ItemList.Add(DecodeItemInfo());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.TimebaseItemList.Add(DecodeTimeBaseItemInfo());
            return ret;
        }

        /// <summary>
        /// Twelve 4-byte fields with the float in tenth place: 48 bytes fixed.
        /// </summary>
        public BattleSeasonRecord DecodeBattleSeasonRecord()
        {
            BattleSeasonRecord ret = new BattleSeasonRecord();
            ret.nASN = DecodeULONG();
            ret.nSeasonSrl = DecodeULONG();
            ret.nSeasonGroup = DecodeULONG();
            ret.nSeasonScore = DecodeULONG();
            ret.nSeasonRank = DecodeULONG();
            ret.nSeasonMatchCount = DecodeULONG();
            ret.nSeasonWinCount = DecodeULONG();
            ret.nSeasonLoseCount = DecodeULONG();
            ret.nConsecutiveWon = DecodeULONG();
            ret.fCurChain = DecodeFLOAT();
            ret.nChainLeftTimeInSec = DecodeULONG();
            ret.nRecentRating = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// Three 4-byte values, then 4-byte card ids and 8-byte ItemBase rewards, each list with
        /// its own count.
        /// </summary>
        public MatchSeasonReward DecodeMatchSeasonReward()
        {
            MatchSeasonReward ret = new MatchSeasonReward();
            ret.RankStart = DecodeULONG();
            ret.RankEnd = DecodeULONG();
            ret.RewardCash = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.RewardCard.Add(DecodeULONG());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.RewardItem.Add(DecodeItemBase());
            return ret;
        }

        public MatchSeasonGroup DecodeMatchSeasonGroup()
        {
            MatchSeasonGroup ret = new MatchSeasonGroup();
            ret.nSeasonGroup = DecodeULONG();
            ret.sGroupName = DecodeSTRING();
            ret.nMinLv = DecodeULONG();
            ret.nMaxLv = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lRewardInfo.Add(DecodeMatchSeasonReward());
            return ret;
        }

        /// <summary>
        /// Start and end month and day are signed 2-byte reads; no year is carried.
        /// </summary>
        public MatchSeason DecodeMatchSeason()
        {
            MatchSeason ret = new MatchSeason();
            ret.nSeasonSrl = DecodeULONG();
            ret.sSeasonName = DecodeSTRING();
            ret.nStartMonth = DecodeSHORT();
            ret.nStartDay = DecodeSHORT();
            ret.nEndMonth = DecodeSHORT();
            ret.nEndDay = DecodeSHORT();
            ret.nLeftTimeInSec = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.Groups.Add(DecodeMatchSeasonGroup());
            return ret;
        }

        /// <summary>
        /// The name string sits between fixed fields, so the leader id is located after it.
        /// </summary>
        public BattleRival DecodeBattleRival()
        {
            BattleRival ret = new BattleRival();
            ret.nASN = DecodeULONG();
            ret.nBattleStatus = DecodeULONG();
            ret.sName = DecodeSTRING();
            ret.nLeaderCardID = DecodeULONG();
            ret.nOverall = DecodeULONG();
            ret.nSeasonRank = DecodeULONG();
            return ret;
        }

        public BattleSeasonContext DecodeBattleSeasonContext()
        {
            BattleSeasonContext ret = new BattleSeasonContext();
            ret.record = DecodeBattleSeasonRecord();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.Rivals.Add(DecodeBattleRival());
            return ret;
        }

        /// <summary>
        /// Seven 4-byte values, an ItemBase and a full BattleSeasonRecord: 28 + 8 + 48 = 84 bytes
        /// fixed.
        /// </summary>
        public BattleSeasonReward DecodeBattleSeasonReward()
        {
            BattleSeasonReward ret = new BattleSeasonReward();
            ret.earnScore = DecodeULONG();
            ret.consecutiveBonus = DecodeULONG();
            ret.winCnt = DecodeULONG();
            ret.loseCnt = DecodeULONG();
            ret.nRating = DecodeULONG();
            ret.nNextRating = DecodeULONG();
            ret.rewardGMoney = DecodeULONG();
            ret.rewardItem = DecodeItemBase();
            ret.record = DecodeBattleSeasonRecord();
            return ret;
        }

        /// <summary>
        /// Like CardBattleLog without its two 4-byte money and energy fields; the rival ASN comes
        /// first.
        /// </summary>
        public SeasonBattleLog DecodeSeasonBattleLog()
        {
            SeasonBattleLog ret = new SeasonBattleLog();
            ret.nRivalASN = DecodeULONG();
            ret.bWon = DecodeBYTE();
            ret.enemyInfo = DecodeEnemyInfo();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.BattleRounds.Add(DecodeBattleRound());
            return ret;
        }

        /// <summary>
        /// Three strings, then a trailing float.
        /// </summary>
        public CurrentMapBrief DecodeCurrentMapBrief()
        {
            CurrentMapBrief ret = new CurrentMapBrief();
            ret.sMapName = DecodeSTRING();
            ret.sDungeonName = DecodeSTRING();
            ret.sChapterName = DecodeSTRING();
            ret.fProgress = DecodeFLOAT();
            return ret;
        }

        public EventBrief DecodeEventBrief()
        {
            EventBrief ret = new EventBrief();
            ret.nMapId = DecodeULONG();
            ret.nReplaceCardId = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// Four 4-byte counters follow the two lists, so they are read only after both lists are
        /// consumed.
        /// </summary>
        public AccountBrief DecodeAccountBrief()
        {
            AccountBrief ret = new AccountBrief();
            ret.nNeMailCount = DecodeULONG();
            ret.nNewFriendCount = DecodeULONG();
            ret.nRandomBossNodeSrl = DecodeINT64();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.MapBrief.Add(DecodeCurrentMapBrief());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.ActionMapEvent.Add(DecodeEventBrief());
            ret.PendingBADefCnt = DecodeULONG();
            ret.DaliyQuestCnt = DecodeULONG();
            ret.ReChargeBonusCnt = DecodeULONG();
            ret.AccomplishmentCnt = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// Eight bytes: two 4-byte ids.
        /// </summary>
        public WinCardNpcInfo DecodeWinCardNpcInfo()
        {
            WinCardNpcInfo ret = new WinCardNpcInfo();
            ret.nNpcId = DecodeULONG();
            ret.nDropCardId = DecodeULONG();
            return ret;
        }

        public WinCardContext DecodeWinCardContext()
        {
            WinCardContext ret = new WinCardContext();
            ret.nMapId = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.npcInfoList.Add(DecodeWinCardNpcInfo());
            return ret;
        }

        /// <summary>
        /// Five bytes: a 4-byte id and a one-byte collected flag.
        /// </summary>
        public CardCollectStatus DecodeCardCollectStatus()
        {
            CardCollectStatus ret = new CardCollectStatus();
            ret.nCardId = DecodeULONG();
            ret.bCollected = DecodeBYTE();
            return ret;
        }

        public CardCollection DecodeCardCollection()
        {
            CardCollection ret = new CardCollection();
            ret.nMapId = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.CollectStatus.Add(DecodeCardCollectStatus());
            return ret;
        }

        /// <summary>
        /// Nine bytes: an 8-byte serial and a one-byte viewed flag.
        /// </summary>
        public BattleArrayDefenseLog DecodeBattleArrayDefenseLog()
        {
            BattleArrayDefenseLog ret = new BattleArrayDefenseLog();
            ret.nSrl = DecodeINT64();
            ret.bViewed = DecodeBYTE();
            return ret;
        }

        /// <summary>
        /// Two strings sit after the base type and before the float position, followed by seven
        /// 4-byte values and two count-prefixed lists.
        /// </summary>
        public BattleArrayBaseInfo DecodeBattleArrayBaseInfo()
        {
            BattleArrayBaseInfo ret = new BattleArrayBaseInfo();
            ret.nSrl = DecodeINT64();
            ret.bNew = DecodeBYTE();
            ret.BaseType = DecodeULONG();
            ret.IconGroup = DecodeSTRING();
            ret.IconElement = DecodeSTRING();
            ret.PosX = DecodeFLOAT();
            ret.PosY = DecodeFLOAT();
            ret.nOpenLv = DecodeULONG();
            ret.PropertyType = DecodeULONG();
            ret.nReadyProperty = DecodeULONG();
            ret.nProducing = DecodeULONG();
            ret.nNextReadyTime = DecodeULONG();
            ret.nShieldTimeLeft = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lDefFormation.Add(DecodeINT64());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lDefenseLog.Add(DecodeBattleArrayDefenseLog());
            return ret;
        }

        /// <summary>
        /// Name and three 4-byte stats precede the list of base records, each of variable length.
        /// </summary>
        public BattleArrayUserInfo DecodeBattleArrayUserInfo()
        {
            BattleArrayUserInfo ret = new BattleArrayUserInfo();
            ret.nASN = DecodeULONG();
            ret.UserName = DecodeSTRING();
            ret.nScore = DecodeULONG();
            ret.nTotalWin = DecodeULONG();
            ret.nTotalLose = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lBaseInfo.Add(DecodeBattleArrayBaseInfo());
            return ret;
        }

        /// <summary>
        /// Same leading fields as BattleArrayUserInfo, but a 4-byte leader id replaces the base
        /// list.
        /// </summary>
        public BattleArrayUserBrief DecodeBattleArrayUserBrief()
        {
            BattleArrayUserBrief ret = new BattleArrayUserBrief();
            ret.nASN = DecodeULONG();
            ret.UserName = DecodeSTRING();
            ret.nScore = DecodeULONG();
            ret.nTotalWin = DecodeULONG();
            ret.nTotalLose = DecodeULONG();
            ret.nLeaderID = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// The four deltas are read signed with DecodeLONG, so negative score and money changes
        /// come through intact.
        /// </summary>
        public BattleArrayBattleLog DecodeBattleArrayBattleLog()
        {
            BattleArrayBattleLog ret = new BattleArrayBattleLog();
            ret.nBaseSrl = DecodeINT64();
            ret.nLogSrl = DecodeINT64();
            ret.nDeltaScore = DecodeLONG();
            ret.nAddGMoney = DecodeLONG();
            ret.nAddCash = DecodeLONG();
            ret.nRivalDeltaScore = DecodeLONG();
            ret.BattleLog = DecodeCardBattleLog();
            return ret;
        }

        /// <summary>
        /// Two one-byte flags sit between the lead card id and the taken amounts.
        /// </summary>
        public BattleArrayBattleLogBrief DecodeBattleArrayBattleLogBrief()
        {
            BattleArrayBattleLogBrief ret = new BattleArrayBattleLogBrief();
            ret.nLogSrl = DecodeINT64();
            ret.nASN = DecodeULONG();
            ret.sCharName = DecodeSTRING();
            ret.nLeadCardId = DecodeULONG();
            ret.bRevenged = DecodeBYTE();
            ret.bWon = DecodeBYTE();
            ret.nTakenGMoney = DecodeULONG();
            ret.nTakenCash = DecodeULONG();
            ret.nTimePast = DecodeULONG();
            return ret;
        }

        public BattleArrayBattleLogBriefList DecodeBattleArrayBattleLogBriefList()
        {
            BattleArrayBattleLogBriefList ret = new BattleArrayBattleLogBriefList();
            ret.nBaseSrl = DecodeINT64();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lBriefs.Add(DecodeBattleArrayBattleLogBrief());
            return ret;
        }

        /// <summary>
        /// Four strings and a base type precede the attacker formation serials.
        /// </summary>
        public BattleArrayReplayData DecodeBattleArrayReplayData()
        {
            BattleArrayReplayData ret = new BattleArrayReplayData();
            ret.sAtkName = DecodeSTRING();
            ret.sDefName = DecodeSTRING();
            ret.BaseType = DecodeULONG();
            ret.IconGroup = DecodeSTRING();
            ret.IconElement = DecodeSTRING();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.atkFormationSrl.Add(DecodeINT64());
            return ret;
        }

        public BattleArrayRankList DecodeBattleArrayRankList()
        {
            BattleArrayRankList ret = new BattleArrayRankList();
            ret.nScore = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lRanks.Add(DecodeBattleArrayUserBrief());
            return ret;
        }

        /// <summary>
        /// Three 4-byte values, then ItemBase entries.
        /// </summary>
        public VIPGiftPackInfo DecodeVIPGiftPackInfo()
        {
            VIPGiftPackInfo ret = new VIPGiftPackInfo();
            ret.Rank = DecodeULONG();
            ret.Price = DecodeULONG();
            ret.GMoney = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lItems.Add(DecodeItemBase());
            return ret;
        }

        /// <summary>
        /// Eight bytes: two 4-byte limits.
        /// </summary>
        public VIPRightInfo DecodeVIPRightInfo()
        {
            VIPRightInfo ret = new VIPRightInfo();
            ret.MaxPK = DecodeULONG();
            ret.MaxAction = DecodeULONG();
            return ret;
        }

        /// <summary>
        /// Three count-prefixed lists in order: daily rewards, rights, gift packs.
        /// </summary>
        public VIPRankInfo DecodeVIPRankInfo()
        {
            VIPRankInfo ret = new VIPRankInfo();
            ret.Rank = DecodeULONG();
            ret.RechargeAmount = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lDaliyRewards.Add(DecodeItemBase());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lRights.Add(DecodeVIPRightInfo());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lGiftPacks.Add(DecodeVIPGiftPackInfo());
            return ret;
        }

        public VIPContent DecodeVIPContent()
        {
            VIPContent ret = new VIPContent();
            ret.nCurAccRecharge = DecodeULONG();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lRanks.Add(DecodeVIPRankInfo());
            return ret;
        }

        /// <summary>
        /// Three 4-byte values, then four strings in a row.
        /// </summary>
        public CashCouponItem DecodeCashCouponItem()
        {
            CashCouponItem ret = new CashCouponItem();
            ret.CouponID = DecodeULONG();
            ret.Price = DecodeULONG();
            ret.Cash = DecodeULONG();
            ret.IconGroup = DecodeSTRING();
            ret.IconElement = DecodeSTRING();
            ret.ExtraDesc = DecodeSTRING();
            ret.Note = DecodeSTRING();
            return ret;
        }

        public CashCouponList DecodeCashCouponList()
        {
            CashCouponList ret = new CashCouponList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lItems.Add(DecodeCashCouponItem());
            return ret;
        }

        /// <summary>
        /// Eight bytes: two 4-byte values.
        /// </summary>
        public ActionMapInfo DecodeActionMapInfo()
        {
            ActionMapInfo ret = new ActionMapInfo();
            ret.nMapId = DecodeULONG();
            ret.nCollectRate = DecodeULONG();
            return ret;
        }

        public ActionMapList DecodeActionMapList()
        {
            ActionMapList ret = new ActionMapList();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lInfos.Add(DecodeActionMapInfo());
            return ret;
        }

        /// <summary>
        /// The byte flag sits between the two rank values and the final string.
        /// </summary>
        public GameStartNoti DecodeGameStartNoti()
        {
            GameStartNoti ret = new GameStartNoti();
            ret.curSeasonName = DecodeSTRING();
            ret.nSeasonOldRank = DecodeULONG();
            ret.nSeasonCurrentRank = DecodeULONG();
            ret.bBAAttacked = DecodeBYTE();
            ret.sBAAtker = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// A one-byte taken flag precedes the description string.
        /// </summary>
        public DaliyQuestInfo DecodeDaliyQuestInfo()
        {
            DaliyQuestInfo ret = new DaliyQuestInfo();
            ret.QuestType = DecodeULONG();
            ret.CurCount = DecodeULONG();
            ret.MaxCount = DecodeULONG();
            ret.bTaken = DecodeBYTE();
            ret.QuestDesc = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// The description string comes last, after two 4-byte values.
        /// </summary>
        public RechargeBonusInfo DecodeRechargeBonusInfo()
        {
            RechargeBonusInfo ret = new RechargeBonusInfo();
            ret.ID = DecodeULONG();
            ret.Count = DecodeULONG();
            ret.QuestDesc = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// Two count-prefixed lists: quests first, then recharge bonuses.
        /// </summary>
        public DaliyEventInfo DecodeDaliyEventInfo()
        {
            DaliyEventInfo ret = new DaliyEventInfo();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lDaliyQuest.Add(DecodeDaliyQuestInfo());
            nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lRecharge.Add(DecodeRechargeBonusInfo());
            return ret;
        }

        /// <summary>
        /// Same layout as DaliyQuestInfo, with ID in place of QuestType.
        /// </summary>
        public AccomplishmentInfo DecodeAccomplishmentInfo()
        {
            AccomplishmentInfo ret = new AccomplishmentInfo();
            ret.ID = DecodeULONG();
            ret.CurCount = DecodeULONG();
            ret.MaxCount = DecodeULONG();
            ret.bTaken = DecodeBYTE();
            ret.Desc = DecodeSTRING();
            return ret;
        }

        public AccomplishmentPack DecodeAccomplishmentPack()
        {
            AccomplishmentPack ret = new AccomplishmentPack();
            uint nCount = DecodeULONG();
            for (uint idx = 0; idx < nCount; ++idx)
                ret.lAccomplishment.Add(DecodeAccomplishmentInfo());
            return ret;
        }

        /// <summary>
        /// Seven strings in a row with no fixed-width fields, so each field's start depends only on
        /// the lengths before it.
        /// </summary>
        public UserInfo360 DecodeUserInfo360()
        {
            UserInfo360 ret = new UserInfo360();
            ret.access_taken = DecodeSTRING();
            ret.id = DecodeSTRING();
            ret.name = DecodeSTRING();
            ret.avatar = DecodeSTRING();
            ret.sex = DecodeSTRING();
            ret.area = DecodeSTRING();
            ret.nick = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// amount is a signed 4-byte number and app_order_id an 8-byte number; every other field is
        /// a length-prefixed string.
        /// </summary>
        public RechargeInfo360 DecodeRechargeInfo360()
        {
            RechargeInfo360 ret = new RechargeInfo360();
            ret.app_key = DecodeSTRING();
            ret.product_id = DecodeSTRING();
            ret.amount = DecodeLONG();
            ret.app_uid = DecodeSTRING();
            ret.app_ext1 = DecodeSTRING();
            ret.app_ext2 = DecodeSTRING();
            ret.user_id = DecodeSTRING();
            ret.order_id = DecodeSTRING();
            ret.gateway_flag = DecodeSTRING();
            ret.sign_type = DecodeSTRING();
            ret.app_order_id = DecodeINT64();
            ret.sign_return = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// Two length-prefixed strings.
        /// </summary>
        public UserInfoUC DecodeUserInfoUC()
        {
            UserInfoUC ret = new UserInfoUC();
            ret.ucid = DecodeSTRING();
            ret.nickName = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// All nine fields are strings, amount included; no numeric parsing happens here.
        /// </summary>
        public RechargeInfoUC DecodeRechargeInfoUC()
        {
            RechargeInfoUC ret = new RechargeInfoUC();
            ret.orderId = DecodeSTRING();
            ret.gameId = DecodeSTRING();
            ret.serverId = DecodeSTRING();
            ret.ucid = DecodeSTRING();
            ret.payWay = DecodeSTRING();
            ret.amount = DecodeSTRING();
            ret.orderStatus = DecodeSTRING();
            ret.order_id = DecodeSTRING();
            ret.gameOrderId = DecodeSTRING();
            return ret;
        }

        /// <summary>
        /// Four strings; amount stays text.
        /// </summary>
        public RechargeInfoWi DecodeRechargeInfoWi()
        {
            RechargeInfoWi ret = new RechargeInfoWi();
            ret.mchNo = DecodeSTRING();
            ret.phone = DecodeSTRING();
            ret.amount = DecodeSTRING();
            ret.order_id = DecodeSTRING();
            return ret;
        }

    }
}
