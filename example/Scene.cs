// Unity's part: the OUTRACE scene, built in code as Unity would load it. Each serialized field gets the scene object of
// its name (one object serves every field of that name), placed in the hierarchy below; blank placeholders stand in for art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Objects live in made under their names and are created on first Get. Build makes the ones that
/// need set-up, then every child listed in tree, then Fill gives each component's empty serialized
/// fields the objects of their names, creating any object a field names that does not exist yet.
/// </summary>
public static class Scene
{
    // parent: its children
    static readonly string[] tree =
    {
        "startPanel: startPanelTitle startPanelBestScore startPanelBestScoreLeftSide startPanelBestScoreRightSide tapToPlayButton whiteLine",
        "startPanelBestScore: startPanelBestScoreText",
        "gameOverPanel: gameOverScore gameOverBestScore gameOverBestScoreLeftSide gameOverBestScoreRightSide replayButton gameOverComplete bestScore newBestScore",
        "gameOverComplete: completePercent",
        "gamePlayPanel: gamePlayScore gamePlayPerfectBar",
        "gamePlayLevelBar: levelBarFill currentLevelText nextLevelText",
        "levelCompletePanel: levelTextOnComplete levelCompleteBestScore nextLevelButton",
        "secondChancePanel: secondChanceBarFill",
        "menuButtonsPanel: buttonsLayout",
        "buttonsLayout: settingsButton socialButton liderboardButton rateUsButton skinButton shareButton homeButton noAdsButton",
        "settingsButton: soundButton vibrationButton settingsFade",
        "soundButton: soundButtonIconEnable soundButtonIconDisable",
        "vibrationButton: vibrationButtonIconEnable vibrationButtonIconDisable",
        "socialButton: facebookButton instagramButton twetterButton socialFade socialButtonIcon",
        "skinPanel: skinPanelBackground skinPanelBackButton skinPopup selected",
        "tapdaqLarge: largeImageGameObject",
        "finishLine: finishLineFlags",
        "finishTitle: finishTitleText",
        "playerController: frontLeft frontRight",
        "prefabs: popScore tree blurTree",
    };

    // inactive until the game shows them
    static readonly string[] hidden = ("skinPanel skinPopup gameOverPanel newBestScore gamePlayPanel levelCompletePanel levelCompleteBestScore "
        + "secondChancePanel soundButton vibrationButton settingsFade soundButtonIconDisable vibrationButtonIconDisable facebookButton "
        + "instagramButton twetterButton socialFade newSkinPopup noAdsPopup rateUsDialog quitDialog tapdaqLarge finishLine finishLineFlags "
        + "finishTitle finishTitleText flagLeft flagRight homeButton prefabs").Split(' ');

    /// <summary>
    /// Maps a name to its object: a GameObject for component and GameObject requests, a plain
    /// instance otherwise. Some names are aliases for another entry, such as roadController for
    /// road and largeObject for tapdaqLarge.
    /// </summary>
    static Dictionary<string, object> made;

    public static void Load() => Engine.LoadScene(Build, typeof(MenuManager).Assembly);

    static void Build()
    {
        made = new Dictionary<string, object>();
        Get<SkinManager>("skinManager");
        Get<MenuManager>("menuManager");
        Get<CrossPromo>("crossPromo");
        Get<AdMob>("adMob");
        Get<UnityAds>("unityAds");
        // The fps object also answers to line, so a field named line gets that object or its
        // component of the field's type.
        made["line"] = Get<FPS>("fps").gameObject;
        Camera camera = Get<Camera>("camera");
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Get<Canvas>("canvas");
        Get<RectTransform>("canvas").sizeDelta = new Vector2(360, 640);
        Get<Animator>("road");
        RoadController road = Get<RoadController>("road");
        made["roadController"] = made["road"];
        road.roads = Enumerable.Range(1, 8).Select(i => Child("segment" + i, road.transform)).ToList();
        Transform car = Get<Transform>("playerController");
        car.position = new Vector3(0, 1, 0);
        // Set writes fields that Fill would otherwise leave alone or give an empty list. Here the
        // car gets nine carParticle children, each with a ParticleSystem.
        Set(road, "carParticle", Enumerable.Range(1, 9).Select(i => Child("carParticle" + i, car).AddComponent<ParticleSystem>().gameObject).ToList());
        Set(road, "selected", new List<Image> { Get<Image>("selected") });
        foreach (int pack in new[] { 1, 2, 7 })
        {
            // Packs 1, 2 and 7 share the one tree and blurTree objects, which sit under the
            // inactive prefabs object.
            Set(road, "environmentPack" + pack + "Prefab", new List<GameObject> { Get<GameObject>("tree") });
            Set(road, "environmentPack" + pack + "BlurPrefab", new List<GameObject> { Get<GameObject>("blurTree") });
        }
        Get<Text>("popScore").gameObject.tag = "popScore";
        Get<EventTrigger>("replayButton");
        Get<AudioLowPassFilter>("OSTaudio");
        Get<Image>("startPanel");
        Get<Image>("gameOverPanel");
        // 0.12 is where PlayerController puts the fill at 0 percent.
        Get<Image>("levelBarFill").fillAmount = 0.12f;
        // Both start where Program.SlidOut treats them as out of view: y 320 is at least 230, and
        // x -120 is at most -120.
        Get<RectTransform>("gameOverComplete").anchoredPosition = new Vector2(0, 320);
        Get<RectTransform>("tapdaqLarge").anchoredPosition = new Vector2(-120, 0);
        made["largeObject"] = made["tapdaqLarge"];
        Set(Get<MenuManager>("menuManager"), "socialButtonIcons", Enumerable.Range(0, 4).Select(i => new Sprite()).ToList());
        Set(Get<SkinManager>("skinManager"), "skins", Enumerable.Range(1, 4).Select(i =>
        {
            // Skin i has ID i and count 2i, and it is a road skin when i is even. For example,
            // skin3 has count 6, so UnlockSkins frees it once the level reaches 6.
            SkinID skin = Child("skin" + i, Get<Transform>("skinPanel")).AddComponent<SkinID>();
            skin.gameObject.AddComponent<Image>();
            skin.ID = i;
            skin.count = 2 * i;
            skin.isRoad = i % 2 == 0;
            return skin;
        }).ToList());
        Get<Collider>("obstacle");
        foreach (string child in tree.SelectMany(line => line.Split(' ').Skip(1)))
        {
            Get<GameObject>(child);
        }
        // Count is read on every pass, so objects added to Engine.objects while filling are filled
        // too.
        for (int i = 0; i < Engine.objects.Count; i++)
        {
            foreach (Component component in Engine.objects[i].GetComponents<Component>())
            {
                // A SkinID's fields look up its own name plus the field name, so skin2's field
                // named X gets the object skin2X and the skins do not share one.
                Fill(component, component is SkinID ? component.name : "");
            }
        }
    }

    // The scene object of that name, as a T; made when the scene has none yet.
    public static T Get<T>(string name) where T : class => (T)Get(name, typeof(T));

    static object Get(string name, Type type)
    {
        if (!made.TryGetValue(name, out object found))
        {
            // Components and GameObjects get a scene node named after the entry; any other type is
            // made with its parameterless constructor.
            made[name] = found = typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) ? Node(name) : Activator.CreateInstance(type);
        }
        if (found is GameObject go && type != typeof(GameObject))
        {
            // A component request reuses the one on the object or adds it, so
            // Get<Text>("popScore") and Get<GameObject>("popScore") refer to one object.
            return go.GetComponent(type) ?? go.AddComponent(type);
        }
        return found;
    }

    static GameObject Node(string name)
    {
        string parent = tree.FirstOrDefault(line => line.Split(' ').Skip(1).Contains(name));
        // The parent is got first, which builds the whole chain. For example,
        // soundButtonIconDisable makes soundButton, settingsButton, buttonsLayout and the root
        // menuButtonsPanel; a name not in tree becomes a root.
        GameObject go = Child(name, parent == null ? null : Get<Transform>(parent.Split(':')[0]));
        // Only the node's own flag is set, so a node under a hidden parent, such as
        // soundButtonIconEnable under soundButton, is still out of the hierarchy.
        go.SetActive(!hidden.Contains(name));
        return go;
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        made[name] = go;
        return go;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    // Gives each serialized field that is still empty the scene object of its name, or an empty list.
    static void Fill(Component component, string prefix)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Only fields marked SerializeField are filled, and a value already there wins, so
            // Build's Set values stay. Value-type fields are never null and keep their initial
            // values; for example, levelLength stays 20.
            if (!field.IsDefined(typeof(SerializeField)) || field.GetValue(component) != null)
            {
                continue;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
            {
                // A Unity object field gets the object of its name; for example,
                // PlayerController.levelBarFill gets the Image on levelBarFill. String fields
                // match neither branch and stay null, such as AdMob's interstitialID.
                field.SetValue(component, Get(prefix + field.Name, field.FieldType));
            }
            else if (field.FieldType.IsGenericType)
            {
                field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
        }
    }
}
