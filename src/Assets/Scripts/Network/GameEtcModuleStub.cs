/// <summary>
/// GameEtcModuleStub forwards the single BindAccountAck result from CSNetLogic.EtcModuleStub to the
/// IEtcModuleStub owner unchanged.
/// </summary>
public interface IEtcModuleStub
{
	void BindAccountAck(int nResult);
}

public class GameEtcModuleStub : CSNetLogic.EtcModuleStub
{
	private IEtcModuleStub mOwner;

	public GameEtcModuleStub(IEtcModuleStub owner)
	{
		mOwner = owner;
	}

	public override void BindAccountAck(int nResult)
	{
		mOwner.BindAccountAck(nResult);
	}
}
