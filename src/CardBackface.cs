/*
 * Turns a card's child "Backface" sprite into a card back while the card is rotated away from the
 * viewer, and restores its front sprite when it turns back. Update checks the Y angle each frame
 * while IsActive is true, and isInBackface makes each swap happen once per crossing.
 * CardMoveFinished passes an animation-finished callback on to the scene's SelectionCardUI.
 */
using UnityEngine;

public class CardBackface : MonoBehaviour 
{
	public EPLAYERQUALITY cardPlayerQuality;
	
	private ulong cardPlayerId;
	private SelectionCardUI selectionCardUI;
	
	private UISprite backfaceTexture = null;
	
	private bool isInBackface = false;
    private bool isActive = true;	
    
	/// <summary>
	/// Taken from the sprite in Start and written back whenever the card faces front again.
	/// </summary>
	private string lastBackfaceSprite = null;
	
	private int forwardDepth = 0;
	private int backwardDepth = 26;

	/// <summary>
	/// 判断卡牌是否为活动状态
	/// </summary>
	/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
	public bool IsActive {
		get {
			return isActive;
		}
		set {
			isActive = value;
		}
	}
	
	public ulong CardPlayerId {
		get {
			return cardPlayerId;
		}
		set {
			cardPlayerId = value;
		}
	}

	public int ForwardDepth {
		get {
			return forwardDepth;
		}
		set {
			forwardDepth = value;
		}
	}

	public int BackwardDepth {
		get {
			return backwardDepth;
		}
		set {
			backwardDepth = value;
		}
	}
	
	void Start()
	{
		backfaceTexture = transform.FindChild ("Backface").GetComponent<UISprite>();

        GameObject selectionCardUIObject = GameObject.Find ("CardSelectUI");
		// selectionCardUI stays null when the scene has no object named CardSelectUI.
		if (selectionCardUIObject != null) {
			selectionCardUI = selectionCardUIObject.GetComponent<SelectionCardUI>();	
		}
		
		lastBackfaceSprite = backfaceTexture.spriteName;
	}
	
	void Update()
	{
		if (isActive) {
			// Unity reports eulerAngles.y in the range 0 to 360. So 180 counts as the back side,
			// while 300 or 45 count as the front.
			if ((transform.eulerAngles.y >= 90f) && (transform.eulerAngles.y <= 270f)) {
				
				if (!isInBackface) {
					isInBackface = true;
					
					backfaceTexture.depth = backwardDepth;
				    backfaceTexture.atlas = AssetsManager.GetInstance().GetUIAtlas("CardFrameUIAtlas");
                    backfaceTexture.spriteName = "card_Back";
					
					backfaceTexture.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				}
			} else {
				if (isInBackface) {
					isInBackface = false;

					backfaceTexture.depth = forwardDepth;
				    // The front atlas depends on quality: polar cards use CardFrameUIAtlas and all
				    // others use CardUIAtlas.
				    if (cardPlayerQuality == EPLAYERQUALITY.eplayerquality_polar)
				    {
				    	backfaceTexture.atlas = AssetsManager.GetInstance().GetUIAtlas("CardFrameUIAtlas");
				    }
				    else
				    {
				    	backfaceTexture.atlas = AssetsManager.GetInstance().GetUIAtlas("CardUIAtlas");			
				    }
				        
				    backfaceTexture.spriteName = lastBackfaceSprite;

					backfaceTexture.transform.localRotation = Quaternion.Euler (Vector3.zero);
				}
			}
		}
	}
	
	//卡牌动画播放完成回调函数
	public void CardMoveFinished()
	{
		//通知卡牌的动画播放完成了
		selectionCardUI.CardMoveFinished();

		//播放完当前卡牌回调之后进行卡牌个数的加1操作
		selectionCardUI.AddIndexNum();
		
		//进行+10卡牌的动画过渡效果
		selectionCardUI.SetTenCardTenMove();
	}
}
