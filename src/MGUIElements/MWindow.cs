/*
 * Defines the base window used by all the GUI controls, covering the layout data read from XML,
 * mouse handling for each GUI event, and text layout and drawing. InitLayout fills the fields from
 * one Window element and scales the rect by Screen.width/960. It then resolves the image, lays out
 * the text through MGUIManager and calls PostInitLayout. OnInput turns mouse-down, drag and
 * mouse-up into the virtual press, move, release and click hooks that subclasses override, using
 * mScreenPos for hit testing. DrawString draws the glyph images of mFontArea line by line at the
 * position ResolveTextPos derives from the alignment.
 */
using UnityEngine;
using System;
using System.Text;

namespace MGUIElements
{
    public class MWindow
    {
        public string mWinName;

        public string mSkinName = string.Empty;

        protected MGUILayer mLayer = MGUILayer.MGUILayer_Common;

        public MGUICtrlType mType;

        public Rect mRect;

        /// <summary>
        /// Text, alignment and colour; null until SetText or InitLayout creates it, which is why
        /// readers check for null.
        /// </summary>
        public MGUIStaticText mStaticText;

        public MGUITexturePath mTexturePath = new MGUITexturePath();

        //tmp data while it need to be created every frame
        protected GUISkin mSkin;

        /// <summary>
        /// Receives click reports; when it is null, clicks are not reported.
        /// </summary>
        protected IGUICallback mCallback;

        protected bool mbShow = true;

        /// <summary>
        /// Absolute position of this window, set by SetScreenPos; Contains tests mouse positions
        /// against it, so it must be set before hit testing is meaningful.
        /// </summary>
        protected Vector3 mScreenPos;

        protected MImageDisplay mImageDislay;

        /// <summary>
        /// Result of MGUIManager.GetTrueTypeString: lines of glyph images plus the overall width
        /// and height used for alignment.
        /// </summary>
        protected MFontArea mFontArea;

        //for input msg
        protected bool mbMouseMove = false;

        protected bool mbMousePressed = false;

        /// <summary>
        /// Mouse position at the press or at the last accepted drag step; each drag delta is
        /// measured from it.
        /// </summary>
        protected Vector2 mvPreMousePos = Vector2.zero;

        public Vector3 ScreenPos
        {
            get { return mScreenPos; }
        }

        public bool IsShow
        {
            get { return mbShow; }
        }

        public virtual void Show(bool bShow)
        {
            mbShow = bShow;
        }

        public virtual void OnDraw()
        {
        }

        public virtual void OnInput()
        {
            //try invisible
            if (!mbShow)
            {
                return;
            }

            // Events that were already consumed, such as by a button whose callback returned true,
            // are skipped.
            if (Event.current.type == EventType.Used)
            {
                return;
            }

            // While the button is held, leaving the rect cancels the press: move stop and release
            // are raised, but no click.
            if (mbMousePressed)
            {
                if (Contains(Event.current.mousePosition))
                {
                    Vector2 dis = Event.current.mousePosition - mvPreMousePos;
                    // Drags are reported in steps of more than 16 pixels: from (0,0), a move to
                    // (10,10), about 14.1 away, is ignored, while (12,12), about 17 away, calls
                    // OnMouseMove with (12,12) and becomes the new origin.
                    if (dis.magnitude > 16.0f)
                    {
                        // mbMouseMove is set only when the subclass accepts the move, which later
                        // turns mouse-up into a move stop instead of a click.
                        if (OnMouseMove(dis))
                        {
                            mbMouseMove = true;
                        }

                        mvPreMousePos = Event.current.mousePosition;
                    }
                }
                else
                {
                    OnMouseMoveStop();
                    mbMouseMove = false;

                    OnMouseReleased();
                    mbMousePressed = false;
                }
            }

            // Only the left button starts a press.
            if (Event.current.button == 0)
            {
                if (Event.current.type == EventType.MouseDown)
                {
                    if (Contains(Event.current.mousePosition))
                    {
                        OnMousePressed();
                        mbMousePressed = true;

                        mvPreMousePos = Event.current.mousePosition;
                    }
                }
            }

            // A release inside the rect with no accepted drag counts as a click; in every case the
            // release hook runs and the press state clears.
            if (mbMousePressed && Event.current.button == 0 && Event.current.type == EventType.MouseUp)
            {
                if (!mbMouseMove)
                {
                    if (Contains(Event.current.mousePosition))
                    {
                        OnClick();
                    }
                }
                else
                {
                    //按下之后，出现MouseMoving，此时松开按键，说明是移动UI的行为
                    OnMouseMoveStop();
                    mbMouseMove = false;
                }

                OnMouseReleased();
                mbMousePressed = false;
            }
        }

        public virtual void SetCallback(IGUICallback callback)
        {
            mCallback = callback;
        }

        /// <summary>
        /// The base window has no children to search, so it returns null.
        /// </summary>
        public virtual MWindow FindWindow(string findPath)
        {
            return null;
        }

        public virtual void OnClick()
        {
        }

        public virtual bool OnMouseMove(Vector2 delta)
        {
            //no use here, but the derived class need it
            return false;
        }

        public virtual void OnMouseMoveStop()
        {
        }

        public virtual void OnMousePressed()
        {
        }

        public virtual void OnMouseReleased()
        {
        }

        public virtual string GetText()
        {
            if (mStaticText != null)
            {
                return mStaticText.Value;
            }

            return string.Empty;
        }

        public virtual void SetText(string sText)
        {
            if (mStaticText == null)
            {
                mStaticText = new MGUIStaticText();
            }

            if (mFontArea == null)
            {
                mFontArea = new MFontArea();
            }

            mStaticText.Value = sText;
            mStaticText.Value = mStaticText.Value.Replace("\\n", "\n");

            //the font size need to be adjusted for resolution
            MGUIManager.Instance.GetTrueTypeString(mStaticText.Value, GetScreenScale(1.0f), ref mFontArea, mRect.width - 2.0f);
        }

        /// <summary>
        /// Converts design units to screen pixels as designSize * Screen.width/960, so on a
        /// 1920-wide screen 100 becomes 200; screen height plays no part.
        /// </summary>
        protected virtual float GetScreenScale(float designSize)
        {
            //the screen width is 960 now in this project
            float fScreenScale = Screen.width / (float)960;

            return designSize * fScreenScale;
        }

        /// <summary>
        /// Fetches the skin once and then keeps it, so changing mSkinName after the first call has
        /// no effect here.
        /// </summary>
        public virtual void ResolveSkin()
        {
            if (mSkin != null)
            {
                return;
            }

            mSkin = MGUIManager.Instance.GetSkin(mSkinName);
        }

        /// <summary>
        /// Only x and y are set; z keeps its previous value.
        /// </summary>
        public virtual void SetScreenPos(Vector3 Pos)
        {
            mScreenPos.x = Pos.x + mRect.x;
            mScreenPos.y = Pos.y + mRect.y;
        }

        public virtual bool Contains(Vector2 screenPos)
        {
            // The hit area is placed at the screen position and given the rect's size.
            return (new Rect(mScreenPos.x, mScreenPos.y, mRect.width, mRect.height).Contains(screenPos));
        }

        //data operation start
        public void UpdateImageDisplay()
        {
            // On a failed lookup mImageDislay stays null, and the drawing code then skips the
            // image.
            mImageDislay = MGUIManager.Instance.GetWindowRes(mTexturePath.Group, mTexturePath.Element);
            if (mImageDislay == null)
            {
                Debug.LogError("Window Can't Find ImageElement: " + mWinName);
                return;
            }
        }

        /// <summary>
        /// Starts from a new MFontArea so lines from earlier text are dropped; wraps at the rect
        /// width less 2 pixels.
        /// </summary>
        public virtual void UpdateFontDisplay()
        {
            mFontArea = new MFontArea();
            MGUIManager.Instance.GetTrueTypeString(mStaticText.Value, GetScreenScale(1.0f), ref mFontArea, mRect.width - 2.0f);
        }

        //data operation end
        public virtual void PostInitLayout()
        {
        }

        /// <summary>
        /// Expects the element shape written by SaveNode: name, type, skin and layer attributes
        /// plus Rect, TexPath and StringValue children; a missing attribute or child makes a .Value
        /// access throw.
        /// </summary>
        public virtual void InitLayout(System.Xml.XmlNode win)
        {
            //read win attribute
            mWinName = win.Attributes["name"].Value;

            // Type.GetType with the full type name resolves the enum from this assembly; the
            // attribute holds the enum member's name.
            mType = (MGUICtrlType)Enum.Parse(Type.GetType("MGUIElements.MGUICtrlType"), win.Attributes["type"].Value);
            mSkinName = win.Attributes["skin"].Value;
            mLayer = (MGUILayer)Enum.Parse(Type.GetType("MGUIElements.MGUILayer"), win.Attributes["layer"].Value);

            float x, y, width, height;

            System.Xml.XmlNode rect = win.SelectSingleNode("Rect");
            // XmlConvert parses independently of culture, with '.' as the decimal point.
            x = (float)System.Xml.XmlConvert.ToDouble(rect.Attributes["x"].Value);
            y = (float)System.Xml.XmlConvert.ToDouble(rect.Attributes["y"].Value);
            width = (float)System.Xml.XmlConvert.ToDouble(rect.Attributes["w"].Value);
            height = (float)System.Xml.XmlConvert.ToDouble(rect.Attributes["h"].Value);

            //the position and the size need to be adjusted for resolution
            x = GetScreenScale(x);
            y = GetScreenScale(y);
            width = GetScreenScale(width);
            height = GetScreenScale(height);

            // Stored in screen pixels: on a 1440-wide screen, a design x of 64 becomes 96.
            mRect = new Rect(x, y, width, height);

            System.Xml.XmlNode texPath = win.SelectSingleNode("TexPath");
            mTexturePath.Group = texPath.Attributes["ImgGroup"].Value;
            mTexturePath.Element = texPath.Attributes["ImgElem"].Value;

            // The image is looked up only when both names are non-empty.
            if (mTexturePath.Group != string.Empty && mTexturePath.Element != string.Empty)
            {
                UpdateImageDisplay();
            }

            System.Xml.XmlNode strVal = win.SelectSingleNode("StringValue");
            string strValue = strVal.Attributes["value"].Value;

            mStaticText = new MGUIStaticText();

            // A literal backslash followed by n in the stored value becomes a newline, so
            // multi-line text fits in one attribute.
            if (strValue != string.Empty)
            {
                byte[] utf8_bytes = Encoding.UTF8.GetBytes(strValue);
                byte[] str_bytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, utf8_bytes);
                mStaticText.Value = Encoding.Unicode.GetString(str_bytes);
                mStaticText.Value = mStaticText.Value.Replace("\\n", "\n");
            }
            else
            {
                mStaticText.Value = string.Empty;
            }

            mStaticText.AlignHorizontal = (MGUIAlignment)Enum.Parse(Type.GetType("MGUIElements.MGUIAlignment"), strVal.Attributes["align_h"].Value);
            mStaticText.AlignVertical = (MGUIAlignment)Enum.Parse(Type.GetType("MGUIElements.MGUIAlignment"), strVal.Attributes["align_v"].Value);

            mStaticText.TextColor.r = (float)System.Xml.XmlConvert.ToDouble(strVal.Attributes["color_r"].Value);
            mStaticText.TextColor.g = (float)System.Xml.XmlConvert.ToDouble(strVal.Attributes["color_g"].Value);
            mStaticText.TextColor.b = (float)System.Xml.XmlConvert.ToDouble(strVal.Attributes["color_b"].Value);
            mStaticText.TextColor.a = (float)System.Xml.XmlConvert.ToDouble(strVal.Attributes["color_a"].Value);

            // Layout runs only for non-empty text, so a newly built window with empty text keeps a
            // null mFontArea until SetText.
            if (mStaticText.Value.Length > 0)
            {
                UpdateFontDisplay();
            }

            // Runs after every field is set, as a hook for subclasses.
            PostInitLayout();
        }

        //asume its position is the left-top corner of its parent win
        protected Vector2 ResolveTextPos(Vector2 rectTLPos)
        {
            // Places the text block inside mRect: centring sets x to left + (rect width - text
            // width)/2, so 200 and 120 give left + 40. An alignment not handled for an axis, or
            // missing layout or text, leaves that coordinate at 0.
            Vector2 retPos = Vector2.zero;

            if (mFontArea != null && mStaticText != null)
            {
                switch (mStaticText.AlignHorizontal)
                {
                    case MGUIAlignment.Align_Left:
                        {
                            retPos.x = rectTLPos.x;
                        }
                        break;
                    case MGUIAlignment.Align_Center:
                        {
                            retPos.x = rectTLPos.x + (mRect.width - mFontArea.width) / 2.0f;
                        }
                        break;
                    case MGUIAlignment.Align_Right:
                        {
                            retPos.x = rectTLPos.x + mRect.width - mFontArea.width;
                        }
                        break;
                }

                switch (mStaticText.AlignVertical)
                {
                    case MGUIAlignment.Align_Top:
                        {
                            retPos.y = rectTLPos.y;
                        }
                        break;
                    case MGUIAlignment.Align_Center:
                        {
                            retPos.y = rectTLPos.y + (mRect.height - mFontArea.height) / 2.0f;
                        }
                        break;
                    case MGUIAlignment.Align_Bottom:
                        {
                            retPos.y = rectTLPos.y + mRect.height - mFontArea.height;
                        }
                        break;
                }
            }

            return retPos;
        }

        /// <summary>
        /// Draws each line left to right as glyph images sized by pixelSize, moving down by each
        /// line's height; it draws nothing unless both the layout and the text exist.
        /// </summary>
        protected virtual void DrawString(Vector2 rectTLPos)
        {
            Vector2 textPos = ResolveTextPos(rectTLPos);

            if (mFontArea != null && mStaticText != null)
            {
                float fLineTop = textPos.y;

                foreach (MFontDisplay lineInfo in mFontArea.textLines)
                {
                    float fRectLeft = textPos.x;

                    //support mix text
                    foreach (MImageDisplay imageDisplay in lineInfo.listElement)
                    {
                        GUI.DrawTextureWithTexCoords(new Rect(fRectLeft, fLineTop, imageDisplay.pixelSize.x, imageDisplay.pixelSize.y), imageDisplay.mTexture, imageDisplay.texCoords);

                        fRectLeft += imageDisplay.pixelSize.x;
                    }

                    fLineTop += lineInfo.height;
                }
            }
        }
    };
}
