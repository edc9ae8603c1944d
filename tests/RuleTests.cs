/*
 * Checks the rules behind the jobs: how placement decides failing or going on, duel streaks, each
 * mode's result banner, when the tip and the rate popup appear, round times, skin offers, panel
 * return and save recovery. Several tests first change the live game config or its state, such as
 * the level list, the rate level or the play count, to reach the branch they check; others call
 * GameManager or UIManager methods directly instead of playing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void ClassicRound_PlayerAmongTheEliminatedFailsAndLeaves()
    {
        Run("tap playButton", "tap classicModeButton");
        // AI1 to AI7 each eat one of Target4 to Target10, so every AI outscores the player and the
        // player places last of eight.
        for (int i = 1; i < 8; i++) Run("touch AI" + i + "/MeshColliderDetector Target" + (i + 3));
        FinishRound();

        Assert.Equal(8, Game.playerPlacement);
        Assert.False(Game.player.isSkippedLevel);
        Assert.Contains("text completedText: 失败!", Screen);
        Assert.Contains("image rainParticle", Screen);
        Assert.Contains("button menuButton\n", Screen);
        Assert.DoesNotContain("nextLevelButton", Screen);
        Assert.Contains("[analytics] GD_Player_Dead_CLASSIC_Level1", log.ToString());
        // A failed classic round shows the rain effect and the menu button instead of the next
        // level, and removes the player.
        Assert.False(IsActive("Player"));

        Run("tap menuButton");
        PlayRound("oneLevelModeButton");
        // The rain effect isn't carried over into the next round's results.
        Assert.DoesNotContain("rainParticle", Screen);
    }

    [Fact]
    public void Duel_WonAddsToTheStreakAndEliminatesTheLoserLostEndsTheRun()
    {
        // With only the first level config left, level 2 is a duel of the player and AI1, as the
        // next check shows; clearing the offer list keeps a skin offer from covering the results.
        Game.gameConfig.levelConfigList.RemoveRange(1, 2);
        Game.gameConfig.specialOfferLevelIdList.Clear();
        PlayRound("classicModeButton");
        Run("tap nextLevelButton");
        Assert.Equal(new[] { "Player", "AI1" }, Game.snakeList.Select(x => x.snakeName));
        FinishRound();

        Assert.Equal(1, Game.tempWinStreak);
        Assert.Contains("text nextLevelText: NEXT DUEL", Screen);
        Assert.Contains("text versusWinsText: 1", Screen);
        Assert.False(IsActive("AI1"));

        // AI2 scores in the second duel, so the player loses: the streak stays at 1 and only the
        // menu button remains.
        Run("tap nextLevelButton", "touch AI2/MeshColliderDetector Target7");
        FinishRound();
        Assert.False(Game.player.isSkippedLevel);
        Assert.Equal(1, Game.tempWinStreak);
        Assert.Contains("button menuButton\n", Screen);
    }

    [Fact]
    public void ResultScreen_ShowsTheShareInFreeModeAndThePlacementInOneLevelMode()
    {
        Run("tap playButton", "tap freeModeButton", "touch Head Player/BodyPart11");
        FinishRound();
        // Free mode shows a percentage where the classic mode shows the level.
        Assert.Contains("text bannerLevelText: 30.0%", Screen);
        Assert.Contains("button menuButton\n", Screen);
        Run("tap menuButton");
        Assert.StartsWith("[Main]", Screen);

        Run("tap playButton", "tap oneLevelModeButton", "touch AI3/MeshColliderDetector Target8");
        FinishRound();
        // One-level mode shows the player's placement; AI3's point puts the player second.
        Assert.Contains("text bannerLevelText: 第2名", Screen);
        Assert.False(Game.player.isSkippedLevel);
        // One-level results open the rate popup; closing it leaves the menu button.
        Run("tap closeButton");
        Assert.Contains("button menuButton\n", Screen);
    }

    [Fact]
    public void TipBanner_IsListedOnlyOnClassicResultsBeforeTheLastLevel()
    {
        PlayRound("classicModeButton");
        Assert.Contains("text tipText: 2 级 对抗模式!", Screen);

        Run("tap giveUpButton");
        PlayRound("oneLevelModeButton");
        Assert.DoesNotContain("tipText", Screen);
    }

    [Fact]
    public void RatePopup_OpensOnClassicResultsFromItsLevelAndOnOneLevelResults()
    {
        // Lowering the rate level to 1 lets the first classic result open the popup.
        Game.gameConfig.ratePopupShowLevel = 1;
        PlayRound("classicModeButton");
        Assert.Contains("[Rate] popup", Screen);

        Run("tap closeButton", "tap giveUpButton");
        // The popup records in PlayerPrefs that it was shown, so the flag is cleared before the
        // one-level round.
        PlayerPrefs.SetInt("RatePopUpShowed", 0);
        PlayRound("oneLevelModeButton");
        Assert.Contains("[Rate] popup", Screen);
    }

    [Fact]
    public void GetCurrentLevelRoundTime_TakesEachModesTime()
    {
        Game.gameConfig.freeModeRoundTime = 11;
        Game.gameConfig.oneLevelModeRoundTime = 12;
        Game.gameConfig.versusModeRoundTime = 13;

        Game.gameType = GameManager.GameType.FREE_MODE;
        Assert.Equal(11f, Game.GetCurrentLevelRoundTime());
        Game.gameType = GameManager.GameType.ONE_LEVEL_MODE;
        Assert.Equal(12f, Game.GetCurrentLevelRoundTime());
        Game.gameType = GameManager.GameType.CLASSIC;
        Game.currentLevelCount = 2;
        // Classic level 2 takes its time from its level config, here 60.
        Assert.Equal(60f, Game.GetCurrentLevelRoundTime());
        Game.currentLevelCount = 4;
        // Level 4 lies past the configured levels and takes the versus time.
        Assert.Equal(13f, Game.GetCurrentLevelRoundTime());
    }

    [Fact]
    public void GetUnlockedSkin_OffersALockedSkinOnlyAtSpecialOfferPoints()
    {
        Game.gameType = GameManager.GameType.CLASSIC;
        Game.currentLevelCount = 2;
        // Classic level 2 is an offer point, level 3 isn't; in free mode play count 6 is one and 7
        // isn't.
        Assert.DoesNotContain(Game.GetUnlockedSkin().UUID, SaveManager.Instance.state.unlockedSkinUUIDs);
        Game.currentLevelCount = 3;
        Assert.Null(Game.GetUnlockedSkin());

        Game.gameType = GameManager.GameType.FREE_MODE;
        Game.playCount = 6;
        Assert.NotNull(Game.GetUnlockedSkin());
        Game.playCount = 7;
        Assert.Null(Game.GetUnlockedSkin());

        Game.playCount = 6;
        SaveManager.Instance.state.unlockedSkinUUIDs.AddRange(Game.skinsList.Select(x => x.UUID));
        // With every skin unlocked there is nothing to offer, even at an offer point.
        Assert.Null(Game.GetUnlockedSkin());
    }

    [Fact]
    public void UIManager_PopupReturnsWithoutReenablingThePanelUnderItAndAPanelReturnsToTheOneBefore()
    {
        PlayRound("freeModeButton");
        Transform banner = UIManager.Instance.timeOutPanel.completedText.transform;
        // The rate popup opened over the results leaves them shown, with their buttons untappable.
        UIManager.Instance.ShowPanel(Panel.Type.Rate, false, false);
        Assert.Contains("[Rate] popup", Screen);
        Assert.Contains("button menuButton (cannot tap)", Screen);

        Run("tap closeButton");
        Assert.StartsWith("[TimeOut]", Screen);
        Assert.DoesNotContain("[Rate]", Screen);
        // The banner's scale back at one shows the results panel wasn't shown afresh when the
        // popup closed.
        Assert.Equal(Vector3.one, banner.localScale);

        Run("tap menuButton", "tap changeSkinButton");
        // From the skins panel, returning goes back to the main menu it was opened from.
        UIManager.Instance.ReturnToPreviousPanel();
        Assert.StartsWith("[Main]", Screen);
    }

    [Fact]
    public void SaveManager_StartsANewStateOnTheFirstSkinWithNoSaveOrABrokenOne()
    {
        Assert.Equal("skin-1", SaveManager.Instance.state.selectedSkinUUID);
        // A game with no save starts on skin-1, the only unlocked skin.
        Assert.Equal(new[] { "skin-1" }, SaveManager.Instance.state.unlockedSkinUUIDs);

        // A save that can't be read gives a new state, with no badge equipped (-1).
        PlayerPrefs.SetString("SaveState", "broken");
        SaveManager.Instance.state = null;
        SaveManager.Instance.Load();
        Assert.Equal("skin-1", SaveManager.Instance.state.selectedSkinUUID);
        Assert.Equal(-1, SaveManager.Instance.state.equippedBadgeIndex);
    }

    [Fact]
    public void HeadTrigger_ChecksAFarBodyPartWithinTheWindow()
    {
        // Unlike BodyPart6, touching the far BodyPart8 straight after BodyPart3 eats the first
        // three targets at once and leaves the fourth.
        Run("tap playButton", "tap freeModeButton", "touch Head Player/BodyPart3", "touch Head Player/BodyPart8");

        Assert.True(Game.targetList.Take(3).All(x => x.isEaten));
        Assert.False(Game.targetList[3].isEaten);
    }

    [Fact]
    public void TimeOutPanel_ParticleStackShowsTheEffectUnderThePoppedOneAndTurnsTheCameraOffWhenEmpty()
    {
        TimeOutPanel timeOut = UIManager.Instance.timeOutPanel;
        Transform camera = timeOut.transform.Find("particleCameraObject");
        GameObject star = camera.Find("starParticle").gameObject, rain = camera.Find("rainParticle").gameObject;

        // The effects form a stack: opening Rain hides Star, and closing Rain shows Star again.
        timeOut.OpenParticle(TimeOutPanel.ParticleType.Star);
        timeOut.OpenParticle(TimeOutPanel.ParticleType.Rain);
        Assert.True(rain.activeSelf && !star.activeSelf);
        timeOut.CloseCurrentParticle();
        Assert.True(star.activeSelf && !rain.activeSelf);
        timeOut.CloseCurrentParticle();
        // Closing the last effect turns off the particle camera too.
        Assert.False(camera.gameObject.activeSelf || star.activeSelf);
    }
}
