// Stand-in for the TalkingData analytics plug-in: it logs each event and sends nothing.
using UnityEngine;

public class TalkingDataPlug : MonoBehaviour
{
    public enum Reward
    {
        AwardCenter,
        BagListUseItem,
    }

    public void TDOnReward(int amount, Reward source)
    {
        Debug.Log("TalkingData reward " + amount + " from " + source);
    }
}
