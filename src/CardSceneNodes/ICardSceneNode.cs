/*
 * Contract for card scene nodes; Next and CleanUp default their bool arguments to false.
 */
using UnityEngine;
using MGUIElements;

namespace CardSceneNodes
{
	public interface ICardSceneNode
	{
		void Next(bool bAuto = false);
		void Fasten(bool bfasten);
		bool IsPlaying();
		void Update();
		void OnDrawGUI();
		void OnInput();
		void CleanUp(bool bDestroy = false);
	}
}
