/*
 * In the editor, draws a blue wireframe box at this object's position, sized to the area its
 * orthographic camera shows.
 */
using UnityEngine;

public class DrawScreenArea : MonoBehaviour {
    void OnDrawGizmos() {
        // Width is twice orthographicSize times aspect times viewport width; height ignores
        // aspect; depth is fixed at 1000.
        var screenVisibleArea = new Vector3(camera.orthographicSize * 2.0f * camera.aspect * camera.rect.width,
                                                    camera.orthographicSize * 2.0f * camera.rect.height,
                                                    1000.0f);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position, screenVisibleArea);
    }
}
