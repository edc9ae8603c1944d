/*
 * Drives the game through the host as a player would, by tapping, typing, touching colliders and
 * waiting, and then checks the screen text, the shared log, the saved PlayerPrefs and the
 * singletons' state. Each test starts from a fresh game with its own save file; Restart starts the
 * game again on that same file, which is how the tests check that a choice survives a restart.
 * Most tests reach the state they need by replaying steps such as playing a whole round, so they
 * depend on the host's timing and on the remote config the game loads at start.
 */
using System.Linq;
using DalraVo.TransportLayer.Development;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, run from its start in the example host.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Start_OpensTheMainMenuWithTheSavedChoicesAndTheRemoteConfig()
    {
        // The choices are written into the in-memory state and saved before the restart, so the
        // main menu can only show them if it reads them back from PlayerPrefs.
        SaveManager.Instance.state.selectedSkinUUID = "skin-3";
        SaveManager.Instance.state.isActiveVibration = false;
        SaveManager.Instance.state.equippedBadgeIndex = 1;
        SaveManager.Instance.Save();
        Run("type nameInputField Ann");
        // With the instance cleared, the last assertion can only pass if starting again creates
        // and initializes a new notification manager.
        NotificationManager.Instance = null;

        Restart();
        Run("tap settingsButton");

        string screen = Screen;
        Assert.StartsWith("[Main]", screen);
        Assert.Contains("input nameInputField: Ann", screen);
        Assert.Contains("toggle vibrationToggle: off", screen);
        Assert.Contains("image badgeImage: SilverBadge", screen);
        Assert.Contains("image snakeImage: Skin3", screen);
        // A config built from its defaults gives 5 here, so 2 shows that the remote config
        // replaced the defaults at start.
        Assert.Equal(2, Game.gameConfig.ratePopupShowPlayCount);
        Assert.True(NotificationManager.Instance.IsInitialized());
    }

    [Fact]
    public void PlayerName_IsSavedReadBackAndShownOnThePlayersRow()
    {
        // Typing alone has to save the name, because nothing else is saved before the restart.
        Run("type nameInputField Ann");
        Restart();
        Assert.Contains("input nameInputField: Ann", Screen);

        PlayRound("oneLevelModeButton");

        // The finished round's leaderboard row comes from the pool, and its name text has to carry
        // the saved name.
        Assert.Equal("Ann", Get<Text>("leaderboardPosition1/LevelCompletedLeaderboardItem/nameText").text);
    }

    [Fact]
    public void VibrationToggle_IsSavedEncryptedAndReadBack()
    {
        Run("tap settingsButton", "tap vibrationToggle");

        // The raw saved string must not hold the field name, so the state is stored encrypted, and
        // decrypting it shows that one tap left the flag false.
        string saved = PlayerPrefs.GetString("SaveState");
        Assert.DoesNotContain("isActiveVibration", saved);
        Assert.False(Helper.Decrypt(saved).Deserialize<SaveState>().isActiveVibration);
        Restart();
        Run("tap settingsButton");
        Assert.Contains("toggle vibrationToggle: off", Screen);
    }

    [Fact]
    public void SettingsPopup_OpensAfterAnInterstitialAndClosesOnExit()
    {
        Run("tap settingsButton");
        // The popup is expected only once the native layer has logged this command.
        Assert.Contains("[native] command 7", log.ToString());
        Assert.Contains("button settingsPopupExitButton", Screen);

        Run("tap settingsPopupExitButton");
        Assert.False(IsActive("settingsPopup"));
    }

    [Fact]
    public void RestorePurchasesButton_ReportsTheTap()
    {
        Run("tap settingsButton", "tap restoreIAPButton");

        Assert.Contains("[analytics] UI_Button_Settings_RestoreIAP", log.ToString());
    }

    [Fact]
    public void ChangeSkin_RefusesALockedSkinAndChoosesAnUnlockedOneForTheNextRound()
    {
        // Skin2 starts locked, so the tap is refused and the skins panel stays open.
        Run("tap changeSkinButton", "tap Skin2");
        Assert.StartsWith("[Skins]", Screen);
        Assert.Contains("[native] command 7", log.ToString());
        Assert.Contains("Skin2 cannot be tapped", log.ToString());

        // The unlock is made straight in memory; tapping the unlocked Skin1 leaves the panel, and
        // reopening it lets Skin2 be chosen with the new unlock.
        SaveManager.Instance.state.unlockedSkinUUIDs.Add("skin-2");
        Run("tap Skin1", "tap changeSkinButton", "tap Skin2");

        Assert.StartsWith("[Main]", Screen);
        Assert.Contains("image snakeImage: Skin2", Screen);
        // Choosing a skin saves it at once, and the next round's player wears it.
        Assert.Equal("skin-2", Helper.Decrypt(PlayerPrefs.GetString("SaveState")).Deserialize<SaveState>().selectedSkinUUID);
        Run("tap playButton", "tap classicModeButton");
        Assert.Equal("skin-2", Game.player.equippedSkin.UUID);
    }

    /// <summary>
    /// The classic and one-level modes start with eight snakes and free mode with the player alone;
    /// every mode's first round lasts 70 seconds.
    /// </summary>
    [Theory]
    [InlineData("classicModeButton", GameManager.GameType.CLASSIC, 8)]
    [InlineData("oneLevelModeButton", GameManager.GameType.ONE_LEVEL_MODE, 8)]
    [InlineData("freeModeButton", GameManager.GameType.FREE_MODE, 1)]
    public void Play_OpensTheModeSelectPanelWhoseButtonsStartTheirMode(string modeButton, GameManager.GameType gameType, int snakeCount)
    {
        Run("tap playButton");
        Assert.StartsWith("[SelectModeSelect]", Screen);

        Run("tap " + modeButton);

        Assert.StartsWith("[Game]", Screen);
        Assert.Equal(gameType, Game.gameType);
        Assert.Equal(snakeCount, Game.snakeList.Count);
        Assert.Equal(70f, Game.roundTimer);
    }

    [Fact]
    public void GamePanel_ShowsTheRoundsHud()
    {
        GamePanel hud = UIManager.Instance.gamePanel;
        Animator warning = hud.warningTimeImage.GetComponent<Animator>();
        // AI2 scores the only point before the HUD is read, so it leads the round.
        Run("tap playButton", "tap classicModeButton", "touch AI2/MeshColliderDetector Target7", "wait 1");
        Assert.True(hud.isActiveInGameUI);
        // Only the bottom two of the eight leaderboard rows show a skull.
        Assert.Equal(new[] { 6, 7 }, Enumerable.Range(0, 8).Where(i => hud.leaderboardSkullRectTransformArray[i].gameObject.activeSelf));
        // The timer background takes the front colour of the leading snake's skin, here AI2's.
        Assert.Equal(Game.allSnakes[2].equippedSkin.properties.leaderboardFrontColor, hud.timerBackgroundImage.color);
        Assert.False(hud.warningTimeImage.gameObject.activeSelf);

        // roundTimer is the time left, so after the one second already waited this lands with 59
        // seconds left, where the warning image appears.
        Host.Wait(Game.roundTimer - 59f);
        Assert.True(hud.warningTimeImage.gameObject.activeSelf);
        int played = warning.playCount;
        // This waits down to 5.5 seconds left; over that stretch the warning animation plays twice
        // more.
        Host.Wait(Game.roundTimer - 5.5f);
        Assert.Equal(played + 2, warning.playCount);
        Host.Wait(1f);
        played = warning.playCount;
        Host.Wait(1f);
        // In the last seconds the warning is started again 60 times within one second of waiting.
        Assert.Equal(played + 60, warning.playCount);
        FinishRound();
        Assert.False(hud.isActiveInGameUI);

        // Give up returns to the main menu, and free mode's bottom bar takes the colour of the
        // player's skin.
        Run("tap giveUpButton", "tap playButton", "tap freeModeButton");
        Assert.Equal(Game.player.equippedSkin.properties.leaderboardBottomColor, hud.barBottomImage.color);
        hud.OpenControlsInfo();
        // The controls info fades in and out over 0.3 seconds, so the alpha and the active flag
        // are read only after that wait.
        Host.Wait(0.3f);
        Assert.Equal(1f, hud.controlsAnimationCanvasGroup.alpha);
        hud.CloseControlsInfo();
        Host.Wait(0.3f);
        Assert.False(hud.controlsInfo.activeSelf);
    }

    [Fact]
    public void MeshColliderDetector_ScoresAnUneatenTargetOnceAndDespawnsIt()
    {
        // Target4 sits at index 3 of targetList, and AI1 is allSnakes[1].
        Run("tap playButton", "tap classicModeButton", "touch AI1/MeshColliderDetector Target4");
        Assert.Equal(1, Game.allSnakes[1].score);
        Assert.False(IsActive("Target4"));

        // Sending the same collision again after Target4 has been eaten leaves the score at one.
        host.Find("AI1/MeshColliderDetector").SendMessage("OnCollisionEnter", new Collision(Game.targetList[3].gameObject));
        Assert.Equal(1, Game.allSnakes[1].score);
    }

    [Fact]
    public void HeadTrigger_EatsTheTargetsInsideTheLoopOnceWithinTheWindow()
    {
        // Touching BodyPart2 closes no loop around a target, while BodyPart3 closes one around
        // Target3.
        Run("tap playButton", "tap freeModeButton", "touch Head Player/BodyPart2");
        Assert.Empty(Eaten());
        Run("touch Head Player/BodyPart3");
        Assert.Equal(new[] { "Target3" }, Eaten());

        // A second touch at BodyPart6 straight after the eat changes nothing; the same touch after
        // 0.4 seconds eats Target1.
        Run("touch Head Player/BodyPart6");
        Assert.Equal(new[] { "Target3" }, Eaten());
        Run("wait 0.4", "touch Head Player/BodyPart6");
        Assert.Equal(new[] { "Target1", "Target3" }, Eaten());
        Assert.Equal(2, Game.player.score);
    }

    [Fact]
    public void ResultScreen_Classic_ShowsTheLevelPlacesAndWaysOn()
    {
        // A button is tappable when its screen line ends right after its name; one that can't be
        // tapped has "(cannot tap)" after it, hence the newline in these checks.
        PlayRound("classicModeButton");

        string screen = Screen;
        Assert.StartsWith("[TimeOut]", screen);
        Assert.Contains("text bannerLevelText: 关卡 1", screen);
        Assert.Contains("text completedText: 完成!", screen);
        Assert.Contains("image starParticle", screen);
        Assert.Contains("text badgeNameText: Bronze Badge", screen);
        Assert.Contains("button nextLevelButton\n", screen);
        Assert.Contains("button giveUpButton\n", screen);
        // The players' rows 6 to 8: only the last two are marked eliminated.
        Assert.Equal(new[] { false, true, true }, new[] { 6, 7, 8 }.Select(i => IsActive("leaderboardPosition" + i + "/LevelCompletedLeaderboardItem/eliminatedObject")));
    }

    [Fact]
    public void NextLevel_StartsTheNextLevelWithTheSnakesLeft()
    {
        PlayRound("classicModeButton");
        Run("tap nextLevelButton");

        Assert.StartsWith("[Game]", Screen);
        // Level 2 lasts 60 seconds and keeps the six snakes that weren't eliminated; AI7 is no
        // longer there.
        Assert.Equal(2, Game.currentLevelCount);
        Assert.Equal(60f, Game.roundTimer);
        Assert.Equal(6, Game.snakeList.Count);
        Assert.False(IsActive("AI7"));
    }

    [Fact]
    public void GiveUpAndMenuButtons_EndTheRunOnTheMainMenu()
    {
        PlayRound("classicModeButton");
        Run("tap giveUpButton");
        Assert.StartsWith("[Main]", Screen);
        // Giving up hands all eight leaderboard items back to their pool.
        Assert.Equal(8, PoolManager.Instance.transform.Find(GameManager.LevelCompletedLeaderboardItemPoolName).childCount);

        PlayRound("oneLevelModeButton");
        // One-level results open the rate popup, so closeButton dismisses it before menuButton can
        // be tapped.
        Run("tap closeButton", "tap menuButton");
        Assert.StartsWith("[Main]", Screen);
    }

    [Fact]
    public void RetryFreeMode_StartsANewFreeModeRound()
    {
        // Target4 is eaten here so the retry can be seen to bring it back.
        Run("tap playButton", "tap freeModeButton", "touch MeshColliderDetector Target4");
        FinishRound();

        Run("tap retryFreeModeButton");

        Assert.StartsWith("[Game]", Screen);
        Assert.Equal(GameManager.GameType.FREE_MODE, Game.gameType);
        Assert.Equal(70f, Game.roundTimer);
        Assert.True(IsActive("Target4"));
    }

    [Fact]
    public void RatePopup_ShowsOnceInFreeModeAfterEnoughRoundsAndRates()
    {
        // The rate popup needs ratePopupShowPlayCount rounds, 2 in the remote config, so it
        // appears only after the second free round.
        PlayRound("freeModeButton");
        Assert.DoesNotContain("[Rate]", Screen);
        Run("tap retryFreeModeButton");
        FinishRound();
        Assert.Contains("[Rate] popup", Screen);

        Run("tap rateButton");

        Assert.StartsWith("[TimeOut]", Screen);
        Assert.DoesNotContain("[Rate]", Screen);
        Assert.Contains("[store] opened https://store.example/snake-arena", log.ToString());
        Restart();
        // The rating is saved, since it still holds after a restart.
        Assert.True(Game.isRated);
    }

    [Fact]
    public void SkinOffer_WatchUnlocksTheOfferedSkinAndCloseLetsTheResultScreenGoOn()
    {
        // Finishing level 2 of the classic mode reaches a point where a locked skin is offered.
        PlayRound("classicModeButton");
        Run("tap nextLevelButton");
        FinishRound();
        Assert.Contains("[OfferSkin] popup", Screen);
        // The results under the offer popup can't be tapped until it closes.
        Assert.Contains("button nextLevelButton (cannot tap)", Screen);

        Run("tap watchButton");
        Assert.Contains(Game.lastOfferSkin.UUID, SaveManager.Instance.state.unlockedSkinUUIDs);
        Assert.Equal(Game.lastOfferSkin.UUID, SaveManager.Instance.state.selectedSkinUUID);
        // Watching logs this native command exactly once, then unlocks the offered skin and
        // selects it.
        Assert.Single(log.ToString().Split('\n'), x => x.Contains("[native] command 6"));

        // The waits let the popup's animations finish before and after closeButton, after which
        // nextLevelButton can be tapped again.
        Run("wait 1", "tap closeButton", "wait 3");
        Assert.DoesNotContain("[OfferSkin]", Screen);
        Assert.Contains("button nextLevelButton\n", Screen);
    }

    [Fact]
    public void MainPanel_SetForNonMobileAndSetChooseSkinSnake()
    {
        MainPanel main = UIManager.Instance.mainPanel;

        // Non-mobile layout removes the settings button and moves the middle part to (0, 175).
        main.SetForNonMobile();
        // skinsList is zero-based, so index 3 shows Skin4.
        main.SetChooseSkinSnake(Game.skinsList[3]);

        Assert.DoesNotContain("settingsButton", Screen);
        Assert.Equal(new Vector2(0f, 175f), main.middlePart.anchoredPosition);
        Assert.Contains("image snakeImage: Skin4", Screen);
    }

    /// <summary>
    /// Names of the eaten targets in targetList order, which is why Target1 comes before Target3 in
    /// the checks above.
    /// </summary>
    string[] Eaten() => Game.targetList.Where(x => x.isEaten).Select(x => x.name).ToArray();
}
