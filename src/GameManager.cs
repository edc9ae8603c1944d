using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DalraVo.TransportLayer;
using DalraVo.TransportLayer.Development;

/// <summary>
/// Starts the game, runs the rounds and holds the round's state that the panels read.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public enum GameType
    {
        CLASSIC,
        ONE_LEVEL_MODE,
        FREE_MODE
    }

    public const string LevelCompletedLeaderboardItemPoolName = "LevelCompletedLeaderboardItem";

    public GameConfig gameConfig;
    public GameObject chooseColorObjects;
    public List<SkinController> skinsList;
    public Snake player;
    // The scene's snakes, the player first.
    public List<Snake> allSnakes;
    public List<Target> targetList;
    public string storeUrl;

    [HideInInspector] public GameType gameType;
    [HideInInspector] public float roundTimer;
    [HideInInspector] public List<Snake> snakeList = new List<Snake>();
    // Snake ids ranked best first.
    [HideInInspector] public List<int> listedIds = new List<int>();
    [HideInInspector] public int playerPlacement, eliminatedSnakeCount, currentLevelCount, tempWinStreak, playCount, lastEarnedBadgeIndex;
    [HideInInspector] public bool isRated, canShowClaimReward, canShowEarnedBadge;
    [HideInInspector] public SkinController lastOfferSkin;

    bool isRoundPlaying;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SaveManager.Instance.Load();

        // A config that fails to decrypt or parse leaves the one already held.
        RemoteConfigManager remoteConfigManager = new RemoteConfigManager { gameConfigData = gameConfig };
        remoteConfigManager.GameConfigEncryptedString = RemoteConfigServer.Fetch("GameConfig");
        gameConfig = remoteConfigManager.gameConfigData;

        NotificationManager.Instance = new NotificationManager();
        NotificationManager.Instance.Initialize(new NotificationManagerConfig());

        isRated = PlayerPrefs.GetInt("IsRated") == 1;
        player.snakeName = PlayerPrefs.GetString("PlayerName", player.snakeName);
        UIManager.Instance.ShowPanel(Panel.Type.Main, false, false);
    }

    void Update()
    {
        if (!isRoundPlaying) return;

        roundTimer = Mathf.Max(roundTimer - Time.deltaTime, 0f);
        GamePanel gamePanel = UIManager.Instance.gamePanel;
        if (gameType == GameType.FREE_MODE)
        {
            player.totalFreeModePercentage = 100f * targetList.Count(x => x.isEaten) / targetList.Count;
            gamePanel.SetClassicTimerText(roundTimer);
            gamePanel.SetPercentageText(player.totalFreeModePercentage);
        }
        else
        {
            gamePanel.SetTimerText(roundTimer);
        }

        if (gameType == GameType.CLASSIC)
        {
            Snake leader = snakeList.OrderByDescending(x => x.score).First();
            gamePanel.SetClassicTimerNameTextAndColor(leader.snakeName, leader.equippedSkin.properties.leaderboardFrontColor, leader.id);
        }

        if (roundTimer <= 0f) EndRound();
    }

    /// <summary>
    /// Called by the mode-select panel: a new run of that mode. Classic and one-level rounds have
    /// the player and the scene's AI snakes, up to oneLevelModePlayerCount; free mode the player alone.
    /// </summary>
    public void StartGame(GameType type)
    {
        gameType = type;
        currentLevelCount = 1;
        tempWinStreak = 0;
        snakeList = type == GameType.FREE_MODE ? new List<Snake> { player } : allSnakes.Take(gameConfig.oneLevelModePlayerCount).ToList();
        StartRound();
    }

    /// <summary>
    /// Past the configured levels a classic round is a duel: the player against the next of the
    /// scene's other snakes.
    /// </summary>
    void StartRound()
    {
        if (gameType != GameType.CLASSIC)
        {
            eliminatedSnakeCount = 0;
        }
        else if (currentLevelCount > gameConfig.levelConfigList.Count)
        {
            List<Snake> opponents = allSnakes.FindAll(x => x != player);
            snakeList = new List<Snake> { player, opponents[tempWinStreak % opponents.Count] };
            eliminatedSnakeCount = 1;
        }
        else
        {
            eliminatedSnakeCount = gameConfig.levelConfigList[currentLevelCount - 1].eliminatedSnakeCount;
        }

        player.equippedSkin = skinsList.Find(x => x.UUID == SaveManager.Instance.state.selectedSkinUUID);
        player.totalFreeModePercentage = 0f;
        foreach (Snake snake in allSnakes)
        {
            snake.score = 0;
            snake.transform.parent.gameObject.SetActive(snakeList.Contains(snake));
        }
        foreach (Target target in targetList)
        {
            target.isEaten = false;
            target.gameObject.SetActive(true);
        }

        roundTimer = GetCurrentLevelRoundTime();
        UIManager.Instance.ShowPanel(Panel.Type.Game, false, false);
        UIManager.Instance.gamePanel.DisableEmptyLeaderboardPosition(snakeList.Count);
        UIManager.Instance.gamePanel.OpenInGameUI();
        isRoundPlaying = true;
    }

    /// <summary>
    /// Ranks the snakes by score. A classic level (or duel) goes on when the player is not among
    /// the eliminated; a won duel adds to the win streak.
    /// </summary>
    void EndRound()
    {
        isRoundPlaying = false;
        listedIds = snakeList.OrderByDescending(x => x.score).Select(x => x.id).ToList();
        playerPlacement = listedIds.IndexOf(player.id) + 1;
        player.isSkippedLevel = gameType == GameType.CLASSIC && playerPlacement <= listedIds.Count - eliminatedSnakeCount;
        if (player.isSkippedLevel && currentLevelCount > gameConfig.levelConfigList.Count) tempWinStreak++;
        playCount++;

        UIManager.Instance.gamePanel.CloseInGameUI();
        UIManager.Instance.ShowPanel(Panel.Type.TimeOut, false, false);
    }

    public float GetCurrentLevelRoundTime()
    {
        if (gameType == GameType.FREE_MODE) return gameConfig.freeModeRoundTime;
        if (gameType == GameType.ONE_LEVEL_MODE) return gameConfig.oneLevelModeRoundTime;
        if (currentLevelCount > gameConfig.levelConfigList.Count) return gameConfig.versusModeRoundTime;
        return gameConfig.levelConfigList[currentLevelCount - 1].roundTime;
    }

    public void SavePlayerName(string playerName)
    {
        PlayerPrefs.SetString("PlayerName", playerName);
        player.snakeName = playerName;
    }

    public void RateGame(bool isRated)
    {
        this.isRated = isRated;
        PlayerPrefs.SetInt("IsRated", isRated ? 1 : 0);
        Application.OpenURL(storeUrl);
        UIManager.Instance.ReturnToPreviousPanel();
    }

    public void CloseRatePopup()
    {
        UIManager.Instance.ReturnToPreviousPanel();
    }

    public void CloseTimeOutPanelForNextLevel()
    {
        UIManager.Instance.timeOutPanel.DeleteAllLevelCompletedLeaderboardItems();
        currentLevelCount++;
        StartRound();
    }

    public void GameOver(bool isGivenUp, bool isFromTimeOutPanel)
    {
        UIManager.Instance.timeOutPanel.DeleteAllLevelCompletedLeaderboardItems();
        UIManager.Instance.ShowPanel(Panel.Type.Main, false, false);
    }

    public void RetryFreeMode()
    {
        StartGame(GameType.FREE_MODE);
    }

    public void SkipBadgeQuest()
    {
        SaveManager.Instance.state.nextBadgeQuestIndex++;
        SaveManager.Instance.Save();
    }

    public void SendDeadEventsForElimination()
    {
        AnalyticUtility.SendEvent("GD_Player_Dead_" + gameType + "_Level" + currentLevelCount, new AnalyticPlatform[1]);
        AnalyticUtility.LogGD_PlayerEvent("Dead", "Placement" + playerPlacement);
    }

    public void SendDeadEventsForSoloMode()
    {
        AnalyticUtility.SendEvent("GD_Player_Dead_" + gameType, new AnalyticPlatform[1]);
        AnalyticUtility.LogGD_PlayerEvent("Dead", string.Format("{0:0}%", player.totalFreeModePercentage));
    }

    /// <summary>
    /// At a special-offer point, a locked skin to offer: in classic on the listed levels, in the
    /// other modes every soloAndClassicModeSpecialOfferGap-th round.
    /// </summary>
    public SkinController GetUnlockedSkin()
    {
        bool isSpecialOfferPoint = gameType == GameType.CLASSIC
            ? gameConfig.specialOfferLevelIdList.Contains(currentLevelCount)
            : playCount % gameConfig.soloAndClassicModeSpecialOfferGap == 0;
        return isSpecialOfferPoint ? SaveManager.Instance.GetRandomLockedSkinController() : null;
    }

    /// <summary>
    /// From the result screen, opens the skin offer over it; from the offer's watched video, unlocks
    /// and selects the offered skin.
    /// </summary>
    public void CheckAndShowSkinUnlocked(bool isPopup)
    {
        if (UIManager.Instance.CurrentPanel.panelType != Panel.Type.OfferSkin)
        {
            UIManager.Instance.ShowPanel(Panel.Type.OfferSkin, isPopup, false);
            return;
        }

        SaveManager.Instance.state.unlockedSkinUUIDs.Add(lastOfferSkin.UUID);
        SaveManager.Instance.state.selectedSkinUUID = lastOfferSkin.UUID;
        SaveManager.Instance.Save();
    }

    /// <summary>The last eliminatedSnakeCount snakes of the ranking leave the run.</summary>
    public void CheckEliminatedSnake()
    {
        foreach (int id in listedIds.Skip(listedIds.Count - eliminatedSnakeCount))
        {
            Snake snake = snakeList.Find(x => x.id == id);
            snakeList.Remove(snake);
            snake.transform.parent.gameObject.SetActive(false);
        }
    }
}
