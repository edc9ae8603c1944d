/*
 * Holds game-wide constants and mutable static settings: integer command codes, string flag
 * values, numeric identifiers, a server address, and static switches and rates. Although it
 * derives from MonoBehaviour, it declares no instance members, so everything is read and written
 * through the type name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Const : MonoBehaviour
{
    /// <summary>
    /// The command codes run consecutively from 1 to 12, and each value is distinct.
    /// </summary>
    public const int NATIVE_CMD_INIT = 1;
    public const int NATIVE_CMD_INIT_AD = 2;
    public const int NATIVE_CMD_HIDE_COVER = 3;
    public const int NATIVE_CMD_VIBRATE = 4;
    public const int NATIVE_CMD_SHOW_MORE = 5;
    public const int CMD_SHOW_VIEDO = 6;
    public const int CMD_SHOW_INTERSTITIAL = 7;
    public const int CMD_CLOSE_VIEDO = 8;
    public const int CMD_CLOSE_INTERSTITIAL = 9;
    public const int CMD_SHOW_BANNER = 10;
    public const int CMD_HIDE_BANNER = 11;
    public const int CMD_SHOW_VIEDO1 = 12;
	public const string FLAG = "flag";
	public const string FLAG_TRUE = "1";
	public const string FLAG_FALSE = "0";
    public  const int GAME_ID = 1109;
    public const int PLAT_ID = 115;
    public const int VERSION_CODE = 1100;
	public const string SERVER_URL = "https://game.studio.example/s/SwitchingState.aspx";

    /// <summary>
    /// These statics are shared process-wide. Unassigned ones start as false or 0.
    /// </summary>
    public static bool adShow;
    public static bool permanent_banner;
    public static bool inference_status;
    public static bool little_native_ad;
    public static bool box_status;
    public static bool table_screen;
    /// <summary>
    /// Only this rate, interstitialRate and excludeForce have explicit starting values.
    /// </summary>
    public static int table_screen_rate = 50;
    public static int interstitialRate=0;
    public static bool excludeForce = true;
    public static int notchHeight;
    public static bool forceToExit;
    public static bool autoVedio ;
}
