/*
 * Plus-icon kinds with None as 0, and a quest-map dialog interface that receives move and scale-up
 * completion callbacks.
 */
using UnityEngine;
using MGameDefines;
using CSProtocol;

namespace MGUIWindows
{
	public enum EPlusIconType
	{
		EPlusIconType_None,
		EPlusIconType_Energy,
		EPlusIconType_Gold,
		EPlusIconType_Dollar,
	}

	public interface IDlgCardQuestMap
	{
		void OnMapMoveDone(Vector3 destPos, uint mapid);
		void OnMapScaleUpDone(Vector3 destPos);
	}
}
