/*
 * Drives the main menu. Awake wires each button, the name field and the vibration toggle to their
 * actions and analytics events, and shifts the vibration row once. Each time the panel is enabled,
 * it refreshes the skin preview, vibration state and equipped badge from SaveManager, and plays
 * the earned-badge pop-up when GameManager has flagged one. The play, settings and skin buttons
 * each request an interstitial through AdsManagerInfo before acting.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DalraVo.TransportLayer;
using Sirenix.OdinInspector;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainPanel : Panel
{
    public Button playButton;
    public Button settingsButton;
    public Button changeSkinButton;
    public TMP_InputField nameInputField;
    public GameObject crossPromotion;
    public GameObject gameTitle;

    public GameObject earnedBadgeObject;
    public Transform badgeContainer;

    public ChooseSkin chooseSkin;
    public GameObject settingsPopup;
    public GameObject badge;

    public Button restoreIAPButton;

    public Button settingsPopupExitButton;
    public Toggle vibrationToggle;
    public Image badgeImage;
    public Image earnedBadgeImage;

    // Mobile
    public RectTransform middlePart;
    RectTransform vibrationRectTransform;
    Vector2 tempAnchoredPos;

    void Awake()
    {
        // Play hides the colour-choice objects that OnEnable turns on, then opens mode selection.
        // It also reports the current vibration setting, so an unchecked toggle sends
        // GD_Player_Vibration_Off.
        playButton.onClick.AddListener(delegate
        {
            Debug.Log("PlayGame============");
            AdsManagerInfo.Instance.AddInsertScreenAds(() => { });
            GameManager.Instance.chooseColorObjects.SetActive(false);
            UIManager.Instance.ShowPanel(Type.SelectModeSelect, false, false);

            AnalyticUtility.SendEvent("UI_Button_MainMenu_Play", new AnalyticPlatform[1]);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Play");
            AnalyticUtility.SendEvent("GD_Player_Vibration_" + (!vibrationToggle.isOn ? "Off" : "On"), new AnalyticPlatform[1]);
            AnalyticUtility.LogGD_PlayerEvent("Vibration", !vibrationToggle.isOn ? "Off" : "On");
        });

        settingsButton.onClick.AddListener(delegate
        {
            Debug.Log("OpenSetting============");
            AdsManagerInfo.Instance.AddInsertScreenAds(() => { });
            settingsPopup.SetActive(true);

            AnalyticUtility.SendEvent("UI_Button_MainMenu_Settings", new AnalyticPlatform[1]);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Settings");
        });

        settingsPopupExitButton.onClick.AddListener(delegate
        {
            settingsPopup.SetActive(false);

            AnalyticUtility.SendEvent("UI_Button_Settings_Exit", new AnalyticPlatform[1]);
            AnalyticUtility.LogUI_ButtonEvent("Settings", "Exit");
        });

        // The name is saved only when editing ends, not on every keystroke.
        nameInputField.onEndEdit.AddListener(delegate 
        {
            GameManager.Instance.SavePlayerName(nameInputField.text);
        });

        vibrationToggle.onValueChanged.AddListener(delegate 
        {
            SaveManager.Instance.SetActiveVibration(vibrationToggle.isOn);
        });

        restoreIAPButton.onClick.AddListener(delegate 
        {
            AnalyticUtility.SendEvent("UI_Button_Settings_RestoreIAP", new AnalyticPlatform[1]);
            AnalyticUtility.LogUI_ButtonEvent("Settings", "RestoreIAP");
        });

        changeSkinButton.onClick.AddListener(delegate
        {
            Debug.Log("OpenSkin============");
            AdsManagerInfo.Instance.AddInsertScreenAds(() => { });
            UIManager.Instance.ShowPanel(Type.Skins, false, false);

            AnalyticUtility.SendEvent("UI_Button_MainMenu_ChangeSkin", new AnalyticPlatform[1]);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "ChangeSkin");
        });

        // PlayerPrefs returns an empty string when no name has been stored.
        nameInputField.text = PlayerPrefs.GetString("PlayerName");

        // Mobile
        vibrationRectTransform = vibrationToggle.transform.parent.GetComponent<RectTransform>();
        // Raises the vibration row by 100 units from its layout position once per Awake, so the
        // offset does not build up across enables.
        tempAnchoredPos = vibrationRectTransform.anchoredPosition;
        tempAnchoredPos.y += 100f;
        vibrationRectTransform.anchoredPosition = tempAnchoredPos;
    }

    void OnEnable()
    {
        GameManager.Instance.chooseColorObjects.SetActive(true);
        // List.Find yields null when no skin matches the saved UUID, and that null is passed on to
        // the preview.
        SetChooseSkinSnake(GameManager.Instance.skinsList.Find(x => x.UUID == SaveManager.Instance.state.selectedSkinUUID));
        // Assigning isOn raises onValueChanged when the value differs, which writes the same saved
        // value back through SetActiveVibration.
        vibrationToggle.isOn = SaveManager.Instance.state.isActiveVibration;

        // A negative index means no badge is equipped; otherwise it must be a valid index into
        // badgeQuestList.
        if (SaveManager.Instance.state.equippedBadgeIndex >= 0)
        {
            badgeImage.sprite = GameManager.Instance.gameConfig.badgeQuestList[SaveManager.Instance.state.equippedBadgeIndex].badgeUISprite;
            badge.SetActive(true);
        }
        else badge.SetActive(false);

        SetActiveRateButton(GameManager.Instance.gameConfig.isActiveRateMainMenu);

        if (GameManager.Instance.canShowEarnedBadge)
        {
            // Cleared first, so enabling the panel again does not replay the pop-up.
            GameManager.Instance.canShowEarnedBadge = false;
            badgeContainer.localScale = Vector3.zero;
            earnedBadgeObject.SetActive(true);
            earnedBadgeImage.sprite = GameManager.Instance.gameConfig.badgeQuestList[GameManager.Instance.lastEarnedBadgeIndex].badgeUISprite;
            Sequence seq = DOTween.Sequence();
            // Grows the badge from 0 to full size in 0.2 s, holds it for 1.5 s, shrinks it in 0.2
            // s, then hides the pop-up after about 1.9 s.
            seq.Append(badgeContainer.DOScale(1f, 0.2f)).Append(badgeContainer.DOScale(0f, 0.2f).SetDelay(1.5f)).OnComplete(() => {
                earnedBadgeObject.SetActive(false);
            });
        } else earnedBadgeObject.SetActive(false);
    }

    public void SetActiveRateButton(bool isActive)
    {
    }

    public void SetForNonMobile()
    {
        settingsButton.gameObject.SetActive(false);
        crossPromotion.SetActive(false);
        gameTitle.SetActive(false);
        // Overrides the middle section's layout position with a fixed value; the hidden elements
        // stay hidden until something else enables them.
        middlePart.anchoredPosition = new Vector2(0f, 175f);
    }

    public void SetChooseSkinSnake(SkinController skinController)
    {
        chooseSkin.SetSnake(skinController);
    }
}
