namespace CSNetLogic {
    /// <summary>
    /// Client-side receiver for battle season and battle array replies. Each reply has an empty
    /// virtual handler, and a subclass overrides only the ones it needs. Replies without an
    /// override are decoded and then dropped.
    /// </summary>
    public class BattleSeasonStub : CSNetBase.CSStub {
        public BattleSeasonStub() {
        }

        /// <summary>
        /// The default handlers do nothing, so a reply reaches game code only through an override.
        /// </summary>
        public virtual void BattleSeasonInitAck(int nResult, CSNetBase.MatchSeason seasonData, CSNetBase.BattleSeasonRecord record) {
        }
        public virtual void EnterSeasonGroupAck(int nResult, string sRuleDesc, CSNetBase.BattleSeasonContext battleContext) {
        }
        public virtual void SeasonBattleStartAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog) {
        }
        public virtual void SeasonBattleResultAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog, CSNetBase.BattleSeasonReward rewardInfo) {
        }
        public virtual void EnterBattleArrayMainAck(int nResult, byte bIsFirst, CSNetBase.BattleArrayUserInfo myBattleArrayInfo, CSNetBase.CardInventory cardBAInven) {
        }
        public virtual void LeaveBattleArrayMainAck(int nResult) {
        }
        public virtual void BABaseFormationUpdateAck(int nResult, long nBaseSrl, CSNetBase.CardFormation lDefFormation, CSNetBase.CardFormation lOldDefFormation) {
        }
        public virtual void BAGetBasePropertyAck(int nResult, long nBaseSrl, uint nTakeProperty, uint nReadyProperty, uint nProducing, uint nNextReadyTime) {
        }
        public virtual void BAFindRivalAck(int nResult, byte bVisit, long nRevengeLogSrl, CSNetBase.BattleArrayUserInfo rivalBattleArrayInfo, CSNetBase.CardInventory rivalCardBAInven) {
        }
        public virtual void BAAttackAck(int nResult, CSNetBase.BattleArrayBattleLog baBattleLog) {
        }
        public virtual void BAAttackEndAck(int nResult) {
        }
        public virtual void BAGetDefLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList defLogList) {
        }
        public virtual void BAReplayBattleAck(int nResult, CSNetBase.BattleArrayReplayData replayData, CSNetBase.CardInventory cardBAReplayInven, CSNetBase.BattleArrayBattleLog baBattleLog) {
        }
        public virtual void BARevengeAck(int nResult, long nLogSrl) {
        }
        public virtual void BAGetAtkLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList atkLogList) {
        }
        public virtual void BAGetRankAck(int nResult, CSNetBase.BattleArrayRankList lRankList) {
        }
        public virtual void BAVisitAck(int nResult) {
        }
        public virtual void BABaseUpdateAck(int nResult, CSNetBase.BattleArrayBaseInfo updatedInfo) {
        }

        /// <summary>
        /// Reads the protocol number, then the reply's fields in the exact order the sender wrote
        /// them, and passes them to the matching handler. The decoder moves forward on each call,
        /// so reordering, adding or removing any Decode call misaligns every later field in that
        /// packet.
        /// </summary>
        public override void ProcessPacket(ref CSNetBase.CSInPacket InPacket) {
            // The protocol number is always the first field. It is read as an unsigned 32-bit
            // value and cast to the enum, so values without a named member still reach the switch.
            Protocol_BattleSeasonStub protocalNum = (Protocol_BattleSeasonStub)InPacket.DecodeUINT();

            switch (protocalNum) {
                case Protocol_BattleSeasonStub.Protocol_BattleSeasonInitAck: 
                    {
                        // Every reply starts with a result code, read as a signed 32-bit value,
                        // before its payload. The payload is decoded and passed on whatever the
                        // result is, so handlers must check nResult before trusting the other
                        // arguments.
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.MatchSeason seasonData;
                        seasonData = InPacket.DecodeMatchSeason();
                        CSNetBase.BattleSeasonRecord record;
                        record = InPacket.DecodeBattleSeasonRecord();
                        BattleSeasonInitAck(nResult, seasonData, record);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_EnterSeasonGroupAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The rule text is passed through as decoded, with no check for empty
                        // content.
                        string sRuleDesc = InPacket.DecodeSTRING();
                        CSNetBase.BattleSeasonContext battleContext;
                        battleContext = InPacket.DecodeBattleSeasonContext();
                        EnterSeasonGroupAck(nResult, sRuleDesc, battleContext);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_SeasonBattleStartAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.SeasonBattleLog seasonBattleLog;
                        seasonBattleLog = InPacket.DecodeSeasonBattleLog();
                        SeasonBattleStartAck(nResult, seasonBattleLog);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_SeasonBattleResultAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.SeasonBattleLog seasonBattleLog;
                        seasonBattleLog = InPacket.DecodeSeasonBattleLog();
                        CSNetBase.BattleSeasonReward rewardInfo;
                        rewardInfo = InPacket.DecodeBattleSeasonReward();
                        SeasonBattleResultAck(nResult, seasonBattleLog, rewardInfo);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_EnterBattleArrayMainAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // Passed on as the raw byte without conversion to bool.
                        byte bIsFirst = InPacket.DecodeBYTE();
                        CSNetBase.BattleArrayUserInfo myBattleArrayInfo;
                        myBattleArrayInfo = InPacket.DecodeBattleArrayUserInfo();
                        CSNetBase.CardInventory cardBAInven;
                        cardBAInven = InPacket.DecodeCardInventory();
                        EnterBattleArrayMainAck(nResult, bIsFirst, myBattleArrayInfo, cardBAInven);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_LeaveBattleArrayMainAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        LeaveBattleArrayMainAck(nResult);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BABaseFormationUpdateAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        long nBaseSrl = InPacket.DecodeINT64();
                        CSNetBase.CardFormation lDefFormation;
                        // The new formation comes before the old one on the wire. Swapping these
                        // two reads would still compile and decode, but the handler would get the
                        // two formations reversed.
                        lDefFormation = InPacket.DecodeCardFormation();
                        CSNetBase.CardFormation lOldDefFormation;
                        lOldDefFormation = InPacket.DecodeCardFormation();
                        BABaseFormationUpdateAck(nResult, nBaseSrl, lDefFormation, lOldDefFormation);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAGetBasePropertyAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        long nBaseSrl = InPacket.DecodeINT64();
                        // These four unsigned 32-bit values are positional, not tagged. The
                        // handler arguments must stay in the same order as these reads.
                        uint nTakeProperty = InPacket.DecodeULONG();
                        uint nReadyProperty = InPacket.DecodeULONG();
                        uint nProducing = InPacket.DecodeULONG();
                        uint nNextReadyTime = InPacket.DecodeULONG();
                        BAGetBasePropertyAck(nResult, nBaseSrl, nTakeProperty, nReadyProperty, nProducing, nNextReadyTime);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAFindRivalAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The byte flag comes before the 64-bit log serial. Reading them in the
                        // other order would shift the rival info and inventory that follow.
                        byte bVisit = InPacket.DecodeBYTE();
                        long nRevengeLogSrl = InPacket.DecodeINT64();
                        CSNetBase.BattleArrayUserInfo rivalBattleArrayInfo;
                        rivalBattleArrayInfo = InPacket.DecodeBattleArrayUserInfo();
                        CSNetBase.CardInventory rivalCardBAInven;
                        rivalCardBAInven = InPacket.DecodeCardInventory();
                        BAFindRivalAck(nResult, bVisit, nRevengeLogSrl, rivalBattleArrayInfo, rivalCardBAInven);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAAttackAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.BattleArrayBattleLog baBattleLog;
                        baBattleLog = InPacket.DecodeBattleArrayBattleLog();
                        BAAttackAck(nResult, baBattleLog);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAAttackEndAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        BAAttackEndAck(nResult);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAGetDefLogAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.BattleArrayBattleLogBriefList defLogList;
                        defLogList = InPacket.DecodeBattleArrayBattleLogBriefList();
                        BAGetDefLogAck(nResult, defLogList);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAReplayBattleAck: 
                    {
                        // The replay data comes first, then the card inventory, then the battle
                        // log. These three structures are different types, so the order of their
                        // decoders has to match the sender.
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.BattleArrayReplayData replayData;
                        replayData = InPacket.DecodeBattleArrayReplayData();
                        CSNetBase.CardInventory cardBAReplayInven;
                        cardBAReplayInven = InPacket.DecodeCardInventory();
                        CSNetBase.BattleArrayBattleLog baBattleLog;
                        baBattleLog = InPacket.DecodeBattleArrayBattleLog();
                        BAReplayBattleAck(nResult, replayData, cardBAReplayInven, baBattleLog);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BARevengeAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        // The log serial is 64-bit. Reading it with DecodeLONG would consume only
                        // four bytes.
                        long nLogSrl = InPacket.DecodeINT64();
                        BARevengeAck(nResult, nLogSrl);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAGetAtkLogAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.BattleArrayBattleLogBriefList atkLogList;
                        atkLogList = InPacket.DecodeBattleArrayBattleLogBriefList();
                        BAGetAtkLogAck(nResult, atkLogList);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAGetRankAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.BattleArrayRankList lRankList;
                        lRankList = InPacket.DecodeBattleArrayRankList();
                        BAGetRankAck(nResult, lRankList);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BAVisitAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        BAVisitAck(nResult);
                        break;
                   }

                case Protocol_BattleSeasonStub.Protocol_BABaseUpdateAck: 
                    {
                        int nResult = InPacket.DecodeLONG();
                        CSNetBase.BattleArrayBaseInfo updatedInfo;
                        updatedInfo = InPacket.DecodeBattleArrayBaseInfo();
                        BABaseUpdateAck(nResult, updatedInfo);
                        break;
                   }

                // An unrecognised protocol number decodes nothing past the number itself and calls
                // no handler.
                default:
                    break;
            }
        }

    }
}
