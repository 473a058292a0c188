/*
 * Every prompt box and note takes the same path. A public Show method picks the parent with
 * ViewParent, and OpenView starts LoadView as a background task. LoadView loads the common bundle
 * if needed, instantiates the prefab under that parent, and only then calls back to fill it. The
 * caller therefore returns before the view exists, and if the prefab lookup fails, nothing shows
 * and the callback never runs. Error messages come from StandardDataScript's error table through
 * GetErrorMsg, while the animation, goods-string and digit helpers stand alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers every screen calls: strings by id, the prompt box, the note, window animations, goods
/// lists from strings, colours and digit sprites.
/// </summary>
public static class UnityHelp
{
    //品质颜色，按品质-1取值
    public static string[] QualityColorArray = { "[ffffff]", "[2bc92c]", "[3b9cff]", "[b44cff]", "[ff8a00]", "[ff3030]" };
    /// <summary>
    /// Same value as QualityColorArray[4], which is quality 5.
    /// </summary>
    public static string COLORString_Quality_5 = "[ff8a00]";
    public static string COLORString_WHITE = "[ffffff]";
    public static string COLORString_BLACK = "[000000]";

    /// <summary>
    /// Returns an empty string when the id isn't in the tips table.
    /// </summary>
    public static string GetTipsStringById(short id)
    {
        return StandardDataScript.GetInstance().GetTipsString(id);
    }

    #region 提示框
    public static void ShowPromptBoxByGoods(UIRootControl owner, short msgTag, List<PromptGoodsInfoStruct> goods, Transform parent = null,
                                            PROMPTBOXTYPE type = PROMPTBOXTYPE.ONLY_DETERMINE, string msg = "", int reserved = 0)
    {
        OpenView("PromptBoxUI", ViewParent(owner, parent), delegate(GameObject box)
        {
            // Empty captions keep the prefab's button text, because PromptBoxUI.SetCaption skips
            // empty strings.
            box.GetComponent<PromptBoxUI>().Show(owner, msgTag, msg, type, string.Empty, string.Empty, string.Empty, goods);
        });
    }

    /// <summary>
    /// The message is the error table's text for the id, formatted with fmtArgs when given.
    /// </summary>
    public static void ShowPromptBoxByErrorID(UIRootControl owner, short msgTag, short errorId, string[] fmtArgs = null, Transform parent = null,
                                              PROMPTBOXTYPE type = PROMPTBOXTYPE.ONLY_DETERMINE, int reserved1 = -1, int reserved2 = -1,
                                              string btnDetermine = "", string btnCancel = "", string btnMiddle = "", int reserved3 = 0)
    {
        // The message is built synchronously, before the box starts loading, so a formatting error
        // throws here and no box opens.
        ShowPromptBoxByMsg(owner, msgTag, GetErrorMsg(errorId, fmtArgs), parent, type, reserved1, reserved2, btnDetermine, btnCancel, btnMiddle, reserved3);
    }

    public static void ShowPromptBoxByMsg(UIRootControl owner, short msgTag, string msg, Transform parent, PROMPTBOXTYPE type, int reserved1, int reserved2,
                                          string btnDetermine, string btnCancel, string btnMiddle, int reserved3)
    {
        OpenView("PromptBoxUI", ViewParent(owner, parent), delegate(GameObject box)
        {
            // Passes null goods, so the box starts no goods coroutine.
            box.GetComponent<PromptBoxUI>().Show(owner, msgTag, msg, type, btnDetermine, btnCancel, btnMiddle, null);
        });
    }
    #endregion

    #region 飘字提示
    public static void ShowNoteUIByErrorID(UIRootControl owner, short errorId, string[] fmtArgs = null, Transform parent = null)
    {
        ShowNoteUIByMsg(owner, GetErrorMsg(errorId, fmtArgs), parent);
    }

    /// <summary>
    /// The note closes itself after the given seconds.
    /// </summary>
    public static void ShowNoteUIByMsg(UIRootControl owner, string msg, Transform parent = null, float time = 2f, bool reserved1 = false, bool reserved2 = false)
    {
        OpenView("NoteUI", ViewParent(owner, parent), delegate(GameObject note)
        {
            note.GetComponent<NoteUI>().Show(msg, time);
        });
    }
    #endregion

    static string GetErrorMsg(short errorId, string[] fmtArgs)
    {
        string msg = StandardDataScript.GetInstance().GetErrorString(errorId);
        // With fmtArgs, the table text is treated as a format string. For example, "Need {0} gold"
        // with {"50"} gives "Need 50 gold". A placeholder past the array's end throws
        // FormatException.
        return fmtArgs == null ? msg : string.Format(msg, fmtArgs);
    }

    static Transform ViewParent(UIRootControl owner, Transform parent)
    {
        // An explicit parent wins. With neither a parent nor an owner, the null parent puts the
        // view at the scene root.
        if (parent != null || owner == null)
        {
            return parent;
        }
        // Otherwise the view goes under the owner's NGUI root, in the same UI hierarchy as the
        // owner's screen.
        return NGUITools.GetRoot(owner.gameObject).transform;
    }

    // The common views load in the background and appear once loaded.
    static void OpenView(string name, Transform parent, Action<GameObject> onLoaded)
    {
        // The Task object isn't kept, so nothing here can stop a load that is already running.
        new Task(new Task.TaskDelegate(LoadView(name, parent, onLoaded)), true);
    }

    static IEnumerator LoadView(string name, Transform parent, Action<GameObject> onLoaded)
    {
        // The bundle is loaded only when the prefab asset isn't already present. Each common view
        // lives in sceneUI/Common/<name>.unity3d.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset(name))
        {
            yield return AssetsManager.LoadAssetBundle(name, "sceneUI/Common/" + name + ".unity3d", false);
        }
        GameObject prefab = AssetsManager.GetInstance().GetUIObject(name);
        // If the prefab still isn't there, nothing is shown and onLoaded never runs.
        if (prefab != null)
        {
            GameObject view = UnityEngine.Object.Instantiate(prefab) as GameObject;
            // Renames the instance to the bare view name, dropping Unity's "(Clone)" suffix.
            view.name = name;
            // The parent is set first, so the local position and scale that follow are relative to
            // it.
            view.transform.parent = parent;
            view.transform.localPosition = Vector3.zero;
            view.transform.localScale = Vector3.one;
            view.SetActive(true);
            // The callback runs after activation, so the view is already active when it is filled.
            onLoaded(view);
        }
    }

    #region 窗口动画
    /// <summary>
    /// Activates the window and scales it in; the callback runs once the scale-in ends.
    /// </summary>
    public static void PlayWindowScaleInAniamtion(GameObject go, EventDelegate.Callback onFinished = null, UISprite mask = null, float scale = 1f)
    {
        go.SetActive(true);
        if (mask != null)
        {
            mask.alpha = 0f;
        }
        // The window starts at a tenth of the target size. For example, scale 1.5 grows from 0.15
        // to 1.5 over 0.2 seconds.
        go.transform.localScale = Vector3.one * (0.1f * scale);
        TweenScale tween = TweenScale.Begin(go, 0.2f, Vector3.one * scale);
        if (onFinished != null)
        {
            // The true argument makes the callback one-shot, so the tween calls it only once.
            EventDelegate.Add(tween.onFinished, onFinished, true);
        }
    }

    /// <summary>
    /// Scales the window out, then runs the callback and destroys the window.
    /// </summary>
    public static void PlayWindowScaleOutAnimation(GameObject go, EventDelegate.Callback onFinished = null, UISprite mask = null)
    {
        if (mask != null)
        {
            mask.alpha = 0f;
        }
        // Shrinks to a tenth of the window's current scale, whatever that is, over 0.2 seconds.
        TweenScale tween = TweenScale.Begin(go, 0.2f, go.transform.localScale * 0.1f);
        // The caller's callback runs before Destroy, so it can still reach the window.
        EventDelegate.Add(tween.onFinished, delegate()
        {
            if (onFinished != null)
            {
                onFinished();
            }
            UnityEngine.Object.Destroy(go);
        }, true);
    }

    //适配屏幕的缩放，以1280*800为准
    public static float GetFitScreenScale()
    {
        // Taking the smaller ratio keeps a 1280×800 layout inside the screen. For example, at
        // 1920×1080 the ratios are 1.5 and 1.35, so the result is 1.35.
        return Math.Min(Screen.width / 1280f, Screen.height / 800f);
    }
    #endregion

    /// <summary>
    /// Goods from "type,id,num" items; items that do not parse are skipped.
    /// </summary>
    public static List<PromptGoodsInfoStruct> GetGoodsListFromString(string content, char itemSeparator, char fieldSeparator)
    {
        List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct>();
        // With ';' and ',' as separators, "1,100,2;3,200,1" gives two goods. Empty content splits
        // into one empty item that fails to parse, so the result is an empty list.
        foreach (string item in content.Split(itemSeparator))
        {
            string[] fields = item.Split(fieldSeparator);
            int type;
            uint id;
            int num;
            // An item needs exactly three fields, each parsing in its own type. So "1,100" is
            // skipped, and so is "1,-5,2", because the id must be unsigned.
            if (fields.Length == 3 && int.TryParse(fields[0], out type) && uint.TryParse(fields[1], out id) && int.TryParse(fields[2], out num))
            {
                PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
                goods.goods_type = type;
                goods.goods_id = id;
                goods.goods_num = num;
                goodsList.Add(goods);
            }
        }
        return goodsList;
    }

    /// <summary>
    /// Draws a number with one sprite per digit (spritePrefix + digit), named namePrefix + index,
    /// spacing apart from offsetX.
    /// </summary>
    public static void CreateNumSpriteByValue(Transform parent, string atlasName, string namePrefix, int value, string spritePrefix, int width, int height,
                                              int depth, int offsetX, float spacing, float offsetY, float offsetZ, int scale)
    {
        // Each character of value's decimal text picks a sprite, so a negative value's first
        // sprite uses its minus sign.
        string digits = value.ToString();
        for (int i = 0; i < digits.Length; i++)
        {
            // Each call adds new objects and never removes old ones. Redrawing under the same
            // parent needs the old digits cleared first.
            GameObject digit = new GameObject(namePrefix + i);
            digit.transform.parent = parent;
            // Digit i sits at offsetX + i×spacing. For example, offsetX 10 and spacing 20 place
            // "305" at 10, 30 and 50, left to right.
            digit.transform.localPosition = new Vector3(offsetX + i * spacing, offsetY, offsetZ);
            digit.transform.localScale = Vector3.one * scale;
            UISprite sprite = digit.AddComponent<UISprite>();
            sprite.width = width;
            sprite.height = height;
            sprite.depth = depth;
            AssetsManager.GetInstance().SetUIAtlas(sprite, atlasName, spritePrefix + digits[i]);
        }
    }

    /// <summary>
    /// After the game server reconnects, answers that were awaited on the old link will not come.
    /// </summary>
    public static void ReSetReConnectData()
    {
        // Puts the award centre's receive state back to eRS_None and the heartbeat time back to 0,
        // since both belong to the old link.
        AwardCenterManager.GetInstance().receiveState = AwardCenterManager.ReceiveState.eRS_None;
        NetWorkManager.GetInstance().heartbeatTime = 0;
    }
}
