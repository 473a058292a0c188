/*
 * Tests the PVP scene's players, ball, backboard and ball rig by sending their handler messages
 * directly and checking animator state, ball ownership and the clip that plays. Ball, Player and
 * State look objects up by name on every call, so they always see the current scene. Hit fakes a
 * collision on the ball with a downward relative speed. All steps in a test share one ball, so
 * each result depends on who held it before.
 */
using UnityEngine;
using Xunit;

public class CourtTests : GameTest
{
    public CourtTests()
    {
        EngineHost.LoadScene("PVPScene");
        EngineHost.Step();
    }

    static Ball Ball(string name = "Basketball(Clone)") { return Find(name).GetComponent<Ball>(); }
    static PlayerBase Player(string name) { return Find(name).GetComponent<PlayerBase>(); }
    /// <summary>
    /// Reads the animator's IsAnimState integer. The tests compare whatever values the handlers set
    /// there.
    /// </summary>
    static int State(string player) { return Player(player).aRoleAnimator.GetInteger("IsAnimState"); }

    static void Hit(string hit, float speed)
    {
        // Only the y part of relativeVelocity is set, to -speed. speed picks the hit strength, for
        // example 3 or 9 on the backboard.
        Find("Basketball(Clone)").SendMessage("OnCollisionEnter", new Collision { gameObject = Find(hit), relativeVelocity = new Vector3(0, -speed, 0) });
    }

    [Fact]
    public void AnimationEventsHandTheBallOverAndEndTheActions()
    {
        Find("Player1").SendMessage("OnPickBall");
        Ball ball = Ball();
        Assert.Same(Find("Player1/Bone01").transform, ball.transform.parent);
        Assert.True(ball.BallState == EnumBasketBallState.BASKETBALL_ON_HAND && ball.GetComponent<Rigidbody>().isKinematic && !ball.GetComponent<Rigidbody>().useGravity);
        Assert.True(Player("Player1").isHoldingBall && Player("Player1").bOut && ball.isOutThreePoint);
        // A steal moves the ball to Player2 and leaves Player1 at state 5 and Player2 at state 6.
        Find("Player2").SendMessage("OnStealFinish");
        Assert.Equal("5 6 Player2", State("Player1") + " " + State("Player2") + " " + ball.GetHoldBallPlayer().name);
        Assert.False(Player("Player1").isHoldingBall);
        Find("Player2").SendMessage("OnMoveActionBegin");
        Assert.True(Player("Player2").ActionMove && !Player("Player2").ActionRun);
        // Ending the move action lets go of the ball. It becomes BASKETBALL_LEAVE_HAND and Player2
        // no longer holds it.
        Find("Player2").SendMessage("OnMoveActionEnd");
        Assert.Equal(EnumBasketBallState.BASKETBALL_LEAVE_HAND, ball.BallState);
        Assert.False(Player("Player2").ActionMove || Player("Player2").isHoldingBall);
        Find("Player2").SendMessage("OnActionRunBegin");
        Assert.True(Player("Player2").ActionRun);
        // The loose ball is taken back by Player1 on the rebound, which sets state 3.
        Find("Player1").SendMessage("OnReboundBall");
        Assert.Equal(3, State("Player1"));
        Assert.Same(Find("Player1").transform, ball.GetHoldBallPlayer());
        // The NPC role type and the once-animation flag are set first, so the shot finish can be
        // seen to clear the flag and reset the state to 0.
        Player("Player2").isOnceAnimPlaying = true;
        Player("Player2").Roletype = ROLETYPE.eroletype_npc;
        Find("Player2").SendMessage("OnShotFinish");
        Assert.Equal("0 False", State("Player2") + " " + Player("Player2").isOnceAnimPlaying);
        Find("Player2").SendMessage("OnDunkFinish");
        Assert.Equal((int)DunkType.ROLE_USEPATH, Player("Player2").aRoleAnimator.GetInteger("iDunk"));
    }

    [Fact]
    public void AHeldOrMissingBallLeavesThePlayerWaiting()
    {
        Find("Player1").SendMessage("OnPickBall");
        Find("Player2").SendMessage("OnPickBall");
        // A rebound against a ball Player1 already holds sets Player2 to state 2 and leaves the
        // ball where it is.
        Find("Player2").SendMessage("OnReboundBall");
        Assert.Equal("2 Player1", State("Player2") + " " + Ball().GetHoldBallPlayer().name);
        Find("Player1").SendMessage("OnShotBall");
        Find("Player2").SendMessage("OnStealFinish");
        Assert.Equal(4, State("Player2"));
        // With the ball inactive, a pick leaves Player2 at 4 and a rebound sets Player1 to 2, the
        // same value as a rebound against a held ball.
        Find("Basketball(Clone)").SetActive(false);
        Find("Player2").SendMessage("OnPickBall");
        Find("Player1").SendMessage("OnReboundBall");
        Assert.Equal("4 2", State("Player2") + " " + State("Player1"));
        Find("Player1").SendMessage("OnStealFinish");
        Assert.Equal(4, State("Player1"));
    }

    [Fact]
    public void BackboardPlaysEachHitAndStandsAgainTwoSecondsLater()
    {
        Animation board = Find("Backboard").GetComponent<Animation>();
        int shakes = 0;
        BackBoardAnim.OnCamreaShake += delegate() { shakes++; };
        // Speed 3 plays the Shot clip. Stand follows two seconds later: the board is still on Shot
        // at 1.9 s and on Stand at 2.1 s.
        Hit("Backboard", 3);
        Assert.Equal("Anim_Backboard_Shot", board.playing);
        EngineHost.StepSeconds(1.9f);
        Assert.Equal("Anim_Backboard_Shot", board.playing);
        EngineHost.StepSeconds(0.2f);
        Assert.Equal("Anim_Backboard_Stand", board.playing);
        // A harder hit at speed 9 plays Hit instead.
        Hit("Backboard", 9);
        Assert.Equal("Anim_Backboard_Hit", board.playing);
        // With the ball held, a speed-3 hit plays Dunk, raises OnCamreaShake once and sets the
        // dunk effect flag.
        Find("Player1").SendMessage("OnPickBall");
        Hit("Backboard", 3);
        Assert.Equal("Anim_Backboard_Dunk 1", board.playing + " " + shakes);
        Assert.True(PVPManager.GetInstance().isPlayDunkBackBoardEffect);
        // Destroy takes effect on the next step. After that, a hit on another object must not
        // raise another shake.
        Object.Destroy(Find("Backboard"));
        EngineHost.Step();
        new GameObject("BackboardFrame");
        Hit("BackboardFrame", 3);
        Assert.Equal(1, shakes);
    }

    [Fact]
    public void BallClipsCarryTheBallOnTheRigUntilTheyEnd()
    {
        Animation rig = Find("BallAnim").GetComponent<Animation>();
        // The clip is shortened to 0.5 s, so the ball is still parented at 0.4 s and released by
        // 0.6 s.
        rig["Anim_Basketball_Cricket"].length = 0.5f;
        // A speed-4 rim hit plays Cricket, puts the ball under Bone10 and marks it
        // BASKETBALL_REBOUND.
        Hit("Rim", 4);
        Ball ball = Ball("Basketball");
        Assert.Equal("Anim_Basketball_Cricket Bone10 BASKETBALL_REBOUND", rig.playing + " " + ball.transform.parent.name + " " + ball.BallState);
        EngineHost.StepSeconds(0.4f);
        Assert.NotNull(ball.transform.parent);
        EngineHost.StepSeconds(0.2f);
        Assert.Null(ball.transform.parent);
        Hit("Rim", 1);
        Assert.Equal("Anim_Basketball_Marbles", rig.playing);
        // An OnBallAnim message with the value 9 must leave the released ball without a parent.
        Find("BallAnim").SendMessage("OnBallAnim", (BASKETBALLANIMTYPE)9);
        Assert.Null(ball.transform.parent);
    }
}
