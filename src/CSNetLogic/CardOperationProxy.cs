/*
 * Queues six requests with codes 5000 to 5005, each built into a CSOutPacket from its arguments in
 * parameter order. True is returned as soon as SendPacket queues the packet, before any bytes are
 * sent.
 */
using System;
using CSNetBase;

namespace CSNetLogic
{
	public class CardOperationProxy
	{
		public CardOperationProxy()
		{
        }
        /// <summary>
        /// 5000 and 5001 share the body that EncodeCardFormation writes and differ only in code.
        /// </summary>
        public bool QuestFormationUpdateReq( ref CSClientSocket sender, CardFormation formation )
        {
            CSOutPacket out_packet = new CSOutPacket(5000);
            out_packet.EncodeCardFormation(formation);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool PKFormationUpdateReq( ref CSClientSocket sender, CardFormation pkformation)
		{
            CSOutPacket out_packet = new CSOutPacket(5001);
            out_packet.EncodeCardFormation(pkformation);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// IsQuest is one raw byte, sent as given.
        /// </summary>
        public bool AutoFormationReq( ref CSClientSocket sender, byte IsQuest)
		{
            CSOutPacket out_packet = new CSOutPacket(5002);
            out_packet.EncodeBYTE(IsQuest);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// The body layout comes entirely from EncodeCardEnhanceProcess.
        /// </summary>
        public bool CardEnhanceReq(ref CSClientSocket sender, CardEnhanceProcess enhanceProcess)
        {
            CSOutPacket out_packet = new CSOutPacket(5003);
            out_packet.EncodeCardEnhanceProcess(enhanceProcess);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// Two INT64 values, the base card before the material.
        /// </summary>
        public bool CardUpgradeReq(ref CSClientSocket sender, Int64 nBaseCard, Int64 nBaseMat)
        {
            CSOutPacket out_packet = new CSOutPacket(5004);
            out_packet.EncodeINT64(nBaseCard);
            out_packet.EncodeINT64(nBaseMat);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// One INT64 followed by two ULONGs, the forget skill before the replacement.
        /// </summary>
        public bool CardSkillUpdateReq(ref CSClientSocket sender, Int64 nCardSrl, uint nForgetSkill, uint nReplaceSkill)
        {
            CSOutPacket out_packet = new CSOutPacket(5005);
            out_packet.EncodeINT64(nCardSrl);
            out_packet.EncodeULONG(nForgetSkill);
            out_packet.EncodeULONG(nReplaceSkill);
            sender.SendPacket(out_packet);
            return true;
        }
	}
}
