/// <summary>
/// Row of the loading tips (data/loading_tips.txt).
/// </summary>
public class STTipsText
{
    public string tips_txt;
}
