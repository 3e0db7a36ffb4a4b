/// <summary>
/// GameAuthStub forwards the three login replies it overrides on CSNetLogic.AuthStub straight to
/// the IAuthStub owner set in its constructor. The result code and address values are passed on
/// without being inspected here.
/// </summary>
public interface IAuthStub
{
	void LoginAck(int nResult, uint nGameIP, uint nPort, CSNetBase.AuthInfo authInfo);
	void LoginBy360sdkAck(CSNetBase.UserInfo360 userInfo);
	void LoginByUCSDKAck(CSNetBase.UserInfoUC userInfoUc);
}

public class GameAuthStub : CSNetLogic.AuthStub
{
	private IAuthStub mOwner;

	public GameAuthStub(IAuthStub owner)
	{
		mOwner = owner;
	}

	public override void LoginAck(int nResult, uint nGameIP, uint nPort, CSNetBase.AuthInfo authInfo)
	{
		mOwner.LoginAck(nResult, nGameIP, nPort, authInfo);
	}

	public override void LoginBy360sdkAck(CSNetBase.UserInfo360 userInfo)
	{
		mOwner.LoginBy360sdkAck(userInfo);
	}

	public override void LoginByUCSDKAck(CSNetBase.UserInfoUC userInfoUc)
	{
		mOwner.LoginByUCSDKAck(userInfoUc);
	}
}
