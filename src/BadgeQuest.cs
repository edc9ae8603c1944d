/*
 * Holds a badge's name and the sprite its UI shows, one entry per badge quest.
 */
using System;
using UnityEngine;

[Serializable]
public class BadgeQuest
{
    public string badgeName;
    public Sprite badgeUISprite;
}
