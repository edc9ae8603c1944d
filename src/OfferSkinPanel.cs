/*
 * Offers a randomly chosen locked skin in exchange for a rewarded ad. On enable, it previews the
 * skin in the main panel's viewer, scales the shine and background in, and delays the close
 * button; Update spins the shine. The ad callback hands over to GameManager's skin-unlock flow.
 * Closing returns to the previous panel and, outside free mode, resumes the time-out panel
 * sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DalraVo.TransportLayer;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class OfferSkinPanel : Panel
{
    public Button closeButton;
    public Button watchButton;

    public RectTransform shineRectTransform;
    public Transform backgroundTransform;
    public Image skinBackgroundImage;

    void Awake()
    {
        closeButton.onClick.AddListener(delegate
        {
            Close();

            AnalyticUtility.SendEvent("UI_Button_OfferSkinPanel_Close", new AnalyticPlatform[1]);
            AnalyticUtility.LogUI_ButtonEvent("OfferSkinPanel", "Close");
        });

        // The Watch analytics are sent only inside the ad callback, so they depend on that
        // callback running.
        watchButton.onClick.AddListener(delegate {
            AdsManagerInfo.Instance.PlayAdsVideo(() => { 
                GameManager.Instance.chooseColorObjects.SetActive(false);
                GameManager.Instance.CheckAndShowSkinUnlocked(true);

                AnalyticUtility.SendEvent("UI_Button_OfferSkinPanel_Watch", new AnalyticPlatform[1]);
                AnalyticUtility.LogUI_ButtonEvent("OfferSkinPanel", "Watch");
            });
        });
    } 

    void OnEnable()
    {
        // With no locked skin left the panel closes, but the animations below still start.
        if (SaveManager.Instance.GetRandomLockedSkinController() != null) SetSkin(SaveManager.Instance.GetRandomLockedSkinController());
        else Close();

        shineRectTransform.localScale = Vector2.zero;
        backgroundTransform.localScale = Vector3.zero;

        UIManager.Instance.timeOutPanel.OpenParticle(TimeOutPanel.ParticleType.Star);
        closeButton.gameObject.SetActive(false);
        // The close button stays hidden for the first second.
        DOVirtual.DelayedCall(1f, () => closeButton.gameObject.SetActive(true));
        Sequence seq = DOTween.Sequence();
        // The shine and background both scale from 0 to 1 over 0.3 s, with the background starting
        // 0.1 s later.
        seq.Append(shineRectTransform.DOScale(1f, 0.3f)).Join(backgroundTransform.DOScale(1f, 0.3f).SetDelay(0.1f));
    }

    void Update()
    {
        // Turns the shine by -5 degrees per second around the Z axis through its own position.
        shineRectTransform.RotateAround(shineRectTransform.position, Vector3.forward, -5f * Time.deltaTime);
    }

    public void SetSkin(SkinController skinController)
    {
        // Stored in GameManager as the skin currently on offer.
        GameManager.Instance.lastOfferSkin = skinController;
        skinBackgroundImage.sprite = skinController.backgroundImage.sprite;
        skinBackgroundImage.color = skinController.backgroundImage.color;
        GameManager.Instance.chooseColorObjects.SetActive(true);
        UIManager.Instance.mainPanel.chooseSkin.SetSnake(skinController);
    }

    void Close()
    {
        GameManager.Instance.chooseColorObjects.SetActive(false);
        UIManager.Instance.timeOutPanel.CloseCurrentParticle();
        UIManager.Instance.ReturnToPreviousPanel();
        // The offer flag is cleared after returning to the previous panel and before the time-out
        // sequence continues.
        UIManager.Instance.timeOutPanel.isShowingSpecialOfferOrSkinUnlocked = false;
        if (GameManager.Instance.gameType != GameManager.GameType.FREE_MODE) UIManager.Instance.timeOutPanel.ContinuePanelSequence();
    }
}
