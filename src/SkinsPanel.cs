using UnityEngine.UI;

/// <summary>
/// The Skins panel: tapping an unlocked skin chooses it and returns to the main menu; a locked skin
/// cannot be tapped.
/// </summary>
public class SkinsPanel : Panel
{
    void Awake()
    {
        foreach (SkinController skin in GameManager.Instance.skinsList)
        {
            skin.GetComponent<Button>().onClick.AddListener(() => SelectSkin(skin));
        }
    }

    void OnEnable()
    {
        foreach (SkinController skin in GameManager.Instance.skinsList)
        {
            skin.GetComponent<Button>().interactable = SaveManager.Instance.state.unlockedSkinUUIDs.Contains(skin.UUID);
        }
    }

    void SelectSkin(SkinController skin)
    {
        SaveManager.Instance.state.selectedSkinUUID = skin.UUID;
        SaveManager.Instance.Save();
        UIManager.Instance.ReturnToPreviousPanel();
    }
}
