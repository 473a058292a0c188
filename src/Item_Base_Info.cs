/// <summary>
/// Row of the item table (data/item.txt).
/// </summary>
public class Item_Base_Info
{
    public uint item_id;
    public string item_name;
    public int item_type;
    /// <summary>
    /// Passed with item_name to GetColorNameByQuality to colour the name a bag row shows.
    /// </summary>
    public short item_quality;
    public uint icon_id;
    public string item_describe;
    public int is_use;                  //1 = usable from the bag; higher values sort first
    public int use_result_type;         //4 = using opens another screen
    public int use_result_value;        //the GameSceneUI that use opens
    public int use_require_lv;
    public int use_require_vip_lv;
    public string use_require_item;     //"id,count" held to use one
    public string use_require_player;   //"model id,count" owned to use one
}
