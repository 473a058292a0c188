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
        // A destroyed atlas reads as null here, so one freed by AssetsManager is loaded again.
        if ((m_htAtlas[key] as UIAtlas) == null)
        {
            // An atlas AssetsManager gives is kept in the table.
            if (AssetsManager.GetInstance().IsExistUIAtlas(strName) || AssetsManager.GetInstance().IsExistAssetBundle(strName))
            {
                m_htAtlas[key] = AssetsManager.GetInstance().GetUIAtlas(strName);
                return m_htAtlas[key] as UIAtlas;
            }
            Debug.LogError("AtlasManager类GetAtlas方法:图集为空，获取失败，图集名称：" + strName);
            return null;
        }
        UIAtlas uiAtlas = m_htAtlas[key] as UIAtlas;
        return uiAtlas;
    }
}
