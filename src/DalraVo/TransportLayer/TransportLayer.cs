namespace DalraVo.TransportLayer
{
    public enum AnalyticPlatform
    {
        Default
    }

    /// <summary>
    /// The SDK's services: AdManager is the ad network that serves the rewarded videos.
    /// </summary>
    public static class TransportLayer
    {
        public static readonly AdNetwork AdManager = new AdNetwork();
        public static readonly MoPubAdManagerConfig MoPubAdManagerConfig = new MoPubAdManagerConfig();
    }

    public class MoPubAdManagerConfig
    {
        public AdUnit[] RewardedAdUnits = { new AdUnit { id = "RewardedV0" } };
    }

    public class AdUnit
    {
        public string id;
    }
}
