/*
 * Describes one repeatable background segment. LeftRepeatPoint and RightRepeatPoint are x offsets
 * from the layer's position that mark where one copy ends and the next begins. When the debug flag
 * is set, the editor draws them as yellow vertical lines spanning 50 units above and below the
 * layer.
 */
using UnityEngine;

public class ParallaxBackgroundLayer : MonoBehaviour
{
    public bool DEBUG_ShowRepeatPointGizmos = true;
    public float LeftRepeatPoint = -100.0f;
    public float RightRepeatPoint = 100.0f;

    public float LayerSpeedMultiplier = 1.0f; // 1 will be the same speed as the camera, 0 means it won't move at all

    private void OnDrawGizmos()
    {
        if (!DEBUG_ShowRepeatPointGizmos)
        {
            return;
        }

        Vector3 topDistMarker = transform.position + new Vector3(0, 50.0f, 0);
        Vector3 bottomDistMarker = transform.position + new Vector3(0, -50.0f, 0);

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(topDistMarker + new Vector3(LeftRepeatPoint, 0.0f, 0.0f), bottomDistMarker + new Vector3(LeftRepeatPoint, 0.0f, 0.0f));
        Gizmos.DrawLine(topDistMarker + new Vector3(RightRepeatPoint, 0.0f, 0.0f), bottomDistMarker + new Vector3(RightRepeatPoint, 0.0f, 0.0f));
        Gizmos.color = Color.white;
    }
}
