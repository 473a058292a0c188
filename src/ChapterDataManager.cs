/*
 * Holds one shared, lazily created list of atlas names, empty at first, that the code may unload
 * when the scene changes.
 */
using System.Collections.Generic;

public class ChapterDataManager
{
    //场景切换时可卸载的图集
    public List<string> ToBeDestroyedList = new List<string>();

    private static ChapterDataManager _instance = null;
    public static ChapterDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChapterDataManager();
        }
        return _instance;
    }
}
