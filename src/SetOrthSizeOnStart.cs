/*
 * Every frame, sets the orthographic size so that 40 screen pixels span one world unit.
 */
using UnityEngine;

public class SetOrthSizeOnStart : MonoBehaviour {

    private float OneOverPixelsPerUnit = 0.025f;

    void Update() { 
        camera.orthographicSize = (Screen.height * OneOverPixelsPerUnit) / 2f;
    }

}
