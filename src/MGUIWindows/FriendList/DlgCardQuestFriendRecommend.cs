/*
 * Right-hand movable panel holding the recommended-friend list. The constructor loads the layout
 * and computes the resting and hidden positions. It then stretches the panel and its list
 * container down toward the bottom of the screen and starts the panel hidden off the right edge.
 * The other methods pass through to the container.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using CSNetBase;
    using MGameDefines;

    public class DlgCardQuestFriendRecommend : HorizontalMovablePanel
    {
        private CtrlCardQuestFriendRecommendContainer mListContainer;

        public DlgCardQuestFriendRecommend(float VerticalMargin, float HorizontalMargin)
        {
            this.Load("WindowLayouts/CardQuestFriendRecommend");
            this.mFixedPosX = Screen.width - this.mRect.width - HorizontalMargin - base.GetScreenScale(20f);
            this.mFixedPosY = VerticalMargin + base.GetScreenScale(20f);
            this.mHidePosX = Screen.width;
            // The panel fills the height below its resting Y minus a 20-unit gap, and the
            // container fills from its own top to the panel's bottom. With a screen height of 720,
            // a margin of 100, scale 1 and a container y of 60, the resting Y is 120, the panel
            // height 580 and the container height 520.
            this.mRect.height = Screen.height - this.mFixedPosY - base.GetScreenScale(20f);
            this.mListContainer.mRect.height = this.mRect.height - this.mListContainer.mRect.y;
            this.SetScreenPos(new Vector3(this.mHidePosX, this.mFixedPosY, 0f));
        }

        public void SetSelectItem(uint nASN)
        {
            this.mListContainer.SetSelectItem(nASN);
        }

        public uint GetSelectItem()
        {
            return this.mListContainer.GetSelectItem();
        }
        public void SetData(AccountRecordAckData itemsdata)
        {
            this.mListContainer.SetData(itemsdata);
            // Re-applies the current position so the rebuilt rows are placed along with the panel.
            this.SetScreenPos(new Vector3(this.mRect.x, this.mRect.y, 0f));
        }
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "FriendListContainer")
            {
                this.mListContainer = new CtrlCardQuestFriendRecommendContainer();
                return this.mListContainer;
            }
            return base.CreateGroup(winName);
        }
    }
}
