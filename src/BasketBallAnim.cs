/*
 * Plays a basketball animation chosen by each Ball.OnBallAnim event and, once its clip length has
 * passed, hands the ball back to Ball. The ball is looked up once in Start by the name Basketball;
 * if it is absent then, every event only logs and returns. Before the clip, the ball is set to
 * BASKETBALL_REBOUND and given the Bone10 child as its point. Afterwards it is unparented and
 * OnPveBallAnimFinish runs.
 */
using UnityEngine;

//机制：注册球的碰撞事件相应，当球碰撞篮板时发送篮板动画事件，BackBoardAnim根据物体的名字和碰撞方向选择对应的动画资源播放

//创建球物体：将BasketBallAnim脚本绑定到创建出来的篮球空元素上
//          在篮球空元素下创建两个子对象分别为骨架和球

//创建篮板物体：将BackBoardAnim脚本绑定到创建出来的篮板元素上
//              篮板元素男扽坞创建两个子对象分别是骨架和篮板

[RequireComponent(typeof(Animation))]
public class BasketBallAnim : MonoBehaviour
{
    private Animation _anim_ball;

    private GameObject _Ball;

	// Use this for initialization
    void Start()
    {
        _anim_ball = GetComponent<Animation>();
        Ball.OnBallAnim += new Ball.OnBallAnimHandle(OnBallAnim);
        _Ball = GameObject.Find("Basketball");
    }

    /// <summary>
    /// 根据碰撞的方向，物体的名字播放对应的动画
    /// </summary>
    /// <param name="eBallAnim"></param>
    void OnBallAnim(BASKETBALLANIMTYPE eBallAnim)
    {
        Debug.Log("开始播放篮球动画");
        
        if (_Ball == null)
        {
            Debug.Log("当前对象未找到篮球");
            return;
        }

        Transform leaveState = transform.FindChild("Bone10");
        // A missing Bone10 child skips the point setup, but the clip still plays.
        if (leaveState != null)
        {
            Debug.Log("篮球动画父节点存在");
            _Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_REBOUND;

            _Ball.GetComponent<Ball>().setBallPointState(leaveState);
        }
        
        switch (eBallAnim)
        {
            case BASKETBALLANIMTYPE.EBASKETBALL_ANIM_CRICKET:
                _anim_ball.CrossFade("Anim_Basketball_Cricket", 0.1f);
                // The delay is the clip's length in seconds from its AnimationState, so the finish
                // step follows the clip's end rather than the 0.1 s cross-fade.
                Invoke("OnAnimationFinished", _anim_ball["Anim_Basketball_Cricket"].length);
                break;
            case BASKETBALLANIMTYPE.EBASKETBALL_ANIM_JUMP:
                _anim_ball.CrossFade("Anim_Basketball_Jump", 0.1f);
                Invoke("OnAnimationFinished", _anim_ball["Anim_Basketball_Jump"].length);
                break;
            case BASKETBALLANIMTYPE.EBASKETBALL_ANIM_MARBLES:
                _anim_ball.CrossFade("Anim_Basketball_Marbles", 0.1f);
                Invoke("OnAnimationFinished", _anim_ball["Anim_Basketball_Marbles"].length);
                break;
            // Types without a clip skip the delay and finish at once.
            default: OnAnimationFinished(); break;
        }

    }

    /// <summary>
    /// 播放完后需要做的一些事
    /// </summary>
    void OnAnimationFinished()
    {
        Debug.Log("播放篮球动画结束！！");
        _Ball.transform.parent = null;
        _Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_REBOUND;
        _Ball.GetComponent<Ball>().OnPveBallAnimFinish();
    }

    void OnDestroy()
    {
        Ball.OnBallAnim -= new Ball.OnBallAnimHandle(OnBallAnim);
    }
}
