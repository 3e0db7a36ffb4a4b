/*
 * Social message codes: Req runs 7000 to 7018 and Ack 7000 to 7017, in the same member order, so
 * matching pairs share a value.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_SocialModuleProxy
	{
		/// <summary>
		/// The explicit 7000 fixes the start, and every later member is one higher than the one
		/// above.
		/// </summary>
		Protocol_GetRankPageReq = 7000,
		Protocol_GetFriendRecommendReq,
		Protocol_FriendSearchWildcardReq,
		Protocol_FriendRequestReq,
		Protocol_FriendReqAllReq,
		Protocol_FriendConfirmReq,
		Protocol_FriendConfirmAllReq,
		Protocol_FriendDeleteReq,
		Protocol_FriendDelAllReq,
		Protocol_FriendReqDelReq,
		Protocol_FriendReqDelAllReq,
		Protocol_MailAcceptReq,
		Protocol_MailAcceptAllReq,
		Protocol_MailDeleteReq,
		Protocol_MailDelAllReq,
		Protocol_MailSendReq,
		Protocol_BuyFriendPtItemReq,
		Protocol_FriendFightReq,
		/// <summary>
		/// This is the last Req, at 7018; the Ack enum ends at FriendFightAck 7017, so this one has
		/// no counterpart.
		/// </summary>
		Protocol_ClearFriendNewStatusReq,
	}
	
	public enum Protocol_SocialModuleStub
	{
		Protocol_GetRankPageAck = 7000,
		Protocol_GetFriendRecommendAck,
		Protocol_FriendSearchWildcardAck,
		Protocol_FriendRequestAck,
		Protocol_FriendReqAllAck,
		Protocol_FriendConfirmAck,
		Protocol_FriendConfirmAllAck,
		Protocol_FriendDeleteAck,
		Protocol_FriendDelAllAck,
		Protocol_FriendReqDelAck,
		Protocol_FriendReqDelAllAck,
		Protocol_MailAcceptAck,
		Protocol_MailAcceptAllAck,
		Protocol_MailDeleteAck,
		Protocol_MailDelAllAck,
		Protocol_MailSendAck,
		Protocol_BuyFriendPtItemAck,
		Protocol_FriendFightAck,
	}
}
