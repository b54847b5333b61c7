using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls world view. each player has their own mech world view and thus one of these
/// </summary>
public class WorldViewSideController : MonoBehaviour
{
    public Camera WorldCamera { get; private set; }

    /// <summary>
    /// World positions are tracked here. Mechs and other objects sit as children at local (world −
    /// WorldCameraPos), and the background moves by the negative of each camera change.
    /// </summary>
    public Vector2 WorldCameraPos { get; private set; }
    public WorldMechManager CurrentMechFocus { get; private set; }
    public Vector2 CameraFocusWhenNotFocusOnMech { get; set; }
    public bool MakeCameraFocusCenterOfScreen { get; set; }

    public bool IsLeftWorldView { get; private set; }

    private List<WorldMechManager> CurrentSpawnedMechs { get; set; }
    private ParallaxBackgroundManager BackgroundManager { get; set; }

    Vector3 WorldCameraOrignalLocalPos { get; set; }
    ShakeCamera WorldShakeCameraComponent { get; set; }

    /// <summary>
    /// Entries are dropped in UpdateParallax once their object is destroyed or re-parented away
    /// from this transform.
    /// </summary>
    List<OtherWorldObjectContainer> OtherWorldObjects;

    private class OtherWorldObjectContainer
    {
        public GameObject OtherWorldObject;
        public Vector2 WorldPosition;
    }

    /// <summary>
    /// left facing sprite = mirror when setting direction to left
    /// right facing sprite = mirror when setting direction to right
    /// </summary>
    public enum MechDirection
    {
        FacingLeft,
        FacingRight,
    }

    /// <summary>
    /// creates worldview. 
    /// </summary>
    /// <param name="isLeftWorldView"></param>
    /// <param name="shouldCameraBeSplitScreen"></param>
    public void InitMechWorldSideView(bool isLeftWorldView, bool shouldCameraBeSplitScreen)
    {
        // Init must run before the first FixedUpdate, which dereferences the camera, the shake
        // component and both lists.
        CleanUpAllMechs();

        CurrentSpawnedMechs = new List<WorldMechManager>();
        OtherWorldObjects = new List<OtherWorldObjectContainer>();

        IsLeftWorldView = isLeftWorldView;
        MakeCameraFocusCenterOfScreen = false;

        SetupCamera(isLeftWorldView, shouldCameraBeSplitScreen);
        SetupBackground(isLeftWorldView);
    }

    /// <summary>
    /// sets the current focus mech and hooks it up to the camera
    /// </summary>
    /// <param name="mechToFocusOn"></param>
    public void SetCurrentMechFocus(WorldMechManager mechToFocusOn)
    {
        // Null is allowed and clears the focus; the camera then holds its last target.
        if (mechToFocusOn != null && !CurrentSpawnedMechs.Contains(mechToFocusOn))
        {
            throw new System.InvalidOperationException("Trying to set focus on mech that is not part of this world view side");
        }

        // no change
        if (CurrentMechFocus == mechToFocusOn)
        {
            return;
        }

        CurrentMechFocus = mechToFocusOn;

        if (CurrentMechFocus)
        {
            float rndRightLeft = (Random.value > 0.5f) ? -1.0f : 1.0f;
            Vector2 dist = WorldCameraPos - CurrentMechFocus.MechWorldPos;
            // Compares squared distance with 40² to avoid a square root. The replacement spot is
            // 50 to 90 units away on a random side.
            if (!CurrentMechFocus.gameObject.activeInHierarchy && dist.sqrMagnitude < 40.0f * 40.0f) // if distance to camera is now too close, then move it out of range
            {
                CurrentMechFocus.MechWorldPos = WorldCameraPos + new Vector2(Random.Range(50.0f, 90.0f) * rndRightLeft, 0.0f);
            }

            // Set here so the camera target changes in this call, not on the next FixedUpdate.
            CameraFocusWhenNotFocusOnMech = CurrentMechFocus.MechWorldPos + new Vector2(CurrentMechFocus.WorldMechData.Mech_Chassis.WorldCameraHorizontalOffset, 0);
        }
    }

    public void SetCameraToTargetInstantly()
    {
        Vector2 lastCameraWorldPos = WorldCameraPos;
        // There is no smoothing, but the jump is still passed to UpdateParallax so the background
        // and objects follow it.
        WorldCameraPos = CameraFocusWhenNotFocusOnMech;
        Vector2 moveDist = WorldCameraPos - lastCameraWorldPos;
        UpdateParallax(moveDist);
    }

    /// <summary>
    /// adds a new mech to this world
    /// </summary>
    /// <param name="mechFacingDirection"></param>
    /// <param name="mechStartingWorldPos"></param>
    public WorldMechManager AddMechToWorld(MechData worldMechData, MechDirection mechFacingDirection, Vector2 mechStartingWorldPos)
    {
        GameObject newMechObj = new GameObject("Mech");
        newMechObj.transform.parent = transform;
        newMechObj.transform.localPosition = new Vector3(0, 0, transform.localPosition.z);

        float xFlipValue = 0;
        if (mechFacingDirection == MechDirection.FacingRight)
        {
            // A 180° turn about Y mirrors the mech; FacingLeft keeps the identity rotation.
            xFlipValue = 180;
        }

        newMechObj.transform.rotation = Quaternion.Euler(0, xFlipValue, 0);

        WorldMechManager newMechWorldManager = newMechObj.AddComponent<WorldMechManager>();
        newMechWorldManager.InitWorldMech(this, worldMechData);
        newMechWorldManager.MechWorldPos = mechStartingWorldPos;

        CurrentSpawnedMechs.Add(newMechWorldManager);

        if (!IsLeftWorldView) // deactive if right world (only 1 mech visible at a time)
        {
            newMechWorldManager.gameObject.SetActive(false);
        }

        return newMechWorldManager;
    }

    public void DeleteMechFromWorld(WorldMechManager mechToDelete)
    {
        if (!CurrentSpawnedMechs.Contains(mechToDelete))
        {
            throw new System.InvalidOperationException("Trying to delete mech that is not part of this world view side");
        }

        CurrentSpawnedMechs.Remove(mechToDelete);
        Destroy(mechToDelete.gameObject);
    }

    public void AddNewOtherWorldObject(GameObject otherworldObject, Vector2 worldPos)
    {
        otherworldObject.transform.parent = gameObject.transform;
        // Uses the same local = world − camera rule as UpdateParallax, so the object sits in place
        // before the next update.
        otherworldObject.transform.localPosition = new Vector3(worldPos.x - WorldCameraPos.x, worldPos.y - WorldCameraPos.y, otherworldObject.transform.localPosition.z);

        OtherWorldObjectContainer newOtherObject = new OtherWorldObjectContainer();
        newOtherObject.OtherWorldObject = otherworldObject;
        newOtherObject.WorldPosition = worldPos;

        OtherWorldObjects.Add(newOtherObject);
    }

    #region Setup

    /// <summary>
    /// gets camera of this bundle and sets it up
    /// </summary>
    /// <param name="isLeftWorldView"></param>
    private void SetupCamera(bool isLeftWorldView, bool shouldCameraBeSplitScreen)
    {
        WorldCamera = GetComponentInChildren<Camera>();
        if (WorldCamera == null)
        {
            GameObject worldCameraObj = new GameObject("WorldCamera");
            worldCameraObj.transform.parent = gameObject.transform;
            worldCameraObj.transform.localPosition = new Vector3(0.0f, 16.0f, -100.0f);

            WorldCamera = worldCameraObj.AddComponent<Camera>();
            WorldCamera.orthographic = true;
            WorldCamera.orthographicSize = 17.0f;
        }

        if (shouldCameraBeSplitScreen)
        {
            // setup view rect to be either the left or right side
            float xPos = isLeftWorldView ? 0.0f : 0.5f;
            WorldCamera.rect = new Rect(xPos, 0.0f, 0.5f, 1.0f);
        }
        else
        {
            WorldCamera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        }

        WorldCamera.enabled = true;

        WorldShakeCameraComponent = WorldCamera.gameObject.AddComponent<ShakeCamera>();
        WorldShakeCameraComponent.shakeGroup = isLeftWorldView ? ShakeManager.ShakeGroupID.PlayerView : ShakeManager.ShakeGroupID.EnemyView;

        // Captured after any default placement; FixedUpdate offsets the camera horizontally from
        // this value.
        WorldCameraOrignalLocalPos = WorldCamera.transform.localPosition;
    }

    /// <summary>
    /// sets up the background of this bundle
    /// </summary>
    private void SetupBackground(bool isLeftWorldView)
    {
        BackgroundManager = GetComponentInChildren<ParallaxBackgroundManager>();
        if (BackgroundManager)
        {
            BackgroundManager.InitParallaxBackground(isLeftWorldView);
        }
    }

    #endregion

    #region Clean Up

    /// <summary>
    /// removes all currently spawned mechs and clears them from this view
    /// </summary>
    private void CleanUpAllMechs()
    {
        if (CurrentSpawnedMechs != null)
        {
            for (int i = 0; i < CurrentSpawnedMechs.Count; i++)
            {
                Destroy(CurrentSpawnedMechs[i]);
            }

            CurrentSpawnedMechs = null;
        }
    }

    #endregion

    private void FixedUpdate()
    {
        // half of the ui overlay the world
        float uiWidthOffset = 2.0f * WorldCamera.orthographicSize * Mathf.Max(WorldCamera.aspect - (8.0f / 9.0f), 0.0f) + (2.0f * 2.0f); // + 2.0 for extra spacing between camera and view

        // Example, size 17 in split screen: 17 × 8/9 − 4 ≈ 11.1. The left view shifts its camera
        // by +11.1 and the right view by −11.1.
        float cameraMainChildHoriTargetOffset = (MakeCameraFocusCenterOfScreen) ? 0.0f : (WorldCamera.orthographicSize * WorldCamera.aspect) - uiWidthOffset;
        WorldShakeCameraComponent.SetCameraLocalPosition(new Vector3(WorldCameraOrignalLocalPos.x + (IsLeftWorldView ? cameraMainChildHoriTargetOffset : -cameraMainChildHoriTargetOffset), WorldCameraOrignalLocalPos.y, WorldCameraOrignalLocalPos.z));

        // Taken before UpdateCameraPos, so the parallax receives exactly this step's camera move.
        Vector2 lastCameraWorldPos = WorldCameraPos;

        UpdateCameraPos();

        Vector2 moveDist = WorldCameraPos - lastCameraWorldPos;
        UpdateParallax(moveDist);

        UpdateIfMechsActive();
    }

    /// <summary>
    /// optimisation - only run full effects on the focused mech. other mechs are deactivated when they are out of range
    /// </summary>
    private void UpdateIfMechsActive()
    {
        // Compared with a squared distance, so 2500 means 50 units.
        float optimisationRange = 25.0f * 100.0f;
        for (int i = 0; i < CurrentSpawnedMechs.Count; i++)
        {
            // The left view keeps every mech active. In the right view, only the focused mech, and
            // only within 50 units, is active.
            if (IsLeftWorldView) // ignore
            {
                CurrentSpawnedMechs[i].gameObject.SetActive(true);
                continue;
            }

            float distToCamera = Mathf.Abs((CurrentSpawnedMechs[i].MechWorldPos - WorldCameraPos).sqrMagnitude);
            if (distToCamera >= optimisationRange)
            {
                CurrentSpawnedMechs[i].gameObject.SetActive(false);
            }
            else
            {
                CurrentSpawnedMechs[i].gameObject.SetActive(CurrentSpawnedMechs[i] == CurrentMechFocus);
            }
        }
    }

    /// <summary>
    /// updates all the backgrounds and mechs in this world side based on the camera's movement
    /// </summary>
    /// <param name="cameraMoveAmount"></param>
    private void UpdateParallax(Vector2 cameraMoveAmount)
    {
        if (BackgroundManager)
        {
            BackgroundManager.MoveParallax(-cameraMoveAmount);
        }

        for (int i = 0; i < CurrentSpawnedMechs.Count; i++)
        {
            CurrentSpawnedMechs[i].gameObject.transform.localPosition = new Vector3(CurrentSpawnedMechs[i].MechWorldPos.x - WorldCameraPos.x, CurrentSpawnedMechs[i].MechWorldPos.y - WorldCameraPos.y, transform.localPosition.z);
        }

        for (int i = 0; i < OtherWorldObjects.Count; i++)
        {
            if (OtherWorldObjects[i].OtherWorldObject != null && OtherWorldObjects[i].OtherWorldObject.transform.parent == gameObject.transform)
            {
                OtherWorldObjects[i].OtherWorldObject.transform.localPosition = new Vector3(OtherWorldObjects[i].WorldPosition.x - WorldCameraPos.x, OtherWorldObjects[i].WorldPosition.y - WorldCameraPos.y, OtherWorldObjects[i].OtherWorldObject.transform.localPosition.z);
            }
            else
            {
                // Steps back so the entry shifted into index i is not skipped.
                OtherWorldObjects.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// moves camera closer to its target and smooth its movement using an exponential curve
    /// </summary>
    private void UpdateCameraPos()
    {
        // Kept so SmoothApproach can see how far the target moved this step.
        Vector2 lastcameraFocusWhenNotFocusOnMech = CameraFocusWhenNotFocusOnMech;

        if (CurrentMechFocus)
        {
            CameraFocusWhenNotFocusOnMech = CurrentMechFocus.MechWorldPos + new Vector2(CurrentMechFocus.WorldMechData.Mech_Chassis.WorldCameraHorizontalOffset, 0);
        }
        
        WorldCameraPos = SmoothApproach(WorldCameraPos, lastcameraFocusWhenNotFocusOnMech, CameraFocusWhenNotFocusOnMech, 2.5f);
    }

    /// <summary>
    /// smoothly approaches a moving target (based on Game Programming Gems 4 Chapter 1.10)
    /// </summary>
    /// <param name="pastPosition"></param>
    /// <param name="pastTargetPosition"></param>
    /// <param name="targetPosition"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    private Vector2 SmoothApproach(Vector2 pastPosition, Vector2 pastTargetPosition, Vector2 targetPosition, float speed)
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step; at the default 0.02 s with speed
        // 2.5, t = 0.05. The clamp caps t at 0.05 × speed.
        float t = Mathf.Min(Time.deltaTime, 0.05f) * speed;
        // t is zero when time is paused; returning early avoids dividing by zero.
        if (t <= 0)
        {
            return pastPosition;
        }

        // v accounts for target motion between steps. Example: for a fixed target 10 units away
        // and t = 0.05, the gap becomes 10 × e^-0.05 ≈ 9.51.
        Vector2 v = (targetPosition - pastTargetPosition) / t;
        Vector2 f = pastPosition - pastTargetPosition + v;
        return targetPosition - v + f * Mathf.Exp(-t);
    }

}
