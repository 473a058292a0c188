using UnityEngine;

/// <summary>
/// The basketball: its state and holder. When it hits the backboard or the rim it raises the
/// board's or its own animation event, the kind chosen from what it hit and how hard.
/// </summary>
public class Ball : MonoBehaviour
{
    public delegate void OnBackBoardAnimHandle(BACKBOARDANIMTYPE type);
    public delegate void OnBallAnimHandle(BASKETBALLANIMTYPE type);

    public static event OnBackBoardAnimHandle OnBackBoardAnim;
    public static event OnBallAnimHandle OnBallAnim;

    public EnumBasketBallState BallState;

    private Transform holdBallPlayer;
    //出手时在三分线外
    public bool isOutThreePoint;

    public Transform GetHoldBallPlayer()
    {
        return holdBallPlayer;
    }

    public void SetHoldBallPlayer(Transform player)
    {
        holdBallPlayer = player;
    }

    public void SetOutThreePointFlag(bool isOut)
    {
        isOutThreePoint = isOut;
    }

    //球粘到骨骼上，不受物理影响
    public void setBallPointState(Transform bone)
    {
        transform.parent = bone;
        transform.localPosition = Vector3.zero;
        SetPhysics(false);
    }

    //篮球动画结束，交还物理
    public void OnPveBallAnimFinish()
    {
        SetPhysics(true);
    }

    void SetPhysics(bool on)
    {
        Rigidbody body = gameObject.rigidbody;
        if (body != null)
        {
            body.isKinematic = !on;
            body.useGravity = on;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        string hitName = collision.gameObject.name;
        float speed = collision.relativeVelocity.magnitude;
        if (hitName.Contains("Backboard"))
        {
            // A ball still in a hand reaches the board in a dunk.
            BACKBOARDANIMTYPE type = BallState == EnumBasketBallState.BASKETBALL_ON_HAND ? BACKBOARDANIMTYPE.EBACKBOARD_ANIM_DUNK
                : speed >= 8f ? BACKBOARDANIMTYPE.EBACKBOARD_ANIM_HIT : BACKBOARDANIMTYPE.EBACKBOARD_ANIM_SHOT;
            if (OnBackBoardAnim != null)
            {
                OnBackBoardAnim(type);
            }
        }
        else if (hitName.Contains("Rim"))
        {
            BASKETBALLANIMTYPE type = speed >= 6f ? BASKETBALLANIMTYPE.EBASKETBALL_ANIM_JUMP
                : speed >= 3f ? BASKETBALLANIMTYPE.EBASKETBALL_ANIM_CRICKET : BASKETBALLANIMTYPE.EBASKETBALL_ANIM_MARBLES;
            if (OnBallAnim != null)
            {
                OnBallAnim(type);
            }
        }
    }
}
