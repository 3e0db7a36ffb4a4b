/*
 * At start, sets the camera's orthographic size to half the screen height in pixels, using the
 * main camera when none is assigned.
 */
using UnityEngine;
using MGUIElements;

public class SpriteGroupPreview : MonoBehaviour {

    //相机
    public Camera mCamera = null;

    public GameSpriteGroup mTest = null;
    void Start () {
        if (mCamera == null)
        {
            mCamera = Camera.main;
        }

        mCamera.orthographicSize = Screen.height / 2;
    }
    void Update () {
        
    }
}
