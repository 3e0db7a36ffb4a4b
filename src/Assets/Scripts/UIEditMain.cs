/*
 * Hosts either a window layout editor or a test window, chosen by bEdit. Start loads all
 * registered GUI resources synchronously before either is built. In edit mode, OnGUI draws the
 * editor and each left mouse release saves its XML. Otherwise, OnGUI draws the test window and
 * passes it input, and its clicks come back through OnClicked and are printed.
 */
using UnityEngine;
using MGUIElements;

public class TestWindow : MWindowPanel {
    public TestWindow() {
        Load("WindowLayouts/MobHpHud");
    }
}
public class UIEditMain : MonoBehaviour, IGUICallback {

    public TestWindow testWin = null;

    public MWindiowEditor mWin = null;
    private bool bEdit = true;

    void Start () {
        // 装载资源
        MGUIManager.Instance.RegisterRes();
        // Blocks Start until loading is finished, with one LoadOnce step per loop pass, so the
        // first OnGUI always finds the resources ready.
        while (!MGUIManager.Instance.IsLoaded) {
            MGUIManager.Instance.LoadOnce();
        }

        if (bEdit) {
            // 初始化窗口编辑器
            mWin.LoadEditor("WindowLayouts/SocialUserDetail.xml");
        }
        else {
            // 初始化测试窗口
            testWin = new TestWindow();
            testWin.SetCallback(this);
        }
    }

    void Update () {

        if (Input.GetMouseButtonUp(0)) {
            if (bEdit) {
                // Saves after every left click, so the XML on disk follows each edit.
                mWin.SaveXML();
            }
        }
    }

    void OnGUI() {

        if (bEdit) {
            mWin.OnDraw();
        }
        else {
            testWin.OnDraw();
            testWin.OnInput();
        }
    }

    public bool OnClicked(string winName, long param)
    {
        print(winName + " clicked" + Time.time);
        return true;
    }

}
