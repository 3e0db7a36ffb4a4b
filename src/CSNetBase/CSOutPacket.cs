using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace CSNetBase
{
    /// <summary>
    /// Builds one outgoing message. The payload grows in mSendBuff, and m_uOffset is both the write
    /// position and the payload length. Values use BitConverter's host byte order (little-endian on
    /// the usual platforms). The receiver has to read fields in exactly the order they are written
    /// here.
    /// </summary>
    public class CSOutPacket : CSPacket
    {
        protected uint m_uOffset;
        /// <summary>
        /// Starts at 128 bytes and only ever grows; EnlargeBuffer keeps the bytes already written.
        /// </summary>
        protected byte[] mSendBuff = new byte[128];

        public CSOutPacket(uint uType)
        {
            // The packet type is always the first 4 payload bytes.
            m_uOffset = 0;
            EncodeUINT(uType);
        }

        /// <summary>
        /// Doubles capacity until the next write fits. Example: with 128 bytes and m_uOffset 120, a
        /// 20-byte write needs 140, so the buffer becomes 256. Every Encode method calls this
        /// before writing.
        /// </summary>
        protected void EnlargeBuffer(uint uSize)
        {
            if (m_uOffset + uSize > mSendBuff.LongLength)
            {
                uint newsize = (uint)mSendBuff.LongLength * 2;
                for (; newsize < m_uOffset + uSize; newsize *= 2) ;

                byte[] newbuff = new byte[newsize];
                mSendBuff.CopyTo(newbuff, 0);
                mSendBuff = newbuff;
            }
        }

        /// <summary>
        /// Splits the packet into chunks of at most ZSOCKX_BUFFSIZE bytes and appends them to l.
        /// Wire layout: a 2-byte sequence, a 4-byte payload length (m_uOffset, header not counted),
        /// then the payload passed through Encrypt. uSeqKey is passed by reference from chunk to
        /// chunk, so chunks must be built and sent in this order.
        /// </summary>
        public void MakeBufferList(ref LinkedList<byte[]> l, ushort uSeqBase, ref uint uSeqKey)
        {
            // Total bytes sent are 6 header bytes plus the payload. Example with a 1024-byte
            // limit: 2000 payload bytes make 2006, sent as a first chunk of 6 header plus 1018
            // payload bytes, then a chunk of 982.
            uint leftsize = 4 + 2 + m_uOffset;

            uint copysize = Math.Min(leftsize, ZSOCKX_BUFFSIZE);
            byte[] sendbuf = new byte[copysize];
            int callsize = 0;

            //prepare seq,uSize info
            ushort tmp = (ushort)((uSeqBase ^ ((uSeqKey >> 16) & 0xFFFF)) & 0xFFFF);
            // The sequence field is uSeqBase XOR the high 16 bits of uSeqKey, taken before Encrypt
            // receives the key.
            byte[] seqbytes = BitConverter.GetBytes(tmp);
            Array.Copy(seqbytes, 0, sendbuf, callsize, 2);
            callsize += 2;

            byte[] usizebytes = BitConverter.GetBytes(m_uOffset);      //PACKET SIZE
            Array.Copy(usizebytes, 0, sendbuf, callsize, 4);
            callsize += 4;

            // In the first chunk the payload area starts after the 6 header bytes and reads
            // payload from offset 0.
            Encrypt(ref sendbuf, callsize, mSendBuff, 0, sendbuf.Length - callsize, ref uSeqKey);
            l.AddLast(sendbuf);
            // callsize now equals the bytes emitted so far, header included, so callsize - 6 below
            // is the payload offset already consumed.
            callsize += sendbuf.Length - callsize;

            leftsize -= copysize;

            // Later chunks carry payload only, with no header.
            while (leftsize > 0)
            {
                copysize = Math.Min(leftsize, ZSOCKX_BUFFSIZE);
                sendbuf = new byte[copysize];

                Encrypt(ref sendbuf, 0, mSendBuff, callsize - 6, sendbuf.Length, ref uSeqKey);
                l.AddLast(sendbuf);
                callsize += sendbuf.Length;

                leftsize -= copysize;
            }
        }

        public void EncodeBYTE(byte n)
        {
            EnlargeBuffer(1);

            mSendBuff[m_uOffset] = n;
            m_uOffset += 1;
        }

        public void EncodeUSHORT(ushort n)
        {
            EnlargeBuffer(2);

            byte[] nbs = BitConverter.GetBytes(n);
            nbs.CopyTo(mSendBuff, (int)m_uOffset);

            m_uOffset += 2;
        }

        public void EncodeSHORT(short n)
        {
            EnlargeBuffer(2);

            byte[] nbs = BitConverter.GetBytes(n);
            nbs.CopyTo(mSendBuff, (int)m_uOffset);

            m_uOffset += 2;
        }

        public void EncodeUINT(uint n)
        {
            EnlargeBuffer(4);

            byte[] nbs = BitConverter.GetBytes(n);
            nbs.CopyTo(mSendBuff, (int)m_uOffset);

            m_uOffset += 4;
        }

        /// <summary>
        /// Wire LONG and ULONG are 4 bytes, not 8; 64-bit values go through EncodeINT64.
        /// </summary>
        public void EncodeULONG(uint n)
        {
            EncodeUINT(n);
        }

        public void EncodeINT(int n)
        {
            EnlargeBuffer(4);

            byte[] nbs = BitConverter.GetBytes(n);
            nbs.CopyTo(mSendBuff, (int)m_uOffset);

            m_uOffset += 4;
        }

        public void EncodeLONG(int n)
        {
            EncodeINT(n);
        }

        public void EncodeINT64(Int64 n)
        {
            EnlargeBuffer(8);

            byte[] nbs = BitConverter.GetBytes(n);
            nbs.CopyTo(mSendBuff, (int)m_uOffset);

            m_uOffset += 8;
        }

        public void EncodeFLOAT(float n)
        {
            EnlargeBuffer(4);

            byte[] nbs = BitConverter.GetBytes(n);
            nbs.CopyTo(mSendBuff, (int)m_uOffset);

            m_uOffset += 4;
        }

        public void EncodeSTRING(string s)
        {
            // null is sent as an empty string.
            if (s == null) s = string.Empty;

            // A 2-byte length prefix, then UTF-16LE text. The prefix counts UTF-16 units, not
            // bytes, and is cast to ushort, so it is only correct up to 65535 units. Example: "ab"
            // becomes 02 00 61 00 62 00.
            EnlargeBuffer((uint)s.Length * 2 + 2);

            byte[] nbs = BitConverter.GetBytes((ushort)s.Length);
            nbs.CopyTo(mSendBuff, (int)m_uOffset);

            m_uOffset += 2;

            byte[] chars = UnicodeEncoding.Unicode.GetBytes(s);
            chars.CopyTo(mSendBuff, (int)m_uOffset);
            m_uOffset += (uint)s.Length * 2;
        }

        public void EncodeServerInfo(ServerInfo v)
        {
            EncodeULONG(v.nServerId);
            EncodeSTRING(v.sServerName);
            EncodeULONG(v.nServerType);
            EncodeULONG(v.nServerIP);
            EncodeULONG(v.nServerPort);
            EncodeULONG(v.nUserCnt);
        }

        /// <summary>
        /// Eight 2-byte fields, 16 bytes in all, in exactly this order.
        /// </summary>
        public void EncodeMSystemTime(MSystemTime v)
        {
            EncodeUSHORT(v.wYear);
            EncodeUSHORT(v.wMonth);
            EncodeUSHORT(v.wDayOfWeek);
            EncodeUSHORT(v.wDay);
            EncodeUSHORT(v.wHour);
            EncodeUSHORT(v.wMinute);
            EncodeUSHORT(v.wSecond);
            EncodeUSHORT(v.wMilliseconds);
        }

        public void EncodeItemBase(ItemBase v)
        {
            EncodeULONG(v.nItemID);
            EncodeULONG(v.nItemCount);
        }

        public void EncodeFriendPtItem(FriendPtItem v)
        {
            EncodeItemBase(v.ItemData);
            EncodeULONG(v.nFriendPoint);
        }

        /// <summary>
        /// Lists are a 4-byte count followed by each element. An empty list sends only the count.
        /// </summary>
        public void EncodeFriendPtItemList(FriendPtItemList v)
        {
            EncodeULONG((uint)v.Item.Count);
            for (int i = 0; i < v.Item.Count; i++)
            {
                EncodeFriendPtItem(v.Item[i]);
            }
        }

        public void EncodeCashItemData(CashItemData v)
        {
            EncodeULONG(v.ShopID);
            EncodeItemBase(v.ItemData);
            EncodeULONG(v.nNeedCash);
            EncodeULONG(v.AddGMoney);
        }

        public void EncodeCashItemList(CashItemList v)
        {
            EncodeULONG((uint)v.Item.Count);
            for (int i = 0; i < v.Item.Count; i++)
            {
                EncodeCashItemData(v.Item[i]);
            }
        }

        public void EncodeDaliyRewardItem(DaliyRewardItem v)
        {
            EncodeULONG(v.Day);
            EncodeULONG(v.Cash);
            EncodeULONG(v.Gmoney);
            EncodeItemBase(v.ItemData);
        }

        public void EncodeVIPDaliyRewardItem(VIPDaliyRewardItem v)
        {
            EncodeULONG(v.Rank);
            EncodeULONG((uint)v.ItemData.Count);
            for (int i = 0; i < v.ItemData.Count; i++)
            {
                EncodeItemBase(v.ItemData[i]);
            }
        }

        /// <summary>
        /// Two lists back to back, daily items then VIP items, each with its own count.
        /// </summary>
        public void EncodeDaliyRewardList(DaliyRewardList v)
        {
            EncodeULONG(v.CurrentDay);
            EncodeULONG((uint)v.Item.Count);
            for (int i = 0; i < v.Item.Count; i++)
            {
                EncodeDaliyRewardItem(v.Item[i]);
            }
            EncodeULONG((uint)v.VipItem.Count);
            for (int i = 0; i < v.VipItem.Count; i++)
            {
                EncodeVIPDaliyRewardItem(v.VipItem[i]);
            }
        }

        public void EncodeInviteData(InviteData v)
        {
            EncodeSTRING(v.sMyInviteCode);
            EncodeSTRING(v.sRecvInviteCode);
        }

        public void EncodeFriendBatRet(FriendBatRet v)
        {
            EncodeLONG(v.nResult);
            EncodeULONG(v.nASN);
        }

        public void EncodeFriendBatRetList(FriendBatRetList v)
        {
            EncodeULONG((uint)v.lRet.Count);
            for (int i = 0; i < v.lRet.Count; i++)
            {
                EncodeFriendBatRet(v.lRet[i]);
            }
        }

        public void EncodeSRLBatRet(SRLBatRet v)
        {
            EncodeLONG(v.nResult);
            EncodeINT64(v.nSrl);
        }

        public void EncodeSRLBatRetList(SRLBatRetList v)
        {
            EncodeULONG((uint)v.lRet.Count);
            for (int i = 0; i < v.lRet.Count; i++)
            {
                EncodeSRLBatRet(v.lRet[i]);
            }
        }

        public void EncodeAuthInfo(AuthInfo v)
        {
            EncodeULONG(v.nASN);
            EncodeULONG(v.nSequenceKey);
            EncodeSTRING(v.sAccount);
            EncodeSTRING(v.sMyInviteCode);
        }

        /// <summary>
        /// Two formation lists close the record, each a count plus 8-byte card serials:
        /// FormationCardSrls first, then PKFormationCardSrls.
        /// </summary>
        public void EncodeAccountInfo(AccountInfo v)
        {
            EncodeULONG(v.nASN);
            EncodeSTRING(v.sCharName);
            EncodeULONG(v.nExpAll);
            EncodeINT64(v.nGMoney);
            EncodeINT64(v.nCash);
            EncodeULONG(v.nRank);
            EncodeULONG(v.nHealth);
            EncodeFLOAT(v.fNextUpdate);
            EncodeULONG(v.nTutorialState);
            EncodeULONG(v.nAutoOption);
            EncodeSTRING(v.sMyInviteCode);
            EncodeULONG(v.nFriendPt);
            EncodeULONG(v.nFriendFight);

            EncodeULONG((uint)v.FormationCardSrls.Count);
            for (int i = 0; i < v.FormationCardSrls.Count; i++)
            {
                EncodeINT64(v.FormationCardSrls[i]);
            }

            EncodeULONG((uint)v.PKFormationCardSrls.Count);
            for (int i = 0; i < v.PKFormationCardSrls.Count; i++)
            {
                EncodeINT64(v.PKFormationCardSrls[i]);
            }
        }

        public void EncodeCardInfo(CardInfo v)
        {
            EncodeINT64(v.nCardSrl);
            EncodeULONG(v.nCardID);
            EncodeULONG(v.nPersonality);
            EncodeULONG(v.nExpAll);
            EncodeULONG(v.nHP);
            EncodeULONG(v.nAtk);
            EncodeULONG(v.nAgi);
            EncodeULONG(v.nMP);
            EncodeULONG(v.nDef);
            EncodeULONG(v.nWis);
            // The skill flag is a single byte.
            EncodeBYTE(v.nSkillNeedUpdate);
            EncodeULONG((uint)v.LearnSkillList.Count);
            for (int i = 0; i < v.LearnSkillList.Count; i++)
            {
                EncodeULONG(v.LearnSkillList[i]);
            }
        }

        public void EncodeCardInventory(CardInventory v)
        {
            EncodeULONG(v.nASN);
            EncodeULONG((uint)v.CardList.Count);
            for (int i = 0; i < v.CardList.Count; i++)
            {
                EncodeCardInfo(v.CardList[i]);
            }
        }

        public void EncodeItemInfo(ItemInfo v)
        {
            EncodeINT64(v.nItemSrl);
            EncodeULONG(v.nItemID);
            EncodeULONG(v.nItemCount);
        }

        public void EncodeItemInventory(ItemInventory v)
        {
            EncodeULONG(v.nASN);
            EncodeULONG((uint)v.ItemList.Count);
            for (int i = 0; i < v.ItemList.Count; i++)
            {
                EncodeItemInfo(v.ItemList[i]);
            }
        }

        /// <summary>
        /// The end date is three 16-bit fields.
        /// </summary>
        public void EncodeTimeBaseItemInfo(TimeBaseItemInfo v)
        {
            EncodeINT64(v.nItemSrl);
            EncodeULONG(v.nItemID);
            EncodeUSHORT(v.wEndYear);
            EncodeUSHORT(v.wEndMonth);
            EncodeUSHORT(v.wEndDay);
        }

        public void EncodeTimeBaseItemInventory(TimeBaseItemInventory v)
        {
            EncodeULONG(v.nASN);
            EncodeULONG((uint)v.ItemList.Count);
            for (int i = 0; i < v.ItemList.Count; i++)
            {
                EncodeTimeBaseItemInfo(v.ItemList[i]);
            }
        }

        public void EncodeAccountRecords(AccountRecords v)
        {
            EncodeULONG(v.nLv);
            EncodeULONG(v.nOverall);
            EncodeULONG(v.nLeaderCardID);
            EncodeULONG(v.nVipRank);
            EncodeULONG(v.nRank);
            EncodeULONG(v.nHonorPoint);
            EncodeULONG(v.nTotalMatchCnt);
            EncodeULONG(v.nTotalWinCnt);
            EncodeULONG(v.nTotalLoseCnt);
            EncodeULONG(v.nCurFriendCnt);
            EncodeULONG(v.nCurCardCnt);
            EncodeSTRING(v.sShortResume);
            EncodeSTRING(v.sCharName);
            // Dates here are signed 16-bit fields.
            EncodeSHORT(v.nLastUpdateYear);
            EncodeSHORT(v.nLastUpdateMonth);
            EncodeSHORT(v.nLastUpdateDay);
        }

        public void EncodeIDList(IDList v)
        {
            EncodeULONG((uint)v.IDs.Count);
            for (int i = 0; i < v.IDs.Count; i++)
            {
                EncodeULONG(v.IDs[i]);
            }
        }

        public void EncodeSRLList(SRLList v)
        {
            EncodeULONG((uint)v.Srl.Count);
            for (int i = 0; i < v.Srl.Count; i++)
            {
                EncodeINT64(v.Srl[i]);
            }
        }

        public void EncodeAccountRecordServerData(AccountRecordServerData v)
        {
            EncodeULONG(v.nASN);
            EncodeAccountRecords(v.records);
        }

        public void EncodeAccountRecordAckData(AccountRecordAckData v)
        {
            EncodeULONG((uint)v.dataList.Count);
            for (int i = 0; i < v.dataList.Count; i++)
            {
                EncodeAccountRecordServerData(v.dataList[i]);
            }
        }

        public void EncodeFriendData(FriendData v)
        {
            EncodeULONG(v.nASN);
            EncodeBYTE(v.bFighted);
            EncodeBYTE(v.bNew);
            EncodeAccountRecords(v.records);
        }

        public void EncodeFriendDataPack(FriendDataPack v)
        {
            EncodeULONG((uint)v.dataList.Count);
            for (int i = 0; i < v.dataList.Count; i++)
            {
                EncodeFriendData(v.dataList[i]);
            }
        }

        /// <summary>
        /// Attachments here are 8-byte serials only.
        /// </summary>
        public void EncodeMailData(MailData v)
        {
            EncodeINT64(v.nMailSrl);
            EncodeULONG(v.nSenderASN);
            EncodeSTRING(v.sSenderName);
            EncodeSTRING(v.sMailTitle);
            EncodeSTRING(v.sMailContent);
            EncodeSHORT(v.nCreateYear);
            EncodeSHORT(v.nCreateMonth);
            EncodeSHORT(v.nCreateDay);
            EncodeINT64(v.nAttachGMoney);
            EncodeULONG(v.nAttachExp);
            EncodeULONG(v.nAttachCash);

            EncodeULONG((uint)v.lAttachItems.Count);
            for (int i = 0; i < v.lAttachItems.Count; i++)
            {
                EncodeINT64(v.lAttachItems[i]);
            }

            EncodeULONG((uint)v.lAttachCards.Count);
            for (int i = 0; i < v.lAttachCards.Count; i++)
            {
                EncodeINT64(v.lAttachCards[i]);
            }

            EncodeULONG((uint)v.lAttachTimebaseItems.Count);
            for (int i = 0; i < v.lAttachTimebaseItems.Count; i++)
            {
                EncodeINT64(v.lAttachTimebaseItems[i]);
            }
        }

        public void EncodeSendMailData(SendMailData v)
        {
            EncodeSTRING(v.sMailTitle);
            EncodeSTRING(v.sMailContent);
            EncodeINT64(v.nAttachGMoney);

            // Unlike in MailData, items here are sent as ItemBase (id and count), while cards and
            // time-based items stay 8-byte serials.
            EncodeULONG((uint)v.lAttachItems.Count);
            for (int i = 0; i < v.lAttachItems.Count; i++)
            {
                EncodeItemBase(v.lAttachItems[i]);
            }

            EncodeULONG((uint)v.lAttachCards.Count);
            for (int i = 0; i < v.lAttachCards.Count; i++)
            {
                EncodeINT64(v.lAttachCards[i]);
            }

            EncodeULONG((uint)v.lAttachTimebaseItems.Count);
            for (int i = 0; i < v.lAttachTimebaseItems.Count; i++)
            {
                EncodeINT64(v.lAttachTimebaseItems[i]);
            }
        }

        public void EncodeAcquireCard(AcquireCard v)
        {
            EncodeULONG((uint)v.CardList.Count);
            for (int i = 0; i < v.CardList.Count; i++)
            {
                EncodeULONG(v.CardList[i]);
            }
        }

        public void EncodeGameNodeReward(GameNodeReward v)
        {
            EncodeULONG(v.GMoney);
            EncodeULONG(v.Cash);
            EncodeULONG(v.Exp);
            EncodeULONG((uint)v.DropList.Count);
            for (int i = 0; i < v.DropList.Count; i++)
            {
                EncodeItemBase(v.DropList[i]);
            }
            EncodeULONG((uint)v.Cards.Count);
            for (int i = 0; i < v.Cards.Count; i++)
            {
                EncodeULONG(v.Cards[i]);
            }
        }

        public void EncodeItemEarnStatus(ItemEarnStatus v)
        {
            EncodeULONG(v.ItemId);
            EncodeBYTE(v.Earned);
        }

        public void EncodeCardDungeonInfo(CardDungeonInfo v)
        {
            EncodeULONG(v.nDungeonId);
            EncodeULONG(v.nDungeonType);
            EncodeSTRING(v.sDungeonName);
            EncodeULONG(v.nDifficulty);
            EncodeFLOAT(v.fProgress);
            EncodeFLOAT(v.fItemProgress);
            EncodeULONG((uint)v.CardStatus.Count);
            for (int i = 0; i < v.CardStatus.Count; i++)
            {
                EncodeItemEarnStatus(v.CardStatus[i]);
            }
            EncodeMSystemTime(v.stStart);
            EncodeMSystemTime(v.stEnd);
        }

        public void EncodeCardMapInfo(CardMapInfo v)
        {
            EncodeULONG(v.nMapId);
            EncodeSTRING(v.sMapName);
            EncodeULONG(v.nMapStatus);
            EncodeFLOAT(v.PosX);
            EncodeFLOAT(v.PosY);
            EncodeSTRING(v.MapIconGroup);
            EncodeSTRING(v.MapIconElement);
            EncodeULONG(v.EnterLv);
            EncodeULONG((uint)v.DungeonList.Count);
            for (int i = 0; i < v.DungeonList.Count; i++)
            {
                EncodeCardDungeonInfo(v.DungeonList[i]);
            }
        }

        public void EncodeUserMapInfo(UserMapInfo v)
        {
            EncodeULONG((uint)v.MapList.Count);
            for (int i = 0; i < v.MapList.Count; i++)
            {
                EncodeCardMapInfo(v.MapList[i]);
            }
        }

        public void EncodeCardChapterInfo(CardChapterInfo v)
        {
            EncodeULONG(v.nChapterId);
            EncodeSTRING(v.sBGGroup);
            EncodeSTRING(v.sBGElement);
            EncodeSTRING(v.sChapterName);
            EncodeULONG(v.nCash);
            EncodeULONG(v.nEnergy);
            EncodeFLOAT(v.fProgress);
            EncodeGameNodeReward(v.reward);
            EncodeULONG((uint)v.ItemStatus.Count);
            for (int i = 0; i < v.ItemStatus.Count; i++)
            {
                EncodeItemEarnStatus(v.ItemStatus[i]);
            }
        }

        public void EncodeCardDungeonChapterInfo(CardDungeonChapterInfo v)
        {
            EncodeULONG(v.nMapId);
            EncodeULONG(v.nDungeonId);
            EncodeSTRING(v.sMapName);
            EncodeSTRING(v.sDungeonName);
            EncodeULONG((uint)v.ChapterList.Count);
            for (int i = 0; i < v.ChapterList.Count; i++)
            {
                EncodeCardChapterInfo(v.ChapterList[i]);
            }
        }

        public void EncodeNpcCardInfo(NpcCardInfo v)
        {
            EncodeULONG(v.CardId);
            EncodeULONG(v.CardLv);
            EncodeULONG(v.Atk);
            EncodeULONG(v.Def);
            EncodeULONG(v.Agi);
            EncodeULONG(v.Wis);
        }

        public void EncodeEnemyInfo(EnemyInfo v)
        {
            EncodeULONG(v.Overall);
            EncodeULONG(v.HP);
            EncodeULONG(v.Atk);
            EncodeULONG(v.Def);
            EncodeULONG((uint)v.EnemyCards.Count);
            for (int i = 0; i < v.EnemyCards.Count; i++)
            {
                EncodeNpcCardInfo(v.EnemyCards[i]);
            }
        }

        public void EncodeBattleNodeInfo(BattleNodeInfo v)
        {
            EncodeULONG(v.nEnemyLeaderID);
            // HP and MP are 16-bit here, unlike the 4-byte fields in the card actions.
            EncodeUSHORT(v.nHP);
            EncodeUSHORT(v.nHPMax);
            EncodeUSHORT(v.nMP);
            EncodeUSHORT(v.nMPMax);
            EncodeULONG(v.nTimeLeft);
            EncodeBYTE(v.bSkip);
            EncodeBYTE(v.bBossType);
            EncodeBYTE(v.bInvite);
            EncodeEnemyInfo(v.enemyInfo);
            EncodeGameNodeReward(v.Drop);
        }

        public void EncodeGameNodeInfo(GameNodeInfo v)
        {
            EncodeULONG(v.nNodeID);
            EncodeULONG(v.nNodeType);
            EncodeULONG((uint)v.lBattleData.Count);
            for (int i = 0; i < v.lBattleData.Count; i++)
            {
                EncodeBattleNodeInfo(v.lBattleData[i]);
            }
        }

        public void EncodeGameNodeList(GameNodeList v)
        {
            EncodeULONG(v.nMapId);
            EncodeULONG(v.nDungeonId);
            EncodeULONG(v.nChapterId);
            EncodeULONG(v.nCurNodeIdx);
            EncodeULONG((uint)v.NodeList.Count);
            for (int i = 0; i < v.NodeList.Count; i++)
            {
                EncodeGameNodeInfo(v.NodeList[i]);
            }
        }

        public void EncodeMyCardAction(MyCardAction v)
        {
            EncodeINT64(v.CardSrl);
            EncodeULONG(v.AddBuff);
            EncodeULONG(v.AddDebuff);
            EncodeULONG(v.DamageType);
            EncodeULONG(v.UseSkill);

            EncodeULONG(v.MaxHP);
            EncodeULONG(v.HP);
            EncodeULONG(v.HPRecover);
            EncodeULONG(v.HPDamage);

            EncodeULONG(v.MaxMP);
            EncodeULONG(v.MP);
            EncodeULONG(v.MPRecover);
            EncodeULONG(v.MPUsed);

            EncodeULONG(v.CurAtk);
            EncodeULONG(v.CurDef);
            EncodeULONG(v.CurAgi);
            EncodeULONG(v.CurWis);
        }

        public void EncodeEnemyCardAction(EnemyCardAction v)
        {
            EncodeULONG(v.ID);
            EncodeULONG(v.Idx);

            EncodeULONG(v.AddBuff);
            EncodeULONG(v.AddDebuff);
            EncodeULONG(v.DamageType);
            EncodeULONG(v.UseSkill);

            EncodeULONG(v.MaxHP);
            EncodeULONG(v.HP);
            EncodeULONG(v.HPRecover);
            EncodeULONG(v.HPDamage);

            EncodeULONG(v.MaxMP);
            EncodeULONG(v.MP);
            EncodeULONG(v.MPRecover);
            EncodeULONG(v.MPUsed);

            EncodeULONG(v.CurAtk);
            EncodeULONG(v.CurDef);
            EncodeULONG(v.CurAgi);
            EncodeULONG(v.CurWis);
        }

        public void EncodeBattleRound(BattleRound v)
        {
            EncodeMyCardAction(v.MyCard);
            EncodeEnemyCardAction(v.EnemyCard);
        }

        /// <summary>
        /// bWon is one byte, and the battle rounds come last.
        /// </summary>
        public void EncodeCardBattleLog(CardBattleLog v) 
        {
            EncodeBYTE(v.bWon);
            EncodeULONG(v.ReviveMoney);
            EncodeULONG(v.UseEnergy);
            EncodeEnemyInfo(v.enemyInfo);
            EncodeULONG((uint)v.BattleRounds.Count);
            for (int i = 0; i < v.BattleRounds.Count; i++)
            {
                EncodeBattleRound(v.BattleRounds[i]);
            }
        }

        /// <summary>
        /// Nested records are written in full, in this order.
        /// </summary>
        public void EncodeGameNodeDetail(GameNodeDetail v)
        {
            EncodeULONG(v.nChapterId);
            EncodeULONG(v.nCurNodeIdx);
            EncodeINT64(v.nRandomBossNodeSrl);

            EncodeBYTE(v.bInviteFriend);
            EncodeBYTE(v.bRespawn);
            EncodeGameNodeReward(v.nodeReward);
            EncodeCardBattleLog(v.BattleLog);
            EncodeAccountRecordAckData(v.RecommendFriend);
        }

        /// <summary>
        /// A count, then 8-byte card serials in list order.
        /// </summary>
        public void EncodeCardFormation(CardFormation v)
        {
            EncodeULONG((uint)v.CardSrls.Count);
            for (int i = 0; i < v.CardSrls.Count; i++)
            {
                EncodeINT64(v.CardSrls[i]);
            }
        }

        public void EncodeCardEnhanceProcess(CardEnhanceProcess v)
        {
            EncodeINT64(v.BaseCardSrl);
            EncodeULONG((uint)v.MaterialCardSrls.Count);
            for (int i = 0; i < v.MaterialCardSrls.Count; i++)
            {
                EncodeINT64(v.MaterialCardSrls[i]);
            }
        }

        public void EncodeCardUpgradeResult(CardUpgradeResult v)
        {
            EncodeINT64(v.BaseCard);
            EncodeINT64(v.BaseCardMat);
            EncodeCardInfo(v.CardUpgraded);
            EncodeULONG((uint)v.UsedItems.Count);
            for (int i = 0; i < v.UsedItems.Count; i++)
            {
                EncodeItemInfo(v.UsedItems[i]);
            }
        }

        public void EncodeMailPack(MailPack v)
        {
            EncodeULONG((uint)v.lNewMailData.Count);
            for (int i = 0; i < v.lNewMailData.Count; i++)
            {
                EncodeMailData(v.lNewMailData[i]);
            }
            EncodeULONG((uint)v.lReadMailData.Count);
            for (int i = 0; i < v.lReadMailData.Count; i++)
            {
                EncodeMailData(v.lReadMailData[i]);
            }
            EncodeULONG((uint)v.CardList.Count);
            for (int i = 0; i < v.CardList.Count; i++)
            {
                EncodeCardInfo(v.CardList[i]);
            }
            EncodeULONG((uint)v.ItemList.Count);
            for (int i = 0; i < v.ItemList.Count; i++)
            {
                EncodeItemInfo(v.ItemList[i]);
            }
            EncodeULONG((uint)v.TimebaseItemList.Count);
            for (int i = 0; i < v.TimebaseItemList.Count; i++)
            {
                EncodeTimeBaseItemInfo(v.TimebaseItemList[i]);
            }
        }

        public void EncodeMailNewCame(MailNewCame v)
        {
            EncodeMailData(v.mailData);
            EncodeULONG((uint)v.CardList.Count);
            for (int i = 0; i < v.CardList.Count; i++)
            {
                EncodeCardInfo(v.CardList[i]);
            }
            EncodeULONG((uint)v.ItemList.Count);
            for (int i = 0; i < v.ItemList.Count; i++)
            {
                EncodeItemInfo(v.ItemList[i]);
            }
            EncodeULONG((uint)v.TimebaseItemList.Count);
            for (int i = 0; i < v.TimebaseItemList.Count; i++)
            {
                EncodeTimeBaseItemInfo(v.TimebaseItemList[i]);
            }
        }

        public void EncodeBattleSeasonRecord(BattleSeasonRecord v)
        {
            EncodeULONG(v.nASN);
            EncodeULONG(v.nSeasonSrl);
            EncodeULONG(v.nSeasonGroup);
            EncodeULONG(v.nSeasonScore);
            EncodeULONG(v.nSeasonRank);
            EncodeULONG(v.nSeasonMatchCount);
            EncodeULONG(v.nSeasonWinCount);
            EncodeULONG(v.nSeasonLoseCount);
            EncodeULONG(v.nConsecutiveWon);
            EncodeFLOAT(v.fCurChain);
            EncodeULONG(v.nChainLeftTimeInSec);
            EncodeULONG(v.nRecentRating);
        }

        public void EncodeMatchSeasonReward(MatchSeasonReward v)
        {
            EncodeULONG(v.RankStart);
            EncodeULONG(v.RankEnd);
            EncodeULONG(v.RewardCash);
            EncodeULONG((uint)v.RewardCard.Count);
            for (int i = 0; i < v.RewardCard.Count; i++)
            {
                EncodeULONG(v.RewardCard[i]);
            }
            EncodeULONG((uint)v.RewardItem.Count);
            for (int i = 0; i < v.RewardItem.Count; i++)
            {
                EncodeItemBase(v.RewardItem[i]);
            }
        }

        public void EncodeMatchSeasonGroup(MatchSeasonGroup v)
        {
            EncodeULONG(v.nSeasonGroup);
            EncodeSTRING(v.sGroupName);
            EncodeULONG(v.nMinLv);
            EncodeULONG(v.nMaxLv);
            EncodeULONG((uint)v.lRewardInfo.Count);
            for (int i = 0; i < v.lRewardInfo.Count; i++)
            {
                EncodeMatchSeasonReward(v.lRewardInfo[i]);
            }
        }

        public void EncodeMatchSeason(MatchSeason v)
        {
            EncodeULONG(v.nSeasonSrl);
            EncodeSTRING(v.sSeasonName);
            EncodeSHORT(v.nStartMonth);
            EncodeSHORT(v.nStartDay);
            EncodeSHORT(v.nEndMonth);
            EncodeSHORT(v.nEndDay);
            EncodeULONG(v.nLeftTimeInSec);
            EncodeULONG((uint)v.Groups.Count);
            for (int i = 0; i < v.Groups.Count; i++)
            {
                EncodeMatchSeasonGroup(v.Groups[i]);
            }
        }

        public void EncodeBattleRival(BattleRival v)
        {
            EncodeULONG(v.nASN);
            EncodeULONG(v.nBattleStatus);
            EncodeSTRING(v.sName);
            EncodeULONG(v.nLeaderCardID);
            EncodeULONG(v.nOverall);
            EncodeULONG(v.nSeasonRank);
        }

        public void EncodeBattleSeasonContext(BattleSeasonContext v)
        {
            EncodeBattleSeasonRecord(v.record);
            EncodeULONG((uint)v.Rivals.Count);
            for (int i = 0; i < v.Rivals.Count; i++)
            {
                EncodeBattleRival(v.Rivals[i]);
            }
        }

        public void EncodeBattleSeasonReward(BattleSeasonReward v)
        {
            EncodeULONG(v.earnScore);
            EncodeULONG(v.consecutiveBonus);
            EncodeULONG(v.winCnt);
            EncodeULONG(v.loseCnt);
            EncodeULONG(v.nRating);
            EncodeULONG(v.nNextRating);
            EncodeULONG(v.rewardGMoney);
            EncodeItemBase(v.rewardItem);
            EncodeBattleSeasonRecord(v.record);
        }

        public void EncodeSeasonBattleLog(SeasonBattleLog v)
        {
            EncodeULONG(v.nRivalASN);
            EncodeBYTE(v.bWon);
            EncodeEnemyInfo(v.enemyInfo);
            EncodeULONG((uint)v.BattleRounds.Count);
            for (int i = 0; i < v.BattleRounds.Count; i++)
            {
                EncodeBattleRound(v.BattleRounds[i]);
            }
        }

        public void EncodeCurrentMapBrief(CurrentMapBrief v)
        {
            EncodeSTRING(v.sMapName);
            EncodeSTRING(v.sDungeonName);
            EncodeSTRING(v.sChapterName);
            EncodeFLOAT(v.fProgress);
        }

        public void EncodeEventBrief(EventBrief v)
        {
            EncodeULONG(v.nMapId);
            EncodeULONG(v.nReplaceCardId);
        }

        public void EncodeAccountBrief(AccountBrief v)
        {
            EncodeULONG(v.nNeMailCount);
            EncodeULONG(v.nNewFriendCount);
            EncodeINT64(v.nRandomBossNodeSrl);
            EncodeULONG((uint)v.MapBrief.Count);
            for (int i = 0; i < v.MapBrief.Count; i++)
            {
                EncodeCurrentMapBrief(v.MapBrief[i]);
            }
            EncodeULONG((uint)v.ActionMapEvent.Count);
            for (int i = 0; i < v.ActionMapEvent.Count; i++)
            {
                EncodeEventBrief(v.ActionMapEvent[i]);
            }
            EncodeULONG(v.PendingBADefCnt);
            EncodeULONG(v.DaliyQuestCnt);
            EncodeULONG(v.ReChargeBonusCnt);
            EncodeULONG(v.AccomplishmentCnt);
        }

        public void EncodeWinCardNpcInfo(WinCardNpcInfo v)
        {
            EncodeULONG(v.nNpcId);
            EncodeULONG(v.nDropCardId);
        }

        public void EncodeWinCardContext(WinCardContext v)
        {
            EncodeULONG(v.nMapId);
            EncodeULONG((uint)v.npcInfoList.Count);
            for (int i = 0; i < v.npcInfoList.Count; i++)
            {
                EncodeWinCardNpcInfo(v.npcInfoList[i]);
            }
        }

        public void EncodeCardCollectStatus(CardCollectStatus v)
        {
            EncodeULONG(v.nCardId);
            EncodeBYTE(v.bCollected);
        }

        public void EncodeCardCollection(CardCollection v)
        {
            EncodeULONG(v.nMapId);
            EncodeULONG((uint)v.CollectStatus.Count);
            for (int i = 0; i < v.CollectStatus.Count; i++)
            {
                EncodeCardCollectStatus(v.CollectStatus[i]);
            }
        }

        public void EncodeBattleArrayDefenseLog(BattleArrayDefenseLog v)
        {
            EncodeINT64(v.nSrl);
            EncodeBYTE(v.bViewed);
        }

        public void EncodeBattleArrayBaseInfo(BattleArrayBaseInfo v)
        {
            EncodeINT64(v.nSrl);
            EncodeBYTE(v.bNew);
            EncodeULONG(v.BaseType);
            EncodeSTRING(v.IconGroup);
            EncodeSTRING(v.IconElement);
            EncodeFLOAT(v.PosX);
            EncodeFLOAT(v.PosY);
            EncodeULONG(v.nOpenLv);
            EncodeULONG(v.PropertyType);
            EncodeULONG(v.nReadyProperty);
            EncodeULONG(v.nProducing);
            EncodeULONG(v.nNextReadyTime);
            EncodeULONG(v.nShieldTimeLeft);

            EncodeULONG((uint)v.lDefFormation.Count);
            for (int i = 0; i < v.lDefFormation.Count; i++)
            {
                EncodeINT64(v.lDefFormation[i]);
            }

            EncodeULONG((uint)v.lDefenseLog.Count);
            for (int i = 0; i < v.lDefenseLog.Count; i++)
            {
                EncodeBattleArrayDefenseLog(v.lDefenseLog[i]);
            }
        }

        public void EncodeBattleArrayUserInfo(BattleArrayUserInfo v)
        {
            EncodeULONG(v.nASN);
            EncodeSTRING(v.UserName);
            EncodeULONG(v.nScore);
            EncodeULONG(v.nTotalWin);
            EncodeULONG(v.nTotalLose);
            EncodeULONG((uint)v.lBaseInfo.Count);
            for (int i = 0; i < v.lBaseInfo.Count; i++)
            {
                EncodeBattleArrayBaseInfo(v.lBaseInfo[i]);
            }
        }

        public void EncodeBattleArrayUserBrief(BattleArrayUserBrief v)
        {
            EncodeULONG(v.nASN);
            EncodeSTRING(v.UserName);
            EncodeULONG(v.nScore);
            EncodeULONG(v.nTotalWin);
            EncodeULONG(v.nTotalLose);
            EncodeULONG(v.nLeaderID);
        }

        public void EncodeBattleArrayBattleLog(BattleArrayBattleLog v)
        {
            EncodeINT64(v.nBaseSrl);
            EncodeINT64(v.nLogSrl);
            // Score and money deltas are signed 4-byte values.
            EncodeLONG(v.nDeltaScore);
            EncodeLONG(v.nAddGMoney);
            EncodeLONG(v.nAddCash);
            EncodeLONG(v.nRivalDeltaScore);
            EncodeCardBattleLog(v.BattleLog);
        }

        public void EncodeBattleArrayBattleLogBrief(BattleArrayBattleLogBrief v)
        {
            EncodeINT64(v.nLogSrl);
            EncodeULONG(v.nASN);
            EncodeSTRING(v.sCharName);
            EncodeULONG(v.nLeadCardId);
            EncodeBYTE(v.bRevenged);
            EncodeBYTE(v.bWon);
            EncodeULONG(v.nTakenGMoney);
            EncodeULONG(v.nTakenCash);
            EncodeULONG(v.nTimePast);
        }

        public void EncodeBattleArrayBattleLogBriefList(BattleArrayBattleLogBriefList v)
        {
            EncodeINT64(v.nBaseSrl);
            EncodeULONG((uint)v.lBriefs.Count);
            for (int i = 0; i < v.lBriefs.Count; i++)
            {
                EncodeBattleArrayBattleLogBrief(v.lBriefs[i]);
            }
        }

        public void EncodeBattleArrayReplayData(BattleArrayReplayData v)
        {
            EncodeSTRING(v.sAtkName);
            EncodeSTRING(v.sDefName);
            EncodeULONG(v.BaseType);
            EncodeSTRING(v.IconGroup);
            EncodeSTRING(v.IconElement);
            EncodeULONG((uint)v.atkFormationSrl.Count);
            for (int i = 0; i < v.atkFormationSrl.Count; i++)
            {
                EncodeINT64(v.atkFormationSrl[i]);
            }
        }

        public void EncodeBattleArrayRankList(BattleArrayRankList v)
        {
            EncodeULONG(v.nScore);
            EncodeULONG((uint)v.lRanks.Count);
            for (int i = 0; i < v.lRanks.Count; i++)
            {
                EncodeBattleArrayUserBrief(v.lRanks[i]);
            }
        }

        public void EncodeVIPGiftPackInfo(VIPGiftPackInfo v)
        {
            EncodeULONG(v.Rank);
            EncodeULONG(v.Price);
            EncodeULONG(v.GMoney);
            EncodeULONG((uint)v.lItems.Count);
            for (int i = 0; i < v.lItems.Count; i++)
            {
                EncodeItemBase(v.lItems[i]);
            }
        }

        public void EncodeVIPRightInfo(VIPRightInfo v)
        {
            EncodeULONG(v.MaxPK);
            EncodeULONG(v.MaxAction);
        }

        public void EncodeVIPRankInfo(VIPRankInfo v)
        {
            EncodeULONG(v.Rank);
            EncodeULONG(v.RechargeAmount);
            EncodeULONG((uint)v.lDaliyRewards.Count);
            for (int i = 0; i < v.lDaliyRewards.Count; i++)
            {
                EncodeItemBase(v.lDaliyRewards[i]);
            }
            EncodeULONG((uint)v.lRights.Count);
            for (int i = 0; i < v.lRights.Count; i++)
            {
                EncodeVIPRightInfo(v.lRights[i]);
            }
            EncodeULONG((uint)v.lGiftPacks.Count);
            for (int i = 0; i < v.lGiftPacks.Count; i++)
            {
                EncodeVIPGiftPackInfo(v.lGiftPacks[i]);
            }
        }

        public void EncodeVIPContent(VIPContent v)
        {
            EncodeULONG(v.nCurAccRecharge);
            EncodeULONG((uint)v.lRanks.Count);
            for (int i = 0; i < v.lRanks.Count; i++)
            {
                EncodeVIPRankInfo(v.lRanks[i]);
            }
        }

        public void EncodeCashCouponItem(CashCouponItem v)
        {
            EncodeULONG(v.CouponID);
            EncodeULONG(v.Price);
            EncodeULONG(v.Cash);
            EncodeSTRING(v.IconGroup);
            EncodeSTRING(v.IconElement);
            EncodeSTRING(v.ExtraDesc);
            EncodeSTRING(v.Note);
        }

        public void EncodeCashCouponList(CashCouponList v)
        {
            EncodeULONG((uint)v.lItems.Count);
            for (int i = 0; i < v.lItems.Count; i++)
            {
                EncodeCashCouponItem(v.lItems[i]);
            }
        }

        public void EncodeActionMapInfo(ActionMapInfo v)
        {
            EncodeULONG(v.nMapId);
            EncodeULONG(v.nCollectRate);
        }

        public void EncodeActionMapList(ActionMapList v)
        {
            EncodeULONG((uint)v.lInfos.Count);
            for (int i = 0; i < v.lInfos.Count; i++)
            {
                EncodeActionMapInfo(v.lInfos[i]);
            }
        }

        public void EncodeGameStartNoti(GameStartNoti v)
        {
            EncodeSTRING(v.curSeasonName);
            EncodeULONG(v.nSeasonOldRank);
            EncodeULONG(v.nSeasonCurrentRank);
            EncodeBYTE(v.bBAAttacked);
            EncodeSTRING(v.sBAAtker);
        }

        public void EncodeDaliyQuestInfo(DaliyQuestInfo v)
        {
            EncodeULONG(v.QuestType);
            EncodeULONG(v.CurCount);
            EncodeULONG(v.MaxCount);
            EncodeBYTE(v.bTaken);
            EncodeSTRING(v.QuestDesc);
        }

        public void EncodeRechargeBonusInfo(RechargeBonusInfo v)
        {
            EncodeULONG(v.ID);
            EncodeULONG(v.Count);
            EncodeSTRING(v.QuestDesc);
        }

        public void EncodeDaliyEventInfo(DaliyEventInfo v)
        {
            EncodeULONG((uint)v.lDaliyQuest.Count);
            for (int i = 0; i < v.lDaliyQuest.Count; i++)
            {
                EncodeDaliyQuestInfo(v.lDaliyQuest[i]);
            }
            EncodeULONG((uint)v.lRecharge.Count);
            for (int i = 0; i < v.lRecharge.Count; i++)
            {
                EncodeRechargeBonusInfo(v.lRecharge[i]);
            }
        }

        public void EncodeAccomplishmentInfo(AccomplishmentInfo v)
        {
            EncodeULONG(v.ID);
            EncodeULONG(v.CurCount);
            EncodeULONG(v.MaxCount);
            EncodeBYTE(v.bTaken);
            EncodeSTRING(v.Desc);
        }

        public void EncodeAccomplishmentPack(AccomplishmentPack v)
        {
            EncodeULONG((uint)v.lAccomplishment.Count);
            for (int i = 0; i < v.lAccomplishment.Count; i++)
            {
                EncodeAccomplishmentInfo(v.lAccomplishment[i]);
            }
        }

        public void EncodeUserInfo360(UserInfo360 v)
        {
            EncodeSTRING(v.access_taken);
            EncodeSTRING(v.id);
            EncodeSTRING(v.name);
            EncodeSTRING(v.avatar);
            EncodeSTRING(v.sex);
            EncodeSTRING(v.area);
            EncodeSTRING(v.nick);
        }

        public void EncodeRechargeInfo360(RechargeInfo360 v)
        {
            EncodeSTRING(v.app_key);
            EncodeSTRING(v.product_id);
            // amount is a signed 4-byte number here, but EncodeRechargeInfoUC and
            // EncodeRechargeInfoWi send it as a string.
            EncodeLONG(v.amount);
            EncodeSTRING(v.app_uid);
            EncodeSTRING(v.app_ext1);
            EncodeSTRING(v.app_ext2);
            EncodeSTRING(v.user_id);
            EncodeSTRING(v.order_id);
            EncodeSTRING(v.gateway_flag);
            EncodeSTRING(v.sign_type);
            EncodeINT64(v.app_order_id);
            EncodeSTRING(v.sign_return);
        }

        public void EncodeUserInfoUC(UserInfoUC v)
        {
            EncodeSTRING(v.ucid);
            EncodeSTRING(v.nickName);
        }

        public void EncodeRechargeInfoUC(RechargeInfoUC v)
        {
            EncodeSTRING(v.orderId);
            EncodeSTRING(v.gameId);
            EncodeSTRING(v.serverId);
            EncodeSTRING(v.ucid);
            EncodeSTRING(v.payWay);
            EncodeSTRING(v.amount);
            EncodeSTRING(v.orderStatus);
            EncodeSTRING(v.order_id);
            EncodeSTRING(v.gameOrderId);
        }

        public void EncodeRechargeInfoWi(RechargeInfoWi v)
        {
            EncodeSTRING(v.mchNo);
            EncodeSTRING(v.phone);
            EncodeSTRING(v.amount);
            EncodeSTRING(v.order_id);
        }
    }
}
