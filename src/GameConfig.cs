/*
 * Groups game tuning values as public fields on a serializable class, each with a default that its
 * initializer sets when an instance is constructed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameConfig {

	public bool isActiveRateMainMenu;
	public bool isVersusModeEnabled = true;
	public int ratePopupShowLevel = 5;
	public int ratePopupShowPlayCount = 5;
	public int oneLevelModePlayerCount = 8;
	public int soloAndClassicModeSpecialOfferGap = 3;
	public int classicModeStartBiggerGap = 3;
	public int startBiggerExtraPart = 7;
	public float versusModeRoundTime = 50;
	public float freeModeRoundTime = 70;
	public float freeModeExtraTime = 30;
	public float oneLevelModeRoundTime = 70;
	/// <summary>
	/// Defaults to five level ids, and each instance builds its own new list, so changing one
	/// config's list leaves the lists of other instances unchanged.
	/// </summary>
	public List<int> specialOfferLevelIdList = new List<int> () { 2,5,10,15,30 };
	public List<BadgeQuest> badgeQuestList = new List<BadgeQuest> ();
	public List<LevelConfig> levelConfigList = new List<LevelConfig> ();
}
