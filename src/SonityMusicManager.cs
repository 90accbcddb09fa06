/*
 * Keeps one persistent music controller that switches between main-menu and in-game tracks through
 * the SoundManager. musicPlaying records the current track, so repeated requests do not restart
 * it. The first instance makes itself persistent, starts the menu music, and subscribes to scene
 * fade-outs, which stop all music, and to the game start, which plays the in-game track. A later
 * duplicate marks itself for deletion but still sends a menu-music request to the kept instance.
 */
using UnityEngine;
using Sonity;

[AddComponentMenu("Sonity/Template - Sound Music Manager")]
public class SonityMusicManager : MonoBehaviour
{
    public enum MusicPlaying
    {
        None,
        MainMenu,
        Intro,
        Ingame
    }

    public bool useDontDestroyOnLoad = true;

    public SoundEvent musicMainMenu;
    public SoundEvent musicInGame;

    private MusicPlaying musicPlaying = MusicPlaying.None;
    private bool isGoingToDelete = false;


    public MusicPlaying GetMusicPlaying()
    {
        return musicPlaying;
    }

    public void PlayMainMenu(bool allowFadeOut = true)
    {
        // The guard makes repeated calls do nothing. StopAllMusic resets the state to None, so the
        // next play request goes through.
        if (musicPlaying != MusicPlaying.MainMenu)
        {
            musicPlaying = MusicPlaying.MainMenu;

            SoundManager.Instance.PlayMusic(musicMainMenu, true, allowFadeOut);
        }
    }

    public void PlayInGame(bool allowFadeOut = true)
    {
        if (musicPlaying != MusicPlaying.Ingame)
        {
            musicPlaying = MusicPlaying.Ingame;

            SoundManager.Instance.PlayMusic(musicInGame, true, allowFadeOut);
        }
    }

    public void StopAllMusic(bool allowFadeOut = true)
    {
        if (musicPlaying != MusicPlaying.None)
        {
            musicPlaying = MusicPlaying.None;

            SoundManager.Instance.StopAllMusic(allowFadeOut);
        }
    }

    public static SonityMusicManager Instance { get; private set; }

    private void Awake()
    {
        InstanceCheck();

        if (useDontDestroyOnLoad && !isGoingToDelete)
        {
            // The object is detached first because DontDestroyOnLoad only applies to root objects.
            transform.parent = null;
            DontDestroyOnLoad(gameObject);
        }

        // A duplicate hands this to the kept instance, which does not restart a track it plays.
        Instance.PlayMainMenu();
        Debug.Log("Played main menu, HEJ!! Jag heter Sam Placeholder o jag e son till Alex Example");
        if (isGoingToDelete) return;
        // These are static events, so the lambdas stay subscribed for the life of the program;
        // only the surviving instance reaches this point.
        SceneHandler.OnFadeoutBegun += () => { StopAllMusic(); };
        FrogSpawner.OnGameStarted += () => { PlayInGame(); };
    }

    private void InstanceCheck()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            isGoingToDelete = true;

            // Destroy is skipped outside play mode.
            if (Application.isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }
}
