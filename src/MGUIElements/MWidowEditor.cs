/*
 * Implements the concrete immediate-mode GUI controls built on MWindow: an editor window tree that
 * draws any control type from its mType and can load itself from, and save itself to, a
 * Window_Layout XML file, plus runtime label, image, image-button, button, text-field,
 * password-field and scaled-label classes. Each OnDraw runs inside Unity's GUI pass. It resolves
 * the skin, draws the control with GUI calls, and then renders its text through the inherited
 * DrawString. DrawString needs mFontArea already laid out by MGUIManager.GetTrueTypeString. The
 * editor class nests: InitLayout builds one child per nested Window element, OnDraw recurses
 * through OnDrawChildren, and SaveNode writes the tree back in the same element shape that
 * InitLayout reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace MGUIElements
{
    /// <summary>
    /// Editor-side window that can stand for any MGUICtrlType; unlike the runtime classes below, it
    /// does not check mbShow and picks its drawing branch from mType on every draw.
    /// </summary>
    [Serializable]
    public class MWindiowEditor : MWindow
    {
        /// <summary>
        /// Nested editor windows, filled by InitLayout from child Window elements and walked in
        /// list order both when drawing and when saving, so list order is both draw order and XML
        /// order.
        /// </summary>
        public List<MWindiowEditor> mChildren = new List<MWindiowEditor>();

        /// <summary>
        /// Text typed into the TextField and PasswordField branches; InitLayout seeds it from the
        /// loaded StringValue so the field starts with the saved text.
        /// </summary>
        private string mEditString = string.Empty;

        /// <summary>
        /// Unlike the base version, fetches the skin on every call instead of keeping the first
        /// one, so a changed mSkinName takes effect on the next draw.
        /// </summary>
        public override void ResolveSkin()
        {
            mSkin = MGUIManager.Instance.GetSkin(mSkinName);
        }

        /// <summary>
        /// Children are drawn after the parent; each child's screen position becomes its own rect
        /// offset from this window's mScreenPos, which the base Contains uses for hit testing.
        /// </summary>
        protected void OnDrawChildren()
        {
            foreach (MWindow winChild in mChildren)
            {
                //record the position
                winChild.SetScreenPos(mScreenPos);

                winChild.OnDraw();
            }
        }

        /// <summary>
        /// Lays out the current static text again on every draw before drawing it, so changes to
        /// mStaticText.Value show at once; wrapping uses the rect width less 2 pixels.
        /// </summary>
        protected override void DrawString(Vector2 rectTLPos)
        {
            // Created lazily because GetTrueTypeString fills it by reference.
            if (mFontArea == null)
            {
                mFontArea = new MFontArea();
            }

            MGUIManager.Instance.GetTrueTypeString(mStaticText.Value, GetScreenScale(1.0f), ref mFontArea, mRect.width - 2.0f);

            base.DrawString(rectTLPos);
        }

        /// <summary>
        /// Chooses the drawing by mType; every branch except Group draws text anchored at the
        /// rect's top-left and then draws children, and an unknown type only logs an error.
        /// </summary>
        public override void OnDraw()
        {
            // Ensures the text object exists, since DrawString and the field branches read and
            // write mStaticText.Value.
            if( null == mStaticText )
            {
                mStaticText = new MGUIStaticText();
            }

            switch (mType)
            {
                case MGUICtrlType.MGUI_Group:
                    {
                        // Inside BeginGroup, coordinates are relative to mRect, so the background
                        // is drawn at (0,0) with the rect's size and children are placed relative
                        // to this group.
                        GUI.BeginGroup(mRect);

                        // A background is drawn only when both the group and element names are
                        // set; the resource is looked up again on each draw.
                        if (mTexturePath.Group != string.Empty && mTexturePath.Element != string.Empty)
                        {
                            mImageDislay = MGUIManager.Instance.GetWindowRes(mTexturePath.Group, mTexturePath.Element);
                            if (mImageDislay != null)
                            {
                                GUI.DrawTextureWithTexCoords(new Rect(0.0f, 0.0f, mRect.width, mRect.height), mImageDislay.mTexture, mImageDislay.texCoords);
                            }
                        }

                        OnDrawChildren();

                        GUI.EndGroup();
                    }
                    break;

                case MGUICtrlType.MGUI_Label:
                    {
                        ResolveSkin();

                        DrawString(new Vector2(mRect.x, mRect.y));

                        OnDrawChildren();
                    }
                    break;

                case MGUICtrlType.MGUI_Image:
                    {
                        if (mTexturePath.Group != string.Empty && mTexturePath.Element != string.Empty)
                        {
                            mImageDislay = MGUIManager.Instance.GetWindowRes(mTexturePath.Group, mTexturePath.Element);
                            if (mImageDislay != null)
                            {
                                // The final argument turns on alpha blending for the image.
                                GUI.DrawTextureWithTexCoords(mRect, mImageDislay.mTexture, mImageDislay.texCoords, true);
                            }
                        }

                        DrawString(new Vector2(mRect.x, mRect.y));

                        OnDrawChildren();
                    }
                    break;

                case MGUICtrlType.MGUI_Button:
                    {
                        ResolveSkin();

                        DrawString(new Vector2(mRect.x, mRect.y));

                        // The button gets empty content because its text is drawn through
                        // DrawString; a click reports this window's name with index 0 when a
                        // callback is set.
                        if (GUI.Button(mRect, string.Empty, mSkin.GetStyle("Button")))
                        {
                            if (mCallback != null)
                            {
                                mCallback.OnClicked(mWinName, 0);
                            }
                        }

                        OnDrawChildren();
                    }
                    break;

                case MGUICtrlType.MGUI_TextField:
                    {
                        ResolveSkin();

                        // Setting the content colour's alpha to 0 hides Unity's own rendering of
                        // the typed text while the field stays editable; the visible text is drawn
                        // afterward with the TrueType layout.
                        Color old = GUI.contentColor;
                        Color c = old;
                        c.a = 0.0f;
                        GUI.contentColor = c;


                        // Copies this control's cursor and selection colours into the active
                        // GUI.skin, because text fields take those settings from the active skin
                        // rather than from the style passed in.
                        GUI.skin.settings.cursorColor = mSkin.settings.cursorColor;
                        GUI.skin.settings.selectionColor = mSkin.settings.selectionColor;

                        // At most 128 characters are kept, and the result becomes the displayed
                        // text.
                        mEditString = GUI.TextField(mRect, mEditString, 128, mSkin.GetStyle("TextField"));

                        GUI.contentColor = old;

                        mStaticText.Value = mEditString;

                        DrawString(new Vector2(mRect.x, mRect.y));

                        OnDrawChildren();
                    }
                    break;

                case MGUICtrlType.MGUI_PasswordField:
                    {
                        ResolveSkin();

                        Color old = GUI.contentColor;
                        Color c = old;
                        c.a = 0.0f;
                        GUI.contentColor = c;


                        GUI.skin.settings.cursorColor = mSkin.settings.cursorColor;
                        GUI.skin.settings.selectionColor = mSkin.settings.selectionColor;

                        mEditString = GUI.TextField(mRect, mEditString, 128, mSkin.GetStyle("TextField"));

                        GUI.contentColor = old;

                        // Builds a mask with one '*' per typed character, so "abc" becomes "***";
                        // only the mask is laid out and drawn.
                        string strForDisplay = string.Empty;
                        for (int i = 0; i < mEditString.Length; i++)
                        {
                            strForDisplay += '*';
                        }

                        mStaticText.Value = strForDisplay;

                        DrawString(new Vector2(mRect.x, mRect.y));

                        OnDrawChildren();

                    }
                    break;

                case MGUICtrlType.MGUI_GroupBox:
                    {
                        ResolveSkin();

                        // Draws the skin's Box style as a frame before the text and children.
                        GUI.Box(mRect, string.Empty, mSkin.GetStyle("Box"));

                        DrawString(new Vector2(mRect.x, mRect.y));

                        OnDrawChildren();
                    }
                    break;

                default:
                    {
                        Debug.LogError("unknown window type!");
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes this window and all its descendants to WindowLayouts/&lt;mWinName&gt;.xml,
        /// relative to the working directory; it returns without writing outside the Unity editor
        /// or when the name is empty.
        /// </summary>
        public void SaveXML()
        {
            if( !Application.isEditor)
            {
                return;
            }

            if (mWinName.Length <= 0)
            {
                return;
            }

            // The document gets a UTF-8 declaration and a single Window_Layout root, which is the
            // shape LoadEditor reads back.
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            System.Xml.XmlDeclaration xmldecl;

            xmldecl = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);

            xmldoc.AppendChild(xmldecl);
            System.Xml.XmlElement root = xmldoc.CreateElement("Window_Layout");
            xmldoc.AppendChild(root);

            // Looks up the root that was just appended, so rootNode is that same Window_Layout
            // element.
            System.Xml.XmlNode rootNode = xmldoc.SelectSingleNode("Window_Layout");

            SaveNode(xmldoc, rootNode);

            //store as local files
            string fullPath = "WindowLayouts/";

            fullPath += mWinName;

            //add the suffix
            fullPath += ".xml";

            MonoBehaviour.print(fullPath);

            // The encoding is UTF-8 without a byte-order mark, the output is indented, and Close
            // flushes and releases the file.
            System.Xml.XmlTextWriter xmlFile = new System.Xml.XmlTextWriter(fullPath, new UTF8Encoding(false));//如果该路径文件 不存在 则创建
            xmlFile.Formatting = System.Xml.Formatting.Indented;

            xmldoc.Save(xmlFile);
            xmlFile.Close();
        }

        /// <summary>
        /// Appends one Window element for this window under root, then recurses into each child
        /// with the new element as parent, so the nesting in the file mirrors mChildren. The
        /// element and attribute names match the ones MWindow.InitLayout reads.
        /// </summary>
        private void SaveNode(System.Xml.XmlDocument xmldoc, System.Xml.XmlNode root)
        {
            System.Xml.XmlElement itemNode = xmldoc.CreateElement("Window");

            itemNode.SetAttribute("name", mWinName);
            itemNode.SetAttribute("type", mType.ToString());
            itemNode.SetAttribute("skin", mSkinName);
            itemNode.SetAttribute("layer", mLayer.ToString());

            System.Xml.XmlElement rectNode = xmldoc.CreateElement("Rect");
            rectNode.SetAttribute("x", mRect.x.ToString());
            rectNode.SetAttribute("y", mRect.y.ToString());
            rectNode.SetAttribute("w", mRect.width.ToString());
            rectNode.SetAttribute("h", mRect.height.ToString());
            itemNode.AppendChild(rectNode);

            System.Xml.XmlElement texPathNode = xmldoc.CreateElement("TexPath");
            texPathNode.SetAttribute("ImgGroup", mTexturePath.Group);
            texPathNode.SetAttribute("ImgElem", mTexturePath.Element);
            itemNode.AppendChild(texPathNode);

            System.Xml.XmlElement strValNode = xmldoc.CreateElement("StringValue");
            // Empty text is stored as an empty value attribute; non-empty text passes through
            // UTF-16 and UTF-8 byte conversion before it is stored.
            string strValue = string.Empty;
            if (mStaticText != null && mStaticText.Value.Length > 0)
            {
                byte[] str_bytes = System.Text.Encoding.Unicode.GetBytes(mStaticText.Value);
                byte[] utf8_bytes = System.Text.Encoding.Convert(Encoding.Unicode, Encoding.UTF8, str_bytes);
                strValue = System.Text.Encoding.UTF8.GetString(utf8_bytes);
            }
            strValNode.SetAttribute("value", strValue);
            // Alignments are stored by enum member name, which matches the Enum.Parse calls on
            // load.
            strValNode.SetAttribute("align_h", mStaticText.AlignHorizontal.ToString());
            strValNode.SetAttribute("align_v", mStaticText.AlignVertical.ToString());
            strValNode.SetAttribute("color_r", mStaticText.TextColor.r.ToString());
            strValNode.SetAttribute("color_g", mStaticText.TextColor.g.ToString());
            strValNode.SetAttribute("color_b", mStaticText.TextColor.b.ToString());
            strValNode.SetAttribute("color_a", mStaticText.TextColor.a.ToString());
            itemNode.AppendChild(strValNode);

            root.AppendChild(itemNode);

            foreach (MWindiowEditor winChild in mChildren)
            {
                winChild.SaveNode(xmldoc, itemNode);
            }
        }

        /// <summary>
        /// Reads the shared attributes through the base, seeds the edit buffer from the loaded
        /// text, then builds a new MWindiowEditor for each Window child element. Children are
        /// appended to mChildren, which is not cleared first.
        /// </summary>
        public override void InitLayout(System.Xml.XmlNode win)
        {
            base.InitLayout(win);

            if (mStaticText != null && mStaticText.Value != null)
            {
                mEditString = mStaticText.Value;
            }

            // SelectNodes with a relative name matches only direct Window children; deeper levels
            // are loaded by each child's own InitLayout call.
            System.Xml.XmlNodeList winList = win.SelectNodes("Window");
            foreach (System.Xml.XmlNode win_child in winList)
            {
                MWindiowEditor window = new MWindiowEditor();
                window.InitLayout(win_child);

                mChildren.Add(window);
            }
        }

        // Use this for initialization
        public void LoadEditor(string path)
        {
            //init window layout from xml
            if (!Application.isEditor)
            {
                return;
            }

            // With XmlResolver set to null, external entities and DTDs in the file are not
            // resolved; the first Window under Window_Layout then becomes this object's root.
            System.Xml.XmlDocument m_xmlDocument = new System.Xml.XmlDocument();
            m_xmlDocument.XmlResolver = null;
            m_xmlDocument.Load(path);

            System.Xml.XmlNode layoutNode = m_xmlDocument.SelectSingleNode("Window_Layout");

            //first is the window
            System.Xml.XmlNode rootWin = layoutNode.SelectSingleNode("Window");

            // Initialises this object as the root window, so the whole tree hangs off its
            // mChildren.
            InitLayout(rootWin);
        }
    }

    /// <summary>
    /// Runtime text label that draws only its text, tinted by the text colour, and draws nothing
    /// while hidden.
    /// </summary>
    public class MWinLabel : MWindow
    {
        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }

            ResolveSkin();

            // GUI.color is saved and restored after drawing so the tint does not carry over to
            // later controls.
            Color old = GUI.color;

            if (mStaticText != null)
            { 
                GUI.color = mStaticText.TextColor;
            }

            DrawString(new Vector2(mRect.x, mRect.y));

            GUI.color = old;
        }

        public void SetTextColor(Color c)
        {
            if (mStaticText != null)
            {
                mStaticText.TextColor = c;
            }
        }

        /// <summary>
        /// Changes only the alpha; TextColor is a Color field, so this writes straight into
        /// mStaticText's stored colour.
        /// </summary>
        public void SetTextAlpha(float a)
        {
            if (mStaticText != null)
            {
                mStaticText.TextColor.a = a;
            }
        }

        /// <summary>
        /// Returns the number of lines in the last text layout, or 0 before any text has been laid
        /// out.
        /// </summary>
        public int GetStringLine()
        {
            if (mFontArea != null)
            {
                return mFontArea.textLines.Count;
            }

            return 0;
        }
    }

    /// <summary>
    /// Runtime image with optional text: draws the cached image tinted by mImageColor, then the
    /// text tinted by the text colour.
    /// </summary>
    public class MWinImage : MWindow
    {
        //default color is white
        protected Color mImageColor = Color.white;

        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }

            ResolveSkin();

            Color old = GUI.color;
            GUI.color = mImageColor;

            // No image is drawn until mImageDislay holds a texture, for example after InitImage or
            // InitLayout has resolved it.
            if (mImageDislay != null && mImageDislay.mTexture != null)
            {
                GUI.DrawTextureWithTexCoords(mRect, mImageDislay.mTexture, mImageDislay.texCoords);
            }

            if (mStaticText != null)
            {
                GUI.color = mStaticText.TextColor;
            }

            DrawString(new Vector2(mRect.x, mRect.y));

            GUI.color = old;
        }

        public void SetImageColor(Color c)
        {
            mImageColor = c;
        }

        /// <summary>
        /// Fades only the image; the text keeps its own colour because GUI.color is switched to the
        /// text colour before DrawString.
        /// </summary>
        public void SetImgAlpha(float a)
        {
            mImageColor.a = a;
        }

        public void SetTextColor(Color c)
        {
            if (mStaticText != null)
            {
                mStaticText.TextColor = c;
            }
        }

        public void SetTextAlpha(float a)
        {
            if (mStaticText != null)
            {
                mStaticText.TextColor.a = a;
            }
        }

        /// <summary>
        /// Sets the resource path and resolves it right away; a failed lookup logs an error and
        /// leaves the image blank.
        /// </summary>
        public void InitImage(string sGroup, string sElement)
        {
            mTexturePath.Group = sGroup;
            mTexturePath.Element = sElement;

            UpdateImageDisplay();
        }
    }

    /// <summary>
    /// Image button that grows about its centre while pressed and calls back on click; its press,
    /// release and click hooks are driven by the base OnInput.
    /// </summary>
    public class MWinImageBtn : MWinImage
    {
        /// <summary>
        /// Current draw scale: 1 at rest, mEnlargeScale while the mouse is held down.
        /// </summary>
        private float mScale = 1.0f;

        public float mEnlargeScale = 1.15f;

        protected bool mbEnabled = true;

        public bool bEnable
        {
            get { return mbEnabled; }
        }

        /// <summary>
        /// Resets the scale when shown, so a button hidden during a press does not reappear
        /// enlarged.
        /// </summary>
        public override void Show(bool bShow)
        {
            mbShow = bShow;

            if (mbShow)
            {
                mScale = 1.0f;
            }
        }

        /// <summary>
        /// Drops the image so only text is drawn, until the image is resolved again.
        /// </summary>
        public void SetBlank()
        {
            mImageDislay = null;
        }

        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }

            ResolveSkin();

            Color old = GUI.color;
            // A disabled button is tinted grey.
            if (!mbEnabled)
            {
                GUI.color = Color.gray;
            }

            // Grows the rect by mScale while keeping its centre: a 100x40 rect at (10,20) with
            // scale 1.15 moves left by 0.15*100/2 = 7.5 to x 2.5 and up by 3 to y 17, and becomes
            // 115x46.
            Rect rcScreenPos = new Rect(mRect.x - (mScale - 1.0f) * mRect.width / 2.0f, mRect.y - (mScale - 1.0f) * mRect.height / 2.0f, mRect.width * mScale, mRect.height * mScale);

            if (mImageDislay != null && mImageDislay.mTexture != null)
            {
                GUI.DrawTextureWithTexCoords(rcScreenPos, mImageDislay.mTexture, mImageDislay.texCoords);
            }

            if (mStaticText != null)
            {
                GUI.color = mStaticText.TextColor;
            }

            // The text uses the unscaled rect, so only the image grows.
            DrawString(new Vector2(mRect.x, mRect.y));

            GUI.color = old;
        }

        /// <summary>
        /// A disabled button ignores press, release and click, so its scale and callback stay
        /// unchanged.
        /// </summary>
        public override void OnMousePressed()
        {
            if (!mbEnabled)
            {
                return;
            }

            mScale = mEnlargeScale;
        }

        public override void OnMouseReleased()
        {
            if (!mbEnabled)
            {
                return;
            }

            mScale = 1.0f;
        }

        public override void OnClick()
        {
            if (!mbEnabled)
            {
                return;
            }

            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0);
            }
        }

        public void Enable(bool enabled)
        {
            mbEnabled = enabled;
        }
    }

    /// <summary>
    /// Skinned GUI.Button with text drawn on top; both are tinted by mBtnColor.
    /// </summary>
    public class MWinButton : MWindow
    {
        protected Color mBtnColor = Color.white;

        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }

            ResolveSkin();

            Color old = GUI.color;
            GUI.color = mBtnColor;

            // When the callback returns true, the current event is marked used, so the base
            // OnInput of windows handled later returns early for that event.
            if (GUI.Button(mRect, string.Empty, mSkin.GetStyle("Button")))
            {
                if (mCallback != null)
                {
                    if (mCallback.OnClicked(mWinName, 0) == true)
                    {
                        Event.current.Use();
                    }                    
                }
            }

            DrawString(new Vector2(mRect.x, mRect.y));

            GUI.color = old;
        }

        /// <summary>
        /// Fades both the button and its text, since GUI.color stays mBtnColor through DrawString.
        /// </summary>
        public void SetAlpha(float a)
        {
            mBtnColor.a = a;
        }
    }

    /// <summary>
    /// Editable single-line field whose typed text lives in mEditString; GetText and SetText read
    /// and write that buffer, not mStaticText.
    /// </summary>
    public class MWinTextField : MWindow
    {
        //when use get/set, the mStaticText will be the same result of mEditString
        protected string mEditString = string.Empty;

        /// <summary>
        /// Character limit passed to GUI.TextField; SetMaxLen changes it.
        /// </summary>
        protected int mnMaxLen = 128;

        //when use get/get, the mEditString will be the same result of mStaticText
        public MWinTextField()
        {
        }

        public override string GetText()
        {
            return mEditString;
        }

        public override void SetText(string sText)
        {
            mEditString = sText;
        }

        public void SetMaxLen(int nMaxLen)
        {
            mnMaxLen = nMaxLen;
        }

        /// <summary>
        /// Draws an invisible Unity text field for editing and lays out mEditString with the
        /// TrueType font for display.
        /// </summary>
        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }

            ResolveSkin();

            // Content alpha 0 hides Unity's own glyphs while the field keeps focus, cursor and
            // selection.
            Color old = GUI.contentColor;
            Color c = old;
            c.a = 0.0f;
            GUI.contentColor = c;


            GUI.skin.settings.cursorColor = mSkin.settings.cursorColor;
            GUI.skin.settings.selectionColor = mSkin.settings.selectionColor;

            mEditString = GUI.TextField(mRect, mEditString, mnMaxLen, mSkin.GetStyle("TextField"));

            GUI.contentColor = old;

            if (mStaticText == null)
            {
                mStaticText = new MGUIStaticText();
            }

            //refresh
            if (mEditString != mStaticText.Value)
            {
                if (mFontArea == null)
                {
                    mFontArea = new MFontArea();
                }

                //overload means: no \n
                MGUIManager.Instance.GetTrueTypeString(mEditString, GetScreenScale(1.0f), ref mFontArea, mRect.width);

                // Text is drawn from the layout just computed, anchored at the rect's top-left.
                DrawString(new Vector2(mRect.x, mRect.y));
            }
        }
    };

    /// <summary>
    /// Works like the text field but draws a Box background and lays out a row of '*' of the same
    /// length, so 5 typed characters show as "*****". There is no SetText override, so the base
    /// SetText writes mStaticText and leaves the edit buffer unchanged.
    /// </summary>
    public class MWinPasswordField : MWindow
    {
        //when use get/set, the mStaticText will be the same result of mEditString
        protected string mEditString = string.Empty;

        protected int mnMaxLen = 128;

        //when use get/get, the mEditString will be the same result of mStaticText
        public override string GetText()
        {
            return mEditString;
        }

        public void SetMaxLen(int nMaxLen)
        {
            mnMaxLen = nMaxLen;
        }

        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }

            ResolveSkin();

            // The Box is drawn first so that it sits behind the invisible field and the masked
            // text.
            GUI.Box(mRect, string.Empty, mSkin.GetStyle("Box"));

            Color old = GUI.contentColor;
            Color c = old;
            c.a = 0.0f;
            GUI.contentColor = c;


            GUI.skin.settings.cursorColor = mSkin.settings.cursorColor;
            GUI.skin.settings.selectionColor = mSkin.settings.selectionColor;

            mEditString = GUI.TextField(mRect, mEditString, mnMaxLen, mSkin.GetStyle("TextField"));

            GUI.contentColor = old;


            if (mStaticText == null)
            {
                mStaticText = new MGUIStaticText();
            }

            //refresh
            if (mEditString != mStaticText.Value)
            {
                if (mFontArea == null)
                {
                    mFontArea = new MFontArea();
                }

                //overload means: no \n
                string strForDisplay = string.Empty;
                for (int i = 0; i < mEditString.Length; i++)
                {
                    strForDisplay += '*';
                }

                // Wraps at the rect width less 2 pixels, unlike the text field, which uses the
                // full width.
                MGUIManager.Instance.GetTrueTypeString(strForDisplay, GetScreenScale(1.0f), ref mFontArea, mRect.width - 2.0f);

                DrawString(new Vector2(mRect.x, mRect.y));
            }
        }
    };

    /// <summary>
    /// Label whose font size is multiplied by a fixed factor: GetScreenScale(mScale) gives mScale *
    /// Screen.width/960, so 1.5 on a 1280-wide screen gives 2.0.
    /// </summary>
    public class MWinScaleLabel : MWinLabel
    {
        protected float mScale = 1.0f;

        public MWinScaleLabel(float scale)
        {
            mScale = scale;
        }

        /// <summary>
        /// Rebuilds the layout from scratch at the scaled size; base InitLayout calls it when the
        /// loaded text is non-empty.
        /// </summary>
        public override void UpdateFontDisplay()
        {
            mFontArea = new MFontArea();

            MGUIManager.Instance.GetTrueTypeString(mStaticText.Value, GetScreenScale(mScale), ref mFontArea, mRect.width - 2.0f);
        }

        /// <summary>
        /// Same as the base SetText but at the scaled size; a literal backslash followed by n in
        /// the input becomes a real newline before layout.
        /// </summary>
        public override void SetText(string sText)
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
            MGUIManager.Instance.GetTrueTypeString(mStaticText.Value, GetScreenScale(mScale), ref mFontArea, mRect.width - 2.0f);
        }
    }
};
