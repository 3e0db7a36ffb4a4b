/*
 * Two callbacks, one for a button press and one for its release.
 */
namespace MGUIWindows
{
	public interface IProcessBtnPress
	{
		void OnProcessBtnPressed();
		void OnProcessBtnReleased();
	}
}
