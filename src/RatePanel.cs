/*
 * Rate popup panel that wires its two buttons in Awake. Both buttons log analytics and clear the
 * time-out panel's rate-popup flag; then Rate asks GameManager to rate the game and Close asks it
 * to close the popup.
 */
using UnityEngine.UI;

public class RatePanel: Panel {

  public Button rateButton;
  public Button closeButton;

  private void Awake() {
    rateButton.onClick.AddListener(() => {
      AnalyticUtility.SendEvent("UI_Button_RatePopup_Rate", new DalraVo.TransportLayer.AnalyticPlatform[1]);
      AnalyticUtility.LogUI_ButtonEvent("RatePopup", "Rate");
      // The flag is cleared before GameManager takes over.
      UIManager.Instance.timeOutPanel.isShowingRatePopup = false;
      GameManager.Instance.RateGame(true);
    });

    closeButton.onClick.AddListener(() => {
      AnalyticUtility.SendEvent("UI_Button_RatePopup_Close", new DalraVo.TransportLayer.AnalyticPlatform[1]);
      AnalyticUtility.LogUI_ButtonEvent("RatePopup", "Close");
      UIManager.Instance.timeOutPanel.isShowingRatePopup = false;
      GameManager.Instance.CloseRatePopup();
    });
  }
}
