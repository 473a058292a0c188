using UnityEngine;

/// <summary>
/// The card draw screen on "CardSelectUI": the state its cards' animation callbacks change.
/// </summary>
public class SelectionCardUI : UIRootControl
{
    public bool isTenCard;              //十连抽
    public bool isCardMoveFinished;
    public int curIndexNum;             //已展示的卡牌数
    public bool isTenCardMove;          //下一张卡牌开始移动

    public void CardMoveFinished()
    {
        isCardMoveFinished = true;
    }

    public void AddIndexNum()
    {
        curIndexNum++;
    }

    //十连抽时，未展示完则移动下一张
    public void SetTenCardTenMove()
    {
        isTenCardMove = isTenCard && curIndexNum < 10;
    }
}
