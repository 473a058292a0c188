using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene's UI manager on "_SceneManager": opens screens from their bundles, keeps the block
/// layer, loads icons and card faces, runs delayed calls and logs out.
/// </summary>
public class DataManager : MonoBehaviour
{
    //界面的默认父节点
    public Transform uiRoot;

    private GameObject blockLayer;
    private bool isBlockLayerWanted = false;

    void Start()
    {
        // The page asked for before the last scene change (the cup after its battle) opens again.
        StandardDataScript dataScript = StandardDataScript.GetInstance();
        if (dataScript.AutoToShowUI != MainSceneUI.NULL_UI)
        {
            OpenFunctionUI(dataScript.AutoToShowUI.ToString());
            dataScript.AutoToShowUI = MainSceneUI.NULL_UI;
        }
    }

    #region 打开界面
    /// <summary>
    /// Loads the screen's atlases and sceneUI/MainUI/uiName.unity3d, and shows the screen under the
    /// parent (else the UI root), at the given position. A live screen opened before is shown again instead of a
    /// second one.
    /// </summary>
    public void OpenFunctionUI(string uiName, object param = null, object reserved1 = null, float[] position = null, object reserved2 = null, Transform parent = null)
    {
        StartCoroutine(OpenUI(uiName, param, position, parent));
    }

    IEnumerator OpenUI(string uiName, object param, float[] position, Transform parent)
    {
        Dictionary<string, Transform> shownDic = UIPageManager.GetInstance().curShowUIInstanceDic;
        Transform ui;
        if (!shownDic.TryGetValue(uiName, out ui) || ui == null)
        {
            // The atlases the screen's sprites are set from.
            foreach (UI_Atlas_Info atlas in StandardDataScript.GetInstance().GetUIAtlasList(uiName))
            {
                if (!AssetsManager.GetInstance().IsExistUIAtlas(atlas.atlas_name))
                {
                    yield return StartCoroutine(AssetsManager.LoadAssetBundle(atlas.atlas_name, "ui/" + atlas.atlas_name + ".unity3d", false));
                }
            }
            if (!AssetsManager.GetInstance().IsExistUIObjectAsset(uiName))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(uiName, "sceneUI/MainUI/" + uiName + ".unity3d", false));
            }
            GameObject prefab = AssetsManager.GetInstance().GetUIObject(uiName);
            if (prefab == null)
            {
                yield break;
            }
            ui = (Instantiate(prefab) as GameObject).transform;
            ui.name = uiName;
            ui.parent = parent != null ? parent : uiRoot;
            ui.localPosition = position == null ? Vector3.zero : new Vector3(position[0], position[1], position[2]);
            ui.localScale = Vector3.one;
            shownDic[uiName] = ui;
        }

        // Show runs before the view becomes active, so the screen has its data when it wakes.
        UIRootControl screen = ui.GetComponent<UIRootControl>();
        MethodInfo show = screen.GetType().GetMethod("Show", new Type[] { typeof(object) });
        if (show != null)
        {
            show.Invoke(screen, new object[] { param });
        }
        ui.gameObject.SetActive(true);

        List<GameSceneUI> pageList = UIPageManager.GetInstance().CurShowUIList;
        if (Enum.IsDefined(typeof(GameSceneUI), uiName))
        {
            GameSceneUI page = (GameSceneUI)Enum.Parse(typeof(GameSceneUI), uiName);
            if (!pageList.Contains(page))
            {
                pageList.Add(page);
            }
        }
    }
    #endregion

    #region 消息锁
    /// <summary>
    /// A layer with its text that blocks the screen until CloseBlocklayer.
    /// </summary>
    public void OpenBlocklayer(Transform parent, string text, float reserved1 = 1f, int reserved2 = 100)
    {
        isBlockLayerWanted = true;
        StartCoroutine(ShowBlocklayer(parent, text));
    }

    IEnumerator ShowBlocklayer(Transform parent, string text)
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("BlockLayerUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("BlockLayerUI", "sceneUI/Common/BlockLayerUI.unity3d", false));
        }
        // Closed again while the view was loading.
        if (!isBlockLayerWanted)
        {
            yield break;
        }
        if (blockLayer == null)
        {
            blockLayer = Instantiate(AssetsManager.GetInstance().GetUIObject("BlockLayerUI")) as GameObject;
            blockLayer.name = "BlockLayerUI";
        }
        blockLayer.transform.parent = parent;
        blockLayer.transform.localPosition = Vector3.zero;
        blockLayer.transform.localScale = Vector3.one;
        blockLayer.transform.Find("Lb_Text").GetComponent<UILabel>().text = text;
        blockLayer.SetActive(true);
    }

    public void CloseBlocklayer()
    {
        isBlockLayerWanted = false;
        if (blockLayer != null)
        {
            Destroy(blockLayer);
        }
    }
    #endregion

    #region 图片
    /// <summary>
    /// Loads the icon's atlas (ItemIcon01Atlas unless named) and sets the sprite to the icon.
    /// </summary>
    public Task.TaskDelegate LoadImgAndSetInSprite(uint iconId, UISprite sprite, string atlasName = "")
    {
        return new Task.TaskDelegate(LoadImg(iconId, sprite, atlasName == string.Empty ? "ItemIcon01Atlas" : atlasName));
    }

    IEnumerator LoadImg(uint iconId, UISprite sprite, string atlasName)
    {
        if (!AssetsManager.GetInstance().IsExistUIAtlas(atlasName) && !AssetsManager.GetInstance().IsExistAssetBundle(atlasName))
        {
            yield return AssetsManager.LoadAssetBundle(atlasName, "img/item/" + atlasName + ".unity3d");
        }
        AssetsManager.GetInstance().SetUIAtlas(sprite, atlasName, iconId.ToString());
    }

    /// <summary>
    /// Puts the player's card face on the card's Backface sprite: from CardFrameUIAtlas for polar
    /// quality, else from CardUIAtlas.
    /// </summary>
    public void SetCardInfoByModelId(Transform card, uint modelId, int reserved1, int reserved2)
    {
        PlayerInfoBase player = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(modelId);
        EPLAYERQUALITY quality = (EPLAYERQUALITY)player.quality;
        AssetsManager.GetInstance().SetUIAtlas(card.Find("Backface").GetComponent<UISprite>(),
            quality == EPLAYERQUALITY.eplayerquality_polar ? "CardFrameUIAtlas" : "CardUIAtlas", player.card_img);
        CardBackface backface = card.GetComponent<CardBackface>();
        if (backface != null)
        {
            backface.cardPlayerQuality = quality;
        }
    }
    #endregion

    public void DelayDoSomething(Action action, float seconds)
    {
        StartCoroutine(Delay(action, seconds));
    }

    IEnumerator Delay(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    //返回登录场景
    public void ToLogout()
    {
        NetWorkManager.GetInstance().DisGameServerConnect(0);
        LoadingSenceName.GetInstance().SetLoadName("Login");
        Application.LoadLevel("LoadingSence");
    }
}
