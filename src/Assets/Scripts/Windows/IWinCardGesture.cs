/// <summary>
/// A card gesture fed by Update and mouse events; IsCompleted reports when done.
/// </summary>
public interface IWinCardGesture
{
	void Init();
	void CleanUp();
	void Update();
	void OnMouseMove();
	void OnMousePressed();
	void OnMouseRelease();
	bool IsCompleted();
}
