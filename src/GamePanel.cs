/*
 * Drives the in-game HUD panel. OnEnable picks free-mode or classic-mode widgets from
 * GameManager.Instance.gameType, arms the 60/30/10-second warnings from the round timer, resets
 * the warning widgets and may pop up a newly earned badge. SetTimerText is then fed the remaining
 * time and fires each armed warning once. OpenInGameUI and CloseInGameUI swap the leaderboard,
 * timer and tip banner per mode. The leaderboard methods size and show one slot per snake and put
 * skull markers on the last slots.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GamePanel : Panel
{
    public Image timerBackgroundImage;
    public Image timerSkullBackgroundImage;
    public Image warningTimeImage;
    public Image warningTimeBackground;
    public Image earnedBadgeImage;
    public Image timeIconImage;
    public Image barFrontImage;
    public Image barBottomImage;
    public Image hiddenBarImage;
    public GameObject controlsInfo;
    public GameObject timerParent;
    public GameObject skullObject;
    public GameObject earnedBadgeObject;
    public GameObject tipBannerObject;
    public GameObject classicModeObjects;
    public GameObject freeModeObjects;
    public GameObject classicTimerObject;
    public CanvasGroup controlsAnimationCanvasGroup;
    public CanvasGroup controlsAnimationCanvasGroupWeb;
    public Transform leaderboard;
    public Transform gainScoreParent;
    public Transform snakeArrowIndicators;
    public Transform idleLeaderboardItems;
    public RectTransform warningTimeParentRectTransform;
    public RectTransform classicTimerRectTransform;
    public Transform[] leaderboardPositionArray;
    public RectTransform[] leaderboardPositionRectTransformArray;
    public RectTransform[] leaderboardSkullRectTransformArray;

    private CanvasGroup ControlsAnimationCanvasGroup
    {
        get
        {
            return controlsAnimationCanvasGroup;
        }
    }

    /// <summary>
    /// One-shot flags, armed in OnEnable from the round length and cleared by SetTimerText once
    /// their threshold has been crossed.
    /// </summary>
    bool can60sShow = false;
    bool can30sShow = false;
    bool can10sShow = false;

    Tweener timerTweener;
    Vector2 tempAnchoredPos;
    Vector2 tempSizeDelta;
    Color tempColor;
    Animator warningImageAnimator;
    /// <summary>
    /// Anchored Y range of the warning widget; OnEnable always starts it at the higher value, -380.
    /// </summary>
    float warningTimeMaxAnchoredPosY = -380;
    float warningTimeMinAnchoredPosY = -520;
    float warningTimeAnimTime = 0.2f;

    /// <summary>
    /// Leaderboard slot widths: wide slots when five or fewer snakes are shown, narrow ones
    /// otherwise.
    /// </summary>
    float inGameLeaderboardItemMinSizeX = 126;
    float inGameLeaderboardItemMaxSizeX = 190;

    /// <summary>
    /// Vertical anchored positions of the classic timer, chosen per game type in OpenInGameUI.
    /// </summary>
    float classicTimerClassicModeAnchoredPosY = -475;
    float classicTimerSoloModeAnchoredPosY = -100;

    [HideInInspector] public bool isActiveInGameUI = true;

    /// <summary>
    /// Id of the snake whose colours the timer shows; -1 forces the next
    /// SetClassicTimerNameTextAndColor call to restyle it.
    /// </summary>
    int lastSnakeId = -1;

    void Awake()
    {
        warningImageAnimator = warningTimeImage.GetComponent<Animator>();
    }

    void OnEnable()
    {
        // The round length decides which warnings can still fire.
        float gameTime = GameManager.Instance.roundTimer;

        if (GameManager.Instance.gameType == GameManager.GameType.FREE_MODE)
        {
            classicModeObjects.SetActive(false);
            freeModeObjects.SetActive(true);

            barFrontImage.color = GameManager.Instance.player.equippedSkin.properties.leaderboardFrontColor;
            barBottomImage.color = GameManager.Instance.player.equippedSkin.properties.leaderboardBottomColor;
            hiddenBarImage.color = GameManager.Instance.player.equippedSkin.properties.leaderboardFrontColor;

            SetPercentageText(GameManager.Instance.player.totalFreeModePercentage);
            SetClassicTimerText(gameTime);
        }
        else
        {
            classicModeObjects.SetActive(true);
            freeModeObjects.SetActive(false);
            SetTimerText(GameManager.Instance.GetCurrentLevelRoundTime());
        }

        
        // Only thresholds strictly below the round length are armed; for example 45 seconds arms
        // 30 and 10 but not 60, and exactly 60 seconds does not arm 60.
        if (gameTime > 60)
        {
            can60sShow = true;
            can30sShow = true;
            can10sShow = true;
        }
        else if (gameTime > 30)
        {
            can60sShow = false;
            can30sShow = true;
            can10sShow = true;
        }
        else if (gameTime > 10)
        {
            can60sShow = false;
            can30sShow = false;
            can10sShow = true;
        }
        else
        {
            can60sShow = false;
            can30sShow = false;
            can10sShow = false;
        }

        // Warning widgets start fully unfilled and parked at the upper position, so each
        // activation begins from the same state.
        warningTimeImage.fillAmount = 0;
        timeIconImage.fillAmount = 0;
        warningTimeBackground.fillAmount = 0;
        tempAnchoredPos = warningTimeParentRectTransform.anchoredPosition;
        tempAnchoredPos.y = warningTimeMaxAnchoredPosY;
        warningTimeParentRectTransform.anchoredPosition = tempAnchoredPos;
        tipBannerObject.transform.localScale = Vector3.zero;
        

        // The flag is cleared right away, so each earned badge is shown on one activation only.
        if (GameManager.Instance.canShowEarnedBadge)
        {
            GameManager.Instance.canShowEarnedBadge = false;
            earnedBadgeObject.transform.localScale = Vector3.zero;
            earnedBadgeObject.SetActive(true);
            earnedBadgeImage.sprite = GameManager.Instance.gameConfig.badgeQuestList[GameManager.Instance.lastEarnedBadgeIndex].badgeUISprite;

            // Grows the badge in 0.2 s, holds it for 1.5 s, shrinks it in 0.2 s, then deactivates
            // it, about 1.9 s in all.
            Sequence s = DOTween.Sequence();
            s.Append(earnedBadgeObject.transform.DOScale(1, 0.2f));
            s.Append(earnedBadgeObject.transform.DOScale(0, 0.2f).SetDelay(1.5f));
            s.OnComplete(() =>
            {
                earnedBadgeObject.SetActive(false);
            });
        }
        else
        {
            earnedBadgeObject.SetActive(false);
        }

        // Forces the next call to SetClassicTimerNameTextAndColor to restyle the timer even if the
        // same snake leads again.
        lastSnakeId = -1;
    }

    /// <summary>
    /// Restyles the timer only when the snake id changes. Repeated calls for the same snake do
    /// nothing, so it can be called every frame.
    /// </summary>
    public void SetClassicTimerNameTextAndColor(string snakeName, Color snakeColor, int snakeId)
    {
        if (lastSnakeId != snakeId)
        {
            lastSnakeId = snakeId;

            // Kills a shrink or grow that is still running, so two tweens never fight over the
            // timer's scale.
            if (timerTweener != null && timerTweener.IsActive())
            {
                timerTweener.Kill();
            }

            // Shrinks the timer over 0.25 s, recolours both backgrounds while it is invisible,
            // then grows it back over 0.25 s. The grow tween is stored too, so a later change can
            // kill it.
            timerTweener = timerParent.transform.DOScale(0, 0.25f).OnComplete(() =>
            {
                if (snakeName.Length > 7)
                {
                    snakeName = string.Format("{0}.", snakeName.Substring(0,7));
                }
                
                timerBackgroundImage.color = snakeColor;
                timerSkullBackgroundImage.color = snakeColor;
                timerTweener = timerParent.transform.DOScale(1, 0.25f);
            });
        }
    }

    public void SetClassicTimerText(float time)
    {
    }

    /// <summary>
    /// Call with the remaining seconds. The else-if chain fires at most one warning per call; if
    /// the time drops from 45 to 5 in one call, the 30 warning fires now and the 10 warning on the
    /// next call.
    /// </summary>
    public void SetTimerText(float time)
    {
        if (can60sShow && time < 60)
        {
            can60sShow = false;
            RemainingTextAnim("60");
        }
        else if (can30sShow && time < 30)
        {
            can30sShow = false;
            RemainingTextAnim("30");
        }
        else if (can10sShow && time < 10)
        {
            can10sShow = false;
            RemainingTextAnim("10");
        }

        if (time <= 0)
        {
        }
        else if (time < 5)
        {
            // Below 5 seconds the warning animation restarts on every call.
            warningImageAnimator.Play(0);
        }
    }

    /// <summary>
    /// Shows the warning image when showWarningIcon is true and the time icon otherwise, then
    /// restarts the warning animator.
    /// </summary>
    void RemainingTextAnim(string text, bool showWarningIcon = true)
    {
        if (showWarningIcon)
        {
            warningTimeImage.gameObject.SetActive(true);
            timeIconImage.gameObject.SetActive(false);
        }
        else
        {
            warningTimeImage.gameObject.SetActive(false);
            timeIconImage.gameObject.SetActive(true);
        }
        
        warningImageAnimator.Play(0);
    }


    public void StartRevivedTextAnim(string snakeName, Color snakeColor)
    {

    }

    public void ActiveRespawnTimerText(bool active)
    {
    }

    public void SetRespawnTimerText(float time)
    {
    }

    public void OpenControlsInfo()
    {
        // Alpha is set to zero before activation, so the panel fades in from invisible over 0.2 s
        // instead of flashing.
        controlsAnimationCanvasGroup.alpha = 0;
        controlsInfo.SetActive(true);

        DOTween.Sequence().Append(DOTween.To(() => { return controlsAnimationCanvasGroup.alpha; }, x => controlsAnimationCanvasGroup.alpha = x, 1.0f, 0.2f));
    }

    public void CloseControlsInfo()
    {
        // The panel is deactivated only after the fade to zero ends.
        DOTween.Sequence().Append(DOTween.To(() => { return controlsAnimationCanvasGroup.alpha; }, x => controlsAnimationCanvasGroup.alpha = x, 0.0f, 0.2f).OnComplete(() =>
        {
            controlsInfo.SetActive(false);
        }));        
    }

    /// <summary>
    /// Sets up per game type: free mode moves the classic timer to the solo position, one-level
    /// mode to the classic position and shows the leaderboard, and every other type shows the
    /// leaderboard and the timer. The classic timer object is hidden in every branch.
    /// </summary>
    public void OpenInGameUI()
    {
        isActiveInGameUI = true;

        if (GameManager.Instance.gameType == GameManager.GameType.FREE_MODE)
        {
            classicTimerObject.SetActive(false);
            tempAnchoredPos = classicTimerRectTransform.anchoredPosition;
            tempAnchoredPos.y = classicTimerSoloModeAnchoredPosY;
            classicTimerRectTransform.anchoredPosition = tempAnchoredPos;
        }
        else if (GameManager.Instance.gameType == GameManager.GameType.ONE_LEVEL_MODE)
        {
            classicTimerObject.SetActive(false);
            tempAnchoredPos = classicTimerRectTransform.anchoredPosition;
            tempAnchoredPos.y = classicTimerClassicModeAnchoredPosY;
            classicTimerRectTransform.anchoredPosition = tempAnchoredPos;
            leaderboard.gameObject.SetActive(true);
            RemainingTextAnim(GameManager.Instance.roundTimer.ToString(), false);
        }
        else
        {
            classicTimerObject.SetActive(false);
            leaderboard.gameObject.SetActive(true);
            // The timer is activated at zero scale, so it stays invisible until
            // SetClassicTimerNameTextAndColor grows it to full size.
            timerParent.transform.localScale = Vector3.zero;
            timerParent.SetActive(true);
            RemainingTextAnim(GameManager.Instance.roundTimer.ToString(), false);
        }

        // Shrinks the tip banner away whenever in-game UI opens.
        tipBannerObject.transform.DOScale(0, 0.2f);
    }

    /// <summary>
    /// Hides all in-game widgets, then shows the tip banner only while a next level config exists.
    /// </summary>
    public void CloseInGameUI()
    {
        isActiveInGameUI = false;
        classicTimerObject.SetActive(false);
        leaderboard.gameObject.SetActive(false);
        timerParent.transform.localScale = Vector3.zero;

        if (GameManager.Instance.gameType == GameManager.GameType.FREE_MODE)
        {
            tipBannerObject.transform.localScale = Vector3.zero;
        }
        else if (GameManager.Instance.currentLevelCount > (GameManager.Instance.gameConfig.levelConfigList.Count - 1))
        {
            // currentLevelCount past the last index means no level config is left. For example,
            // with 5 configs a count of 5 exceeds index 4, so the banner stays hidden.
            tipBannerObject.transform.localScale = Vector3.zero;
        }
        else
        {
            // Pops the banner in over 0.2 s.
            tipBannerObject.transform.DOScale(1, 0.2f);
        }
    }

    public void SetPercentageText(float percentage)
    {
    }

    /// <summary>
    /// Toggles every leaderboard slot. The skull array must be at least as long as the position
    /// array.
    /// </summary>
    public void SetActiveAllLeaderboardPositionItems(bool isActive)
    {
        for (int i = 0; i < leaderboardPositionArray.Length; i++)
        {
            leaderboardPositionArray[i].gameObject.SetActive(isActive);

            // Skulls on every slot except the first are hidden; the first slot's skull keeps its
            // current state.
            if (i != 0)
            {
                leaderboardSkullRectTransformArray[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows one slot per counted snake and marks the last eliminatedSnakeCount of them with
    /// skulls. Both arrays need at least aliveSnakeCount entries.
    /// </summary>
    public void DisableEmptyLeaderboardPosition(int aliveSnakeCount)
    {
        SetActiveAllLeaderboardPositionItems(false);

        float sizeX = inGameLeaderboardItemMinSizeX;

        // For example, 6 snakes gives width 126 and 5 gives 190.
        if (aliveSnakeCount <= 5)
        {
            sizeX = inGameLeaderboardItemMaxSizeX;
        }

        // Keeps the first slot's height and changes only the width shared by all shown slots.
        tempSizeDelta = leaderboardPositionRectTransformArray[0].sizeDelta;
        tempSizeDelta.x = sizeX;

        for (int i = 0; i < aliveSnakeCount; i++)
        {
            leaderboardPositionRectTransformArray[i].sizeDelta = tempSizeDelta;
            leaderboardPositionArray[i].gameObject.SetActive(true);
        }

        // Walks down from the last shown slot. With 6 slots and 2 eliminated, i takes 5 and 4;
        // with 0 eliminated the loop does not run.
        for (int i = (aliveSnakeCount - 1); i >= (aliveSnakeCount - GameManager.Instance.eliminatedSnakeCount); i--)
        {
            leaderboardSkullRectTransformArray[i].gameObject.SetActive(true);
        }


    }
}
