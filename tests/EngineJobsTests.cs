/*
 * Tests smaller engine pieces one at a time. They cover XMLNode path lookup, UIPageManager's hide
 * bookkeeping, how UIButtonControl reaches its root, cross-drag handoff between nested scroll
 * views, the main menu toggle, and the arrow and ring movers. Each test builds its own objects or
 * loads a scene. Only singletons such as UIPageManager are shared with the other tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineJobsTests : GameTest
{
    [Fact]
    public void XmlNodeFollowsNodesAndListsAndStopsAtAValue()
    {
        XMLNode root = new XMLNode(), a = new XMLNode(), leaf = new XMLNode();
        XMLNodeList b = new XMLNodeList();
        root["a"] = a;
        a["b"] = b;
        a["x"] = "top";
        b.Push(new XMLNode());
        b.Push(leaf);
        leaf["c"] = "deep";
        // A path is split on '>' and a number indexes a list. "a>b>1>c" goes through node a, then
        // list b, its second entry, then key c.
        Assert.Equal("deep", root.GetValue("a>b>1>c"));
        Assert.Same(leaf, root.GetNode("a>b>1"));
        Assert.Same(b, root.GetNodeList("a>b"));
        // When a step lands on a string value, the rest of the path is ignored, so "a>x>y" returns
        // "top".
        Assert.Equal("top", root.GetValue("a>x>y"));
    }

    [Fact]
    public void PagesHideOnceAndAreCounted()
    {
        UIPageManager pages = UIPageManager.GetInstance();
        pages.CurShowUIList.Add(GameSceneUI.BagListUI);
        pages.HideUiPages();
        Assert.True(pages.IsOnlyPageOpenedByName(GameSceneUI.BagListUI));
        int hidden = 0;
        pages.OnUIPageHide += delegate() { hidden++; };
        pages.CurShowUIList.Add(GameSceneUI.PlayerUpUI);
        Assert.False(pages.IsOnlyPageOpenedByName(GameSceneUI.BagListUI));
        // Hiding twice in a row raises OnUIPageHide only once.
        pages.HideUiPages();
        pages.HideUiPages();
        Assert.Equal(1, hidden);
        Assert.False(pages.IsPageOpenedByName(GameSceneUI.PlayerUpUI));
    }

    [Fact]
    public void ButtonReachesItsRootByNameObjectOrContainer()
    {
        Recorder root = new GameObject("Screen").AddComponent<Recorder>();
        GameObject button = new GameObject("Btn_OK");
        button.AddComponent<BoxCollider>();
        UIButtonControl control = button.AddComponent<UIButtonControl>();
        // With no uiRootControl the click is only logged.
        UICamera.Click(button);
        Assert.True(Logged("no uiRootControl!"));
        control.uiRootControl = root;
        // Two clicks back to back record one click and one check. The 0.4 s pauses afterwards keep
        // the next click from counting as a repeat.
        UICamera.Click(button);
        UICamera.Click(button);
        EngineHost.StepSeconds(0.4f);
        // bSendObject adds the name of the object passed as a second word. SetContainerObj then
        // makes that object Screen instead of the button.
        control.bSendObject = true;
        UICamera.Click(button);
        EngineHost.StepSeconds(0.4f);
        control.SetContainerObj(root.gameObject);
        UICamera.Click(button);
        UICamera.Press(button, true);
        Assert.Equal(new[] { "click Btn_OK", "check Btn_OK", "click Btn_OK Btn_OK", "click Btn_OK Screen", "press Btn_OK True" }, root.calls);
    }

    [Fact]
    public void CrossDragGoesToTheViewThatTookIt()
    {
        UIScrollView outer = new GameObject("Outer").AddComponent<UIScrollView>();
        UIScrollView inner = new GameObject("Inner").AddComponent<UIScrollView>();
        inner.transform.parent = outer.transform;
        GameObject cell = new GameObject("Cell");
        cell.transform.parent = inner.transform;
        cell.AddComponent<BoxCollider>();
        cell.AddComponent<UICrossDragScrollView>();
        // The first drag's direction decides which view gets the drag. A mostly horizontal start
        // goes to the inner view and a vertical start goes to the outer one, and later drags stay
        // with that view whatever their direction.
        UICamera.Press(cell, true);
        UICamera.Drag(cell, new Vector2(10, 2));
        UICamera.Drag(cell, new Vector2(0, 30));
        Assert.Equal(1, inner.drags);
        Assert.Equal(0, outer.drags);
        // Releasing clears the inner view's pressed state. The second press leaves the outer view
        // pressed.
        UICamera.Press(cell, false);
        Assert.False(inner.pressed);
        UICamera.Press(cell, true);
        UICamera.Drag(cell, new Vector2(0, 30));
        UICamera.Drag(cell, new Vector2(10, 0));
        Assert.Equal(1, inner.drags);
        Assert.Equal(2, outer.drags);
        Assert.True(outer.pressed);
    }

    [Fact]
    public void MenuButtonsToggleAndHideTheMenu()
    {
        EngineHost.LoadScene("MainUI");
        GameObject menu = Find("UI Root/Menu");
        UICamera.Click(Find("UI Root/Btn_Menu"));
        Assert.True(menu.activeSelf);
        UICamera.Click(Find("UI Root/Menu/Btn_CloseMenu"));
        Assert.False(menu.activeSelf);
        UICamera.Click(Find("UI Root/Btn_Menu"));
        // Each menu button click toggles the menu, so two clicks leave it closed.
        UICamera.Click(Find("UI Root/Btn_Menu"));
        Assert.False(menu.activeSelf);
    }

    [Fact]
    public void ArrowMovesOnTheNextFixedUpdateAndRingAtOnce()
    {
        EngineHost.LoadScene("PVPScene");
        EngineHost.Step();
        Vector3 pos = new Vector3(1, 5, 2);
        Vector2 dir = new Vector2(1, 0);
        Transform arrow = Find("Arrow").transform;
        // setMove only stores the target. The arrow stays at the origin until the next step.
        arrow.GetComponent<CArrow>().setMove(ref pos, ref dir);
        Assert.Equal(Vector3.zero, arrow.position);
        EngineHost.Step();
        // The height is fixed at 0.03 whatever pos.y is, and dir (1, 0) becomes forward (1, 0, 0)
        // on the ground plane.
        Assert.Equal(new Vector3(1, 0.03f, 2), arrow.position);
        Assert.Equal(new Vector3(1, 0, 0), arrow.forward);
        Find("PlayerRing").GetComponent<CPlayerRing>().setMove(ref pos);
        // The ring moves at once, at a fixed height of 0.01.
        Assert.Equal(new Vector3(1, 0.01f, 2), Find("PlayerRing").transform.position);
    }
}
