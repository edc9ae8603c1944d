/*
 * Checks parts that run without playing a round: the remote config's decryption, the encrypted
 * save round trip, version comparison, notification setup, two small animated scripts and the
 * console's method check. Most tests build the object directly; the two animated scripts are
 * driven by Host.Wait alone. Encrypt builds config text in the layout the remote config manager is
 * given, so the config test can feed it good, wrongly keyed and broken input.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using DalraVo.TransportLayer.Development;
using DG.Tweening;
using IngameDebugConsole;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the parts that work on their own: config, save, version, notifications and small scripts.</summary>
public class PartTests
{
    [Fact]
    public void RemoteConfigManager_AppliesAGoodConfigAndKeepsItsOwnOnAWrongKeyOrBrokenText()
    {
        // Assert.Same below checks this very instance is kept, not a new config of defaults.
        GameConfig own = new GameConfig();
        RemoteConfigManager manager = new RemoteConfigManager { gameConfigData = own };

        // A wrong key, text that isn't Base64 and JSON cut short are each refused, leaving the
        // config as it was.
        manager.GameConfigEncryptedString = Encrypt("{\"ratePopupShowPlayCount\": 9}", "another key");
        manager.GameConfigEncryptedString = "not base64";
        manager.GameConfigEncryptedString = Encrypt("{\"ratePopupShowPlayCount\": ", "YOUR_SECURITY_KEY");
        Assert.Same(own, manager.gameConfigData);

        manager.GameConfigEncryptedString = Encrypt("{\"ratePopupShowPlayCount\": 9}", "YOUR_SECURITY_KEY");
        Assert.Equal(9, manager.gameConfigData.ratePopupShowPlayCount);
        // The config from the remote server has a rate count of 2 and three levels.
        manager.GameConfigEncryptedString = RemoteConfigServer.Fetch("GameConfig");
        Assert.Equal(2, manager.gameConfigData.ratePopupShowPlayCount);
        Assert.Equal(3, manager.gameConfigData.levelConfigList.Count);

        // A null string gives a config of defaults, with a rate count of 5.
        RemoteConfigManager empty = new RemoteConfigManager { GameConfigEncryptedString = null };
        Assert.Equal(5, empty.gameConfigData.ratePopupShowPlayCount);
    }

    [Fact]
    public void Helper_SerializeAndEncryptRoundTripTheSaveState()
    {
        SaveState state = new SaveState { selectedSkinUUID = "skin-2", isActiveVibration = false, equippedBadgeIndex = 2, nextBadgeQuestIndex = 1 };
        state.unlockedSkinUUIDs.Add("skin-2");

        string saved = Helper.Encrypt(state.Serialize());
        SaveState loaded = Helper.Decrypt(saved).Deserialize<SaveState>();

        // The saved string mustn't contain the skin id in plain text, and deserializing it again
        // gives the same serialized state.
        Assert.DoesNotContain("skin-2", saved);
        Assert.Equal(state.Serialize(), loaded.Serialize());
    }

    [Theory]
    [InlineData("1.2", "1.2.0", 0)]
    [InlineData("1.9", "1.10", -1)]
    [InlineData("2", "1.9.9", 1)]
    [InlineData("1.beta", "1.0", 0)]
    public void Version_Compare_PadsWithZerosAndCountsNonNumbersAsZero(string a, string b, int expected)
    {
        Assert.Equal(expected, Version.Compare(a, b));
    }

    [Fact]
    public void NotificationManager_InitializesOnceKeepsConsentAndGivesAFreshState()
    {
        // isInitialized is a private static flag shared by every instance, so it is cleared first.
        typeof(NotificationManager).GetField("isInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        NotificationManager first = new NotificationManager(), second = new NotificationManager();
        int raised = 0;
        first.OnInitialized += () => raised++;
        second.OnInitialized += () => raised++;

        first.Initialize(null);
        first.Initialize(null);
        second.Initialize(null);
        first.UserDidProvideConsent(true);

        // The event is raised once across both instances, yet the second reports itself
        // initialized through the shared flag.
        Assert.Equal(1, raised);
        Assert.True(second.IsInitialized());
        Assert.True(first.UserProvidedConsent());
        // Consent is kept per instance.
        Assert.False(second.UserProvidedConsent());
        // Each call gives a new permission status object.
        Assert.NotSame(first.GetPermissionSubscriptionState().permissionStatus, first.GetPermissionSubscriptionState().permissionStatus);
    }

    [Fact]
    public void LoadingCircle_TurnsFourHundredDegreesASecond()
    {
        EngineLoop.Reset();
        GameObject circle = new GameObject("LoadingCircle");
        circle.AddComponent<LoadingCircle>();

        Host.Wait(1f);

        Assert.Equal(400f, circle.transform.localEulerAngles.z, 2);
    }

    [Fact]
    public void TargetIcon_StaysShownBobsAndIsHiddenAfterTheDelay()
    {
        EngineLoop.Reset();
        DOTween.KillAll();
        GameObject icon = new GameObject("TargetIcon");
        // Bobbing is checked by the local y position, which reads 1 at half a second and 0 again
        // at one second.
        icon.transform.localScale = Vector3.one * 0.5f;
        icon.AddComponent<TargetIcon>();

        Host.Wait(0.5f);
        Assert.True(icon.activeSelf);
        Assert.Equal(1f, icon.transform.localPosition.y, 2);
        Host.Wait(0.5f);
        Assert.Equal(0f, icon.transform.localPosition.y, 2);

        // Deactivate waits its delay: the icon is still shown at 0.4 seconds and hidden by 0.6.
        icon.GetComponent<TargetIcon>().Deactivate(0.5f);
        Host.Wait(0.4f);
        Assert.True(icon.activeSelf);
        Host.Wait(0.2f);
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void ConsoleMethodInfo_IsValidForStaticMethodsOrAnInstanceThatIsThere()
    {
        MethodInfo staticMethod = typeof(Version).GetMethod("Compare");
        MethodInfo instanceMethod = typeof(object).GetMethod("ToString");

        // A static method is valid with no instance; an instance method needs an object.
        Assert.True(new ConsoleMethodInfo(staticMethod, null, null, "").IsValid());
        Assert.False(new ConsoleMethodInfo(instanceMethod, null, null, "").IsValid());
        Assert.True(new ConsoleMethodInfo(instanceMethod, null, new object(), "").IsValid());
    }

    /// <summary>What the config's maker would send: nonce, tag and AES-GCM cipher text, in Base64.</summary>
    internal static string Encrypt(string text, string key)
    {
        byte[] plainBytes = Encoding.UTF8.GetBytes(text);
        // Layout: bytes 0 to 11 are the nonce, 12 to 27 the 16-byte tag, and the cipher text from
        // 28 on; a 10-byte text gives 38 bytes before Base64.
        byte[] data = new byte[28 + plainBytes.Length];
        RandomNumberGenerator.Fill(data.AsSpan(0, 12));
        // The AES key is the SHA-256 hash of the UTF-8 key text, so any key string gives 32 bytes,
        // and the tag size is 16.
        using (AesGcm aes = new AesGcm(SHA256.HashData(Encoding.UTF8.GetBytes(key)), 16))
        {
            aes.Encrypt(data.AsSpan(0, 12), plainBytes, data.AsSpan(28), data.AsSpan(12, 16));
        }
        return Convert.ToBase64String(data);
    }
}
