using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Looks up atlases by name, using AssetsManager to load them when they are not in its own table.
/// </summary>
public class AtlasManager
{
    Hashtable m_htAtlas;

    public AtlasManager()
    {
        m_htAtlas = new Hashtable();
    }

    private static AtlasManager m_instance = null;
    public static AtlasManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new AtlasManager();
        }
        return m_instance;
    }

    /// <summary>
    /// 检查是否存在图集
    /// </summary>
    /// <param name="strName">图集名称</param>
    public bool IsExistAtlas( string strName )
    {
        // Keys are string hash codes, so two names with the same hash share one entry.
        int key = strName.GetHashCode();
        return m_htAtlas.Contains( key );
    }



    /// <summary>
    /// 获取图集
    /// </summary>
    /// <param name="strName">图集名称</param>
    public UIAtlas GetAtlas( string strName )
    {
        int key = strName.GetHashCode();
        if (m_htAtlas[key] == null)
        {
            // Only the AssetsManager path gives a result; nothing in this class ever adds to the
            // table.
            if (AssetsManager.GetInstance().IsExistUIAtlas(strName) || AssetsManager.GetInstance().IsExistAssetBundle(strName))
            {
                return AssetsManager.GetInstance().GetUIAtlas(strName);
            }
            Debug.LogError("AtlasManager类GetAtlas方法:图集为空，获取失败，图集名称：" + strName);
            return null;
        }
        UIAtlas uiAtlas = m_htAtlas[key] as UIAtlas;
        return uiAtlas;
    }
}
