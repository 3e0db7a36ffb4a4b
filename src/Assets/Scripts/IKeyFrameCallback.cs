using UnityEngine;

/// <summary>
/// Implemented by EffectSprite. trans and effect offsets are fractions of the screen size.
/// </summary>
public interface IKeyFrameCallback
{
    void SetScale(Vector2 scale);
    void SetColor(Color c);
    void SetTrans(Vector3 trans);
    void PlayEffect(string effect, Vector3 offset, float life);
    void PlaySound(string sName);
    void PlaySprite(MGameDefines.SpriteEffect sprite);
}
