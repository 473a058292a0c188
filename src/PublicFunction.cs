/*
 * A single instance, created on first call, with small text helpers, plus a static method that
 * sets a player head frame sprite by quality.
 */
using UnityEngine;

public class PublicFunction
{
    private static PublicFunction _instance = null;
    public static PublicFunction GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PublicFunction();
        }
        return _instance;
    }

    //去掉表格文字中的'\0'
    public string RemoveZero(string str)
    {
        return str.Replace("\0", string.Empty);
    }

    public string GetColorNameByQuality(string name, short quality)
    {
        // Quality is 1-based, so quality 1 uses QualityColorArray[0]. Quality 0, or a value past
        // the array's length, throws. "[-]" ends the colour.
        return UnityHelp.QualityColorArray[quality - 1] + name + "[-]";
    }

    //球员头像框，按品质
    public static void SetHeadIconBg(Transform bg, EPLAYERQUALITY quality)
    {
        // The sprite name is "bg_head_" plus the enum's number, so value 3 gives "bg_head_3".
        AssetsManager.GetInstance().SetUIAtlas(bg.GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_head_" + (int)quality);
    }
}
