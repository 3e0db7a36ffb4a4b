/*
 * GUI control data: serializable enums naming control kinds, alignments and layers, plus two
 * structs that pair texture coordinates with pixel sizes for image and TrueType elements.
 */
using System;
using UnityEngine;

namespace MGUIElements
{
    [Serializable]
    public enum MGUICtrlType
    {
        MGUI_Group,
        MGUI_Label,
        MGUI_Image,
        MGUI_Button,
        MGUI_TextField,
        MGUI_PasswordField,
        MGUI_GroupBox,
    }

    [Serializable]
    public enum MGUIAlignment
    {
        Align_Left,
        Align_Right,
        Align_Top,
        Align_Bottom,
        Align_Center,
    }

    [Serializable]
    public enum MGUILayer
    {
        /// <summary>
        /// Layer values are explicit and gapped (1, 6, 7, 8), so default(MGUILayer), which is 0,
        /// names no member.
        /// </summary>
        MGUILayer_Modal = 1,
        MGUILayer_MainTitle = 6,
        MGUILayer_Overlay = 7,
        MGUILayer_Common = 8,
    }

    public struct MImageElement
    {
        public string Name;
        public Rect texCoords;
        public Vector2 pixelSize;
    }
    public struct MTrueTypeElement
    {
        public ushort charId;
        public ushort textureId;
        public Rect texCoords;
        public Vector2 pixelSize;
    }
}
