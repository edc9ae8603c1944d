// The example host's scene, built in code as the game's scene file would hold it, with blank art:
// every sprite is a blank placeholder named after its object. Every serialized reference that the
// scripts use gets an object named after its field.
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>
    /// One pooled result row and one leaderboard slot per snake, and eight snakes are built below.
    /// </summary>
    const int SlotCount = 8;
    /// <summary>
    /// Body parts sit every 30 degrees, so eleven stop one step short of wrapping onto the head's
    /// angle at 360 degrees.
    /// </summary>
    const int BodyPartCount = 11;

    /// <summary>
    /// GameManager.Start reads the config, panels, skins and player set here, and a Unity Start
    /// runs at the first frame rather than on AddComponent, so fields assigned after AddComponent
    /// are in place in time.
    /// </summary>
    public static void Build()
    {
        EngineLoop.Reset();
        // DOTween.KillAll stops every running tween, so none from an earlier build goes on driving
        // objects of this one.
        DOTween.KillAll();

        // GameManager's and AdsManagerInfo's Awake set their static Instance as soon as the
        // component is added, because these objects are active.
        GameManager gameManager = Create("GameManager").AddComponent<GameManager>();
        UIManager uiManager = Create("UIManager").AddComponent<UIManager>();
        Create("SaveManager").AddComponent<SaveManager>();
        Create("AdsManagerInfo").AddComponent<AdsManagerInfo>();
        // Result rows wait inactive in a pool object under the PoolManager, named by GameManager's
        // pool-name constant.
        Transform pool = Create(GameManager.LevelCompletedLeaderboardItemPoolName, Create("PoolManager").AddComponent<PoolManager>().transform).transform;
        for (int i = 0; i < SlotCount; i++)
        {
            LevelCompletedLeaderboardItem row = Wire(Create("LevelCompletedLeaderboardItem", pool, false).AddComponent<LevelCompletedLeaderboardItem>());
            Blank(row.eliminatedObject);
            Blank(row.playerIndicatorObject);
        }

        gameManager.gameConfig = new GameConfig();
        gameManager.gameConfig.badgeQuestList = new[] { "Bronze", "Silver", "Gold" }.Select(x => new BadgeQuest { badgeName = x, badgeUISprite = new Sprite { name = x + "Badge" } }).ToList();
        // From level 4 onward GameManager runs duels. A player goes on with placement <= snakes -
        // eliminated, so with 8 snakes, level 1 passes 6th place or better and level 3 passes 7th
        // or better.
        gameManager.gameConfig.levelConfigList = new List<LevelConfig>
        {
            new LevelConfig { roundTime = 70, eliminatedSnakeCount = 2 },
            new LevelConfig { roundTime = 60, eliminatedSnakeCount = 2 },
            new LevelConfig { roundTime = 50, eliminatedSnakeCount = 1 }
        };
        gameManager.storeUrl = "https://store.example/snake-arena";
        // It starts inactive and outside the canvas, and the host lists it as the skin preview
        // only while it is active.
        gameManager.chooseColorObjects = Create("chooseColorObjects", null, false);

        // The panel list below is read from this object's children in creation order, so only
        // panels may be its children.
        Transform canvas = Create("Canvas").transform;
        MainPanel main = NewPanel<MainPanel>(canvas, Panel.Type.Main);
        // This is set before Wire(main), which skips filled fields, so the preview script lives
        // under chooseColorObjects rather than under the panel.
        main.chooseSkin = Wire(Create("chooseSkin", gameManager.chooseColorObjects.transform).AddComponent<ChooseSkin>());
        Wire(main);
        // Wire puts every reference straight under the panel, and Nest then regroups them, so
        // hiding a parent such as settingsPopup hides its buttons too.
        Nest(main, "settingsPopup: restoreIAPButton settingsPopupExitButton", "middlePart: playButton changeSkinButton nameInputField badge",
            "badge: badgeImage", "earnedBadgeObject: badgeContainer", "badgeContainer: earnedBadgeImage");
        main.vibrationToggle.transform.SetParent(Create("vibration", main.settingsPopup.transform).transform);
        // Find skips inactive objects, so the popup's buttons cannot be found until the game
        // activates it.
        main.settingsPopup.SetActive(false);

        Wire(NewPanel<SelectModePanel>(canvas, Panel.Type.SelectModeSelect));

        SkinsPanel skins = Wire(NewPanel<SkinsPanel>(canvas, Panel.Type.Skins));
        Color[] colors = { new Color(0.2f, 0.6f, 1f), new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.9f, 0.4f), new Color(1f, 0.8f, 0.2f) };
        gameManager.skinsList = colors.Select((color, i) =>
        {
            // Each skin is a child of the Skins panel with its own Button, so a tap can reach it.
            SkinController skin = Wire(Create("Skin" + (i + 1), skins.transform).AddComponent<SkinController>());
            skin.gameObject.AddComponent<Button>();
            skin.UUID = "skin-" + (i + 1);
            // Part named the placeholder sprite after the field, and renaming it to Skin1 and so
            // on lets the preview, which copies this sprite, show which skin is chosen.
            skin.backgroundImage.sprite.name = skin.name;
            skin.properties = new SkinProperties { leaderboardFrontColor = color, leaderboardBottomColor = color };
            return skin;
        }).ToList();

        GamePanel game = NewPanel<GamePanel>(canvas, Panel.Type.Game);
        // The leaderboard and its slot arrays are set before Wire(game), because Wire fills only
        // GameObject and Component fields and leaves array fields as they are.
        game.leaderboard = Create("leaderboard", game.transform).transform;
        (game.leaderboardPositionArray, game.leaderboardSkullRectTransformArray) = Slots(game.leaderboard);
        game.leaderboardPositionRectTransformArray = Array.ConvertAll(game.leaderboardPositionArray, x => (RectTransform)x);
        Wire(game);
        Nest(game, "timerParent: timerBackgroundImage timerSkullBackgroundImage", "warningTimeParentRectTransform: warningTimeImage warningTimeBackground timeIconImage",
            "freeModeObjects: barFrontImage barBottomImage hiddenBarImage", "earnedBadgeObject: earnedBadgeImage", "controlsInfo: controlsAnimationCanvasGroup");
        game.warningTimeImage.gameObject.AddComponent<Animator>();
        game.controlsInfo.SetActive(false);

        TimeOutPanel timeOut = NewPanel<TimeOutPanel>(canvas, Panel.Type.TimeOut);
        timeOut.leaderboardParentRectTransform = (RectTransform)Create("leaderboardParentRectTransform", timeOut.transform).transform;
        timeOut.leaderboard = Create("leaderboard", timeOut.leaderboardParentRectTransform);
        (timeOut.leaderboardPositionArray, timeOut.leaderboardSkullRectTransformArray) = Slots(timeOut.leaderboard.transform);
        Wire(timeOut);
        Nest(timeOut, "bannerObject: bannerLevelText completedText", "buttonsRectTransform: nextLevelButtonsContainerRectTransform menuButtonsObject versusWinsIconObject versusIconObject",
            "nextLevelButtonsContainerRectTransform: nextLevelButtonsObject", "nextLevelButtonsObject: nextLevelButton giveUpButton", "nextLevelButton: nextLevelText",
            "menuButtonsObject: menuButton retryFreeModeButton", "versusWinsIconObject: versusWinsText", "tipBannerRectTransform: tipText",
            "claimBadgeRectTransform: badgeNameText badgeImage timerObject timerStaticText timerWarningObject", "timerObject: timerText", "particleCameraObject: starParticle rainParticle");
        // The scene anchors the tip banner to the top edge; the host has no anchors, so it hangs from an object there.
        RectTransform topEdge = (RectTransform)Create("topEdge", timeOut.transform).transform;
        // The host's on-screen test sums anchoredPositions up the parent chain, so the banner's
        // own offset is measured from this height.
        topEdge.anchoredPosition = new Vector2(0f, Screen.height / 2f);
        timeOut.tipBannerRectTransform.SetParent(topEdge);
        // Below searches past inactive objects, so it finds the particles after Nest has moved
        // them under particleCameraObject.
        Blank(Below(timeOut.transform, "starParticle").gameObject);
        Blank(Below(timeOut.transform, "rainParticle").gameObject);

        Wire(NewPanel<RatePanel>(canvas, Panel.Type.Rate, true));
        Nest(Wire(NewPanel<OfferSkinPanel>(canvas, Panel.Type.OfferSkin, true)), "backgroundTransform: skinBackgroundImage");

        uiManager.mainPanel = main;
        uiManager.gamePanel = game;
        uiManager.timeOutPanel = timeOut;
        // There are seven panels, in the order they were made, and Host.ScreenText walks this list
        // to print the open ones.
        uiManager.panels = Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).GetComponent<Panel>()).ToList();

        // The snakes lie still, each on a loop of radius 5: the head at angle 0 and the body parts
        // every 30 degrees round from it. The player's loop is centred on the origin, AIn's at x = 20n.
        gameManager.allSnakes = Enumerable.Range(0, 8).Select(i =>
        {
            // GameManager shows and hides a snake through snake.transform.parent, which is this
            // root, so the snake's body parts and detector go with it.
            Transform root = Create(i == 0 ? "Player" : "AI" + i).transform;
            Vector3 centre = new Vector3(20f * i, 0f, 0f);
            Snake snake = Create("Snake", root).AddComponent<Snake>();
            snake.transform.position = centre + new Vector3(5f, 0f, 0f);
            Create("Head", snake.transform).AddComponent<HeadTrigger>();
            Create("MeshColliderDetector", root).AddComponent<MeshColliderDetector>();
            // Each id equals the snake's index in allSnakes, and the ranking in listedIds holds
            // these ids.
            snake.id = i;
            snake.snakeName = root.name;
            // Skins repeat every four snakes, so the player and AI4 both get Skin1.
            snake.equippedSkin = gameManager.skinsList[i % gameManager.skinsList.Count];
            snake.bodyParts = Enumerable.Range(1, BodyPartCount).Select(order =>
            {
                // Body parts hang from the root rather than from Snake, each with a BodyPart tag
                // and a collider, so a host path such as Player/BodyPart5 reaches them.
                SnakeBody bodyPart = Collidable<SnakeBody>("BodyPart" + order, "BodyPart", root);
                bodyPart.myOrder = order;
                // For AI2 (centre x = 40), order 3 lies at 90 degrees: (40 + 5 cos 90, 0, 5 sin
                // 90) = (40, 0, 5).
                bodyPart.transform.position = centre + new Vector3(5f * MathF.Cos(order * MathF.PI / 6f), 0f, 5f * MathF.Sin(order * MathF.PI / 6f));
                return bodyPart;
            }).ToList();
            return snake;
        }).ToList();
        gameManager.player = gameManager.allSnakes[0];

        Vector3[] targetPositions =
        {
            new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, -2f), new Vector3(3f, 0f, 3f), new Vector3(0f, 0f, 8f), new Vector3(-8f, 0f, 0f),
            new Vector3(20f, 0f, 2f), new Vector3(40f, 0f, 2f), new Vector3(60f, 0f, 2f), new Vector3(0f, 0f, -8f), new Vector3(10f, 0f, -10f)
        };
        gameManager.targetList = targetPositions.Select((position, i) =>
        {
            // There are ten top-level targets, and free mode counts each eaten one as 100 / 10 =
            // 10 percent, so three eaten show 30.
            Target target = Collidable<Target>("Target" + (i + 1), "Target", null);
            target.transform.position = position;
            return target;
        }).ToList();
    }

    static GameObject Create(string name, Transform parent = null, bool isActive = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(isActive);
        return gameObject;
    }

    /// <summary>
    /// The collider is added before the script, and Host.Touch refuses an object that has no
    /// collider.
    /// </summary>
    static T Collidable<T>(string name, string tag, Transform parent) where T : Component, new()
    {
        GameObject gameObject = Create(name, parent);
        gameObject.tag = tag;
        gameObject.AddComponent<Collider>();
        return gameObject.AddComponent<T>();
    }

    static T NewPanel<T>(Transform canvas, Panel.Type panelType, bool isAlwaysPopup = false) where T : Panel, new()
    {
        T panel = Create(panelType.ToString(), canvas, false).AddComponent<T>();
        panel.panelType = panelType;
        panel.isAlwaysPopup = isAlwaysPopup;
        return panel;
    }

    static void Blank(GameObject gameObject)
    {
        gameObject.AddComponent<Image>().sprite = new Sprite { name = gameObject.name };
    }

    /// <summary>Leaderboard slots, each with its skull.</summary>
    static (Transform[], RectTransform[]) Slots(Transform leaderboard)
    {
        Transform[] slots = Enumerable.Range(1, SlotCount).Select(i => Create("leaderboardPosition" + i, leaderboard).transform).ToArray();
        // Cutting off the 19-character prefix leaderboardPosition turns leaderboardPosition3 into
        // skull3.
        RectTransform[] skulls = slots.Select(slot => (RectTransform)Create("skull" + slot.name.Substring(19), slot).transform).ToArray();
        foreach (RectTransform skull in skulls) Blank(skull.gameObject);
        // The scripts never show or hide the leader's skull, so the scene holds it hidden.
        skulls[0].gameObject.SetActive(false);
        return (slots, skulls);
    }

    /// <summary>Gives each serialized reference of the script that is still empty an object named after its field, below the script's object.</summary>
    static T Wire<T>(T script) where T : Component
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // This is Unity's rule: a public field is serialized unless it is marked
            // HideInInspector, and a non-public one only with SerializeField.
            bool isSerialized = field.IsPublic ? !field.IsDefined(typeof(HideInInspector)) : field.IsDefined(typeof(SerializeField));
            // Filled fields keep their value, which is why the builder sets some references before
            // it calls Wire.
            if (!isSerialized || field.GetValue(script) != null) continue;
            // Other field types, such as arrays, lists or plain values, are left alone.
            if (field.FieldType == typeof(GameObject)) field.SetValue(script, Create(field.Name, script.transform));
            else if (field.FieldType.IsSubclassOf(typeof(Component))) field.SetValue(script, Part(field.Name, field.FieldType, script.transform));
        }
        return script;
    }

    static Component Part(string name, Type type, Transform parent)
    {
        GameObject gameObject = Create(name, parent);
        // A transform cannot be added as a second component, so a Transform or RectTransform field
        // gets the new object's own transform.
        if (typeof(Transform).IsAssignableFrom(type)) return gameObject.transform;
        // The type is known only at run time, so the generic AddComponent is closed over it by
        // reflection.
        Component part = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(gameObject, null);
        if (part is Image image) image.sprite = new Sprite { name = name };
        return part;
    }

    /// <summary>Each spec is "parent: child child ...", by object name below the root.</summary>
    static void Nest(Component root, params string[] specs)
    {
        // Dropping the colon and splitting on spaces turns badge: badgeImage into badge and
        // badgeImage, and the first name becomes the new parent.
        foreach (string[] names in specs.Select(x => x.Replace(":", "").Split(' ')))
        {
            // Lookups reach anywhere below the root, so a spec may name an object that an earlier
            // spec has already moved.
            Transform parent = Below(root.transform, names[0]);
            foreach (string child in names.Skip(1)) Below(root.transform, child).SetParent(parent);
        }
    }

    static Transform Below(Transform transform, string name)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // The search is depth first in child order and the first match wins, and the start
            // transform itself is never matched.
            Transform found = transform.GetChild(i).name == name ? transform.GetChild(i) : Below(transform.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }
}
