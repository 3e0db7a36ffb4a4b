/*
 * Builds the season and action-map windows straight from their layouts and the loaded game data,
 * fakes mouse taps on them, and checks which callbacks fire. Each test first calls EnsureLoaded so
 * the GUI resources and the MLDB tables are in memory. It then registers a Recorder as the
 * window's callback and taps at the centre of a child control, worked out from its screen position
 * and rect. The asserts compare the recorded (window name, parameter) pairs exactly, so a wrong
 * name, a wrong id or an extra callback all fail.
 */
using System.Collections.Generic;
using System.Linq;
using CSNetBase;
using MGUIElements;
using MGUIWindows;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The season and action-map windows, built from their layouts and the game data, tapped as a player taps them.
    public class SeasonWindowTests
    {
        /// <summary>
        /// Appends every OnClicked call in order, so a test can assert on the exact sequence of
        /// clicks; it always returns true.
        /// </summary>
        class Recorder : IGUICallback
        {
            public List<(string, long)> Clicks = new List<(string, long)>();

            public bool OnClicked(string winName, long param)
            {
                Clicks.Add((winName, param));
                return true;
            }
        }

        /// <summary>
        /// Serializes loading across tests that may run at the same time.
        /// </summary>
        static readonly object sLoadLock = new object();

        /// <summary>
        /// Registers each resource set, then calls LoadOnce repeatedly until IsLoaded turns true:
        /// the GUI layouts first, the MLDB tables second.
        /// </summary>
        static void EnsureLoaded()
        {
            lock (sLoadLock)
            {
                MGUIManager.Instance.RegisterRes();
                while (!MGUIManager.Instance.IsLoaded)
                {
                    MGUIManager.Instance.LoadOnce();
                }
                MLDB.Instance.RegisterRes();
                while (!MLDB.Instance.IsLoaded)
                {
                    MLDB.Instance.LoadOnce();
                }
            }
        }

        /// <summary>
        /// ScreenPos plus half the rect's size; for example, ScreenPos (100, 40) with a 200 by 60
        /// rect gives (200, 70).
        /// </summary>
        static Vector2 Center(MWindow win)
        {
            return new Vector2(win.ScreenPos.x + win.mRect.width / 2, win.ScreenPos.y + win.mRect.height / 2);
        }

        /// <summary>
        /// Sends a press and then a release of the left button at the same point through OnInput,
        /// so a control that reacts to either half of the click sees it.
        /// </summary>
        static void Tap(MWindow win, Vector2 pos)
        {
            Event.current.button = 0;
            Event.current.type = EventType.MouseDown;
            Event.current.mousePosition = pos;
            win.OnInput();
            Event.current.type = EventType.MouseUp;
            Event.current.mousePosition = pos;
            win.OnInput();
        }

        [Fact]
        public void ActionMapBuildsOneIconPerMapAndItsClickCarriesTheMapId()
        {
            EnsureLoaded();
            DlgCardActionMap map = new DlgCardActionMap();
            Assert.NotEmpty(MLDB.Instance.mDictActionMaps);
            // The icons must match the dictionary's keys one for one and in the same order.
            Assert.Equal(MLDB.Instance.mDictActionMaps.Keys.ToArray(), map.MapIcons.Select(icon => icon.MapID).ToArray());
            Assert.Same(map.MapIcons[0], map.GetTutorialMapIcon());

            Recorder rec = new Recorder();
            map.SetCallback(rec);
            uint teamLv = MSceneData.Instance.GetTeamLevel();
            // Picks the first map whose MinLv the team level reaches, so the tap lands on an open
            // icon; First throws if no map is open at that level.
            CtrlActionMapIcon open = map.MapIcons.First(icon => MLDB.Instance.mDictActionMaps[icon.MapID].MinLv <= teamLv);
            Tap(map, Center(open));

            Assert.Equal(new[] { ("actionmap_icon", (long)open.MapID) }, rec.Clicks);
        }

        [Fact]
        public void CardCollectionOpensOnlyCollectedCardsAndClosesOnATapBesideThem()
        {
            EnsureLoaded();
            // Scans ids 1 to 100000 for the first two that have a card base; if fewer than two
            // exist, ids[1] below throws.
            uint[] ids = Enumerable.Range(1, 100000).Select(i => (uint)i).Where(id => MLDB.Instance.GetCardBase(id) != null).Take(2).ToArray();
            List<CardCollectStatus> list = new List<CardCollectStatus>
            {
                new CardCollectStatus { nCardId = ids[0], bCollected = 1 },
                new CardCollectStatus { nCardId = ids[1], bCollected = 0 },
            };
            DlgActionCardCollection dlg = new DlgActionCardCollection(60f);
            dlg.ResetItems(list);
            Recorder rec = new Recorder();
            dlg.SetCallback(rec);

            Assert.True(dlg.IsCollected(ids[0]));
            Assert.False(dlg.IsCollected(ids[1]));
            // Id 0 is in neither entry, so it reads as not collected.
            Assert.False(dlg.IsCollected(0));
            Assert.Equal(2, dlg.Items.Count);

            Tap(dlg, Center(dlg.Items[0]));
            Assert.Equal(new[] { ("CardMedium", (long)ids[0]) }, rec.Clicks);

            // Cleared so the next assert sees only the tap beside the items.
            rec.Clicks.Clear();
            // Two pixels in from the window's top-left corner, away from every item; the window
            // then reports its own name with 0.
            Tap(dlg, new Vector2(dlg.ScreenPos.x + 2, dlg.ScreenPos.y + 2));
            Assert.Equal(new[] { ("ActionCardCollection", 0L) }, rec.Clicks);
        }

        [Fact]
        public void SeasonGroupListsEachGroupAndItsEnterButtonCarriesTheGroupId()
        {
            EnsureLoaded();
            ClientMatchSeason season = new ClientMatchSeason();
            season.mSeasonData.Groups.Add(new MatchSeasonGroup { nSeasonGroup = 7, sGroupName = "Bronze", nMinLv = 1, nMaxLv = 20 });
            season.mSeasonData.Groups.Add(new MatchSeasonGroup { nSeasonGroup = 8, sGroupName = "Silver", nMinLv = 21, nMaxLv = 40 });

            DlgBattleSeasonGroup dlg = new DlgBattleSeasonGroup(100);
            dlg.mGroupContainer.ResetItems(season);
            Recorder rec = new Recorder();
            dlg.SetCallback(rec);
            // Center reads ScreenPos, so the move must happen before the enter button's centre is
            // worked out.
            dlg.SetScreenPos(new Vector3(0, 100, 0));

            Assert.Equal(2, dlg.mGroupContainer.Items.Count);
            // The first group is the one with id 7, and its enter button reports that id.
            Tap(dlg, Center(dlg.GetFristGroupEnterBtn()));
            Assert.Equal(new[] { ("btnEnterSeasonGroup", 7L) }, rec.Clicks);
        }

        [Fact]
        public void RivalListOffersAFightOnlyAgainstRivalsNotYetFought()
        {
            EnsureLoaded();
            List<BattleRival> rivals = new List<BattleRival>
            {
                new BattleRival { nASN = 11, sName = "Ann", nBattleStatus = 0 },
                new BattleRival { nASN = 12, sName = "Bob", nBattleStatus = 1 },
                new BattleRival { nASN = 13, sName = "Cid", nBattleStatus = 2 },
            };
            DlgBattleSeasonRivalList dlg = new DlgBattleSeasonRivalList(100);
            dlg.ResetItems(rivals);
            Recorder rec = new Recorder();
            dlg.SetCallback(rec);
            dlg.Enlarge();

            List<CtrlBattleSeasonRivalItem> items = dlg.Items.Cast<CtrlBattleSeasonRivalItem>().ToList();
            // Only status 0 shows a fight button; statuses 1 and 2 hide it.
            Assert.Equal(new[] { true, false, false }, items.Select(item => item.mBtnStartFight.IsShow));

            Tap(dlg, Center(items[1]));
            // A tap on the middle of a row whose button is hidden reports nothing.
            Assert.Empty(rec.Clicks);
            Tap(dlg, Center(items[0].mBtnStartFight));
            Assert.Equal(new[] { ("btnSeasonStartFight", 11L) }, rec.Clicks);
        }
    }
}
