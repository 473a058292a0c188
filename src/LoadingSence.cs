/*
 * Shows a loading screen while the bundle of the next scene is loaded, then switches to that
 * scene, whose name is read from the LoadingSenceName singleton. Start runs as a coroutine that
 * brings up the tips UI, loads the two progress bar textures, loads the target bundle and calls
 * Init, which may first fetch the battle text. Once the textures are ready, OnGUI reveals the bar
 * 15 columns at a time. Update starts the asynchronous level load only after isInit is set and the
 * bar has passed 70% of its width.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class LoadingSence : UIRootControl
{
    private Texture2D m_Bg;
    private Texture2D m_Fg;
    private GameObject LoadingUI;

    //判断是否全部资源文件已经读取完毕
    private bool isLoadAssetFinish = false;
    private bool isExitGameBoxOpend = false;
    /// <summary>
    /// Set by Init or LoadWarText; Update clears it when it starts LoadScene, so LoadScene is
    /// started once.
    /// </summary>
    private bool isInit = false; //判断资源是否已经加载完毕
    /// <summary>
    /// Right edge of the revealed part of the bar, in texture columns; OnGUI adds 15 per pass and
    /// Update compares it with 70% of the foreground width.
    /// </summary>
    private int m_nX = 0;
    /// <summary>
    /// Screen width relative to a 1280-pixel layout, used to scale both textures and the tip font;
    /// on a 1920-wide screen it is 1.5.
    /// </summary>
    private float rate;
    private float progress = 0.0f;
    private string TipPreText = string.Empty;
    private string curTipText = string.Empty;
    private UILabel Lb_GameTips; //只含文本
    private AsyncOperation async;
    private bool isStartLoadScene = false;
    private List<STTipsText> loadingTipList;
    private PVPManager PVPMgrIns;

    void Awake()
    {
        GlobalSetting.isExitGameBoxOpend = false;
        PVPMgrIns = PVPManager.GetInstance();
        UIPageManager.GetInstance().CurShowUIList.Clear();
        loadingTipList = StandardDataScript.GetInstance().GetLoadingTipList();
    }

    //载入读取
    IEnumerator Start()
    {
        // The LoadingUI prefab is loaded from its bundle only when the asset manager does not
        // already hold it.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("LoadingUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("LoadingUI", "sceneUI/Common/LoadingUI.unity3d", true));
        }
        GameObject uiLoaded = AssetsManager.GetInstance().GetUIObject("LoadingUI");
        if (uiLoaded != null)
        {
            LoadingUI = Instantiate(uiLoaded) as GameObject;
            LoadingUI.SetActive(true);
            Lb_GameTips = LoadingUI.transform.Find("Lb_GameRandomTip").GetComponent<UILabel>();
            TipPreText = UnityHelp.GetTipsStringById(12029) + ":";
            // Calls SetRandomTips at once, then every 10 seconds until LoadScene cancels it.
            InvokeRepeating("SetRandomTips", 0, 10.0f);
        }

        WWW wBg = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "ui/loading_background.unity3d");
        yield return wBg;
        AssetBundle bgBundle = wBg.assetBundle;
        m_Bg = bgBundle.Load("loading_background") as Texture2D;
        // Unload(false) frees the bundle but keeps the loaded texture, which OnGUI still edits and
        // draws.
        bgBundle.Unload(false);

        WWW wFg = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "ui/loading_foreground.unity3d");
        yield return wFg;
        AssetBundle fgBundle = wFg.assetBundle;
        m_Fg = fgBundle.Load("loading_foreground") as Texture2D;
        fgBundle.Unload(false);

        isLoadAssetFinish = true;

        rate = Screen.width / 1280.0f; // 默认为1280*800
        Color[] fgColors = m_Fg.GetPixels();
        // fgOriginalColors keeps the original foreground alphas, which OnGUI puts back column by
        // column as the bar advances.
        fgOriginalColors = m_Fg.GetPixels();
        // The working foreground is made fully transparent so the bar starts empty.
        for (int i = 0; i < m_Fg.width * m_Fg.height; i++)
        {
            fgColors[i].a = 0;  //设置透明
        }
        m_Fg.SetPixels(fgColors);

        progress = 0.0f;
        isStartLoadScene = false;
        //开始载入...
        yield return StartCoroutine(AssetsManager.LoadAssetBundle(LoadingSenceName.GetInstance().GetLoadName()));

        Init();
    }


    /// <summary>
    /// Runs after the target bundle has loaded; it frees unused assets, then either fetches the
    /// battle text first or marks loading ready at once, and both paths end with isInit set.
    /// </summary>
    void Init()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (StandardDataScript.GetInstance().isLoadWarText)
        {
			//加载滚动新闻  如果战斗文本还没有下载，就一直阻塞，画完成
            NewsNoticeManager.GetInstance().bShowingBroadcastUI = false;
			StartCoroutine(LoadWarText());
        }
        else
        {
            isInit = true;
        }
    }

    //刷新...
    void Update()
    {
        if (isInit)
        {
            // Example: for a 300-column foreground the threshold is 210, which m_nX reaches after
            // 14 passes of OnGUI.
            if (m_nX >= m_Fg.width * 0.7)
            {
                isInit = false;
                isStartLoadScene = true;
                StartCoroutine(LoadScene());
            }
        }
    }

    //进度条显示..
    Color[] fgOriginalColors;
    void OnGUI()
    {
        if (isLoadAssetFinish)
        {
            // Each frame, 15 more columns are revealed in the foreground and cleared in the
            // background, up to the last column, with both textures re-uploaded by Apply.
            if (m_nX < m_Fg.width + 15)
            {
                // Columns m_nX-15 up to m_nX-1 are processed, capped at the texture width; with
                // width 300 the last pass covers 285 to 299 and leaves m_nX at 315, which stops
                // further passes.
                for (int x = m_nX - 15; x < m_nX && x < m_Fg.width; x++)
                {
                    for (int y = 0; y < m_Fg.height; y++)
                    {
                        Color fgColor = m_Fg.GetPixel(x, y);
                        // Column 0 is skipped by both alpha writes, so it keeps its starting alpha
                        // in each texture.
                        if (x > 0)
                        {
                            fgColor.a = fgOriginalColors[y * m_Fg.width + x].a;
                        }
                        m_Fg.SetPixel(x, y, fgColor);

                        Color bgColor = m_Bg.GetPixel(x, y);
                        if (x > 0)
                        {
                            bgColor.a = 0;  //设置透明
                        }
                        m_Bg.SetPixel(x, y, bgColor);
                    }
                }
                m_Fg.Apply();
                m_Bg.Apply();
                m_nX = m_nX + 15;
            }
            GUI.DrawTexture(new Rect(Screen.width / 2 - m_Bg.width * rate * 1.4f / 2, Screen.height * 0.35f - m_Bg.height * rate / 2, m_Bg.width * rate * 1.4f, m_Bg.height * rate * 1.4f), m_Bg);
            GUI.DrawTexture(new Rect(Screen.width / 2 - m_Fg.width * rate * 1.4f / 2, Screen.height * 0.35f - m_Fg.height * rate / 2, m_Fg.width * rate * 1.4f, m_Fg.height * rate * 1.4f), m_Fg);
            GUIStyle fontstyle = new GUIStyle();
            fontstyle.normal.textColor = new Color(0f, 0f, 0f);
            fontstyle.fontSize = (int)(26 * rate);
            GUI.Label(new Rect(Screen.width / 2 - curTipText.Length * 12 * rate, Screen.height - Screen.height / 7, 400, 30), curTipText, fontstyle);
        }
    }

    //载入场景
    IEnumerator LoadScene()
    {
        CancelInvoke("SetRandomTips");
        // The level name is read again here, so it must still match the one whose bundle Start
        // loaded.
        async = Application.LoadLevelAsync(LoadingSenceName.GetInstance().GetLoadName());

        yield return async;
        GlobalSetting.isExitGameBoxOpend = false;
    }

    /// <summary>
    /// Sets isInit whether or not the download succeeded, so the loading screen goes on after a
    /// failed request.
    /// </summary>
    IEnumerator LoadWarText()
    {
		string pathname = StandardDataScript.GetInstance().WarTextPath;
        Debug.Log("读取战斗文本pathname::" + pathname);
        WWW www = new WWW(pathname);
        yield return www;
        Debug.Log("www.byte:" + www.bytes.Length);
        // A failed download keeps the earlier text and the flag, so the next loading tries again.
        if (www.error == null)
        {
            PVPManager.GetInstance().LoadWarFile(www.bytes);
            StandardDataScript.GetInstance().isLoadWarText = false;
        }
        isInit = true;
    }

    void SetRandomTips()
    {
        // An empty tip list leaves the label unchanged; Random.Range with integer bounds excludes
        // the upper bound, so the index stays inside the list.
        if (loadingTipList.Count > 0)
        {
            Lb_GameTips.text = TipPreText + loadingTipList[Random.Range(0, loadingTipList.Count)].tips_txt;

        }
    }
}
