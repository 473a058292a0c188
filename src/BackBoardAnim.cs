/*
 * Plays the backboard clip named by each Ball.OnBackBoardAnim event, subscribing in Start and
 * unsubscribing in OnDestroy. Each non-stand type schedules a return to the stand clip two seconds
 * later. A dunk also sets PVPManager's isPlayDunkBackBoardEffect and raises the static
 * camera-shake event.
 */
using UnityEngine;

//机制：注册球的碰撞事件相应，当球碰撞篮板时发送篮板动画事件，BackBoardAnim根据物体的名字和碰撞方向选择对应的动画资源播放

//创建球物体：将BasketBallAnim脚本绑定到创建出来的篮球空元素上
//          在篮球空元素下创建两个子对象分别为骨架和球

//创建篮板物体：将BackBoardAnim脚本绑定到创建出来的篮板元素上
//              篮板元素男扽坞创建两个子对象分别是骨架和篮板

[RequireComponent(typeof(Animation))]
public class BackBoardAnim : MonoBehaviour {
    private Animation _anim;
    //定义震动事件 代理
    public delegate void OnCamreaShakeHandle();
    //定义震动事件 事件
    public static event OnCamreaShakeHandle OnCamreaShake = null;
	// Use this for initialization
    void Start()
    {
        _anim = GetComponent<Animation>();
        Ball.OnBackBoardAnim += new Ball.OnBackBoardAnimHandle(OnBackBoardAnim);

    }

    /// <summary>
    /// 根据碰撞的方向，物体的名字播放对应的动画
    /// </summary>
    /// <param name="eBackBoardAnim"></param>
    void OnBackBoardAnim(BACKBOARDANIMTYPE eBackBoardAnim)
    {
        Debug.LogWarning(Time.time + "时开始播放篮板动画:" + eBackBoardAnim.ToString());
        switch (eBackBoardAnim)
        {
            case BACKBOARDANIMTYPE.EBACKBOARD_ANIM_SHOT: _anim.CrossFade("Anim_Backboard_Shot"); break;
            case BACKBOARDANIMTYPE.EBACKBOARD_ANIM_STAND: _anim.CrossFade("Anim_Backboard_Stand"); break;
            case BACKBOARDANIMTYPE.EBACKBOARD_ANIM_HIT: _anim.CrossFade("Anim_Backboard_Hit"); break;
            case BACKBOARDANIMTYPE.EBACKBOARD_ANIM_DUNK:
                PVPManager.GetInstance().isPlayDunkBackBoardEffect = true;
                _anim.CrossFade("Anim_Backboard_Dunk");
                if (OnCamreaShake != null) OnCamreaShake();
                break;
        }

        // Values outside the four cases play nothing yet still schedule the reset; the stand call
        // itself schedules none, which ends the cycle.
        if(eBackBoardAnim != BACKBOARDANIMTYPE.EBACKBOARD_ANIM_STAND)
            Invoke("ReSetBackBoardAnim", 2f);
    }

    void ReSetBackBoardAnim()
    {
        OnBackBoardAnim(BACKBOARDANIMTYPE.EBACKBOARD_ANIM_STAND);
    }

    void OnDestroy()
    {
        // A new delegate over the same target and method compares equal, so this removes the one
        // added in Start.
        Ball.OnBackBoardAnim -= new Ball.OnBackBoardAnimHandle(OnBackBoardAnim);
    }
}
