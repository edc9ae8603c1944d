/*
 * Runs the end-of-round result screen for free mode, one-level mode and the level/versus flow.
 * Each time the object is enabled, PrepareForAnim resets every animated element and fills the
 * banner for the current game type. StartPanelAnim then plays DOTween sequences: a snake sweep
 * with the banner shine, a banner text pop, and, outside free mode, pooled leaderboard items with
 * a trophy pop. After that, a rate popup or skin unlock may open before ContinuePanelSequence
 * decides whether to show a timed badge offer. The panelSequence field always holds the latest
 * chained sequence, and every button handler kills it before handing control to GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalraVo.TransportLayer;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DalraVo.FBCore;
using DalraVo.DailyRewardSystem.Runtime;

    /// <summary>
    /// Reads most of its round results from GameManager.Instance, so that state must already be
    /// final when the panel is enabled.
    /// </summary>
    public class TimeOutPanel : Panel
    {
        /// <summary>
        /// Chooses which effect OpenParticle shows. Star shows starParticle; any other value shows
        /// rainParticle.
        /// </summary>
        public enum ParticleType
        {
            Star,
            Rain,
        }

        /// <summary>
        /// Handlers for these buttons are added in Awake. Each one first calls KillPanelSequence,
        /// so a pending chained sequence and its completion callbacks stop before the game moves
        /// on.
        /// </summary>
        public Button nextLevelButton, menuButton, retryFreeModeButton, giveUpButton;

        public GameObject bannerObject, hiddenBannerObject, nextLevelButtonsObject, menuButtonsObject, timerObject, timerWarningObject, bannerShineObject, versusWinsIconObject, versusIconObject, leaderboard;

        public Text bannerLevelText, completedText, timerStaticText, timerText, eliminatedText, nextLevelText, versusWinsText, tipText, badgeNameText;

        public RectTransform leaderboardParentRectTransform, snakeRectTransform, bannerShineRectTransform, buttonsRectTransform, tipBannerRectTransform, claimBadgeRectTransform, nextLevelButtonsContainerRectTransform;

        public Image trophyImage, badgeImage;

        /// <summary>
        /// Rank slots that the leaderboard items are spawned under. Slot i receives the snake at
        /// listedIds index i. Awake builds leaderboardPositionRectTransformArray from it with the
        /// same length and order.
        /// </summary>
        public Transform[] leaderboardPositionArray;

        /// <summary>
        /// SetActiveAllLeaderboardPositioItems indexes this array with every index of
        /// leaderboardPositionArray, so it must be at least as long. Entry 0 is never touched here.
        /// </summary>
        public RectTransform[] leaderboardSkullRectTransformArray;

        /// <summary>
        /// Only the completion callbacks set the first two flags, and they set them only to true.
        /// PrepareForAnim resets isFailedOnClassic on each showing. dontStopParticle is not read in
        /// this class.
        /// </summary>
        [HideInInspector]
        public bool isShowingRatePopup, isShowingSpecialOfferOrSkinUnlocked, dontStopParticle, isFailedOnClassic;

        /// <summary>
        /// particleCameraObject stays active while openedParticles holds at least one entry.
        /// </summary>
        [SerializeField]
        private GameObject particleCameraObject, particleImageObject, starParticle, rainParticle;

        /// <summary>
        /// Items taken from the pool when the leaderboard is built. The build callback clears the
        /// list without despawning them; DeleteAllLevelCompletedLeaderboardItems returns them to
        /// the pool.
        /// </summary>
        private List<LevelCompletedLeaderboardItem> levelCompletedLeaderboardItemList = new List<LevelCompletedLeaderboardItem>();
        private RectTransform[] leaderboardPositionRectTransformArray;
        private RectTransform bannerLevelTextRectTransform, completedTextRectTransform, eliminatedTextRectTransform, particleImageRectTransform, bannerRectTransform, nextLevelTextRectTransform, versusWinsIconRectTransform, giveUpButtonRectTransform, nextLevelButtonRectTransform, menuButtonRectTransform;
        /// <summary>
        /// shineSpeed is the shine's rotation in degrees per second, read by Update. It is tweened
        /// from shineMaxSpeed to shineMinSpeed. safeAreaTopPadding is the gap in pixels between the
        /// safe area's top and the screen top. PrepareForAnim overwrites
        /// versusIconFirstAnchoredPosX on every non-free showing.
        /// </summary>
        private float shineSpeed, safeAreaTopPadding, versusIconFirstAnchoredPosX;
        /// <summary>
        /// Stack of the particle effects that have been opened. CloseCurrentParticle pops one
        /// entry; when the stack is left empty it turns the particle camera off.
        /// </summary>
        private Stack<ParticleType> openedParticles = new Stack<ParticleType>();

        /// <summary>
        /// Scratch values shared by several methods. Each use writes them before reading them, so
        /// no value carries over between calls.
        /// </summary>
        private Snake tempSnake;
        /// <summary>
        /// Reassigned in StartPanelAnim, in its completion callback and in ContinuePanelSequence,
        /// so KillPanelSequence only stops whichever sequence was created last.
        /// </summary>
        private Sequence panelSequence;
        private GameObject tempObject;
        private LevelCompletedLeaderboardItem tempLeaderboardItem;
        private Color tempColor;
        /// <summary>
        /// The snake tween moves from x -2001 to x 4280 in snakeAnimTime (1 s), crossing the banner
        /// from off one side to off the other.
        /// </summary>
        private Vector2 snakeFirstAnchoredPos = new Vector2(-2001, 354), snakeLastAnchoredPos = new Vector2(4280, 650), tempAnchoredPos, claimBadgeButtonFirstAnchoredPos, tempSizeDelta;
        /// <summary>
        /// Set when the badge offer is shown and cleared in PrepareForAnim. The next-level handler
        /// reads it to decide whether to skip the badge quest.
        /// </summary>
        private bool isShowingClaimReward;

        /// <summary>
        /// Times are in seconds, scale values are multipliers, and the rest are anchored UI
        /// positions or sizes. leaderboardAnchoredPosOffset (2000) serves as the off-screen x shift
        /// for buttons and the badge offer.
        /// </summary>
        private float snakeAnimTime = 1,
        scaleUpAnimTime = .2f,
        scaleDownAnimTime = .1f,
        textScaleUpValue = 1.2f,
        imageScaleUpValue = 1.5f,
        leaderboardAnchoredPosOffset = 2000,
        shineMaxSpeed = -50,
        shineMinSpeed = -5,
        leaderboardParentLastAnchoredPosY = 735,
        bannerShineMinAnchoredPosY = -680,
        bannerShineMaxAnchoredPosY = -520,
        particleImageMinAnchoredPosY = -200,
        bannerFirstAnchoredPosY = -240,
        inGameLeaderboardItemMinSizeX = 126,
        inGameLeaderboardItemMaxSizeX = 190,
        tipBannerMinAnchoredPosY = -40,
        tipBannerMaxAnchoredPosY = 350,
        nextLevelVersusAnchoredPosX = 165,
        nextLevelClassicAnchoredPosX = 145,
        giveUpVersusAnchoredPosX = -340,
        giveUpClassicAnchoredPosX = -320,
        versusIconNextLevelAnchoredPosX = -70,
        versusIconMainMenuAnchoredPosX = -360;

        /// <summary>
        /// Runs once before the first OnEnable. That order guarantees the RectTransform caches and
        /// start positions exist before PrepareForAnim uses them.
        /// </summary>
        private void Awake()
        {
            nextLevelButton.onClick.AddListener(() =>
            {
                KillPanelSequence();
                GameManager.Instance.CloseTimeOutPanelForNextLevel();
                AnalyticUtility.SendEvent("UI_Button_LevelCompleted_NextLevel", new AnalyticPlatform[1]);
                AnalyticUtility.LogUI_ButtonEvent("LevelCompleted", "NextLevel");
                // ContinuePanelSequence flips canShowClaimReward each time it shows an offer. A
                // false value here therefore means the offer being declined was the "Last Chance!"
                // round, which StartTimerForClaimBadge labels from the same flag, and so the quest
                // is skipped.
                if (isShowingClaimReward && !GameManager.Instance.canShowClaimReward)
                {
                    GameManager.Instance.SkipBadgeQuest();
                }
            });
            menuButton.onClick.AddListener(() =>
            {
                KillPanelSequence();
                AnalyticUtility.SendEvent("UI_Button_LevelCompleted_MainMenu", new AnalyticPlatform[1]);
                AnalyticUtility.LogUI_ButtonEvent("LevelCompleted", "MainMenu");
                GameManager.Instance.GameOver(true, true);
            });
            retryFreeModeButton.onClick.AddListener(() =>
            {
                Debug.Log("重试按钮啊啊啊啊啊啊啊啊啊啊啊啊啊啊啊啊啊");
                KillPanelSequence();
                AnalyticUtility.SendEvent("UI_Button_LevelCompleted_FreeModeRetry", new AnalyticPlatform[1]);
                AnalyticUtility.LogUI_ButtonEvent("LevelCompleted", "FreeModeRetry");
                GameManager.Instance.RetryFreeMode();
            });
            giveUpButton.onClick.AddListener(() =>
            {
                KillPanelSequence();
                // The level number is appended to the event name; level 7, for example, sends
                // "UI_Button_LevelCompleted_GiveUp_Level7". The general give-up event is sent as
                // well.
                AnalyticUtility.SendEvent("UI_Button_LevelCompleted_GiveUp_Level" + GameManager.Instance.currentLevelCount, new AnalyticPlatform[1]);
                AnalyticUtility.SendEvent("UI_Button_LevelCompleted_GiveUp", new AnalyticPlatform[1]);
                AnalyticUtility.LogUI_ButtonEvent("LevelCompleted", "GiveUp");
                // Giving up ends the game through the same call as the menu button.
                GameManager.Instance.GameOver(true, true);
            });

            bannerLevelTextRectTransform = bannerLevelText.GetComponent<RectTransform>();
            Debug.Log(completedText == null);
            completedTextRectTransform = completedText.GetComponent<RectTransform>();
            eliminatedTextRectTransform = eliminatedText.GetComponent<RectTransform>();
            particleImageRectTransform = particleImageObject.GetComponent<RectTransform>();
            bannerRectTransform = bannerObject.GetComponent<RectTransform>();
            Debug.Log("==============" + nextLevelTextRectTransform == null);
            nextLevelTextRectTransform = nextLevelText.GetComponent<RectTransform>();
            Debug.Log("==============111111111111" + nextLevelTextRectTransform == null);
            versusWinsIconRectTransform = versusWinsIconObject.GetComponent<RectTransform>();
            giveUpButtonRectTransform = giveUpButton.GetComponent<RectTransform>();
            nextLevelButtonRectTransform = nextLevelButton.GetComponent<RectTransform>();
            menuButtonRectTransform = menuButton.GetComponent<RectTransform>();

            // A parallel array whose index i is the RectTransform of leaderboardPositionArray[i].
            // DisableEmptyLeaderboardPosition resizes slots through it.
            leaderboardPositionRectTransformArray = new RectTransform[leaderboardPositionArray.Length];
            for (int i = 0; i < leaderboardPositionRectTransformArray.Length; i++)
            {
                leaderboardPositionRectTransformArray[i] = leaderboardPositionArray[i].GetComponent<RectTransform>();
            }

            // Captured once so PrepareForAnim can restore the offer after StartTimerForClaimBadge
            // slides it to x -2000.
            claimBadgeButtonFirstAnchoredPos = claimBadgeRectTransform.anchoredPosition;
            versusIconFirstAnchoredPosX = versusWinsIconRectTransform.anchoredPosition.x;
            // Example: Screen.height 2436, safe area height 2302 and y 34 give 2436 - 2302 - 34 =
            // 100. The particle image and banner are shifted down by this amount.
            safeAreaTopPadding = Screen.height - SetPanelBounds.GetSafeArea().height - SetPanelBounds.GetSafeArea().y;
        }

        /// <summary>
        /// Runs on every showing. The reset must come first because the tweens in StartPanelAnim
        /// animate from the positions, scales and alphas that PrepareForAnim sets.
        /// </summary>
        private void OnEnable()
        {
            PrepareForAnim();
            StartPanelAnim();
        }

        private void Update()
        {
            // Turns the shine about its own pivot on the z axis each frame. At -50 deg/s and 60
            // fps that is about -0.83 degrees per frame, and at -5 deg/s about -0.08.
            bannerShineRectTransform.RotateAround(bannerShineRectTransform.position, Vector3.forward, shineSpeed * Time.deltaTime);
        }

        #region Particle Methods
        /// <summary>
        /// Hides both effects, shows the requested one and pushes it. Each call should be matched
        /// by one CloseCurrentParticle. Example: opening Rain and then Star leaves [Rain, Star]
        /// with Star visible, and one close brings Rain back.
        /// </summary>
        public void OpenParticle(ParticleType particleType)
        {
            rainParticle.SetActive(false);
            starParticle.SetActive(false);
            particleCameraObject.SetActive(true);
            if (particleType == ParticleType.Star)
            {
                starParticle.SetActive(true);
            }
            else
            {
                rainParticle.SetActive(true);
            }
            openedParticles.Push(particleType);
        }

        /// <summary>
        /// Hides both effects and then pops one entry. The effect opened before it, if any, is shown
        /// again; a Close that leaves the stack empty turns the camera off.
        /// </summary>
        public void CloseCurrentParticle()
        {
            rainParticle.SetActive(false);
            starParticle.SetActive(false);
            if (openedParticles.Count > 0)
            {
                openedParticles.Pop();
            }
            if (openedParticles.Count > 0)
            {
                if (openedParticles.Peek() == ParticleType.Star)
                {
                    starParticle.SetActive(true);
                }
                else
                {
                    rainParticle.SetActive(true);
                }
            }
            else
            {
                particleCameraObject.SetActive(false);
            }
        }
        #endregion

        #region Panel Methods
        /// <summary>
        /// Puts every animated element into its start state: buttons at x 2000, shine low, at scale
        /// 0 and at full speed, banner and texts hidden or transparent. It then chooses the texts,
        /// effects and button layout for the game type.
        /// </summary>
        private void PrepareForAnim()
        {
            tempAnchoredPos = buttonsRectTransform.anchoredPosition;
            tempAnchoredPos.x = leaderboardAnchoredPosOffset;
            buttonsRectTransform.anchoredPosition = tempAnchoredPos;

            tempAnchoredPos = bannerShineRectTransform.anchoredPosition;
            tempAnchoredPos.y = bannerShineMaxAnchoredPosY;
            bannerShineRectTransform.anchoredPosition = tempAnchoredPos;

            tempAnchoredPos = bannerRectTransform.anchoredPosition;
            tempAnchoredPos.y = bannerFirstAnchoredPosY;
            bannerRectTransform.anchoredPosition = tempAnchoredPos;

            tempAnchoredPos = leaderboardParentRectTransform.anchoredPosition;
            tempAnchoredPos.y = 0;
            leaderboardParentRectTransform.anchoredPosition = tempAnchoredPos;

            tempColor = bannerLevelText.color;
            tempColor.a = 0;
            bannerLevelText.color = tempColor;

            tempColor = completedText.color;
            tempColor.a = 0;
            completedText.color = tempColor;

            isFailedOnClassic = false;
            bannerObject.SetActive(false);
            hiddenBannerObject.SetActive(false);
            bannerLevelTextRectTransform.localScale = Vector2.zero;
            completedTextRectTransform.localScale = Vector2.zero;
            snakeRectTransform.anchoredPosition = snakeFirstAnchoredPos;
            timerObject.SetActive(false);
            shineSpeed = shineMaxSpeed;
            bannerShineObject.SetActive(true);
            bannerShineRectTransform.localScale = Vector2.zero;
            // Pops one entry left over from an earlier showing. If that empties the stack, the
            // particle camera is turned off.
            CloseCurrentParticle();
            particleImageObject.SetActive(false);
            retryFreeModeButton.gameObject.SetActive(false);
            leaderboard.SetActive(true);
            eliminatedText.rectTransform.localScale = Vector2.zero;
            menuButton.interactable = true;
            giveUpButton.interactable = true;
            nextLevelButton.interactable = true;
            claimBadgeRectTransform.gameObject.SetActive(false);

            // Free mode shows no leaderboard. The banner shows the player's percentage with one
            // decimal (42.37 becomes "42.4%"), and only the menu button group is shown.
            if (GameManager.Instance.gameType == GameManager.GameType.FREE_MODE)
            {
                //FreeMode
                retryFreeModeButton.gameObject.SetActive(true);
                leaderboard.SetActive(false);
                bannerLevelText.text = string.Format("{0:0.0}%", GameManager.Instance.player.totalFreeModePercentage);
                completedText.text = "摧毁!";
                versusWinsIconObject.SetActive(false);
                versusIconObject.SetActive(false);
                nextLevelButtonsObject.SetActive(false);
                menuButtonsObject.SetActive(true);
                // Every branch below calls PlayAdsVideo1 with an empty callback.
                AdsManagerInfo.Instance.PlayAdsVideo1(() => { });
            }
            else
            {
                // Opens one rank slot per entry in snakeList. Slot width depends on that count.
                DisableEmptyLeaderboardPosition(GameManager.Instance.snakeList.Count);
                tempAnchoredPos = particleImageRectTransform.anchoredPosition;
                // The particle image starts just below the top unsafe area. ContinuePanelSequence
                // and StartTimerForClaimBadge move it relative to this same padding.
                tempAnchoredPos.y = safeAreaTopPadding;
                particleImageRectTransform.anchoredPosition = tempAnchoredPos;

                tempAnchoredPos = tipBannerRectTransform.anchoredPosition;
                tempAnchoredPos.y = tipBannerMaxAnchoredPosY;
                tipBannerRectTransform.anchoredPosition = tempAnchoredPos;

                claimBadgeRectTransform.anchoredPosition = claimBadgeButtonFirstAnchoredPos;

                trophyImage.transform.localScale = Vector2.zero;
                isShowingClaimReward = false;

                if (GameManager.Instance.gameType == GameManager.GameType.ONE_LEVEL_MODE)
                {
                    //OneLevelMode
                    if (GameManager.Instance.playerPlacement == 1)
                    {
                        bannerLevelText.text = "第1名";
                    }
                    else if (GameManager.Instance.playerPlacement == 2)
                    {
                        bannerLevelText.text = "第2名";
                    }
                    else if (GameManager.Instance.playerPlacement == 3)
                    {
                        bannerLevelText.text = "第3名";
                    }
                    else
                    {
                        bannerLevelText.text = string.Format("第{0}名", GameManager.Instance.playerPlacement);
                    }
                    completedText.text = "的位置!";

                    AdsManagerInfo.Instance.PlayAdsVideo1(() => { });
                }
                else
                {
                    //Classic
                    bannerLevelText.text = string.Format("关卡 {0}", GameManager.Instance.currentLevelCount);
                    // The player has failed when their place is worse than the number of snakes
                    // not eliminated. Example: 10 listed ids and 4 eliminated leave 6, so place 7
                    // fails and place 6 does not.
                    if (GameManager.Instance.playerPlacement > GameManager.Instance.listedIds.Count - GameManager.Instance.eliminatedSnakeCount)
                    {
                        isFailedOnClassic = true;
                        completedText.text = "失败!";
                        OpenParticle(ParticleType.Rain);
                        particleImageObject.SetActive(true);
                        bannerShineObject.SetActive(false);
                        AdsManagerInfo.Instance.PlayAdsVideo1(() => { });
                    }
                    else if (GameManager.Instance.playerPlacement < 4)
                    {
                        Debug.Log("排名在三名之后完成");
                        completedText.text = "完成!";
                        // Any effect still left from before is popped, then the star is opened
                        // and stays visible.
                        CloseCurrentParticle();
                        OpenParticle(ParticleType.Star);
                        particleImageObject.SetActive(true);
                        AdsManagerInfo.Instance.PlayAdsVideo1(() => { });
                    }
                    else
                    {
                        Debug.Log("排名在三名之后完成1111111111111");
                        completedText.text = "完成!";
                        CloseCurrentParticle();
                        particleImageObject.SetActive(false);
                        AdsManagerInfo.Instance.PlayAdsVideo1(() => { });
                    }
                }

                // A level count up to the number of configured levels gets the level layout;
                // anything beyond gets the versus layout. Example with 20 levels: levels 1 to 19
                // show one next label, level 20 shows the other, and level 21 switches to the
                // versus layout with the win streak.
                if (GameManager.Instance.currentLevelCount <= GameManager.Instance.gameConfig.levelConfigList.Count)
                {
                    //Classic
                    tempAnchoredPos = nextLevelTextRectTransform.anchoredPosition;
                    tempAnchoredPos.x = 0;
                    nextLevelTextRectTransform.anchoredPosition = tempAnchoredPos;

                    if (GameManager.Instance.currentLevelCount == GameManager.Instance.gameConfig.levelConfigList.Count)
                    {
                        nextLevelText.text = "下一个决斗";
                    }
                    else
                    {
                        nextLevelText.text = "下一关";
                    }

                    versusWinsIconObject.SetActive(false);
                    versusIconObject.SetActive(false);

                    tempAnchoredPos = giveUpButtonRectTransform.anchoredPosition;
                    tempAnchoredPos.x = giveUpClassicAnchoredPosX;
                    giveUpButtonRectTransform.anchoredPosition = tempAnchoredPos;

                    tempAnchoredPos = nextLevelButtonRectTransform.anchoredPosition;
                    tempAnchoredPos.x = nextLevelClassicAnchoredPosX;
                    nextLevelButtonRectTransform.anchoredPosition = tempAnchoredPos;
                }
                else
                {
                    //Versus
                    tempAnchoredPos = nextLevelTextRectTransform.anchoredPosition;
                    tempAnchoredPos.x = 60;
                    nextLevelTextRectTransform.anchoredPosition = tempAnchoredPos;

                    nextLevelText.text = "NEXT DUEL";
                    versusWinsText.text = GameManager.Instance.tempWinStreak.ToString();
                    versusWinsIconObject.SetActive(true);
                    versusIconObject.SetActive(true);

                    tempAnchoredPos = giveUpButtonRectTransform.anchoredPosition;
                    tempAnchoredPos.x = giveUpVersusAnchoredPosX;
                    giveUpButtonRectTransform.anchoredPosition = tempAnchoredPos;

                    tempAnchoredPos = nextLevelButtonRectTransform.anchoredPosition;
                    tempAnchoredPos.x = nextLevelVersusAnchoredPosX;
                    nextLevelButtonRectTransform.anchoredPosition = tempAnchoredPos;
                }

                // At or past the last level with versus disabled, there is no next level. Clearing
                // isSkippedLevel forces the menu group below.
                if (GameManager.Instance.currentLevelCount >= GameManager.Instance.gameConfig.levelConfigList.Count &&
                    !GameManager.Instance.gameConfig.isVersusModeEnabled)
                {
                    GameManager.Instance.player.isSkippedLevel = false;
                }

                // isSkippedLevel chooses the button group. True shows the next-level group with
                // the versus icon at x -70. False shows the menu group, sends the dead events and
                // puts the icon at x -360.
                if (GameManager.Instance.player.isSkippedLevel)
                {
                    Debug.Log("isSkippedLevel");
                    nextLevelButtonsObject.SetActive(true);
                    menuButtonsObject.SetActive(false);
                    versusIconFirstAnchoredPosX = versusIconNextLevelAnchoredPosX;
                }
                else
                {
                    Debug.Log("isSkippedLevel ===================");
                    menuButtonsObject.SetActive(true);
                    nextLevelButtonsObject.SetActive(false);
                    // The outer branch only runs for game types other than free mode. Here the
                    // one-level type and every other type send the elimination events.
                    if (GameManager.Instance.gameType == GameManager.GameType.ONE_LEVEL_MODE)
                    {
                        GameManager.Instance.SendDeadEventsForElimination();
                        Debug.Log("sssssssssssssssssssssss");
                    }
                    else if (GameManager.Instance.gameType == GameManager.GameType.FREE_MODE)
                    {
                        GameManager.Instance.SendDeadEventsForSoloMode();
                        Debug.Log("dddddddddddddddddddddddddddddddddddddd");
                    }
                    else
                    {
                        GameManager.Instance.SendDeadEventsForElimination();
                        Debug.Log("eeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");
                    }
                    versusIconFirstAnchoredPosX = versusIconMainMenuAnchoredPosX;
                    Debug.Log("oooooooooooooooooooooooooooooooooooooooooo");
                }

                // Applies the icon x just chosen. ContinuePanelSequence later shifts it relative
                // to this value.
                tempAnchoredPos = versusWinsIconRectTransform.anchoredPosition;
                tempAnchoredPos.x = versusIconFirstAnchoredPosX;
                versusWinsIconRectTransform.anchoredPosition = tempAnchoredPos;

                // The trophy and the eliminated text start fully transparent, and the leaderboard
                // callback fades them in.
                tempColor = trophyImage.color;
                tempColor.a = 0;
                trophyImage.color = tempColor;

                tempColor = eliminatedText.color;
                tempColor.a = 0;
                eliminatedText.color = tempColor;
            }
        }

        /// <summary>
        /// The first sequence below is never stored in panelSequence, so KillPanelSequence does not
        /// stop it. The second sequence, stored in panelSequence, starts 0.5 s after enable, and
        /// its completion drives the rest of the screen.
        /// </summary>
        private void StartPanelAnim()
        {
            DOTween.Sequence()
                    .Append(snakeRectTransform.DOAnchorPos(snakeLastAnchoredPos, snakeAnimTime))
                    .InsertCallback(snakeAnimTime / 3, () =>
                    {
                        bannerObject.SetActive(true);
                        hiddenBannerObject.SetActive(true);
                    })
                    .Insert(snakeAnimTime / 3, bannerShineRectTransform.DOScale(imageScaleUpValue, scaleUpAnimTime))
                    .Join(bannerShineRectTransform.DOScale(1, scaleUpAnimTime * 2).SetDelay(1))
                    .Join(DOTween.To(() => shineSpeed, x => shineSpeed = x, shineMinSpeed, .3f).SetDelay(0.2f));

            panelSequence = DOTween.Sequence()
                            .Append(bannerLevelTextRectTransform.DOScale(textScaleUpValue, scaleUpAnimTime));

            // The tip appears only in level mode before the last level. levelCount is the number
            // of levels left; 20 configured levels at level 17 give 3. The tip banner slides from
            // y 350 to y -40 while the banner text grows.
            if (GameManager.Instance.gameType == GameManager.GameType.CLASSIC && GameManager.Instance.currentLevelCount < GameManager.Instance.gameConfig.levelConfigList.Count)
            {
                int levelCount = GameManager.Instance.gameConfig.levelConfigList.Count - GameManager.Instance.currentLevelCount;
                tipText.text = string.Format("{0} {1} 对抗模式!", levelCount, levelCount <= 1 ? "Level" : "级");
                panelSequence.Join(tipBannerRectTransform.DOAnchorPosY(tipBannerMinAnchoredPosY, scaleUpAnimTime));
            }

            // Each step starts after the previous one: the banner text scale-down at 0.2 s, the
            // completed text pop at 0.3 s, its fade at 0.5 s and its scale-down at 0.6 s. The
            // sequence ends 0.7 s after its 0.5 s delay, about 1.2 s after enable.
            panelSequence.Join(bannerLevelText.DOFade(1, scaleUpAnimTime / 2))
                     .Append(bannerLevelTextRectTransform.DOScale(1, scaleDownAnimTime))
                     .Append(completedTextRectTransform.DOScale(textScaleUpValue, scaleUpAnimTime))
                     .Append(completedText.DOFade(1, scaleUpAnimTime / 2))
                     .Append(completedTextRectTransform.DOScale(1, scaleDownAnimTime))
                     .SetDelay(snakeAnimTime / 2);
            if (GameManager.Instance.gameType == GameManager.GameType.FREE_MODE)
            {
                panelSequence.OnComplete(() =>
                {
                    if (GameManager.Instance.GetUnlockedSkin() != null)
                    {
                        GameManager.Instance.CheckAndShowSkinUnlocked(true);
                    }

                    // Shown only once the play count reaches the configured threshold, the game
                    // isn't rated, and the PlayerPrefs key is still 0. The key is then set to 1,
                    // so the popup can open at most once across sessions. The menu button stays
                    // non-interactable for the first 0.5 s.
                    if (GameManager.Instance.playCount >= GameManager.Instance.gameConfig.ratePopupShowPlayCount && !GameManager.Instance.isRated && PlayerPrefs.GetInt("RatePopUpShowed") == 0)
                    {
                        Debug.Log("1111111111111111111111");
                        isShowingRatePopup = true;
                        menuButton.interactable = false;
                        UIManager.Instance.ShowPanel(Panel.Type.Rate, false, false);
                        DOVirtual.DelayedCall(.5f, () =>
                        {
                            Debug.Log("2222222222222222222");
                            menuButton.interactable = true;
                        });
                        PlayerPrefs.SetInt("RatePopUpShowed", 1);
                    }

                    // The menu buttons slide in once the sequence has completed.
                    buttonsRectTransform.DOAnchorPosX(0, 1, false);
                });
            }
            else
            {
                panelSequence.OnComplete(() =>
                {
                    // Walks listedIds from the last index to the first and spawns one item in slot
                    // i for each id found in snakeList. The first eliminatedSnakeCount items found
                    // are marked eliminated. Example: 8 ids and 3 eliminated mark indices 7, 6 and
                    // 5. Ids missing from snakeList get no item and don't count toward that
                    // number.
                    levelCompletedLeaderboardItemList.Clear();
                    int tempEliminatedCount = 0;
                    for (int i = GameManager.Instance.listedIds.Count - 1; i >= 0; i--)
                    {
                        tempSnake = GameManager.Instance.snakeList.Find(x => x.id == GameManager.Instance.listedIds[i]);
                        if (tempSnake != null)
                        {
                            tempObject = PoolManager.Instance.Spawn(GameManager.LevelCompletedLeaderboardItemPoolName, leaderboardPositionArray[i]);
                            tempLeaderboardItem = tempObject.GetComponent<LevelCompletedLeaderboardItem>();
                            levelCompletedLeaderboardItemList.Add(tempLeaderboardItem);
                            if (tempEliminatedCount < GameManager.Instance.eliminatedSnakeCount)
                            {
                                tempEliminatedCount++;
                                tempLeaderboardItem.SetProperties(tempSnake, i, true);
                            }
                            else
                            {
                                tempLeaderboardItem.SetProperties(tempSnake, i, false);
                            }
                        }
                    }

                    // Replaces the finished text sequence: the trophy pops to 1.5 and back to 1,
                    // then after 0.01 s the item whose snakeId matches the player's id shows its
                    // indicator.
                    panelSequence = DOTween.Sequence()
                    .Append(trophyImage.transform.DOScale(imageScaleUpValue, scaleUpAnimTime))
                    .Join(trophyImage.DOFade(1, scaleUpAnimTime / 2))
                    .Append(trophyImage.transform.DOScale(1, scaleDownAnimTime))
                    .Append(DOVirtual.DelayedCall(0.01f, () =>
                    {
                        levelCompletedLeaderboardItemList.Find(x => x.snakeId == GameManager.Instance.player.id).SetActivePlayerIndicator(true);
                    }));

                    // The same failure test as PrepareForAnim. The eliminated text is joined at
                    // the start point of the delayed call; it pops to 1.2 and fades in, then
                    // scales back to 1 after a 0.3 s delay.
                    if (GameManager.Instance.playerPlacement > GameManager.Instance.listedIds.Count - GameManager.Instance.eliminatedSnakeCount)
                    {
                        panelSequence.Join(eliminatedTextRectTransform.DOScale(textScaleUpValue, scaleUpAnimTime))
                        .Join(eliminatedText.DOFade(1, scaleUpAnimTime / 2))
                        .Join(eliminatedTextRectTransform.DOScale(1, scaleDownAnimTime).SetDelay(scaleUpAnimTime * 3 / 2));
                    }

                    // One-level mode can show the skin unlock and the rate popup together. It
                    // continues here only when no skin panel was opened. In the level/versus flow
                    // with next-level buttons, the rate check uses a level threshold instead of a
                    // play count, and the skin panel is tried only when the rate popup isn't
                    // shown.
                    panelSequence.OnComplete(() =>
                    {
                        if (GameManager.Instance.gameType == GameManager.GameType.ONE_LEVEL_MODE)
                        {
                            if (GameManager.Instance.GetUnlockedSkin() != null)
                            {
                                GameManager.Instance.CheckAndShowSkinUnlocked(true);
                                isShowingSpecialOfferOrSkinUnlocked = true;
                            }

                            if (GameManager.Instance.playCount >= GameManager.Instance.gameConfig.ratePopupShowPlayCount && !GameManager.Instance.isRated && PlayerPrefs.GetInt("RatePopUpShowed") == 0)
                            {
                                isShowingRatePopup = true;
                                menuButton.interactable = false;
                                UIManager.Instance.ShowPanel(Panel.Type.Rate, false, false);
                                Debug.Log("aaaaaaaaaaaaaaaaaaaaa");
                                DOVirtual.DelayedCall(.5f, () =>
                                {
                                    menuButton.interactable = true;
                                });
                                PlayerPrefs.SetInt("RatePopUpShowed", 1);
                            }

                            if (!isShowingSpecialOfferOrSkinUnlocked)
                            {
                                ContinuePanelSequence();
                            }
                        }
                        else
                        {
                            if (GameManager.Instance.player.isSkippedLevel)
                            {
                                if (GameManager.Instance.currentLevelCount >= GameManager.Instance.gameConfig.ratePopupShowLevel && !GameManager.Instance.isRated && PlayerPrefs.GetInt("RatePopUpShowed") == 0)
                                {
                                    isShowingRatePopup = true;
                                    giveUpButton.interactable = false;
                                    nextLevelButton.interactable = false;
                                    UIManager.Instance.ShowPanel(Panel.Type.Rate, false, false);
                                    // Both buttons stay non-interactable for the first 1.5 s after
                                    // the rate panel opens.
                                    DOVirtual.DelayedCall(1.5f, () =>
                                    {
                                        giveUpButton.interactable = true;
                                        nextLevelButton.interactable = true;
                                    });
                                    PlayerPrefs.SetInt("RatePopUpShowed", 1);
                                }
                                else if (GameManager.Instance.GetUnlockedSkin() != null)
                                {
                                    GameManager.Instance.CheckAndShowSkinUnlocked(true);
                                    isShowingSpecialOfferOrSkinUnlocked = true;
                                }

                                // When a skin panel was opened, ContinuePanelSequence is not
                                // called from here; it is public and is left to another caller.
                                if (!isShowingSpecialOfferOrSkinUnlocked)
                                {
                                    ContinuePanelSequence();
                                }
                            }
                            else
                            {
                                // Without next-level buttons, any unlocked skin is shown, and the
                                // sequence continues at once regardless.
                                if (GameManager.Instance.GetUnlockedSkin() != null)
                                {
                                    GameManager.Instance.CheckAndShowSkinUnlocked(true);
                                }

                                ContinuePanelSequence();
                            }
                        }
                    });

                    // Called right after the trophy sequence is built, inside the completion
                    // callback of the text sequence.
                    GameManager.Instance.CheckEliminatedSnake();
                });
            }
        }

        /// <summary>
        /// Decides whether the badge offer appears, then builds the closing sequence. canClaim is
        /// true for place 1 in one-level mode and for places 1 to 3 without failure in level mode;
        /// other types never set it.
        /// </summary>
        public void ContinuePanelSequence()
        {
            bool canClaim = false;
            if (GameManager.Instance.gameType == GameManager.GameType.ONE_LEVEL_MODE)
            {
                if (GameManager.Instance.playerPlacement == 1)
                {
                    canClaim = true;
                }
            }
            else if (GameManager.Instance.gameType == GameManager.GameType.CLASSIC)
            {
                if (GameManager.Instance.playerPlacement < 4 && !isFailedOnClassic)
                {
                    canClaim = true;
                }
            }

            if (!SaveManager.Instance.IsUnlockedAllBadges() && !isFailedOnClassic)
            {
                // canShowClaimReward flips on every eligible call, whether or not a video is
                // ready. Example: a top-3 finish flips it false to true ("Get It In!"). The next
                // call then offers even without canClaim, flips it back to false, and shows "Last
                // Chance!".
                if (canClaim || GameManager.Instance.canShowClaimReward)
                {
                    GameManager.Instance.canShowClaimReward = !GameManager.Instance.canShowClaimReward;
                    // The offer is only made visible when a rewarded video is ready for the
                    // RewardedV0 unit. Otherwise it stays hidden even though the flag was flipped.
                    if (DalraVo.TransportLayer.TransportLayer.AdManager.HasRewardedVideo(DalraVo.TransportLayer.TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[(int)AdsManagerInfo.RewardedV.RewardedV0].id))
                    {
                        isShowingClaimReward = true;
                        claimBadgeRectTransform.gameObject.SetActive(true);
                        // The badge name and sprite both come from the quest at
                        // nextBadgeQuestIndex, so that index must be within badgeQuestList.
                        badgeNameText.text = string.Format("{0} Badge", GameManager.Instance.gameConfig.badgeQuestList[SaveManager.Instance.state.nextBadgeQuestIndex].badgeName);
                        badgeImage.sprite = GameManager.Instance.gameConfig.badgeQuestList[SaveManager.Instance.state.nextBadgeQuestIndex].badgeUISprite;
                    }
                    else
                    {
                        claimBadgeRectTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    claimBadgeRectTransform.gameObject.SetActive(false);
                }
            }
            else
            {
                claimBadgeRectTransform.gameObject.SetActive(false);
            }
            // When the offer is visible, the leaderboard rises to y 735, the shine drops to y
            // -680, and the particle image and banner move below the safe-area padding. The
            // next-level container, the versus icon and the menu button shift 2000 to the right,
            // off screen.
            panelSequence = DOTween.Sequence();
            if (claimBadgeRectTransform.gameObject.activeSelf)
            {
                panelSequence
                .Append(leaderboardParentRectTransform.DOAnchorPosY(leaderboardParentLastAnchoredPosY, 1))
                .Join(bannerShineRectTransform.DOAnchorPosY(bannerShineMinAnchoredPosY, 1))
                .Join(particleImageRectTransform.DOAnchorPosY(particleImageMinAnchoredPosY + safeAreaTopPadding, 1))
                .Join(bannerRectTransform.DOAnchorPosY(bannerFirstAnchoredPosY + safeAreaTopPadding, 0.2f).SetEase(Ease.Linear))
                .Join(nextLevelButtonsContainerRectTransform.DOAnchorPosX(leaderboardAnchoredPosOffset, 1))
                .Join(versusWinsIconRectTransform.DOAnchorPosX(versusWinsIconRectTransform.anchoredPosition.x + leaderboardAnchoredPosOffset, 1))
                .Join(menuButtonRectTransform.DOAnchorPosX(menuButtonRectTransform.anchoredPosition.x + leaderboardAnchoredPosOffset, 1));
            }

            // Runs in every case: the button row slides from the x 2000 set by PrepareForAnim to 0
            // over 1 s.
            panelSequence.Join(buttonsRectTransform.DOAnchorPosX(0, 1, false));

            panelSequence.OnComplete(() =>
            {
                // Brings the shifted buttons and icon back after 0.5 s. Their shift is worked out
                // from their positions at this moment, which reverses the +2000. The countdown is
                // skipped when a rate popup was opened.
                if (isShowingClaimReward)
                {
                    DOTween.Sequence()
                    .Append(nextLevelButtonsContainerRectTransform.DOAnchorPosX(0, 1, false))
                    .Join(versusWinsIconRectTransform.DOAnchorPosX(versusWinsIconRectTransform.anchoredPosition.x - leaderboardAnchoredPosOffset, 1))
                    .Join(menuButtonRectTransform.DOAnchorPosX(menuButtonRectTransform.anchoredPosition.x - leaderboardAnchoredPosOffset, 1))
                    .SetDelay(.5f);

                    if (!isShowingRatePopup)
                    {
                        StartCoroutine(StartTimerForClaimBadge());
                    }
                }
            });
        }

        /// <summary>
        /// Reads canShowClaimReward after ContinuePanelSequence has flipped it: false means the
        /// "Last Chance!" label and the warning object.
        /// </summary>
        private IEnumerator StartTimerForClaimBadge()
        {
            if (!GameManager.Instance.canShowClaimReward)
            {
                timerStaticText.text = "Last Chance!";
                timerWarningObject.SetActive(true);
            }
            else
            {
                timerStaticText.text = "Get It In!";
                timerWarningObject.SetActive(false);
            }

            // The countdown lasts 7.5 s, decreasing by Time.deltaTime once per frame. The timer
            // only becomes visible in the last 5 s; for example, 4.96 s left displays as "5.0s".
            float timer = 7.5f;

            while (timer > 0)
            {
                if (timer <= 5)
                {
                    timerObject.SetActive(true);
                    timerText.text = string.Format("{0:0.0}s", timer);
                }
                timer -= Time.deltaTime;
                yield return null;
            }

            timerObject.SetActive(false);

            // When time runs out, the offer slides to x -2000 and the banner returns to y -240
            // over 0.2 s. After that, the leaderboard, shine and particle image return to their
            // positions from PrepareForAnim.
            DOTween.Sequence().Append(claimBadgeRectTransform.DOAnchorPosX(-leaderboardAnchoredPosOffset, 1))
                .Join(bannerRectTransform.DOAnchorPosY(bannerFirstAnchoredPosY, 0.2f).SetEase(Ease.Linear))
                .Append(leaderboardParentRectTransform.DOAnchorPosY(0, 1))
                .Join(bannerShineRectTransform.DOAnchorPosY(bannerShineMaxAnchoredPosY, 1))
                .Join(particleImageRectTransform.DOAnchorPosY(safeAreaTopPadding, 1));

            yield break;
        }

        /// <summary>
        /// Toggles every rank slot. Every skull except index 0 is hidden no matter what isActive
        /// is.
        /// </summary>
        public void SetActiveAllLeaderboardPositioItems(bool isActive)
        {
            for (int i = 0; i < leaderboardPositionArray.Length; i++)
            {
                leaderboardPositionArray[i].gameObject.SetActive(isActive);
                if (i != 0)
                {
                    leaderboardSkullRectTransformArray[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides all slots, then opens the first aliveSnakeCount of them. Five or fewer snakes get
        /// width 190; more get 126. The height is kept from slot 0. Example: 4 snakes give slots 0
        /// to 3 at width 190. The count must not exceed the number of slots.
        /// </summary>
        public void DisableEmptyLeaderboardPosition(int aliveSnakeCount)
        {
            SetActiveAllLeaderboardPositioItems(false);
            float tempSizeX = inGameLeaderboardItemMinSizeX;
            if (aliveSnakeCount <= 5)
            {
                tempSizeX = inGameLeaderboardItemMaxSizeX;
            }
            tempSizeDelta = leaderboardPositionRectTransformArray[0].sizeDelta;
            tempSizeDelta.x = tempSizeX;

            for (int i = 0; i < aliveSnakeCount; i++)
            {
                leaderboardPositionRectTransformArray[i].sizeDelta = tempSizeDelta;
                leaderboardPositionArray[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns every spawned item to the pool. The list itself is only cleared when the
        /// leaderboard is next built.
        /// </summary>
        public void DeleteAllLevelCompletedLeaderboardItems()
        {
            for (int i = 0; i < levelCompletedLeaderboardItemList.Count; i++)
            {
                PoolManager.Instance.Despawn(GameManager.LevelCompletedLeaderboardItemPoolName, levelCompletedLeaderboardItemList[i].gameObject);
            }
        }

        /// <summary>
        /// Only a live sequence is killed. Killing it this way stops it without running its
        /// OnComplete callbacks, so later steps such as ContinuePanelSequence are not started.
        /// </summary>
        private void KillPanelSequence()
        {
            if (panelSequence != null && panelSequence.IsActive())
            {
                panelSequence.Kill();
            }
        }
        #endregion
    }
