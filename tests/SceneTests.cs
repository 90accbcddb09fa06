/*
 * Plays both scenes end to end through text commands, as a player would. Do runs each line through
 * Commands.Execute and, when Execute returns false, fails the test with that line as its message.
 * The helpers look objects up by name in the running scene. The constructor resets the host, fixes
 * the random seed so the game's random choices repeat, registers the scenes and opens the Main
 * Menu. SoundEvent.TakePlayed empties its record on each read, so Sounds() returns only what
 * played since the previous call, and several tests call it just to clear that record.
 */
using System.Collections.Generic;
using System.Linq;
using Sonity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The example's two scenes, built by its builders and driven by its typed commands, as a player would.
public class SceneTests
{
    public SceneTests()
    {
        Host.Reset();
        Random.InitState(3);
        Scenes.Register();
        Host.Load("Main Menu");
    }

    static void Do(params string[] lines)
    {
        foreach (string line in lines) Assert.True(Commands.Execute(line), line);
    }

    static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
    static string Text(string name) => Get<TMP_Text>(name).text;
    static Color ColorOf(string name) => Get<MeshRenderer>(name).sharedMaterial.color;
    /// <summary>
    /// Only objects active in the hierarchy and named exactly so are counted, and clones carry the
    /// "(Clone)" suffix.
    /// </summary>
    static List<GameObject> All(string name) => Host.SceneObjects().Where(g => g.activeInHierarchy && g.name == name).ToList();
    static int Count(string name) => All(name).Count;
    static List<string> Sounds() => SoundEvent.TakePlayed();

    // The menu's Start button and its fade: the Game scene, half a second after it opened.
    static void StartGame()
    {
        Do("call Menu StartGame", "wait 1");
        Sounds();
    }

    // 25 frogs or more kill the player (killOnMaxReached); a second after, the death menu shows.
    static void Die() => Do(Enumerable.Repeat("call FrogSpawner SpawnThoseFroggies", 3).Append("wait 3.5").ToArray());

    // Turns the camera to look along d, with the mouse.
    static void Turn(Vector3 d)
    {
        Vector3 f = Host.Find("Main Camera").transform.forward;
        // Yaw is measured from +z toward +x as atan2(x, z), and adding 540 keeps the operand of %
        // positive before the shift wraps the difference into -180 to 180. For example, going from
        // -170 to 170 gives (340 + 540) % 360 - 180 = -20.
        float yaw = (Angle(d.x, d.z) - Angle(f.x, f.z) + 540) % 360 - 180;
        // Pitch is the change in elevation, each elevation being atan2 of the height over the
        // horizontal length.
        float pitch = Angle(d.y, new Vector2(d.x, d.z).magnitude) - Angle(f.y, new Vector2(f.x, f.z).magnitude);
        Do(System.FormattableString.Invariant($"look {yaw} {pitch}"));
    }

    static float Angle(float y, float x) => (float)(System.Math.Atan2(y, x) * 180 / System.Math.PI);

    // Counts the player's touches on the object it is added to.
    class Touches : MonoBehaviour
    {
        public int count;

        void OnCollisionEnter(Collision c)
        {
            if (c.gameObject.CompareTag("Player")) count++;
        }
    }

    [Fact]
    public void StartFadesIntoGameKeepingHandlerAndMusicAndBackButtonReturns()
    {
        // Both objects are taken in the menu, and the later asserts compare them by identity with
        // the one active object of each name.
        GameObject handler = Host.Find("SceneHandler"), music = Host.Find("Music");
        Assert.Equal("main menu music", SoundManager.Instance.Music.name);
        Do("call Menu StartGame");
        Assert.Null(SoundManager.Instance.Music);
        Do("wait 1");
        Assert.Equal("Game", Host.SceneName);
        Assert.Equal(new[] { handler }, All("SceneHandler"));
        Assert.Equal(new[] { music }, All("Music"));
        Do("call BackButton LoadAScene", "wait 1");
        Assert.Equal("Main Menu", Host.SceneName);
        Assert.Equal(new[] { handler }, All("SceneHandler"));
        Assert.Equal(new[] { music }, All("Music"));
        Assert.Equal("main menu music", SoundManager.Instance.Music.name);
        Assert.Equal(SonityMusicManager.MusicPlaying.MainMenu, music.GetComponent<SonityMusicManager>().GetMusicPlaying());
    }

    [Fact]
    public void SettingsPanelSavesSensitivityVolumeAndAimSmoothing()
    {
        Do("call Menu OpenSettings");
        Assert.True(Host.Find("Settings") && !Host.Find("MenuCanvas"));
        Do("slide Sensitivity 2.5", "slide Volume 0.5", "toggle AimSmooth");
        // Each slider and toggle change is written to PlayerPrefs, and the default arguments
        // differ from the expected values, so only a saved value passes.
        Assert.Equal(2.5f, PlayerPrefs.GetFloat("Sensitivity", 0));
        Assert.Equal("2.5", Text("SensitivityValue"));
        // Volume 0.5 reaches the mixer in decibels: log10(0.5) * 80 ≈ -24.08.
        Assert.Equal(System.Math.Log10(0.5) * 80, Scenes.Mixer.Values["MasterVolume"], 3);
        Assert.Equal(0, PlayerPrefs.GetInt("AimSmooth", 1));
        Do("call Menu OpenMenu");
        Assert.True(Host.Find("MenuCanvas") && !Host.Find("Settings"));
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        // This command is expected to make Execute return false while the host records the quit.
        Assert.False(Commands.Execute("call Menu ExitGame"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void MenuFrogsKeepComingAndGoBelowMinus15()
    {
        Do("wait 1");
        GameObject first = All("MenuFrog(Clone)")[0];
        Do("wait 8");
        Assert.False(first);
        List<GameObject> frogs = All("MenuFrog(Clone)");
        Assert.True(frogs.Count > 3);
        Assert.All(frogs, f => Assert.True(f.transform.position.y >= -15));
    }

    [Fact]
    public void WalkRunAndJumpMoveThePlayerWithTheirEffects()
    {
        StartGame();
        Transform player = Host.Find("Player").transform;
        Do("down W", "wait 0.5", "up W");
        Assert.True(player.position.z > -9 && Mathf.Abs(player.position.x) < 0.01f);
        Assert.Contains("footstep", Sounds());
        Do("down LeftShift", "down W", "wait 0.5");
        Assert.True(Get<Camera>("Main Camera").fieldOfView > 90);
        Assert.True(Get<ParticleSystem>("SpeedLines").isPlaying);
        Assert.Contains("running wind", Sounds());
        Do("up W", "up LeftShift", "wait 1", "press Space", "wait 0.2");
        Assert.True(player.position.y > 0.2f);
        Do("wait 1.5");
        Assert.True(player.GetComponent<PlayerController>().Grounded);
        string[] jump = { "player jump", "player land" };
        // Filtering with jump.Contains keeps only these two sounds in the order they played, so
        // the jump must come before the landing.
        Assert.Equal(jump, Sounds().Where(jump.Contains));
    }

    [Fact]
    public void CameraTakesTheSavedFovAndTurnsWithTheMouse()
    {
        Do("call Menu OpenSettings", "slide FOV 100");
        Assert.Equal("100", Text("FOVValue"));
        StartGame();
        Assert.Equal(100, Get<Camera>("Main Camera").fieldOfView);
        // look turns relative to the current view, so -90 from the starting view ends facing -x.
        Do("look -90 0", "wait 0.5");
        Assert.True(Host.Find("Main Camera").transform.forward.x < -0.99f);
    }

    [Fact]
    public void ShotsHitTheTargetThenClickEmptyAndAFullReloadTakesTwoSeconds()
    {
        StartGame();
        Assert.Equal(6, Count("AmmoIndicator(Clone)"));
        Color white = ColorOf("Target");
        Do("look -31 0", "wait 0.5", "press Mouse0", "wait 0.3");
        Assert.Equal(95, Get<Health>("Target").HealthCurrent);
        Assert.Same(Host.Find("Target").transform, Host.Find("BulletHole(Clone)").transform.parent);
        Assert.NotEqual(white, ColorOf("Target"));
        // Except returns whichever of the two sounds was not heard, so an empty result means both
        // played.
        Assert.Empty(new[] { "gunshot", "bullet impact" }.Except(Sounds()));
        Assert.Equal(5, Count("AmmoIndicator(Clone)"));
        for (int i = 0; i < 5; i++) Do("press Mouse0", "wait 0.3");
        Assert.Equal(0, Count("AmmoIndicator(Clone)"));
        Sounds();
        Do("press Mouse0");
        Assert.Equal(new[] { "dry click" }, Sounds());
        Gun gun = Get<Gun>("Gun");
        // An empty magazine takes the full reload: still 0 at 1.9 s, and all 6 rounds by 2.2 s.
        Do("press R", "wait 1.9");
        Assert.Equal(0, gun.Ammo);
        Do("wait 0.3");
        Assert.Equal((6, 6), (gun.Ammo, Count("AmmoIndicator(Clone)")));
        Assert.Contains("full reload", Sounds());
    }

    [Fact]
    public void ReloadWithRoundsLeftIsQuickAndTakesOneSecond()
    {
        StartGame();
        Gun gun = Get<Gun>("Gun");
        // One shot leaves 5 rounds, so R starts the quick reload, which finishes between 0.9 s and
        // 1.1 s.
        Do("press Mouse0", "press R", "wait 0.9");
        Assert.Equal(5, gun.Ammo);
        Do("wait 0.2");
        Assert.Equal((6, 6), (gun.Ammo, Count("AmmoIndicator(Clone)")));
        List<string> sounds = Sounds();
        Assert.Contains("quick reload", sounds);
        Assert.DoesNotContain("full reload", sounds);
    }

    [Fact]
    public void TestButtonChangesColourUntilTheSwitchLocksIt()
    {
        StartGame();
        Color before = ColorOf("TestButton");
        Do("look -90 0", "wait 0.7", "press Mouse1");
        Color used = ColorOf("TestButton");
        Assert.NotEqual(before, used);
        // Two turns of -90 face the opposite way, toward the Switch, whose use is expected to lock
        // the button, and turning back by 90 faces the button again, which must keep its colour.
        Do("look -90 0", "wait 0.7", "press Mouse1", "press Mouse1");
        Assert.True(Get<InteractSwitch>("Switch").turnedOn);
        Do("look 90 0", "wait 0.7", "press Mouse1");
        Assert.Equal(used, ColorOf("TestButton"));
    }

    [Fact]
    public void TimeTextCountsSeconds()
    {
        StartGame();
        // The time is read as a number without its trailing s and must have grown by 2, to one
        // decimal place.
        float start = float.Parse(Text("TimeText").TrimEnd('s'));
        Do("wait 2");
        Assert.Matches(@"^\d+[.,]\ds$", Text("TimeText"));
        Assert.Equal(start + 2, float.Parse(Text("TimeText").TrimEnd('s')), 1);
    }

    [Fact]
    public void FloorGetsOneOfItsColoursAndAPosterOtherThanMall()
    {
        StartGame();
        Material[] floor = Get<MeshRenderer>("Floor").sharedMaterials;
        // With the seed fixed, the floor's first material must take one of three colours and its
        // second a poster texture other than the mall one.
        Assert.Contains(floor[0].color, new[] { new Color(0.2f, 0.5f, 0.2f), new Color(0.6f, 0.5f, 0.3f), new Color(0.4f, 0.4f, 0.5f) });
        Assert.Contains(floor[1].mainTexture.name, new[] { "Poster1", "Poster2" });
    }

    [Fact]
    public void StartZoneBeginsInGameMusicAndTwoWavesOfFrogsThenSpawningStops()
    {
        StartGame();
        Do("down W");
        // Walks forward for up to 120 frames until the in-game music starts, that is, until the
        // player has entered the start zone.
        for (int i = 0; i < 120 && !SoundManager.Instance.Music; i++) Host.Frame();
        Do("up W");
        Assert.Equal("in-game music", SoundManager.Instance.Music.name);
        // Counts build up as the waves run: none just before 2 s, the first frog by 2.1 s, 3 by
        // 6.6 s and 8 by 10.6 s after the music starts.
        Do("wait 1.9");
        Assert.Equal(0, Count("Frog(Clone)"));
        Do("wait 0.2");
        Assert.Equal(1, Count("Frog(Clone)"));
        Do("wait 4.5");
        Assert.Equal(3, Count("Frog(Clone)"));
        Do("wait 4");
        Assert.Equal(8, Count("Frog(Clone)"));
        // The last wave ends the game: no more frogs.
        Do("wait 5");
        Assert.Equal(8, Count("Frog(Clone)"));
    }

    [Fact]
    public void FrogUiCountsFrogsAndKillsAndTheControllerKillsAndRemovesThem()
    {
        StartGame();
        // One SpawnThoseFroggies call yields ten frogs within 2.5 s.
        Do("call FrogSpawner SpawnThoseFroggies", "wait 2.5");
        Assert.Equal(10, Count("Frog(Clone)"));
        // The fill shows the frogs against the limit of 25, so 10 / 25 = 0.4.
        Assert.Equal(0.4f, Get<Image>("FrogFill").fillAmount, 3);
        Do("call GameController KillAllFrogs", "wait 0.1");
        Assert.Equal(10, Sounds().Count(s => s == "frog die"));
        Assert.Equal("10 frogs killed", Text("Kills"));
        Assert.Equal(0, Get<Image>("FrogFill").fillAmount);
        Do("call FrogSpawner SpawnThoseFroggies", "wait 2.5", "call GameController DestroyAllFrogs", "wait 0.1");
        // Ten frogs are still counted right after DestroyAllFrogs, and three seconds later none
        // remain.
        Assert.Equal(10, Count("Frog(Clone)"));
        Do("wait 3");
        Assert.Equal(0, Count("Frog(Clone)"));
    }

    [Fact]
    public void ShotFrogDiesFloatsUpHarmsNoOneAndIsRemovedThreeSecondsLater()
    {
        Do("call Menu OpenSettings", "toggle AimSmooth");
        StartGame();
        Transform player = Host.Find("Player").transform, eye = Host.Find("Main Camera").transform;
        Do("call FrogSpawner SpawnThoseFroggies");
        GameObject frog = null;
        // Steps up to 3000 frames for a frog within 3 units of the player that has nearly stopped,
        // with a speed of at most 0.1.
        for (int i = 0; i < 3000 && !frog; i++)
        {
            Host.Frame();
            frog = All("Frog(Clone)").OrderBy(f => (f.transform.position - player.position).magnitude).FirstOrDefault();
            if ((frog.transform.position - player.position).magnitude > 3 || frog.GetComponent<Rigidbody>().velocity.magnitude > 0.1f) frog = null;
        }
        float y = frog.transform.position.y;
        Turn(frog.transform.position + Vector3.up * 0.15f - eye.position);
        // DestroyAllFrogs right after the kill must leave the dead frog in place, and within 1.1 s
        // it is expected to have risen more than 0.2.
        Do("press Mouse0", "call GameController DestroyAllFrogs", "wait 1.1");
        Assert.Equal("1 frogs killed", Text("Kills"));
        Assert.Equal(new[] { frog }, All("Frog(Clone)"));
        Assert.True(frog.transform.position.y > y + 0.2f);
        float health = player.GetComponent<Health>().HealthCurrent;
        // Touches counts the player's collisions with the dead frog while the player walks into
        // it, and that one touch must cost no health.
        Touches touches = frog.AddComponent<Touches>();
        Turn(frog.transform.position - eye.position);
        Do("down W");
        for (int i = 0; i < 60 && touches.count == 0; i++) Host.Frame();
        Do("up W");
        Assert.Equal(1, touches.count);
        Assert.Equal(health, player.GetComponent<Health>().HealthCurrent);
        Do("wait 0.5");
        Assert.True(frog);
        Do("wait 1.5");
        Assert.False(frog);
    }

    [Fact]
    public void ExtinguisherIsDeliveredTakenThrownShotAndRedeliveredOnlyOnceTaken()
    {
        StartGame();
        Transform spot = Host.Find("ExtinguisherSpot").transform;
        Do("down W", "wait 1", "up W", "wait 1");
        Assert.Equal("! fire extinguisher delivered !", Text("Message"));
        Assert.True(Host.Find("ExtinguisherIndicator"));
        Assert.Equal(1, spot.childCount);
        Do("look 0 20", "wait 0.5", "down Mouse1", "wait 0.2");
        // The take time is set back by the 0.2 s just waited, so it marks the moment Mouse1 went
        // down.
        float taken = Time.time - 0.2f;
        Assert.True(Host.Find("RightHand"));
        Assert.Equal(0, spot.childCount);
        // Releasing Mouse1 throws the extinguisher: it leaves the right hand and comes to rest
        // near y = 0, beyond x = 2 and at z > 0.
        Do("look 45 -20", "wait 0.5", "up Mouse1", "wait 1.5");
        Assert.False(Host.Find("RightHand"));
        Vector3 thrown = Host.Find("FireExtinguisher(Clone)").transform.position;
        Assert.True(thrown.x > 2 && thrown.z > 0);
        Assert.Equal(0, thrown.y, 1);
        Sounds();
        Do("look 0 -20", "wait 0.5", "press Mouse0", "wait 1");
        List<string> heard = Sounds();
        Assert.Contains("explosion", heard);
        // Steps until the spot has a child again, a redelivery expected 3 to 7.1 s after the
        // extinguisher was taken.
        for (int i = 0; i < 600 && spot.childCount == 0; i++) Host.Frame();
        Assert.InRange(Time.time - taken, 3, 7.1f);
        Do("wait 8");
        Assert.Equal(1, spot.childCount);
        // The first delivery's sound was drained before the shot, so exactly one delivery sound
        // here means just one redelivery during the eight seconds.
        Assert.Single(heard.Concat(Sounds()), "extinguisher delivered");
    }

    [Fact]
    public void AGameLeftBeforeItsStartDoesNotStopTheNextOnesDeliveries()
    {
        StartGame();
        // Leaves the first game before reaching the start zone, then starts a new game and walks
        // in, and exactly one extinguisher must arrive.
        Do("call BackButton LoadAScene", "wait 1", "call Menu StartGame", "wait 1", "down W", "wait 1", "up W");
        Assert.Equal(1, Host.Find("ExtinguisherSpot").transform.childCount);
        Assert.Equal(1, Count("FireExtinguisher(Clone)"));
    }

    [Fact]
    public void TwentyFifthFrogKillsThePlayerStopsTheTimerAndTheDeathMenuShowsAndCloses()
    {
        StartGame();
        Health health = Get<Health>("Player");
        Do("call FrogSpawner SpawnThoseFroggies", "call FrogSpawner SpawnThoseFroggies", "call FrogSpawner SpawnThoseFroggies", "wait 1.8");
        // At 1.8 s the 24 frogs leave the player at full health, and the 25th, by 2.1 s, drops it
        // to 0.
        Assert.Equal((24, 10f), (Count("Frog(Clone)"), health.HealthCurrent));
        Do("wait 0.3");
        Assert.Equal(0, health.HealthCurrent);
        Assert.False(Get<GameTimer>("Timer").Running);
        Assert.Null(Host.Find("DeathMenu"));
        Do("wait 1");
        Assert.True(Host.Find("DeathMenu"));
        Assert.False(Get<CameraAim>("Head").enabled);
        Assert.Null(Host.Find("Crosshair"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("call DeathMenu Close", "wait 0.5");
        Assert.Null(Host.Find("DeathMenu"));
    }

    [Fact]
    public void DeathMenuReloadsTheGameOrExitsToTheMenu()
    {
        StartGame();
        Die();
        GameObject player = Host.Find("Player");
        // Reloading rebuilds Game, so the old Player is destroyed and a new one starts at 10.
        Do("call DeathMenu ReloadScene", "wait 1");
        Assert.Equal("Game", Host.SceneName);
        Assert.False(player);
        Assert.Equal(10, Get<Health>("Player").HealthCurrent);
        Die();
        Do("call DeathMenu ExitScene", "wait 1");
        Assert.Equal("Main Menu", Host.SceneName);
    }
}
