/*
 * Tests the choose-card item against position training. Card loads the item prefab, makes an
 * instance under UI Root named after the id, and fills it with SetCardInfo. Clicking a card adds
 * or removes its id in PosTrainingMgr's selected list and changes the growth values.
 * PosTrainingMgr is a singleton, so its state carries from one click to the next within a test.
 */
using UnityEngine;
using Xunit;

public class CardChooseTests : GameTest
{
    public CardChooseTests()
    {
        Load("MainUI");
        // Players 500 (Jay Walker, 100 exp), 501 (Max Power, 300), 502 (Tim Lane, 50); position 1
        // trained at level 1, position 2 at level 20 (the team level).
        Role(3, 1001, 5, null, null, 0, 0, (byte)1, (byte)1, (ushort)1, 0u, (byte)2, (ushort)20, 0u);
    }

    ChooseCardItem Card(ulong id)
    {
        // Run waits for the bundle to load before GetUIObject takes the prefab from it.
        Run(AssetsManager.LoadAssetBundle("ChooseCardItem", "sceneUI/MainUI/ChooseCardItem.unity3d"));
        GameObject card = Object.Instantiate(AssetsManager.GetInstance().GetUIObject("ChooseCardItem")) as GameObject;
        card.name = "Card" + id;
        card.transform.parent = Find("UI Root").transform;
        card.SetActive(true);
        card.GetComponent<ChooseCardItem>().SetCardInfo(id, null);
        return card.GetComponent<ChooseCardItem>();
    }

    [Fact]
    public void PickedCardsFeedTheTrainedPositionsGrowth()
    {
        ChooseCardItem first = Card(500), second = Card(501);
        // Id 0 has no player, which leaves its name label empty; that is the trailing space in the
        // name assertion.
        Card(0);
        // Waits for card 501's head sprite so the card info has arrived before the names are read.
        StepUntil(() => Find("UI Root/Card501/HeadImage").GetComponent<UISprite>().spriteName == "5002");
        Assert.Equal("[3b9cff]Jay Walker[-] [ff8a00]Max Power[-] ", Label("UI Root/Card500/Name") + " " + Label("UI Root/Card501/Name") + " " + Label("UI Root/Card0/Name"));
        PosTrainingMgr training = PosTrainingMgr.GetInstance();
        UICamera.Click(first.gameObject);
        UICamera.Click(second.gameObject);
        // growExp 400 is 100 + 300, the experience of the two picked players.
        Assert.Equal("500,501 400 3 True 2", string.Join(",", training.m_selectedCardList) + " " + training.growExp + " " + training.growLevel
                     + " " + Find("UI Root/Card501/SelectedBox").activeSelf + " " + GuideDataManager.GetInstance().curGuideStep);
        // isClick is cleared so the next click counts. Deselecting 500 drops growExp to 300,
        // stores 500 as m_curSelectCardId and sets isClick again.
        training.isClick = false;
        UICamera.Click(first.gameObject);
        Assert.Equal("501 300 3 500 True False 2", string.Join(",", training.m_selectedCardList) + " " + training.growExp + " " + training.growLevel
                     + " " + training.m_curSelectCardId + " " + training.isClick + " " + first.BSelected + " " + GuideDataManager.GetInstance().curGuideStep);
        // ResetCardItem clears only the card's own selection and box. The manager still holds one
        // selected id.
        second.ResetCardItem();
        Assert.False(second.BSelected || Find("UI Root/Card501/SelectedBox").activeSelf);
        Assert.Single(training.m_selectedCardList);
    }

    [Fact]
    public void APositionAtTheTeamLevelRefusesCards()
    {
        // Only one argument differs from the constructor's role, 1 becomes 2. With it, a click
        // must be refused with an OK-only prompt and select nothing.
        Role(3, 1001, 5, null, null, 0, 0, (byte)2, (byte)1, (ushort)1, 0u, (byte)2, (ushort)20, 0u);
        ChooseCardItem card = Card(500);
        UICamera.Click(card.gameObject);
        StepUntil(() => Prompt() != null);
        Assert.Equal("The position has reached the team level|OK|False", Label("PromptBoxUI/Lb_Msg") + "|" + Label("PromptBoxUI/Btn_Determine/Label")
                     + "|" + Find("PromptBoxUI/Btn_Cancel").activeSelf);
        Assert.Empty(PosTrainingMgr.GetInstance().m_selectedCardList);
        Assert.False(card.BSelected || PosTrainingMgr.GetInstance().isClick);
    }
}
