/*
 * Keeps the name of the scene that the loading scene loads next in one lazily created shared
 * instance; it starts as "Login" and callers set it before they switch to the loading scene.
 */
using UnityEngine;

public class LoadingSenceName
{
    private string LoadName;
    public LoadingSenceName()
    {
        LoadName = "Login";
    }

    private static LoadingSenceName m_instance = null;

    public static LoadingSenceName GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new LoadingSenceName();
        }
        return m_instance;
    }

    public void SetLoadName(string str)
    {
        LoadName = str;
    }

    public string GetLoadName()
    {
        return LoadName;
    }
}
