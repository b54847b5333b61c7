/*
 * Serializable singleton holding the player's progression and settings: global XP, the last
 * campaign's XP, volumes, language, tutorial flag and playthrough count. Global level and level
 * progress are not stored; they are computed from total XP through the current campaign's
 * progression settings, so those reads need a loaded campaign. ResetPersistantData sets the
 * defaults, and ApplySettings pushes the stored volumes into MasterAudio.
 */
using UnityEngine;

[System.Serializable]
public class IroncastPersistentData
{

    //XP is stored this way so that if the global ng+ xp goal is raised, most players will have already passed it rather than being punishe for playing
    //This allows them to pass the total amount, while protecting leveling and playcount.
    int totalGlobalXP;

    /// <summary>
    /// Holds only the most recent campaign's XP, separate from the running total.
    /// </summary>
    int xpEarnedLastCampaign;

    float musicVolume;
    float soundVolume;

    SystemLanguage currentLanguage;

    bool hasPlayedTutorial;

    int numOfPlaythroughs;

    /// <summary>
    /// The value -1 is only set by ResetPersistantData. A freshly constructed instance starts at 0
    /// and never takes the lazy path until reset.
    /// </summary>
    public int TotalGlobalXP
    {
        get
        {
            //This is set to -1 when the game starts/resets, and requires the currentCampaign be loaded, so we init it here.
            if (totalGlobalXP == -1)
            {
                totalGlobalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(1);
            }

            return totalGlobalXP;
        }
        set
        {
            totalGlobalXP = value;
        }
    }

    public int XPEarnedLastCampaign
    {
        get
        {
            return xpEarnedLastCampaign;
        }
        set
        {
            xpEarnedLastCampaign = value;
        }
    }

    public float MusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            musicVolume = value;
        }
    }
    public float SoundVolume
    {
        get
        {
            return soundVolume;
        }
        set
        {
            soundVolume = value;
        }
    }

    /// <summary>
    /// The GUI is invalidated only when the language actually changes; setting the same value does
    /// nothing.
    /// </summary>
    public SystemLanguage CurrentLanguage
    {
        get
        {
            return currentLanguage;
        }
        set
        {
            if (currentLanguage != value)
            {
                currentLanguage = value;
                dfGUIManager.InvalidateAll();
            }
        }
    }

    public bool HasPlayedTutorial
    {
        get
        {
            return hasPlayedTutorial;
        }
        set
        {
            hasPlayedTutorial = value;
        }
    }

    public int CurrentGlobalLevel
    {
        get
        {
            return CampaignData.CurrentCampaign.CampaignProgressionSettings.GetCurrentGlobalLevelFromTotalGlobalXP(TotalGlobalXP);
        }
    }

    public float ProgressToNextGlobalLevel
    {
        get
        {
            return CampaignData.CurrentCampaign.CampaignProgressionSettings.GetProgressToNextGlobalLevel(TotalGlobalXP);
        }
    }
    
    public int NumOfPlaythroughs
    {
        get 
        { 
            return numOfPlaythroughs;
        }
        set
        {
            numOfPlaythroughs = value;
        }
    }

    /// <summary>
    /// The static constructor creates a default instance, and the public setter lets callers
    /// replace it wholesale.
    /// </summary>
    static IroncastPersistentData instance;
    
    static IroncastPersistentData()
    {
        instance = new IroncastPersistentData();
    }

    public static IroncastPersistentData Instance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// If MasterAudio has no instance, the volume fields keep their previous values. The language
    /// becomes the closest supported match to the system language.
    /// </summary>
    public void ResetPersistantData()
    {
        totalGlobalXP = -1;
        xpEarnedLastCampaign = 0;

        if (MasterAudio.Instance != null)
        {
            musicVolume = MasterAudio.PlaylistMasterVolume;
            soundVolume = MasterAudio.MasterVolumeLevel;
        }

        currentLanguage = L11nDatabase.Current.GetClosestSupportedLanguage(Application.systemLanguage);
        HasPlayedTutorial = false;

        NumOfPlaythroughs = 0;
    }

    /// <summary>
    /// Only the two volumes are pushed; language and the other fields have no effect on audio.
    /// </summary>
    public void ApplySettings()
    {
        MasterAudio.PlaylistMasterVolume = MusicVolume;
        MasterAudio.MasterVolumeLevel = SoundVolume;
    }

}
