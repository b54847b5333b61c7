/*
 * Applies the inspector mute toggles to MasterAudio, writing each setting only on frames where it
 * differs from the last value applied.
 */
using UnityEngine;

public class MuteOverride : MonoBehaviour {

    public bool muteSound;
    public bool muteMusic;

    /// <summary>
    /// Both start false, so a toggle that is still false at startup is never written to
    /// MasterAudio.
    /// </summary>
    private bool previousMuteSoundValue;
    private bool previousMuteMusicValue;

    void Update() {
        if (muteSound != previousMuteSoundValue) {
            MasterAudio.MixerMuted = muteSound;
            previousMuteSoundValue = muteSound;
        }

        if (muteMusic != previousMuteMusicValue) {
            MasterAudio.PlaylistsMuted = muteMusic;
            previousMuteMusicValue = muteMusic;
        }
    }
}
