/*
 * Base component for UI panels: each one carries a Type tag, a flag for always showing as a popup,
 * a popup state hidden from the Inspector, and an optional filter image object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;

public class Panel: MonoBehaviour {

  /// <summary>
  /// None is 0, so a panel whose panelType is never set reads as None.
  /// </summary>
  public enum Type {
    None = 0,
    Game = 10,
    TimeOut = 20,
    Objective = 30,
    Main = 40,
    Tutorial = 50,
    Rate = 60,
    Settings = 70,
    Revive = 80,
    Screenshot = 90,
    Skins = 100,
    SkinUnlock = 110,
    ConnectionLost = 120,
    LevelUp = 130,
    WatchSkinAdPanel = 140,
    TrySkinPanel = 150,
    LockUI = 160,
    Empty = 170,
    First = 180,
    OfferSkin = 190,
    SelectModeSelect = 200,
    StartBigger = 210
  }

  public Type panelType;
  public bool isAlwaysPopup;
  [HideInInspector]
  public bool isCurrentlyPopup;
  public GameObject filterImage;

 
}
