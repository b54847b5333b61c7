using UnityEngine;

/* Play a Unity GUI Tween component when recieving an event, given that the behaviour is set up
 * */
public class PlayTweenOnEvent : UnityEventResponderBehaviourBase
{
    public dfTweenComponentBase dfTweenToPlay;

    protected override void OnImplStart(){}
    protected override void OnImplEventTriggered(TorneroEventBase e)
    {
        // With no tween assigned the event is ignored, so the component can sit unconfigured.
        if(dfTweenToPlay != null)
        {
            dfTweenToPlay.Play();
        }
    }
    protected override void OnImplUpdate(){}
    protected override void OnImplDestroy(){}
}
