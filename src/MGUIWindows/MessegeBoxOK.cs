/*
 * A message box loaded from its layout, centred on screen, showing the given message.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class MessegeBoxOK : MWindowPanel  
    {
        public MessegeBoxOK(string Msg) : base()
        {
            Load("WindowLayouts/MessageBoxOK");

            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
            SetText(Msg);
        }
    }
}
