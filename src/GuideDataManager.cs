/// <summary>
/// The tutorial: a click that the guide waits for moves it on a step.
/// </summary>
public class GuideDataManager
{
    public int curGuideStep = 0;

    private static GuideDataManager _instance = null;
    public static GuideDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideDataManager();
        }
        return _instance;
    }

    public void ClickTriggerNextGuide()
    {
        curGuideStep++;
    }
}
