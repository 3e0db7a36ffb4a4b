// Stand-in for the game server: the quest map of an account (the maps and their dungeons, as UsermapDataAck carries
// them).
using CSNetBase;

namespace GameServer
{
	public partial class Server
	{
		// The first map, open from the start, with its first dungeon.
		public UserMapInfo UserMap(Account account)
		{
			UserMapInfo info = new UserMapInfo();
			CardMapInfo map = new CardMapInfo();
			map.nMapId = 1;
			map.sMapName = "Green Vale";
			map.nMapStatus = (uint)ENetMapStatus.ENetMap_Current;
			map.PosX = 400;
			map.PosY = 300;
			map.MapIconGroup = "GUI_QuestMap";
			map.MapIconElement = "map_icon1";
			map.EnterLv = 1;
			CardDungeonInfo dungeon = new CardDungeonInfo();
			dungeon.nDungeonId = 1;
			dungeon.sDungeonName = "Bandit Camp";
			dungeon.nDifficulty = 1;
			dungeon.stStart = new MSystemTime();
			dungeon.stEnd = new MSystemTime();
			map.DungeonList.Add(dungeon);
			info.MapList.Add(map);
			return info;
		}
	}
}
