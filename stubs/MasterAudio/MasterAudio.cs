// Stand-in for DarkTonic's MasterAudio (the audio asset is not here): keeps the volumes, buses and playlists as values, plays no sound.
using System;
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        private static readonly MasterAudio instance = new MasterAudio();
        private static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();
        private static readonly HashSet<string> pausedBuses = new HashSet<string>();
        private static readonly Dictionary<string, Playlist> playlists = new Dictionary<string, Playlist>();
        private static readonly PlaylistController playlistController = new PlaylistController();

        // the audio object is always there: nothing has to be spawned to hold the settings
        public static MasterAudio Instance { get { return instance; } }

        public static float PlaylistMasterVolume { get; set; } = 1f;
        public static float MasterVolumeLevel { get; set; } = 1f;
        public static bool MixerMuted { get; set; }
        public static bool PlaylistsMuted { get; set; }

        public static PlaylistController OnlyPlaylistController { get { return playlistController; } }

        // nothing is heard: every sound gets a variation that keeps its settings
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f)
        {
            var variation = new SoundGroupVariation();
            variation.VarAudio.volume = volumePercentage;
            return new PlaySoundResult { ActingVariation = variation };
        }

        #region Buses
        public static void SetBusVolumeByName(string busName, float newVolume)
        {
            busVolumes[busName] = newVolume;
        }

        /// <summary>
        /// Does nothing in this stub, while MasterAudio stops every sound playing on the bus.
        /// </summary>
        public static void StopBus(string busName)
        {
        }

        // fades finish at once (no sound plays, so there is nothing to hear in between)
        public static void FadeBusToVolume(string busName, float newVolume, float fadeTime, Action completionCallback = null)
        {
            busVolumes[busName] = newVolume;
            if (completionCallback != null)
                completionCallback();
        }

        public static void PauseBus(string busName)
        {
            pausedBuses.Add(busName);
        }

        public static void UnpauseBus(string busName)
        {
            pausedBuses.Remove(busName);
        }
        #endregion

        #region Playlists
        /// <summary>
        /// The volume changes at once and fadeTime is ignored, where MasterAudio fades to it over
        /// that time.
        /// </summary>
        public static void FadePlaylistToVolume(float targetVolume, float fadeTime)
        {
            playlistController.playlistVolume = targetVolume;
        }

        public static void ChangePlaylistByName(string playlistName, bool playFirstClip = true)
        {
            playlistController.CurrentPlaylist = GrabPlaylist(playlistName, true);
        }

        /// <summary>
        /// Plays nothing in this stub, unlike MasterAudio, which starts a random clip from the
        /// current playlist.
        /// </summary>
        public static void TriggerRandomPlaylistClip()
        {
        }

        // one Playlist per name, so the same name compares equal
        public static Playlist GrabPlaylist(string playlistName, bool logErrorIfNotFound = true)
        {
            Playlist playlist;
            // An unknown name makes a new playlist here, whereas MasterAudio returns null and logs
            // an error if asked to.
            if (!playlists.TryGetValue(playlistName, out playlist))
            {
                playlist = new Playlist { playlistName = playlistName };
                playlists[playlistName] = playlist;
            }
            return playlist;
        }

        public class Playlist
        {
            public string playlistName;
        }
        #endregion
    }

    public class PlaylistController
    {
        internal float playlistVolume = 1f;

        public MasterAudio.Playlist CurrentPlaylist { get; internal set; }
    }

    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation { get; internal set; }
    }

    public class SoundGroupVariation
    {
        public readonly VariationAudio VarAudio = new VariationAudio();

        public void AdjustVolume(float volumePercentage)
        {
            VarAudio.volume = volumePercentage;
        }

        public void Stop(bool stopEndDetection = false)
        {
        }

        public void FadeOutNow(float fadeTime = 0f)
        {
            VarAudio.volume = 0f;
        }

        // what the variation's AudioSource holds
        public class VariationAudio
        {
            public float pan;
            public float volume;
        }
    }
}
