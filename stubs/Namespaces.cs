// Stand-ins for namespaces that the game's scripts name only in using lines (an inspector add-on,
// anti-cheat types, native ads, networking, scene loading and two SDK parts): nothing in them is
// called, so each is empty.
namespace Sirenix.OdinInspector { }
namespace CodeStage.AntiCheat.ObscuredTypes { }
namespace DTT.MobileNativeAds { }
namespace UnityEngine.Networking { }
namespace UnityEngine.SceneManagement { }
namespace DalraVo.FBCore { }
namespace DalraVo.DailyRewardSystem.Runtime { }
