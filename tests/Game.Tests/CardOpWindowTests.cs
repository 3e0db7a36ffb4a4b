/*
 * Exercises single GUI windows directly, outside the game's scene flow. `LoadGui` loads the GUI
 * resources once per process under a lock. `Tap` sends a mouse down and then a mouse up through
 * `Event.current` into a window's `OnInput`, and `ClickLog` records each callback as
 * "window:param" so the order of clicks can be compared. The filter test registers card bases in
 * `MLDB`'s private dictionary by reflection and inventory cards in `MSceneData`, and removes the
 * inventory entries afterwards, since these singletons outlive each test.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using Xunit;

namespace Game.Tests
{
	// CardSelection with the inventory list and the filter panel set up as its OnStart does, minus the title bar.
	public class StarFilterCardSelection : CardSelection
	{
		public void Setup(List<long> cardSrls)
		{
			mInvenCards = new InventoryCardList(cardSrls);
			mUISelectFilterSort = new DlgCardSelectFilterSort();
			// With the selection as its callback, tapping the filter button reaches the
			// `CardSelection`, which opens the star filter.
			mUISelectFilterSort.SetCallback(this);
		}

		public InventoryCardList InvenCards { get { return mInvenCards; } }
		public DlgCardSelectFilterSort FilterSort { get { return mUISelectFilterSort; } }
		public DlgCardSelectStarFilter StarFilter { get { return mUIStarFilter; } }
	}

	public class CardOpWindowTests
	{
		class ClickLog : IGUICallback
		{
			public List<string> mClicks = new List<string>();

			public bool OnClicked(string winName, long param)
			{
				// Records every click in arrival order as the window name and its parameter joined
				// by a colon.
				mClicks.Add(winName + ":" + param);
				return true;
			}
		}

		static readonly object sGuiLock = new object();
		static bool sbGuiLoaded;

		static void LoadGui()
		{
			// The lock and flag make the load happen once; `LoadOnce` is called repeatedly until
			// the manager reports `IsLoaded`.
			lock (sGuiLock)
			{
				if (!sbGuiLoaded)
				{
					MGUIManager.Instance.RegisterRes();
					while (!MGUIManager.Instance.IsLoaded)
					{
						MGUIManager.Instance.LoadOnce();
					}
					sbGuiLoaded = true;
				}
			}
		}

		// a tap as OnGUI receives it: mouse down, then mouse up
		static void Tap(MWindow root, Vector2 pos)
		{
			Event.current.button = 0;
			Event.current.mousePosition = pos;
			Event.current.type = EventType.MouseDown;
			root.OnInput();
			Event.current.type = EventType.MouseUp;
			root.OnInput();
		}

		static void Tap(MWindow root, MWindow target)
		{
			// Taps the centre of `target`: its screen position plus half its rectangle's width and
			// height.
			Tap(root, new Vector2(target.ScreenPos.x + target.mRect.width / 2, target.ScreenPos.y + target.mRect.height / 2));
		}

		static MWindow Child(MWinGroup group, string name)
		{
			return group.mChildren.Find(w => w.mWinName == name);
		}

		static void AddCard(long srl, uint cardId, uint rank)
		{
			// Reads `MLDB`'s private `mDictCardBases` by reflection and overwrites any entry for
			// `cardId`; only the id and rank matter to the star filter.
			FieldInfo field = typeof(MLDB).GetField("mDictCardBases", BindingFlags.NonPublic | BindingFlags.Instance);
			Dictionary<uint, MGameDefines.CardBase> bases = (Dictionary<uint, MGameDefines.CardBase>)field.GetValue(MLDB.Instance);
			bases[cardId] = new MGameDefines.CardBase { ID = cardId, Name = "Test" + rank, Rank = rank, Desc = string.Empty,
				BigGroup = string.Empty, BigElement = string.Empty, IconGroup = string.Empty, IconElement = string.Empty,
				BigBG = string.Empty, BGElement = string.Empty, SmBG = string.Empty, SmBGElement = string.Empty };
			MSceneData.Instance.mDictCardInventory[srl] = new CSNetBase.CardInfo { nCardSrl = srl, nCardID = cardId };
		}

		[Fact]
		public void Filter5StarClickReachesCardSelectionAndFiltersInventoryList()
		{
			LoadGui();
			AddCard(990001L, 990001u, 5u);
			AddCard(990002L, 990002u, 2u);
			GameObject go = new GameObject("CardSelectionTest");
			go.AddComponent<SoundMgr>();
			StarFilterCardSelection selection = go.AddComponent<StarFilterCardSelection>();
			// The list holds the 2-star card first, so filtering to 5 stars must move the focus to
			// 990001.
			selection.Setup(new List<long> { 990002L, 990001L });

			Tap(selection.FilterSort, selection.FilterSort.mFilterBtn);
			Assert.NotNull(selection.StarFilter);

			DlgCardSelectStarFilter starFilter = selection.StarFilter;
			Tap(starFilter, Child(starFilter, "Filter5Star"));

			Assert.Equal(InventoryCardList.EStarFilter.EStar5, selection.InvenCards.CurFilter);
			Assert.Equal(990001L, selection.InvenCards.mFocusedSrl);
			// Choosing an option marks the star filter dialog for deletion and relabels the filter
			// button.
			Assert.True(starFilter.mbPendingDel);
			Assert.Equal("Filter\n5 stars", selection.FilterSort.mFilterBtn.GetText());

			// Inventory entries are removed so later tests do not see them; the card bases stay
			// registered in `MLDB`.
			selection.InvenCards.CleanUp();
			MSceneData.Instance.mDictCardInventory.Remove(990001L);
			MSceneData.Instance.mDictCardInventory.Remove(990002L);
		}

		[Fact]
		public void StarFilterPressOffTheOptionsOnlyCloses()
		{
			ClickLog log = new ClickLog();
			DlgCardSelectStarFilter starFilter = new DlgCardSelectStarFilter(860f, 178f);
			starFilter.SetCallback(log);

			// A press at (1, 1) misses the options of a dialog placed at (860, 178), so the only
			// callback is the dialog's own with 0.
			Tap(starFilter, new Vector2(1f, 1f));

			Assert.Equal(new List<string> { "CardSelectStarFilter:0" }, log.mClicks);
		}

		[Fact]
		public void TeamCardEditOnEmptySlotOffersOnlyAddWithItsFormationIndex()
		{
			// The dialog reads the edit mode from the shared context, which is reset at the end.
			MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_Quest);
			ClickLog log = new ClickLog();
			DlgOperateTeamCardEdit edit = new DlgOperateTeamCardEdit(3);
			edit.SetCallback(log);

			Tap(edit, Child(edit, "CardRemoveBtn"));
			Tap(edit, edit.mBtnChangeBtn);

			// On an empty slot, the tap on the remove button only yields the dialog's own close
			// click; Add reports its formation index 3 and then closes the dialog.
			Assert.Equal(new List<string> { "OperateTeamCardEdit:0", "ChangeBtn:3", "OperateTeamCardEdit:0" }, log.mClicks);
			Assert.Equal("Add", edit.mBtnChangeBtn.GetText());
			MSceneData.Instance.mCardOpExchangeContext.Reset();
		}

		[Fact]
		public void ItemUseButtonBuysWhenShortAndUsesWhenCarried()
		{
			ClickLog log = new ClickLog();
			CtrlItemUseItem item = new CtrlItemUseItem();
			item.SetScreenPos(Vector3.zero);
			item.SetCallback(log);

			// With 0 carried and 1 needed, the button buys; with 2 carried, it uses; both report
			// the item id 11.
			item.SetData(new CSNetBase.ItemInfo { nItemID = 11u, nItemCount = 0u }, 1u);
			Tap(item, item.mbtnItemUseBuy);
			item.SetData(new CSNetBase.ItemInfo { nItemID = 11u, nItemCount = 2u }, 1u);
			Tap(item, item.mbtnItemUseBuy);

			Assert.Equal(new List<string> { "btnItemBuy:11", "btnItemUse:11" }, log.mClicks);
		}

		[Fact]
		public void GiftPackClosesOnlyOnPressOutside()
		{
			ClickLog log = new ClickLog();
			DlgTakeGiftPack gift = new DlgTakeGiftPack();
			gift.SetCallback(log);

			// Tapping the gift code field sends no callback; only a press outside reports
			// `TakeGiftPack` with 0.
			Tap(gift, gift.mGiftCodeEdit);
			Assert.Empty(log.mClicks);
			Tap(gift, new Vector2(1f, 1f));
			Assert.Equal(new List<string> { "TakeGiftPack:0" }, log.mClicks);
		}
	}
}
