/// <summary>
/// Row of the screens' atlases (data/ui_atlas.txt): an atlas a screen loads when it opens.
/// </summary>
public class UI_Atlas_Info
{
    public string ui_name;
    public string atlas_name;
}
