/*
 * Stand-in for the publisher's PSV SDK and PSV.Audio (not the SDK): scene switching hands the wanted
 * scene to whoever hosts the game (the start), transitions run their action at once, sound and music
 * flags live in PlayerPrefs, and with no audio device the controllers print what would play.
 */
using System;
using UnityEngine;

namespace PSV
{
    public enum Scenes { MainMenu, GameScene }

    public static class SceneLoader
    {
        /// <summary>Set by the host: loads the scene asked for.</summary>
        public static Action<Scenes> onSwitch;
        public static void SwitchToScene(Scenes scene) => onSwitch?.Invoke(scene);

        /// <summary>A curtain with nothing to load behind it: the action runs at once.</summary>
        public static void SimulateTransition(Action action, bool showCurtain = true) => action?.Invoke();
    }

    public static class GameSettings
    {
        public static bool IsSoundsEnabled() => PlayerPrefs.GetInt("sounds_enabled", 1) == 1;
        public static bool IsMusicEnabled() => PlayerPrefs.GetInt("music_enabled", 1) == 1;
        public static void EnableSounds(bool on) => PlayerPrefs.SetInt("sounds_enabled", on ? 1 : 0);

        public static void EnableMusic(bool on)
        {
            PlayerPrefs.SetInt("music_enabled", on ? 1 : 0);
            Audio.AudioControllerBase.OnMusicSetting(on);
        }
    }
}

namespace PSV.Audio
{
    public class AudioControllerBase
    {
        static string track;

        public static void PlayMusic(string name, bool loop = false)
        {
            track = name;
            if (GameSettings.IsMusicEnabled()) Console.WriteLine("music: " + name);
        }

        internal static void OnMusicSetting(bool on)
        {
            Console.WriteLine(on ? "music: " + track : "music: off");
        }
    }
}

namespace PSV
{
    public enum StreamGroup { FX, MUSIC, VOICE }

    public class AudioController : Audio.AudioControllerBase
    {
        public static void PlaySound(string name, StreamGroup group = StreamGroup.FX, float volume = 1)
        {
            if (GameSettings.IsSoundsEnabled()) Console.WriteLine("sound: " + name);
        }
    }
}
