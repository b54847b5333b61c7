/*
 * Checks that SaveSystem restores a saved campaign and saved persistent settings at a simulated
 * next start-up, and that it refuses a campaign file altered on disk. The constructor loads the
 * campaign and installs a fresh, reset IroncastPersistentData. Dispose deletes the campaign save
 * and puts back the singleton instances that existed before the test. StartAndSaveCampaign and
 * LoadAsAtStartUp stand in for two runs of the game. A load counts only when
 * HasValidCampaignSaveData is true after the file is read.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
using Xunit;

public class SaveSystemTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so these capture the instances that
    /// existed before this test replaced them.
    /// </summary>
    readonly PlayerCampaignData campaignBefore = PlayerCampaignData.Instance;
    readonly IroncastPersistentData persistentBefore = IroncastPersistentData.Instance;

    public SaveSystemTests()
    {
        GameData.LoadCampaign();
        IroncastPersistentData.Instance = new IroncastPersistentData();
        IroncastPersistentData.Instance.ResetPersistantData();
    }

    public void Dispose()
    {
        // Deletes the save so the next test cannot load it.
        SaveSystem.Instance.DeleteCampaignData();
        PlayerCampaignData.Instance = campaignBefore;
        IroncastPersistentData.Instance = persistentBefore;
    }

    /// A campaign started from the shipped commander and mech (as StartScreenController.StartNewGame does), played a little, then saved
    static PlayerCampaignData StartAndSaveCampaign()
    {
        CampaignData campaign = CampaignData.CurrentCampaign;
        PlayerCampaignData.Instance = new PlayerCampaignData();
        // Uses entry 1 from each shipped list. The round-trip test later expects those same
        // objects back.
        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(campaign.PlayableCommanders[1], campaign.PlayableMechs[1]);
        PlayerCampaignData.Instance.CurrentScrap += 35;
        PlayerCampaignData.Instance.TotalXP += 20;
        SaveSystem.Instance.SaveCampaignData();
        return PlayerCampaignData.Instance;
    }

    /// Start-up of the next run: the campaign loaded afresh, then the save read from disk (GameInit), then Continue (StartScreenController)
    static bool LoadAsAtStartUp()
    {
        GameData.LoadCampaign();
        SaveSystem.Instance.LoadCampaignDataFromDisk();
        // An invalid save returns false before ApplyLoadedCampaignData, so the current campaign
        // data is left as it was.
        if (!SaveSystem.Instance.HasValidCampaignSaveData) { return false; }
        SaveSystem.Instance.ApplyLoadedCampaignData();
        return true;
    }

    [Fact]
    public void ASavedCampaignLoadedAtTheNextStartUpComesBackWithTheSameCommanderMechEquipmentScrapAndXP()
    {
        PlayerCampaignData saved = StartAndSaveCampaign();

        Assert.True(LoadAsAtStartUp());
        PlayerCampaignData loaded = PlayerCampaignData.Instance;
        // Loading builds a new instance rather than returning the one that was saved.
        Assert.NotSame(saved, loaded);
        Assert.Same(CampaignData.CurrentCampaign.PlayableCommanders[1], loaded.PlayerCommander);
        Assert.Same(CampaignData.CurrentCampaign.PlayableMechs[1], loaded.PlayerMech);
        Assert.Equal("WPN_AutoCannon", loaded.PlayerMechData.WeaponASubsystem_Definition.name);
        Assert.Equal("WPN_RivetGun", loaded.PlayerMechData.WeaponBSubsystem_Definition.name);
        Assert.Equal("SHD_ArcShield", loaded.PlayerMechData.ShieldSubsystem_Definition.name);
        Assert.Equal("MOV_ClockworkLegs", loaded.PlayerMechData.MovementSubsystem_Definition.name);
        Assert.Equal("ABL_Warwick", loaded.PlayerMechData.Mech_EquippedActiveAbilities[0].name);
        Assert.Equal("ABL_Scavenger", loaded.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0].name);
        Assert.Equal(saved.PlayerMechData.Mech_MaxHealth, loaded.PlayerMechData.Mech_MaxHealth);
        Assert.Equal(saved.CurentlyOwnedWeaponSubsystemList.Select(x => x.name), loaded.CurentlyOwnedWeaponSubsystemList.Select(x => x.name));
        Assert.Equal(saved.CurrentlyOwnedAbilities.Select(x => x.name), loaded.CurrentlyOwnedAbilities.Select(x => x.name));
        // 135 minus the 35 added before saving means a new campaign starts with 100 scrap.
        Assert.Equal(135, loaded.CurrentScrap);
        Assert.Equal(saved.TotalXP, loaded.TotalXP);
    }

    [Fact]
    public void PersistentDataSavedComesBackTheSameAtTheNextStartUp()
    {
        IroncastPersistentData settings = IroncastPersistentData.Instance;
        settings.MusicVolume = 0.25f;
        settings.SoundVolume = 0.75f;
        settings.CurrentLanguage = SystemLanguage.German;
        settings.TotalGlobalXP = 1234;
        settings.HasPlayedTutorial = true;
        SaveSystem.Instance.SavePersistentData();

        // start-up of the next run (GameInit.Awake)
        IroncastPersistentData.Instance.ResetPersistantData();
        // The reset comes first, so every value checked afterwards can only have come from the
        // file.
        SaveSystem.Instance.LoadPersistentData();

        IroncastPersistentData loaded = IroncastPersistentData.Instance;
        Assert.NotSame(settings, loaded);
        Assert.Equal(0.25f, loaded.MusicVolume);
        Assert.Equal(0.75f, loaded.SoundVolume);
        Assert.Equal(SystemLanguage.German, loaded.CurrentLanguage);
        Assert.Equal(1234, loaded.TotalGlobalXP);
        Assert.True(loaded.HasPlayedTutorial);
        // The master volume follows SoundVolume (0.75), not MusicVolume (0.25).
        Assert.Equal(0.75f, MasterAudio.MasterVolumeLevel);
    }

    [Fact]
    public void ASaveFileChangedOnDiskIsRefused()
    {
        StartAndSaveCampaign();
        string path = SaveSystem.CampaignDataSaveFilePath;
        byte[] file = File.ReadAllBytes(path);
        // XOR with a non-zero value always changes the byte. For a 200-byte file it changes the
        // byte at index 100.
        file[file.Length / 2] ^= 0x5A;
        File.WriteAllBytes(path, file);

        // The altered file must leave HasValidCampaignSaveData false.
        Assert.False(LoadAsAtStartUp());
    }
}
