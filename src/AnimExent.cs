/*
 * Animation callbacks for one player that move the shared basketball between players and keep its
 * state in step. Pick, rebound and steal each find the ball object by name. Each one gives up and
 * sets a fallback IsAnimState when the ball is missing or not in the state it needs. Otherwise it
 * parents the ball to the Bone01 child, turns off the ball's physics, records this transform as
 * holder and tells PlayerBase it holds the ball. A shot marks the ball as left hand, and the
 * finish callbacks clear PlayerBase's once-animation flag.
 */
using UnityEngine;

public class AnimExent : MonoBehaviour {
    /// <summary>
    /// Cached in Start and read only by OnCallBallFinishAnim; the other callbacks reach the
    /// Animator through PlayerBase.aRoleAnimator or GetComponent.
    /// </summary>
    private Animator _aRoleAnim;
	// Use this for initialization
	void Start () {
        _aRoleAnim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnCallBallFinishAnim(string sAnimName)
    {
        // Only the clip name n_steal_right clears IsStealStart; any other name just logs and
        // leaves that bool as it was.
        if (sAnimName.Equals("n_steal_right"))
        {
            _aRoleAnim.SetBool("IsStealStart", false);
        }
        Debug.Log("播放动画结束");
    }
    private void OnShotBall()
    {
        Debug.Log("投篮 球脱手");
        // The state becomes BASKETBALL_LEAVE_HAND only when PlayerBase reports a ball, but
        // OnHoldingBall(false) runs either way; OnMoveActionEnd also ends here.
        Ball ballObj = transform.GetComponent<PlayerBase>().GetBallOBJ();
        if (ballObj != null)
        {
            ballObj.BallState = EnumBasketBallState.BASKETBALL_LEAVE_HAND;
        }
        transform.GetComponent<PlayerBase>().OnHoldingBall(false);
    }

    private void OnPickBall()
    {
        GameObject obj = GameObject.Find("Basketball(Clone)");
        if (obj == null)
        {
            Debug.Log("未找到篮球对象");
            return;
        }
        Debug.Log("Onpickball找到篮球");
        Debug.Log("onpickball= " + transform.name);
        // A ball already in BASKETBALL_ON_HAND counts as held by someone, possibly this player, so
        // the picker goes to RCS_EXECUTE_WAIT_ONE and takes nothing.
        if (obj.transform.GetComponent<Ball>().BallState == EnumBasketBallState.BASKETBALL_ON_HAND)
        {
            transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_EXECUTE_WAIT_ONE);
            return;
        }
        obj.transform.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
        
        //将球粘在玩家手上
        obj.transform.parent = transform.FindChild("Bone01");
        obj.rigidbody.isKinematic = true;
        obj.rigidbody.useGravity = false;
        // Kinematic, gravity off, parented to Bone01 and zeroed locally, the ball rides the bone's
        // origin as the hand animates; if Bone01 is not a direct child, the parent becomes null
        // and the zero position is the world origin.
        obj.transform.localPosition = new Vector3(0, 0, 0);


        Ball ballOBJ = obj.transform.GetComponent<Ball>();
        if (ballOBJ != null)
        {
            // Holder and out-three-point flag change only when the ball comes from a different
            // holder or none; re-taking one's own ball leaves the flag as it was.
            if (ballOBJ.GetHoldBallPlayer() != this.transform)
            {
                ballOBJ.SetOutThreePointFlag(true);
                ballOBJ.SetHoldBallPlayer(this.transform);
                Debug.Log("set out Three Point2");
            }
        }
      

        transform.GetComponent<PlayerBase>().OnHoldingBall(true);//设置拿到手球的状态

        transform.GetComponent<PlayerBase>().bOut = true;

    }

    /// <summary>
    /// Same attach steps as OnPickBall, but the missing-ball and already-held cases both send the
    /// player to RCS_BOARD_PREPARE_BALL, and here BallState is set to held only after the holder is
    /// recorded.
    /// </summary>
    private void OnReboundBall()
    {
        GameObject obj = GameObject.Find("Basketball(Clone)");
        if (obj == null)
        {
            Debug.Log("未找到篮球对象");
            transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_BOARD_PREPARE_BALL); 
            return;
        }
        Debug.Log("OnReboundBall找到篮球");

        if (obj.transform.GetComponent<Ball>().BallState == EnumBasketBallState.BASKETBALL_ON_HAND)
        {
            transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_BOARD_PREPARE_BALL);
            return;
        }

        obj.transform.parent = transform.FindChild("Bone01");
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.rigidbody.isKinematic = true;
        obj.rigidbody.useGravity = false;

    

        Ball ballOBJ = obj.transform.GetComponent<Ball>();
        if (ballOBJ != null)
        {
            if (ballOBJ.GetHoldBallPlayer() != this.transform)
            {
                ballOBJ.SetOutThreePointFlag(true);
                ballOBJ.SetHoldBallPlayer(this.transform);
                Debug.Log("set out Three Point2");
            }
        }

        obj.transform.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
        transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RLRT_REBOUND_HOLD_HIGH);

        transform.GetComponent<PlayerBase>().OnHoldingBall(true);//设置拿到手球的状态

        transform.GetComponent<PlayerBase>().bOut = true;
    }

    /// <summary>
    /// 拿球动作完成后调用改函数，优化
    /// </summary>
    private void OnPickBallFinish()
    {
        transform.GetComponent<PlayerBase>().SetOnceAnimPlayFinished(false);
    }

    /// <summary>
    /// 判断帧事件当前是否有球大范围
    /// </summary>
    private void IsCanPickUpBall()
    {

    }
    private void OnShotFinish()
    {
        // NPC roles return to RCS_WAIT after a shot; other role types keep their IsAnimState, and
        // every role clears the once-animation flag.
        if (transform.GetComponent<PlayerBase>().Roletype == ROLETYPE.eroletype_npc)
        {
            transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_WAIT);
        }
        transform.GetComponent<PlayerBase>().SetOnceAnimPlayFinished(false);
    }
    private void OnReboundFinish()
    {
        transform.GetComponent<PlayerBase>().SetOnceAnimPlayFinished(false);
    }
    private void OnStealFinish()
    {
        GameObject obj = GameObject.Find("Basketball(Clone)");
        if (obj == null)
        {
            Debug.Log("未找到篮球对象");
            transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_STEAL_FAIL);
            return;
        }

        // A steal succeeds only when the ball exists and is held; a loose or missing ball gives
        // RCS_STEAL_FAIL.
        if (obj.transform.GetComponent<Ball>().BallState != EnumBasketBallState.BASKETBALL_ON_HAND)
        {
            transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_STEAL_FAIL);
            return;
        }

        // The previous holder is read, told it lost the ball and set to RCS_STEAL_BY_TACKLE before
        // SetHoldBallPlayer below replaces it; after that call GetHoldBallPlayer returns this
        // player instead.
        obj.transform.GetComponent<Ball>().GetHoldBallPlayer().transform.GetComponent<PlayerBase>().OnHoldingBall(false);
        obj.transform.GetComponent<Ball>().GetHoldBallPlayer().transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_STEAL_BY_TACKLE);
        //将球粘在玩家手上
        obj.transform.parent = transform.FindChild("Bone01");
        obj.rigidbody.isKinematic = true;
        obj.rigidbody.useGravity = false;
        obj.transform.localPosition = new Vector3(0, 0, 0);

        Ball ballOBJ = obj.transform.GetComponent<Ball>();
        if (ballOBJ != null)
        {
            if (ballOBJ.GetHoldBallPlayer() != this.transform)
            {
                ballOBJ.SetOutThreePointFlag(true);
                ballOBJ.SetHoldBallPlayer(this.transform);
                Debug.Log("set out Three Point2");
            }
        }


        obj.transform.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
        transform.GetComponent<PlayerBase>().aRoleAnimator.SetInteger("IsAnimState", (int)ROLEANIMSTATE.RCS_STEAL_SUCC);

        transform.GetComponent<PlayerBase>().OnHoldingBall(true);//设置拿到手球的状态

        transform.GetComponent<PlayerBase>().bOut = true;
    }

    private void OnDunkFinish()
    {
        transform.GetComponent<Animator>().SetInteger("iDunk", (int)DunkType.NONE);//扣篮动作
        transform.GetComponent<Animator>().SetInteger("iDunk", (int)DunkType.ROLE_USEPATH);
    }

    private void OnMoveActionBegin()
    {
               
        Debug.Log("当前角色位置：(" +transform.position.x+","+transform.position.y+","+transform.position.z+")");
        // Starting a move action clears ActionRun so the run and move flags are not both set by
        // this callback.
        transform.GetComponent<PlayerBase>().ActionRun = false;
        transform.GetComponent<PlayerBase>().ActionMove = true;
    }

    private void OnMoveActionEnd()
    {
        transform.GetComponent<PlayerBase>().ActionMove = false;
        // Ending a move action also releases the ball through OnShotBall.
        OnShotBall();
    }

    private void OnActionRunBegin()
    {
        transform.GetComponent<PlayerBase>().ActionRun = true;
    }
}
