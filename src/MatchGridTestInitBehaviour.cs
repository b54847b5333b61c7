/*
 * Sets up a match grid for a test scene. The grid is sized from the current campaign settings, its
 * match limit is turned off, and it is handed to a MatchGridRenderer found by tag when one exists.
 * Its contents are generated last.
 */
using UnityEngine;
using System;

public class MatchGridTestInitBehaviour : MonoBehaviour
{
    private MatchGrid MatchGrid { get; set; }

    // Use this for initialization
    void Start()
    {
        // create sample match grid
        MatchGrid = new MatchGrid(CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeX, CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeY, Guid.NewGuid());
        MatchGrid.MatchLimitDisabled = true;

        // for render
        GameObject mathGridRendererObj = GameObject.FindGameObjectWithTag("MatchGridRenderer");
        if (mathGridRendererObj != null)
        {
            MatchGridRenderer matchGridRenderer = mathGridRendererObj.GetComponent<MatchGridRenderer>();
            if (matchGridRenderer)
            {
                matchGridRenderer.SetNewMatchGridToRender(MatchGrid);
            }
        }

        // Generation runs after the renderer has been given the grid, even when no renderer was
        // found.
        MatchGrid.GenerateNewGrid();
    }

    void OnDestroy()
    {
    }
}
