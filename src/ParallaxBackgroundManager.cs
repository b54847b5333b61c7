/*
 * Builds and scrolls a tiled parallax background seen by an orthographic child camera.
 * InitParallaxBackground collects every ParallaxBackgroundLayer below this object, and SetupLayers
 * replaces each one with a row of copies laid end to end across a span wider than the view, then
 * destroys the originals. MoveParallax shifts every copy by the move amount scaled by its layer's
 * multiplier. When a copy drifts past the camera's padded edge, it is moved to the far end of its
 * row. InitParallaxBackground must run before MoveParallax, since it sets OwningCamera and
 * ParallaxLayers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParallaxBackgroundManager : MonoBehaviour
{
    /// <summary>
    /// Extra world units beyond the camera's half-width, so copies are placed and wrapped
    /// off-screen.
    /// </summary>
    private const float ParallaxAreaPadding = 25.0f;

    public ParallaxBackgroundLayer MechAttachLayer { get; private set; }

    /// <summary>
    /// These objects are destroyed when a background is initialised as not the first, so they
    /// appear in only one background.
    /// </summary>
    public GameObject[] ItemsNotToBeCoppied;

    /// <summary>
    /// Holds one inner list per source layer, containing that layer's tiled copies.
    /// </summary>
    private List<List<ParallaxBackgroundLayer>> ParallaxLayers { get; set; }

    private Camera OwningCamera { get; set; }

    public bool DEBUG_ShowParallaxAreaGizmos = true;

    /// <summary>
    /// The whole row is moved before its leftmost and rightmost copies are found, and only then is
    /// each copy checked for wrapping, so the extremes reflect the new positions.
    /// </summary>
    public void MoveParallax(Vector2 moveAmount)
    {
        for (int i = 0; i < ParallaxLayers.Count; i++)
        {
            ParallaxBackgroundLayer leftMostLayerOfThisLayer = null;
            ParallaxBackgroundLayer rightMostLayerOfThisLayer = null;
            for (int j = 0; j < ParallaxLayers[i].Count; j++)
            {
                MoveLayer(ParallaxLayers[i][j], moveAmount);

                // Extremes are chosen by transform x alone.
                if (leftMostLayerOfThisLayer == null || ParallaxLayers[i][j].transform.position.x < leftMostLayerOfThisLayer.transform.position.x)
                {
                    leftMostLayerOfThisLayer = ParallaxLayers[i][j];
                }

                if (rightMostLayerOfThisLayer == null || ParallaxLayers[i][j].transform.position.x > rightMostLayerOfThisLayer.transform.position.x)
                {
                    rightMostLayerOfThisLayer = ParallaxLayers[i][j];
                }
            }

            for (int j = 0; j < ParallaxLayers[i].Count; j++)
            {
                bool wrapped = true;
                // The loop repeats while the check returns true, which happens only for a wrap to
                // the left. A copy wrapped to the right therefore stops after one wrap in a call.
                while (wrapped)
                {
                    wrapped = CheckIfLayerNeedsWrappingAround(ParallaxLayers[i][j], moveAmount, ref leftMostLayerOfThisLayer, ref rightMostLayerOfThisLayer);
                }
            }
        }
    }

    public void InitParallaxBackground(bool isFirstParallaxBackgroundObject)
    {
        // A missing or perspective camera throws here, because both the tile span and the wrap
        // threshold are derived from orthographicSize.
        OwningCamera = GetComponentInChildren<Camera>();
        if (OwningCamera == null)
        {
            throw new System.ArgumentNullException("camera");
        }
        else if (!OwningCamera.isOrthoGraphic)
        {
            throw new System.InvalidOperationException("camera must be orthographic!");
        }

        if (!isFirstParallaxBackgroundObject) // get rid of items not to be copied (if it's not the first)
        {
            for (int i = 0; i < ItemsNotToBeCoppied.Length; i++)
            {
                Destroy(ItemsNotToBeCoppied[i]);
            }
        }

        List<ParallaxBackgroundLayer> foundParallaxLayers = new List<ParallaxBackgroundLayer>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParallaxBackgroundLayer>(transform, foundParallaxLayers);
        SetupLayers(foundParallaxLayers);

        // Applies a random rightward shift of 0 to 100 units, so each background starts at a
        // different offset. Because x is positive, this also runs the left-wrap pass.
        MoveParallax(new Vector2(UnityEngine.Random.value * 100.0f, 0));
    }

    private void SetupLayers(List<ParallaxBackgroundLayer> sourceParallaxLayers)
    {
        ParallaxLayers = new List<List<ParallaxBackgroundLayer>>();

        // Gives the total span to cover. With orthographicSize 17 it is (17 * 16/9 + 25) * 2 =
        // (30.2 + 25) * 2 ≈ 110.4 units.
        float parallaxArea = (OwningCamera.orthographicSize * (16.0f / 9.0f) + ParallaxAreaPadding) * 2.0f;

        for (int i = 0; i < sourceParallaxLayers.Count; i++)
        {
            List<ParallaxBackgroundLayer> thisLayer = new List<ParallaxBackgroundLayer>();
            float repeatWidth = Math.Abs(sourceParallaxLayers[i].RightRepeatPoint - sourceParallaxLayers[i].LeftRepeatPoint);
            float width = -repeatWidth;
            // Starting at -repeatWidth adds one copy beyond the span. With the default repeat
            // points (width 200) and a span of 110.4, width takes the values -200 and 0, giving
            // two copies.
            for (width = -repeatWidth; width < parallaxArea; width += repeatWidth)
            {
                GameObject newLayer = (GameObject)GameObject.Instantiate(sourceParallaxLayers[i].gameObject);
                newLayer.name = sourceParallaxLayers[i].name + "[" + thisLayer.Count + "]";
                newLayer.transform.parent = sourceParallaxLayers[i].transform.parent;
                // Copy k's left edge (x + LeftRepeatPoint) lands at repeatWidth * k - parallaxArea
                // / 2, so the first copy starts at the span's left edge. With the defaults, copy 0
                // sits at x ≈ 44.8 and copy 1 at x ≈ 244.8.
                newLayer.transform.position = new Vector3(repeatWidth * thisLayer.Count - (parallaxArea * 0.5f) - sourceParallaxLayers[i].LeftRepeatPoint, sourceParallaxLayers[i].transform.position.y, sourceParallaxLayers[i].transform.position.z);

                ParallaxBackgroundLayer newParallaxComp = newLayer.GetComponent<ParallaxBackgroundLayer>();
                thisLayer.Add(newParallaxComp);
            }
            ParallaxLayers.Add(thisLayer);
        }

        for (int i = 0; i < sourceParallaxLayers.Count; i++)
        {
            // The sources are destroyed only after every row has been instantiated from them.
            Destroy(sourceParallaxLayers[i].gameObject);
        }
    }

    private void MoveLayer(ParallaxBackgroundLayer layer, Vector2 moveAmount)
    {
        // The multiplier scales both axes. With 0.5, a 10-unit move shifts the layer 5 units.
        layer.transform.position += new Vector3(moveAmount.x * layer.LayerSpeedMultiplier, moveAmount.y * layer.LayerSpeedMultiplier, 0);
    }

    private bool CheckIfLayerNeedsWrappingAround(ParallaxBackgroundLayer layer, Vector2 moveAmount, ref ParallaxBackgroundLayer leftMostLayer, ref ParallaxBackgroundLayer rightMostLayer)
    {
        bool movingToLeft = false;

        float paraWidth = GetParallaxAreaWidth(OwningCamera);
        if (moveAmount.x > 0.0f)
        {
            // When moving right, a copy whose left edge has passed the right threshold is placed
            // so that its right edge meets the leftmost copy's left edge.
            if (layer.transform.position.x + layer.LeftRepeatPoint > OwningCamera.transform.position.x + paraWidth)
            {
                float newLayerDist = (leftMostLayer.transform.position.x + leftMostLayer.LeftRepeatPoint) - layer.RightRepeatPoint;
                layer.transform.position = new Vector3(newLayerDist, layer.transform.position.y, layer.transform.position.z);
                // Updating the ref extreme lets the next copy wrapped in this row attach to this
                // one.
                leftMostLayer = layer;
                movingToLeft = true;
            }
        }
        else if (moveAmount.x < 0.0f)
        {
            // This mirrors the case above: when moving left, a copy whose right edge has passed
            // the left threshold is attached after the rightmost copy's right edge.
            if (layer.transform.position.x + layer.RightRepeatPoint < OwningCamera.transform.position.x - paraWidth)
            {
                float newLayerDist = (rightMostLayer.transform.position.x + rightMostLayer.RightRepeatPoint) - layer.LeftRepeatPoint;
                layer.transform.position = new Vector3(newLayerDist, layer.transform.position.y, layer.transform.position.z);
                rightMostLayer = layer;
                movingToLeft = false;
            }
        }

        // returns if the layer was wrapped to the left
        return movingToLeft;
    }

    private float GetParallaxAreaWidth(Camera camera)
    {
        // Returns the camera's visible half-width plus padding. For orthographicSize 17 at a 16:9
        // aspect, that is 30.2 + 25 ≈ 55.2 units either side of the camera's x.
        return camera.orthographicSize * (camera.aspect) + ParallaxAreaPadding;
    }

    private Vector2 ConvertToPixelPerfectMoveValue(Vector2 moveAmount)
    {
        float screenWidthPerUnit = ((float)Screen.width / (OwningCamera.orthographicSize * 2));
        float screenHeightPerUnit = ((float)Screen.height / (OwningCamera.orthographicSize * 2));

        Vector2 pixelPerfectMovement = new Vector2(Mathf.Round(screenWidthPerUnit * moveAmount.x), Mathf.Round(screenHeightPerUnit * moveAmount.y));
        Vector2 desiredMovement = new Vector2(pixelPerfectMovement.x / screenWidthPerUnit, pixelPerfectMovement.y / screenHeightPerUnit);
        return desiredMovement;
    }

    #region Gizmos / Editor

    /// <summary>
    /// Draws in editor width used by this parallax
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!DEBUG_ShowParallaxAreaGizmos)
        {
            return;
        }

        Camera camera = GetComponentInChildren<Camera>();
        if (camera != null && camera.isOrthoGraphic)
        {
            // camWidth is the wrap threshold, parallaxWidth is the bare visible half-width, and
            // doubleWidth is twice the threshold. Each is drawn on both sides of the camera.
            float camWidth = GetParallaxAreaWidth(camera);
            float parallaxWidth = camWidth - ParallaxAreaPadding;
            float doubleWidth = (camWidth * 2);

            Vector3 topDistMarker = camera.transform.position + new Vector3(0, 50, 0);
            Vector3 bottomDistMarker = camera.transform.position + new Vector3(0, -50, 0);

            // The dark green lines mark twice the threshold, the mid green lines mark the
            // threshold, and the bright green lines mark the visible edge.
            Gizmos.color = new Color(Color.green.r * 0.5f, Color.green.g * 0.65f, Color.green.b * 0.5f);
            Gizmos.DrawLine(topDistMarker + new Vector3(doubleWidth, 0.0f, 0.0f), bottomDistMarker + new Vector3(doubleWidth, 0.0f, 0.0f));
            Gizmos.DrawLine(topDistMarker + new Vector3(-doubleWidth, 0.0f, 0.0f), bottomDistMarker + new Vector3(-doubleWidth, 0.0f, 0.0f));

            Gizmos.color = new Color(Color.green.r * 0.8f, Color.green.g * 0.8f, Color.green.b * 0.8f);
            Gizmos.DrawLine(topDistMarker + new Vector3(camWidth, 0.0f, 0.0f), bottomDistMarker + new Vector3(camWidth, 0.0f, 0.0f));
            Gizmos.DrawLine(topDistMarker + new Vector3(-camWidth, 0.0f, 0.0f), bottomDistMarker + new Vector3(-camWidth, 0.0f, 0.0f));

            Gizmos.color = Color.green;
            Gizmos.DrawLine(topDistMarker + new Vector3(parallaxWidth, 0.0f, 0.0f), bottomDistMarker + new Vector3(parallaxWidth, 0.0f, 0.0f));
            Gizmos.DrawLine(topDistMarker + new Vector3(-parallaxWidth, 0.0f, 0.0f), bottomDistMarker + new Vector3(-parallaxWidth, 0.0f, 0.0f));

            Gizmos.color = Color.white;
        }
    }

    #endregion
}
