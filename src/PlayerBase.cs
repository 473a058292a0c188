using UnityEngine;

/// <summary>
/// A player on the court: its animator, whether it holds the ball and its action flags.
/// </summary>
public class PlayerBase : MonoBehaviour
{
    public ROLETYPE Roletype;
    public bool bOut;               //拿到球后需要出手
    public bool ActionRun;
    public bool ActionMove;
    public bool isHoldingBall;
    public bool isOnceAnimPlaying;  //单次动画播放中

    public Animator aRoleAnimator
    {
        get { return GetComponent<Animator>(); }
    }

    //持球时返回球，否则为空
    public Ball GetBallOBJ()
    {
        GameObject ball = GameObject.Find("Basketball(Clone)");
        return isHoldingBall && ball != null ? ball.GetComponent<Ball>() : null;
    }

    public void OnHoldingBall(bool holding)
    {
        isHoldingBall = holding;
    }

    public void SetOnceAnimPlayFinished(bool playing)
    {
        isOnceAnimPlaying = playing;
    }
}
