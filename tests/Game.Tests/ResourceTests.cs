// Scene 0 through the engine stand-in until every GUI resource and data table is loaded, then each atlas element that
// the code names literally (written before the test project existed; not run yet).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ResourceTests
	{
		private static readonly string[] Literals =
		{
			"Card_Background main_bg1",
			"Card_Bbg01 b1",
			"Card_CardUI01 blankcard element_1 element_2 element_3 element_4 element_5 element_s1 element_s2 element_s3 element_s4 element_s5 lcard_br_black lcard_br_gold lcard_br_silver scard_br_black scard_br_gold scard_br_silver scard_star",
			"Card_Npc01 npc1",
			"Card_Sbg01 s1",
			"DungeonBG01 d1",
			"GUI_ActionMap action_map_bg",
			"GUI_CardBattle card_txt_lose card_txt_win one_kill status_bg_small talk_content_bg txt_begin txt_lose txt_perfect_win txt_quest_complete txt_quest_failed txt_win",
			"GUI_ItemIcon item_cash item_exp item_gmoney",
			"GUI_MainMenu cash_icon check_box_checked check_box_unchecked gmoney_icon mapicon_name_bg_g mapicon_name_bg_main_g operater_card_team_1 operater_card_team_2 operater_card_team_3 operater_card_team_4 operater_card_team_5 process_txt_autowalk process_txt_fast process_txt_forward process_txt_next process_txt_nextquest process_txt_ok process_txt_stopauto process_txt_wait quest_raid_bg_2 rating_a rating_aplus rating_b rating_bplus rating_c rating_cplus rating_s rating_splus",
			"GUI_MainMenu01 card_expup card_levelup card_upgrade social_list_item_bg social_list_item_bg_hl",
			"GUI_MainMenu02 banner_briefmap banner_enhance banner_getcard banner_heal banner_makefriend banner_randomboss banner_seasonbattle bossappear_txt bossappear_txt_bg wait_icon1 wait_icon2 wait_icon3 wait_icon4 wait_icon5 wait_icon6 wait_icon7 wait_icon8 wincard_accquire wincard_dynamic_line wincard_end wincard_gesture_clear wincard_lose wincard_start wincard_static_line wincard_touch_dot wincard_touch_dot_done wincard_txt_click wincard_txt_connect",
			"GUI_MainMenu04 btn_accept btn_add_frd btn_del btn_delfrd btn_formation_add btn_formation_change daliy_reward_icon_get daliy_reward_icon_geted level_up_energyfull_txt level_up_txt reward_icon_cover_effect social_friend_item_bg social_friend_item_bg_hl",
			"GUI_MainMenu05 shop_txt_vip1 shop_txt_vip2 shop_txt_vip3 shop_txt_vip4 shop_txt_vip5 shop_txt_vip6 shop_txt_vip7 shop_txt_vip8 shop_txt_vip9 shop_txt_vip10 shop_txt_vip11 shop_txt_vip12",
			"GUI_MainMenu_New BA_txt_baihu BA_txt_qiling BA_txt_qinglong BA_txt_xuanwu BA_txt_zhuque ba_txt_atklog ba_txt_battle_result ba_txt_deflog ba_txt_replay battle_meet_enemy_keepfight btn_get card_sell_cost_txt card_sell_txt current_map_ring edit_btn_done giftcode",
			"GUI_QuestMap map_bg02",
		};

		[Fact]
		public void LoginSceneLoadsEveryGuiResource()
		{
			// The login scene loads its resources once the socket is verified: a loopback listener sends the
			// 18-byte verify packet that CSClientSocket.OnVerify reads (length 14, three sequence numbers, version).
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task<Socket> accept = listener.AcceptSocketAsync();
			byte[] verify = new byte[18];
			BitConverter.GetBytes(14).CopyTo(verify, 0);
			BitConverter.GetBytes(CSNetBase.CSClientSocket.m_nVer).CopyTo(verify, 16);
			bool bSent = false;

			PlayerLoop.Reset();
			PlayerLoop.DataPath = Path.Combine(Path.GetTempPath(), "ResourceTests" + Guid.NewGuid().ToString("N"));
			string dir = AppContext.BaseDirectory;
			while (!Directory.Exists(PlayerLoop.ResourcesPath) && dir != null)
			{
				PlayerLoop.ResourcesPath = Path.Combine(dir, "src", "Assets", "Resources");
				dir = Path.GetDirectoryName(dir);
			}
			PlayerLoop.Scenes = UnityPlayer.Player.SceneTable;
			MLDB.Instance.mPlatform = MLDB.EPlatformAPI.EPlatformAPI_None;
			MSceneData.Instance.mIP = "127.0.0.1";
			MSceneData.Instance.mPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			PlayerLoop.LoadScene(0);
			Stopwatch clock = Stopwatch.StartNew();
			while (!(MGUIManager.Instance.IsLoaded && MLDB.Instance.IsLoaded) && clock.Elapsed.TotalSeconds < 30)
			{
				if (!bSent && accept.IsCompletedSuccessfully)
				{
					accept.Result.Send(verify);
					bSent = true;
				}
				PlayerLoop.RunFrame();
				Thread.Sleep(1);
			}
			if (bSent)
			{
				accept.Result.Close();
			}
			listener.Stop();

			Assert.True(MGUIManager.Instance.IsLoaded);
			Assert.True(MLDB.Instance.IsLoaded);
			Assert.NotNull(MGUIManager.Instance.GetSkin("MyGUISkin"));
			Assert.True(MGUIManager.Instance.HasFont("Login 0123456789 !?"));
			foreach (string line in Literals)
			{
				string[] names = line.Split(' ');
				for (int i = 1; i < names.Length; i++)
				{
					Assert.True(MGUIManager.Instance.GetWindowRes(names[0], names[i]) != null, names[0] + "/" + names[i]);
				}
			}
		}
	}
}
