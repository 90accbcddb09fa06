/*
 * Holds the setup shared by both scenes and builds the Main Menu scene. Register creates the mixer
 * and gives Host a builder for each scene name, so it must run before any scene loads; each
 * builder starts with SceneHandlerObject, then uses Make, Sound and Text for objects, sound events
 * and labels. The layer numbers and Mixer are shared with the Game scene and Commands.Show.
 */
using System.Collections.Generic;
using Sonity;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes as the engine would load them from their scene files: the project's own classes, with the
/// fields and events that the scene files set.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Masks shift 1 by these numbers, so Ground gives 256.
    /// </summary>
    public const int Ground = 8;
    public const int PlayerLayer = 9;
    public const int FrogLayer = 10;

    public static AudioMixer Mixer { get; private set; }

    /// <summary>
    /// Program calls this before Host.Load; Main Menu and Game are the names that MainMenu's
    /// gameScene and the back button's sceneToLoad must match. Calling it again replaces Mixer.
    /// </summary>
    public static void Register()
    {
        Mixer = new AudioMixer { name = "Master" };
        Host.RegisterScene("Main Menu", MainMenuScene);
        Host.RegisterScene("Game", GameScene);
    }

    private static GameObject Make(string name, Vector3 position, GameObject parent = null)
    {
        // With a parent the object comes from parent.Child, otherwise it is a root, and the
        // position is always local, so Make(name, (0, 1.6, 0), player) sits 1.6 above the player.
        GameObject go = parent ? parent.Child(name) : new GameObject(name);
        go.transform.localPosition = position;
        return go;
    }

    private static SoundEvent Sound(string name)
    {
        // Only the name is set, and that name is what SoundEvent records when played and Show
        // lists.
        SoundEvent sound = ScriptableObject.CreateInstance<SoundEvent>();
        sound.name = name;
        return sound;
    }

    private static TMP_Text Text(GameObject parent, string name, string text)
    {
        TMP_Text label = Make(name, Vector3.zero, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static void SceneHandlerObject()
    {
        GameObject handler = Make("SceneHandler", Vector3.zero);
        handler.AddComponent<SceneHandler>();
        // The fade-out clip ends with the event that loads the scene.
        handler.GetComponent<Animator>().AddEvent("FadeOut", 0.5f, "Load");
    }

    private static void MainMenuScene()
    {
        SceneHandlerObject();
        SonityMusicManager music = Make("Music", Vector3.zero).AddComponent<SonityMusicManager>();
        music.musicMainMenu = Sound("main menu music");
        music.musicInGame = Sound("in-game music");
        Make("Main Camera", new Vector3(0, 0, -10)).AddComponent<Camera>().gameObject.tag = "MainCamera";

        GameObject canvas = Make("MenuCanvas", Vector3.zero);
        Text(canvas, "Title", "FROGS");
        Text(canvas, "Buttons", "Start | Settings | Quit");
        GameObject settings = Make("Settings", Vector3.zero);
        Text(settings, "SettingsTitle", "Settings");
        SettingSlider(settings, "Sensitivity", 0.1f, 5f, 1f);
        SettingSlider(settings, "FOV", 60f, 120f, 90f);
        GameObject volume = Make("Volume", Vector3.zero, settings);
        // Changes of this slider, whose minimum is 0.0001, go to VolumeSaveController with
        // parameter MasterVolume on the shared Mixer.
        Slider volumeSlider = volume.AddComponent<Slider>().With("minValue", 0.0001f);
        VolumeSaveController volumeSave = volume.AddComponent<VolumeSaveController>().With("parameterName", "MasterVolume").With("audioMixer", Mixer);
        volumeSlider.onValueChanged.AddListener(volumeSave, "SliderChanged");
        GameObject aimSmooth = Make("AimSmooth", Vector3.zero, settings);
        Toggle toggle = aimSmooth.AddComponent<Toggle>();
        toggle.onValueChanged.AddListener(aimSmooth.AddComponent<PlayerPrefBool>().With("toggle", toggle).With("prefName", "AimSmooth"), "OnToggle");
        // Settings starts inactive, so Show leaves it and its sliders out until something
        // activates it.
        settings.SetActive(false);
        Make("Menu", Vector3.zero).AddComponent<MainMenu>().With("gameScene", "Game").With("menuCanvas", canvas.transform).With("settings", settings.transform);

        GameObject menuFrog = Host.Prefab("MenuFrog");
        menuFrog.AddComponent<Rigidbody>().useGravity = false;
        menuFrog.AddComponent<MenuFrog>().With("gravity", 3f).With("frogRotForce", 2f);
        menuFrog.AddComponent<BoxCollider>().isTrigger = true;
        menuFrog.AddComponent<MeshRenderer>();
        Make("FrogSpawnerMenu", Vector3.zero).AddComponent<FrogSpawnerMenu>().With("menuFrog", menuFrog)
            .With("frogSpawnMin", Make("FrogSpawnMin", new Vector3(-8, 8, 0)).transform)
            .With("frogSpawnMax", Make("FrogSpawnMax", new Vector3(8, 8, 0)).transform)
            .With("frogSpawnMaxZ", Make("FrogSpawnMaxZ", new Vector3(0, 0, 10)).transform)
            .With("timeFrogSpawnMin", 0.5f).With("timeFrogSpawnMax", 1.5f);
    }

    private static void SettingSlider(GameObject settings, string name, float min, float max, float value)
    {
        // Each setting gives a slider from min to max, such as FOV from 60 to 120 with default 90,
        // a SettingsSaveController under the setting's name, and a label such as FOVValue placed
        // under settings.
        GameObject go = Make(name, Vector3.zero, settings);
        Slider slider = go.AddComponent<Slider>().With("minValue", min).With("maxValue", max);
        SettingsSaveController save = go.AddComponent<SettingsSaveController>().With("valueName", name).With("defaultValue", value)
            .With("valueText", Text(settings, name + "Value", ""));
        slider.onValueChanged.AddListener(save, "SliderChanged");
    }
}
