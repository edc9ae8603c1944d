/*
 * Holds four remote config objects, each filled through a write-only property. Each setter
 * decrypts an AES string with a fixed key and then parses the JSON with Unity's JsonUtility. All
 * four setters follow the same pattern. If the decrypt or the parse fails, the field keeps its
 * previous object, or gets a new default one if it was null. Nothing is exposed as a readable
 * string, and the fields stay null until their setter first runs.
 */
using DalraVo.Security;
using LitJson;
using System;
using UnityEngine;

public class RemoteConfigManager {
  public GameConfig gameConfigData;

  public AIConfig AIConfigData;

  public AIVersusConfig AIVersusConfigData;

  public LevelConfig levelConfigData;

  /// <summary>
  /// All four setters use this one key, so changing it affects every decryption.
  /// </summary>
  private readonly string securityKey = "YOUR_SECURITY_KEY";


  public string GameConfigEncryptedString {
    set {
      string jsonString = string.Empty;
      // If decryption throws, the setter returns at once and never parses the empty jsonString.
      try {
        jsonString = DalraVoSecurity.DecryptStringAES(value, securityKey);
      } catch (Exception) {

        if (gameConfigData == null) {
          gameConfigData = new GameConfig();
        }

        return;
      }

      try {
        // The field is replaced only when parsing succeeds. If FromJson throws, the earlier object
        // stays in place.
        gameConfigData = JsonUtility.FromJson<GameConfig>(jsonString);
      } catch (Exception) {
        if (gameConfigData == null) {
          gameConfigData = new GameConfig();
        }
      }
    }
  }

  /// <summary>
  /// Same decrypt-then-parse flow as GameConfigEncryptedString, applied to AIConfigData.
  /// </summary>
  public string AIConfigEncryptedString {
    set {
      string jsonString = string.Empty;
      try {
        jsonString = DalraVoSecurity.DecryptStringAES(value, securityKey);
      } catch (Exception) {

        if (AIConfigData == null) {
          AIConfigData = new AIConfig();
        }
        return;
      }

      try {
        AIConfigData = JsonUtility.FromJson<AIConfig>(jsonString);
      } catch (Exception) {
        if (AIConfigData == null) {
          AIConfigData = new AIConfig();
        }
      }
    }
  }

  /// <summary>
  /// Same decrypt-then-parse flow, applied to AIVersusConfigData.
  /// </summary>
  public string AIVersusConfigEncryptedString {
    set {
      string jsonString = string.Empty;
      try {
        jsonString = DalraVoSecurity.DecryptStringAES(value, securityKey);
      } catch (Exception) {

        if (AIVersusConfigData == null) {
          AIVersusConfigData = new AIVersusConfig();
        }
        return;
      }

      try {
        AIVersusConfigData = JsonUtility.FromJson<AIVersusConfig>(jsonString);
      } catch (Exception) {
        if (AIVersusConfigData == null) {
          AIVersusConfigData = new AIVersusConfig();
        }
      }
    }
  }

  /// <summary>
  /// Same decrypt-then-parse flow, applied to levelConfigData.
  /// </summary>
  public string LevelConfigEncryptedString {
    set {
      string jsonString = string.Empty;
      try {
        jsonString = DalraVoSecurity.DecryptStringAES(value, securityKey);
      } catch (Exception) {

        if (levelConfigData == null) {
          levelConfigData = new LevelConfig();
        }
        return;
      }

      try {
        levelConfigData = JsonUtility.FromJson<LevelConfig>(jsonString);
      } catch (Exception) {
        if (levelConfigData == null) {
          levelConfigData = new LevelConfig();
        }
      }
    }
  }
}
