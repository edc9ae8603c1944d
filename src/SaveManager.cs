using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state, kept in PlayerPrefs as encrypted XML.
/// </summary>
[System.Serializable]
public class SaveState
{
    public string selectedSkinUUID;
    public bool isActiveVibration = true;
    public int equippedBadgeIndex = -1;
    public int nextBadgeQuestIndex;
    public List<string> unlockedSkinUUIDs = new List<string>();
}

public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance;

    const string SaveKey = "SaveState";

    [HideInInspector] public SaveState state;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>With no save, or one that does not decrypt or read, a new state starts on the first skin.</summary>
    public void Load()
    {
        try
        {
            state = Helper.Decrypt(PlayerPrefs.GetString(SaveKey)).Deserialize<SaveState>();
        }
        catch (System.Exception)
        {
            state = new SaveState { selectedSkinUUID = GameManager.Instance.skinsList[0].UUID };
            state.unlockedSkinUUIDs.Add(state.selectedSkinUUID);
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString(SaveKey, Helper.Encrypt(state.Serialize()));
    }

    public void SetActiveVibration(bool isActive)
    {
        state.isActiveVibration = isActive;
        Save();
    }

    /// <summary>A random skin that is not unlocked yet, or null when all are.</summary>
    public SkinController GetRandomLockedSkinController()
    {
        List<SkinController> lockedSkins = GameManager.Instance.skinsList.FindAll(x => !state.unlockedSkinUUIDs.Contains(x.UUID));
        return lockedSkins.Count > 0 ? lockedSkins[Random.Range(0, lockedSkins.Count)] : null;
    }

    public bool IsUnlockedAllBadges()
    {
        return state.nextBadgeQuestIndex >= GameManager.Instance.gameConfig.badgeQuestList.Count;
    }
}
