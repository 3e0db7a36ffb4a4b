/*
 * Turns each CardInfo in mlCards into an InventoryCard when the component starts, lays the cards
 * in one row centred on the screen and plays a sound. The first release of mouse button 0 cleans
 * the cards up and sets mbComplete; scene destruction cleans up whatever remains.
 */
using UnityEngine;
using System.Collections.Generic;
using CSNetBase;

public class OpenCardPackEffect : BaseSceneComponent
{
    public List<CardInfo> mlCards;
    public bool mbComplete;

    List<InventoryCard> mCardList = new List<InventoryCard>();

    protected override void OnStart()
    {
        base.OnStart();

        if (mlCards != null)
        {
            foreach (CardInfo info in mlCards)
            {
                InventoryCard card = new InventoryCard();
                card.ResetData(info.nCardSrl);
                mCardList.Add(card);
            }
        }

        if (mCardList.Count > 0)
        {
            float step = mCardList[0].Width * 1.1f;
            // Spacing is 1.1 card widths unless the row would pass 90% of the screen width.
            // Example: width 100, five cards, a 400-pixel screen: 550 > 360, so step becomes 72
            // and x starts at 200 - 144 = 56.
            if (step * mCardList.Count > Screen.width * 0.9f)
            {
                step = Screen.width * 0.9f / mCardList.Count;
            }
            float x = Screen.width / 2 - step * (mCardList.Count - 1) / 2.0f;
            foreach (InventoryCard card in mCardList)
            {
                card.SetPos(new Vector3(x, Screen.height / 2, -2));
                x += step;
            }
            mSoundMgr.PlaySound("cardlvup_level", false);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (!mbComplete && Input.GetMouseButtonUp(0))
        {
            CleanUpCards();
            mbComplete = true;
        }
    }

    protected override void OnSceneDestroy()
    {
        base.OnSceneDestroy();
        CleanUpCards();
    }

    void CleanUpCards()
    {
        foreach (InventoryCard card in mCardList)
        {
            card.CleanUp();
        }
        mCardList.Clear();
    }
}
