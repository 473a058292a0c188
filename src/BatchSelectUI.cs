/*
 * Shows a pop-up list of checkbox rows, each carrying a quality index, and collects the indices
 * the player ticks. The creator calls CreateItems to fill the grid and SetParentUIScript to name a
 * receiver. Checkbox clicks arrive through ButtonClick with the clicked object and toggle rows via
 * SelectItem. On OK or Cancel the collected list is handed to a PosTraining receiver, and the
 * window then destroys itself.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// One row of the list; Awake looks up its label and tick icon among its children, and the setters
/// below rely on those references.
/// </summary>
public class BatchSelectItem:MonoBehaviour
{
    private int qualityIndex;
    public int QualityIndex
    {
        get { return qualityIndex; }
        set { qualityIndex=value; }
    }

    private bool selected;
    public bool Selected
    {
        get { return selected; }
        // The tick icon's visibility follows this flag on every assignment.
        set
        {
            selected = value;

            if (selected)
            {
                sp_SelectIcon.gameObject.SetActive(true);
            }
            else
            {
                sp_SelectIcon.gameObject.SetActive(false);
            }
        }
    }

    private UILabel label_Content;
    private Transform sp_SelectIcon;

    void Awake()
    {
        label_Content=transform.FindChild("Label").GetComponent<UILabel>();
        sp_SelectIcon=transform.FindChild("Sp_CheckBox/Sp_SelectIcon");
    }

    /// <summary>
    /// 设置标签文本
    /// </summary>
    public void SetLabelText(string text)
    {
        label_Content.text = text;
    }

    /// <summary>
    /// 设置标签颜色
    /// </summary>
    public void SetLabelColor(Color color)
    {
        label_Content.color = color;
    }

    void Update()
    {

    }
}


public class BatchSelectUI : UIRootControl {
    private UIGrid itemGrid;
    private Transform itemPrefab;

    /// <summary>
    /// Quality indices currently ticked, each held at most once; this same list object is handed to
    /// the receiver on close.
    /// </summary>
    private List<int> selectedQualityList;

    private UIRootControl parentUIScript;
    /// <summary>
    /// Compared against "PosTraining" in ButtonClick to decide whether to cast parentUIScript and
    /// write results back; any other name closes the window without passing anything.
    /// </summary>
    private string parentUIScriptName;

	// Use this for initialization
    void Awake()
    {
        InitUI();
        Init();
	}

    /// <summary>
    /// 编辑器脚本Awake
    /// </summary>
    public void Init()
    { 

        transform.Find("Sp_WindowBg/Label").GetComponent<UILabel>().text=UnityHelp.GetTipsStringById(1030);
        transform.Find("Sp_WindowBg/Sp_OkBtn/Label").GetComponent<UILabel>().text=UnityHelp.GetTipsStringById(11000);
    }

    /// <summary>
    /// 初始化ui
    /// </summary>
    void InitUI()
    {
        itemGrid=transform.FindChild("Sp_WindowBg/ScrollView/Grid").GetComponent<UIGrid>();
        itemPrefab=transform.FindChild("Sp_WindowBg/ScrollView/QualitySelectItem");
        
        selectedQualityList=new List<int>();
    }

    public void Show(object args=null)
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 添加回调ui
    /// </summary>
    public void SetParentUIScript(UIRootControl _uiRootControl,string _className)
    {
        parentUIScript=_uiRootControl;
        parentUIScriptName=_className;
    }

    /// <summary>
    /// Rows are destroyed first, then the window object itself, so this instance can't be shown
    /// again after Hide.
    /// </summary>
    public void Hide()
    {
        ClearItems();
        gameObject.SetActive(false);

        Destroy(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Sp_CancleBtn":
            case "Sp_OkBtn":
                //通知posTraining界面关闭
                if (parentUIScriptName == "PosTraining")
                {
                    // An empty selection is sent as a list holding only -1, so the receiver never
                    // gets an empty list.
                    if (selectedQualityList.Count == 0)
                        selectedQualityList.Add(-1);
                    (parentUIScript as PosTraining).batchSelectQualityList = selectedQualityList;
                    (parentUIScript as PosTraining).b_isBatchSelected = true;
                }
                Hide();
                break;
            default:
                break;
        }
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        if (btnName == "Sp_CheckBox")
        {
            SelectItem(gameObject);
        }
    }

    void Update()
    {

    }

    public void CreateItems(int[] indexArray,string[] textArray,Color[] colorArray)
    {
        // indexArray sets the row count; textArray and colorArray are read at the same index and
        // must be at least as long.
        int length=indexArray.Length;
        for (int i = 0; i < length; i++)
        {
            Transform tmpObject = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as Transform;
            // Reparenting keeps the world position, so local position and scale are reset
            // afterwards to sit cleanly in the grid.
            tmpObject.parent = itemGrid.transform;
            tmpObject.localPosition = Vector3.zero;
            tmpObject.localScale = Vector3.one;

            BatchSelectItem tmpItem = tmpObject.GetComponent<BatchSelectItem>();
            // An inactive clone runs Awake on activation, and the setters below need the
            // references Awake fills, so activation comes first.
            tmpObject.gameObject.SetActive(true);

            tmpItem.SetLabelText(textArray[i]);
            tmpItem.SetLabelColor(colorArray[i]);
            tmpItem.QualityIndex = indexArray[i];
            tmpItem.Selected = false;
        }

        // Asks UIGrid to lay out the new children on its next update.
        itemGrid.repositionNow = true;
    }

    /// <summary>
    /// 清除条目
    /// </summary>
    void ClearItems()
    {
        int childCount=itemGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Destroy only takes effect at the end of the frame, so the children are also detached
            // to leave the grid empty at once for the reposition.
            Destroy(itemGrid.transform.GetChild(i).gameObject);
        }
        itemGrid.transform.DetachChildren();
        itemGrid.repositionNow = true;
    }

    /// <summary>
    /// 选择当前点击项
    /// </summary>
    /// <param name="item"></param>
    void SelectItem(GameObject item)
    {
        // The click comes from the Sp_CheckBox child; the row component sits on its parent.
        BatchSelectItem selectedItem=item.transform.parent.GetComponent<BatchSelectItem>();
        selectedItem.Selected = !selectedItem.Selected;

        if (selectedItem.Selected)
        {
            // The Contains checks keep each index at most once, even when several rows share an
            // index.
            if (!selectedQualityList.Contains(selectedItem.QualityIndex))
                selectedQualityList.Add(selectedItem.QualityIndex);
        }
        else
        {
            if(selectedQualityList.Contains(selectedItem.QualityIndex))
                selectedQualityList.Remove(selectedItem.QualityIndex);
        }
    }
}
