using UnityEngine;

public struct InvenCardDisplayData
{
    /// <summary>
    /// A zero srl marks a default entry; ApplyDisplayData and FinalCardsPos stop at the first one.
    /// </summary>
    public long srl;
    public float pos_x;
    public Vector2 scalefactor;
    public bool in_quest;
    public bool in_pk;
    public bool bselected;
    public uint formation_idx;
}
