// Stand-in for Sonity, the Asset Store audio package: nothing is heard; SoundEvent and SoundManager
// record what plays, so that a host can show it.
using System.Collections.Generic;
using UnityEngine;

namespace Sonity
{
    public class SoundEvent : ScriptableObject
    {
        internal static readonly List<string> played = new List<string>();

        // The sounds played since the last call, oldest first.
        public static List<string> TakePlayed()
        {
            List<string> taken = new List<string>(played);
            played.Clear();
            return taken;
        }

        public void Play(Transform owner)
        {
            played.Add(name);
        }

        public void Play2D()
        {
            played.Add(name);
        }

        public void Stop(Transform owner, bool allowFadeOut = true)
        {
        }

        public void Stop2D(bool allowFadeOut = true)
        {
            played.Add(name + " stopped");
        }
    }

    public class SoundManager
    {
        public static SoundManager Instance { get; internal set; } = new SoundManager();

        public SoundEvent Music { get; private set; }

        public void PlayMusic(SoundEvent soundEvent, bool stopAll, bool allowFadeOut)
        {
            Music = soundEvent;
        }

        public void StopAllMusic(bool allowFadeOut)
        {
            Music = null;
        }
    }
}
