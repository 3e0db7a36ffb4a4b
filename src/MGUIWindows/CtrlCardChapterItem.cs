/*
 * Row control for one card chapter. The constructor loads its layout, whose Create* hooks fill the
 * name, gold, energy and progress labels, their icons, two status tag images and a drop list
 * group. The taken flag is fixed at construction: it greys the text, icons and background and
 * decides which tag shows. The Set* methods are called afterwards to fill each part. OnDraw tints
 * the background by the pressed and taken state and by an alpha that SetAlpha also passes to every
 * part, and clicks report the chapter id.
 */
using MGUIElements;
using UnityEngine;
using System.Collections.Generic;

namespace MGUIWindows
{
    // card chapter item
    public class CtrlCardChapterItem : MWindowGameCtrl
    {
        private uint mnChapterId;
        private bool mbPressed;
        /// <summary>
        /// Alpha applied to the background in OnDraw; 1 is fully opaque, and SetAlpha lowers it
        /// during fades.
        /// </summary>
        private float mfAlpha = 1.0f;
        private bool mbTaken;
        private MWinLabel mChapterName;
        private MWinLabel mChapterGold;
        private MWinLabel mChapterEnergy;
        private MWinLabel mChapterProgress;
        private MWinImage mGoldImg;
        private MWinImage mEnergyImg;
        private CtrlCardChapterDropList mDropList;
        private MWinImage mproceedTagImg;
        private MWinImage mpassTagImg;

        public CtrlCardChapterItem(uint chapterId, bool bTaken)
        {
            mnChapterId = chapterId;
            mbTaken = bTaken;
            Load("WindowLayouts/CardChapterItem");
            // Both tags start hidden until SetProgress shows exactly one of them.
            mproceedTagImg.Show(false);
            mpassTagImg.Show(false);
        }

        public void SetName(string name)
        {
            if (mbTaken == true)
            {
                mChapterName.SetTextColor(Color.gray);
            }
            mChapterName.SetText(name);
        }

        public void SetGold(uint nGold)
        {
            // A gold value of zero hides both the amount and its icon instead of showing "0".
            if (nGold > 0)
            {
                if (mbTaken == true)
                {
                    mChapterGold.SetTextColor(Color.gray);
                    mGoldImg.SetImageColor(Color.gray);
                }

                mChapterGold.SetText(nGold.ToString());
                mChapterGold.Show(true);
                mGoldImg.Show(true);
            }
            else
            {
                mChapterGold.Show( false );
                mGoldImg.Show(false);
            }
        }

        public void SetEnergy(string energy)
        {
            if (mbTaken == true)
            {
                mChapterEnergy.SetTextColor(Color.gray);
                mEnergyImg.SetImageColor(Color.gray);
            }
            mChapterEnergy.SetText(energy);
            mEnergyImg.SetImageColor(Color.white);
        }

        public void SetProgress(string progress)
        {
            // A taken chapter shows grey text and the pass tag; otherwise the text is yellow and
            // the in-progress tag shows.
            if (mbTaken == true)
            {
                mChapterProgress.SetTextColor(Color.gray);
                mproceedTagImg.Show(false);
                mpassTagImg.Show(true);
            }
            else
            {
                mChapterProgress.SetTextColor(Color.yellow);
                mproceedTagImg.Show(true);
                mpassTagImg.Show(false);
            }
            mChapterProgress.SetText(progress);
        }

        public void SetDropList(List<uint> rewardCards, List<CSNetBase.ItemEarnStatus> rewardItems)
        {
            // Forwards the card ids, the item statuses and this row's taken flag to the drop list
            // group.
            mDropList.SetDropList(rewardCards, mbTaken, rewardItems);
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnChapterId);
            }
        }

        public override void OnDraw()
        {
            if (false == mbShow)
            {
                return;
            }
            GUI.BeginGroup(mRect);

            if (null != mImageDislay)
            {
                Color oldcolor = GUI.color;
                Color newColor = GUI.color;
                // The background turns grey while pressed or when taken, and the alpha from
                // SetAlpha applies in both cases; GUI.color is restored afterwards so later
                // drawing keeps the previous tint.
                if (mbPressed || mbTaken)
                {
                    newColor = Color.gray;
                }    
                newColor.a = mfAlpha;
                GUI.color = newColor;
                GUI.DrawTextureWithTexCoords(new Rect(0.0f, 0.0f, mRect.width, mRect.height), mImageDislay.mTexture, mImageDislay.texCoords);
                GUI.color = oldcolor;
            }

            // Children draw inside the same group, so their positions are relative to this row's
            // rectangle.
            OnDrawChildren();


            GUI.EndGroup();
        }

        public override void OnMousePressed()
        {
            // The pressed state only drives the grey tint in OnDraw, and release clears it.
            mbPressed = true;
        }

        public override void OnMouseReleased()
        {
            mbPressed = false;
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "ChapterName")
            {
                mChapterName = new MWinLabel();
                return mChapterName;
            }
            if (winName == "GoldTxt")
            {
                mChapterGold = new MWinLabel();
                return mChapterGold;
            }
            if (winName == "EnergyTxt")
            {
                mChapterEnergy = new MWinLabel();
                return mChapterEnergy;
            }
            if (winName == "ChapterProgress")
            {
                mChapterProgress = new MWinLabel();
                return mChapterProgress;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "GoldImg")
            {
                mGoldImg = new MWinImage();
                return mGoldImg;
            }
            if (winName == "EnergyImg")
            {
                mEnergyImg = new MWinImage();
                return mEnergyImg;
            }
            if (winName == "proceedTagImg")
            {
                mproceedTagImg = new MWinImage();
                return mproceedTagImg;
            }
            if (winName == "passTagImg")
            {
                mpassTagImg = new MWinImage();
                return mpassTagImg;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "DropList")
            {
                mDropList = new CtrlCardChapterDropList();
                return mDropList;
            }
            return base.CreateGroup(winName);
        }

        public void SetAlpha(float a)
        {
            // Needs every label, image and the drop list to have been created by the layout, since
            // each one is called directly.
            mfAlpha = a;
            mChapterName.SetTextAlpha(a);
            mChapterGold.SetTextAlpha(a);
            mChapterEnergy.SetTextAlpha(a);
            mChapterProgress.SetTextAlpha(a);

            mGoldImg.SetImgAlpha(a);
            mGoldImg.SetTextAlpha(a);
            mEnergyImg.SetImgAlpha(a);
            mEnergyImg.SetTextAlpha(a);
            mDropList.SetAlpha(a);
        }
    }
}
