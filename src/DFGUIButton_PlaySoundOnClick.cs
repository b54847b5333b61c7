/*
 * Plays the chosen sound effect each time the dfButton on the same GameObject is clicked. With no
 * dfButton present, nothing is hooked up.
 */
using UnityEngine;

public class DFGUIButton_PlaySoundOnClick : MonoBehaviour
{
    public SoundSettings.GameSFX soundOnMouseDown;

    void Awake()
    {
        dfButton button = GetComponent<dfButton>();
        if (button)
        {
            button.Click += this.button_Click;
        }
    }

    void button_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        SoundSettings.PlaySound(soundOnMouseDown);
    }

    void Update()
    {
    
    }
}
