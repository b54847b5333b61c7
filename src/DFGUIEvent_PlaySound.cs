/*
 * Plays each sound group named in soundGroupNames through MasterAudio, in list order, whenever
 * PlaySounds is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class DFGUIEvent_PlaySound : MonoBehaviour
{
    public List<string> soundGroupNames;

    public void PlaySounds()
    {
        for (int i = 0; i < soundGroupNames.Count; i++)
        {
            MasterAudio.PlaySound(
                soundGroupNames[i],
                1f);
        }
    }
}
