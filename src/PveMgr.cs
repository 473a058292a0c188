/*
 * Keeps shared ball state for Pve play (a holding flag, a ball anchor transform and the ball's
 * rigidbody) in one static instance, created lazily by GetInstance.
 */
using UnityEngine;

public class PveMgr 
{
	private bool _bPveHoldingBall;

	private Transform _ballInRolePos;

	private Rigidbody _basketBall;

	private static PveMgr _instance = null;

	/// <summary>
	/// Each construction overwrites the static instance, so GetInstance returns the most recently
	/// built PveMgr.
	/// </summary>
	public PveMgr()
	{
		_instance = this;
	}

	public bool PveHoldBall
	{
		get{
			return _bPveHoldingBall;
		}
		set{
			_bPveHoldingBall = value;
		}
	}

	public Transform BallInRolePos
	{
		get{
			return _ballInRolePos;
		}
		set{
			_ballInRolePos = value;
		}
	}

	public Rigidbody BasketBall
	{
		get{
			return _basketBall;
		}
		set{
			_basketBall = value;
		}
	}

	public static PveMgr GetInstance()
	{
		if(_instance == null)
		{
			_instance = new PveMgr();
		}
		return _instance;
	}
}
