/*
 * Tracks which scene UIs are showing and a chain of hide handlers in one shared instance;
 * HideUiPages runs the handlers, then empties both the list and the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPageManager
{
    public delegate void UI_PAGE_HIDE();
    public UI_PAGE_HIDE OnUIPageHide;

    public List<GameSceneUI> CurShowUIList;

    public Dictionary<string, Transform> curShowUIInstanceDic;

    public UIPageManager()
    {
        CurShowUIList = new List<GameSceneUI>();
        curShowUIInstanceDic = new Dictionary<string, Transform>();
    }

    
    /// <summary>
    /// Built on the first GetInstance call; DisposeInstance sets it back to null, so the next call
    /// creates an empty manager.
    /// </summary>
    private static UIPageManager _instance = null;
    public static UIPageManager GetInstance()
    {
        if(_instance == null)
        {
            _instance = new UIPageManager();
        }
        
        return _instance;
    }
    public static void DisposeInstance()
    {
        _instance = null;
    }

    public void HideUiPages()
    {
        // With no handler subscribed, nothing runs and CurShowUIList is left as it is.
        if (OnUIPageHide != null)
        {
            OnUIPageHide();
            CurShowUIList.Clear();
            // Dropping the handlers means each subscription fires at most once.
            OnUIPageHide = null;
        }
    }

    /// <summary>
    /// 判断某个界面是否已经存在当前打开的界面中
    /// </summary>
    public bool IsPageOpenedByName(GameSceneUI ui)
    {
        return CurShowUIList.Contains(ui);
    }

    /// <summary>
    /// 判断某个界面是否是当前唯一打开的界面
    /// </summary>
    public bool IsOnlyPageOpenedByName(GameSceneUI ui)
    {
        // True only when ui is the list's single entry.
        return (CurShowUIList.Contains(ui) && CurShowUIList.Count == 1);
    }
}
