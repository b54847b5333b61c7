/*
 * Holds the state of a mech viewer window: scene manager references, window layout, option flags,
 * combo boxes, a file browser and a blueprint list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MechViewerGUI : MonoBehaviour {

    public ParallaxBackgroundManager ParallaxManager;
    public WorldViewSideController SideViewController;
    
    /// <summary>
    /// A 430 by 500 pixel rectangle placed at the top-left corner of GUI space.
    /// </summary>
    private Rect windowRect = new Rect(0f, 0f, 430f, 500f);

    /// <summary>
    /// Starts true, so the settings view is the one shown first.
    /// </summary>
    private bool showingSettings = true;
    private Vector2 scrollPos = Vector2.zero;
    /// <summary>
    /// Starts as an empty string rather than null, so string operations on it need no null check.
    /// </summary>
    private string MechBlueprintFolderPath = string.Empty;
    private WorldMechManager CurrentMechManager;

    private GUIStyle TitleStyle;
    private GUIStyle GroupStyle;

    private bool loadMechFlipped = false;
    private bool ShotShouldKillMech = false;
    private bool OverHeatShouldKillMech = false;
    private bool OverrideMechSystemHealth = false;

    private bool ShieldsActive = false;

    private GUIComboBox BlueprintSelectComboBox;


    /// <summary>
    /// A fixed array of four subsystems whose order defines the index each entry takes in any
    /// selection over it.
    /// </summary>
    private MechData.MechSubsystem[] TargetAreas = new[] { MechData.MechSubsystem.WeaponA, MechData.MechSubsystem.WeaponB, MechData.MechSubsystem.Shield, MechData.MechSubsystem.Movement };
    private GUIComboBox TargetAreaSelectComboBox;

    private FileBrowser FolderBrowser;
    private List<MechBlueprint> BlueprintsInFolder;
    private MechBlueprint CurrentBlueprintLoaded;

    private bool ShowSkeleton = false;

    MechData TestMechData;
    MechController TestMechController;
    private int CurrentEvasionLevel;
}
