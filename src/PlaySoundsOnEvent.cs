/*
 * Plays every sound group named in SoundGroupNames through MasterAudio, in list order, each time
 * the linked listener passes an event to this responder.
 */
using UnityEngine;
using System.Collections.Generic;

/*  Play a sound on recieving event 
 * */
public class PlaySoundsOnEvent : UnityEventResponderBehaviourBase
{
    public List<string> SoundGroupNames;

    protected override void OnImplStart() {}

    protected override void OnImplEventTriggered(TorneroEventBase e)
    {
        for(int i = 0; i < SoundGroupNames.Count; ++i)
        {
            MasterAudio.PlaySound(SoundGroupNames[i]);
        }
    }

    protected override void OnImplUpdate() {}
    protected override void OnImplDestroy() {}
}
