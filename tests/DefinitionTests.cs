/*
 * Checks queries on the shipped definitions after loading the campaign: localised text lookups,
 * where each mission number falls among the campaign's phases and locations, and the integer
 * comparison used by mission outputs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Ops = IroncastMathUtils.ComparisonOperator;

public class DefinitionTests
{
    [Fact]
    public void TextsAreLookedUpInThePlayersLanguageFromTheBaseAndTheCampaignStringLists()
    {
        GameData.LoadCampaign();
        // Persistent data is reset so the lookup uses the language the reset leaves, not one set
        // by an earlier test.
        IroncastPersistentData.Instance.ResetPersistantData();

        Assert.Equal("Loading...", new L11nId("PreGameLoadingTip").GetLocalisedString());
        Assert.Equal("Sheffield Foundry", CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(1, 1).LocationName);
        // An unknown id gives L11nDatabase.NotInDatabaseString rather than throwing.
        Assert.Equal(L11nDatabase.NotInDatabaseString, new L11nId("NoSuchStringId").GetLocalisedString());
    }

    [Fact]
    public void CampaignPhaseQueriesPlaceEachMissionOfTheShippedCampaign()
    {
        GameData.LoadCampaign();
        CampaignPhases phases = CampaignData.CurrentCampaign.CampaignPhases;

        int missionInPhase;
        CampaignPhases.CampaignPhase phase;
        phases.GetPhaseForCurrentMissionNumber(2, out missionInPhase, out phase);
        Assert.Equal(2, missionInPhase);
        Assert.Equal("KAE01_Raiders", phase.PhaseMissions[0].PhaseMissionDefinition.name);
        // Mission 4 lies past the phase's three missions, so no phase is returned.
        phases.GetPhaseForCurrentMissionNumber(4, out missionInPhase, out phase);
        Assert.Null(phase);

        Assert.Equal(1, phases.GetTotalNumPhases());
        Assert.Equal(3, phases.GetNumLocationForMissionNumber(3));
        Assert.Equal("BG_Foundry", phases.GetLocationForMissionFromIndex(3, 1).BackgroundPrefabName);
        Assert.False(phases.GetIsMissionIsLastMissionInCampaign(2));
        Assert.True(phases.GetIsMissionIsLastMissionInCampaign(3));

        MissionDefinition boss = CampaignData.CurrentCampaign.GetFilesFromCampaign<MissionDefinition>("BOSS1_Juggernaut").Single();
        int bossLocation;
        // The boss mission is the final one and reports location 1; the tutorial mission is not a
        // boss.
        Assert.True(phases.GetIfMissionIsFinalMission(boss));
        Assert.True(phases.GetIfMissionIsABossMission(boss, out bossLocation));
        Assert.Equal(1, bossLocation);
        Assert.False(phases.GetIfMissionIsABossMission(phases.TutorialMissionDefinition, out bossLocation));
    }

    /// <summary>
    /// Each row gives the expected result for the current values 4, 5 and 6 against the target 5;
    /// for LessThanOrEqualTo, 4 and 5 pass and 6 fails.
    /// </summary>
    [Theory]
    [InlineData(Ops.EqualTo, false, true, false)]
    [InlineData(Ops.NotEqualTo, true, false, true)]
    [InlineData(Ops.LessThan, true, false, false)]
    [InlineData(Ops.LessThanOrEqualTo, true, true, false)]
    [InlineData(Ops.GreaterThan, false, false, true)]
    [InlineData(Ops.GreaterThanOrEqualTo, false, true, true)]
    public void MissionOutputComparisonsCompareTheCurrentValueAgainstTheTarget(Ops op, bool below, bool equal, bool above)
    {
        Assert.Equal(below, IroncastMathUtils.DoIntComparison(4, 5, op));
        Assert.Equal(equal, IroncastMathUtils.DoIntComparison(5, 5, op));
        Assert.Equal(above, IroncastMathUtils.DoIntComparison(6, 5, op));
    }
}
