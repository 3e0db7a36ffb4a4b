/*
 * Checks the packet codec without a socket. RoundTrip encodes an out packet into wire pieces with
 * a sequence base and cipher key, feeds the joined bytes to an in packet, and decodes them. The
 * key is passed by ref on both sides, and equal final values show that sender and receiver
 * advanced it alike.
 */
using System.Collections.Generic;
using System.Linq;
using CSNetBase;
using Xunit;

namespace Game.Tests
{
	public class PacketTests
	{
		// Sends an out packet the way the socket does (header + encrypted body cut into pieces) and reads it back.
		private static CSInPacket RoundTrip(CSOutPacket outPacket, uint key)
		{
			LinkedList<byte[]> pieces = new LinkedList<byte[]>();
			uint sendKey = key;
			outPacket.MakeBufferList(ref pieces, 1007, ref sendKey);
			byte[] wire = pieces.SelectMany(p => p).ToArray();

			CSInPacket inPacket = new CSInPacket();
			inPacket.Clear();
			CSInPacket.InPacketState prev;
			int appended;
			// The whole wire is appended at once; the packet must be complete with every byte
			// consumed.
			inPacket.AppendBuffer(wire, wire.Length, 0, out prev, out appended);
			Assert.Equal(CSInPacket.InPacketState.RS_COMPLETED, inPacket.GetState());
			Assert.Equal(wire.Length, appended);
			uint recvKey = key;
			// The sequence base is read with the starting key, before Decrypt advances it.
			Assert.Equal(1007, inPacket.DecodeSeqBase(recvKey));
			inPacket.Decrypt(ref recvKey);
			Assert.Equal(sendKey, recvKey);
			return inPacket;
		}

		[Fact]
		public void FieldsAndStructSurviveTheCipher()
		{
			CSOutPacket outPacket = new CSOutPacket(3001);
			outPacket.EncodeUINT(42);
			outPacket.EncodeSTRING("Hero name");
			outPacket.EncodeFLOAT(1.5f);
			outPacket.EncodeINT64(-7);
			outPacket.EncodeCardInfo(new CardInfo { nCardSrl = 99, nCardID = 10140, nExpAll = 250, nHP = 30, LearnSkillList = new List<uint> { 5, 6 } });

			CSInPacket inPacket = RoundTrip(outPacket, 0x12345678);
			// The first value decoded is the packet's type, 3001, ahead of the fields.
			Assert.Equal(3001u, inPacket.DecodeUINT());
			Assert.Equal(42u, inPacket.DecodeUINT());
			Assert.Equal("Hero name", inPacket.DecodeSTRING());
			Assert.Equal(1.5f, inPacket.DecodeFLOAT());
			Assert.Equal(-7L, inPacket.DecodeINT64());
			CardInfo card = inPacket.DecodeCardInfo();
			Assert.Equal(99L, card.nCardSrl);
			Assert.Equal(10140u, card.nCardID);
			Assert.Equal(250u, card.nExpAll);
			Assert.Equal(new List<uint> { 5, 6 }, card.LearnSkillList);
		}

		[Fact]
		public void BodyLongerThanOneSocketBufferIsSentWhole()
		{
			CSOutPacket outPacket = new CSOutPacket(3002);
			// 1000 values make a body that the out packet has to split into several pieces.
			for (uint i = 0; i < 1000; i++)
			{
				outPacket.EncodeUINT(i);
			}

			CSInPacket inPacket = RoundTrip(outPacket, 7);
			Assert.Equal(3002u, inPacket.DecodeUINT());
			for (uint i = 0; i < 1000; i++)
			{
				Assert.Equal(i, inPacket.DecodeUINT());
			}
		}
	}
}
