// Stand-in for the MasterAudio audio manager: keeps what was played and what is muted; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    /// <summary>Every sound played, in order.</summary>
    public static readonly List<string> played = new List<string>();
    /// <summary>The music playing, null when stopped.</summary>
    public static string playlistClip;
    public static bool playlistsMuted;
    public static bool MixerMuted { get; set; }

    public static void PlaySoundAndForget(string sound, float volume = 1f, float? pitch = null, float delay = 0f, string variation = null)
    {
        if (!MixerMuted) played.Add(sound);
    }

    public static void PlaySound(string sound) { PlaySoundAndForget(sound); }
    public static void StartPlaylist(string playlist) { playlistClip = playlist; }
    public static void TriggerPlaylistClip(string clip) { playlistClip = clip; }
    public static void StopPlaylist() { playlistClip = null; }
    public static void MuteAllPlaylists() { playlistsMuted = true; }
    public static void UnmuteAllPlaylists() { playlistsMuted = false; }
}
