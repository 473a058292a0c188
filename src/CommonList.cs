using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A data-bound list on a scroll view: each data object gets a row cloned from the child "Item"
/// (kept hidden as the template), one below the other.
/// </summary>
public class CommonList : MonoBehaviour
{
    public delegate void SetItemHandle(Transform item, object data);
    public delegate void ClickItemHandle(Transform item, object data, string btnName);

    public float itemHeight = 110f;

    private List<object> dataList = new List<object>();
    private List<Transform> itemList = new List<Transform>();
    private SetItemHandle setItem;
    private ClickItemHandle onClickItem;
    private int offset;

    /// <summary>
    /// Builds a row for every data object; later AddData calls add their rows at once. The offset
    /// is the scroll position to keep, handed back by GetOffset.
    /// </summary>
    public void Init(SetItemHandle setItemHandle, ClickItemHandle clickItemHandle = null, int scrollOffset = 0)
    {
        setItem = setItemHandle;
        onClickItem = clickItemHandle;
        offset = scrollOffset;
        ClearItems();
        foreach (object data in dataList)
        {
            CreateItem(data);
        }
    }

    void CreateItem(object data)
    {
        Transform template = transform.Find("Item");
        template.gameObject.SetActive(false);
        Transform item = Instantiate(template) as Transform;
        item.name = "Item_" + itemList.Count;
        item.parent = transform;
        item.localPosition = new Vector3(0f, -itemHeight * itemList.Count, 0f);
        item.localScale = Vector3.one;
        itemList.Add(item);
        item.gameObject.SetActive(true);
        setItem(item, data);
    }

    public List<object> GetDataList()
    {
        return dataList;
    }

    public void AddData(object data)
    {
        dataList.Add(data);
        if (setItem != null)
        {
            CreateItem(data);
        }
    }

    public void RemoveItem(int index)
    {
        dataList.RemoveAt(index);
        Destroy(itemList[index].gameObject);
        itemList.RemoveAt(index);
        for (int i = index; i < itemList.Count; i++)
        {
            itemList[i].localPosition = new Vector3(0f, -itemHeight * i, 0f);
        }
    }

    public void Clear()
    {
        dataList.Clear();
        ClearItems();
    }

    void ClearItems()
    {
        foreach (Transform item in itemList)
        {
            Destroy(item.gameObject);
        }
        itemList.Clear();
    }

    public bool isEmpty()
    {
        return dataList.Count == 0;
    }

    public int GetOffset()
    {
        return offset;
    }

    //行内按钮点击
    public void OnClickItem(Transform item, string btnName)
    {
        int index = itemList.IndexOf(item);
        if (onClickItem != null && index >= 0)
        {
            onClickItem(item, dataList[index], btnName);
        }
    }
}
