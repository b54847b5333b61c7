/*
 * Drives one light in a row of overdrive lights: each frame it compares the player mech's
 * overdrive amount with its LightID, swaps the sprite on or off, and starts or stops an optional
 * particle effect.
 */
using UnityEngine;

public class OverdriveLights : MonoBehaviour 
{
	public int LightID = 0;
	public ParticleSystem OverdriveLightActiveParticleSystem;
	public string LightsOnSpriteName;
	public string LightsOffSpriteName;
	
	private dfSprite lightSprite;
	
	public MechData PlayerMechData {get;set;}
	
	public void SetPlayerMechDataSource(MechData playerMechData)
	{
		PlayerMechData = playerMechData;
	}
	
	void Awake()
	{
		lightSprite = this.GetComponent<dfSprite>();
	}
	
	void Update () 
	{
		if(this.PlayerMechData == null)
		{
			return;
		}
		
		// Uses >=, so light 0 is lit even at zero overdrive; with amount 3, lights 0 to 3 are lit.
		if(this.PlayerMechData.Mech_CurrentOverdriveAmount >= this.LightID)
		{
			lightSprite.SpriteName = LightsOnSpriteName;
			if(this.OverdriveLightActiveParticleSystem != null && 
			   this.OverdriveLightActiveParticleSystem.isPlaying == false)
			{
				this.OverdriveLightActiveParticleSystem.Play(true);
			}
		}
		else
		{
			lightSprite.SpriteName = LightsOffSpriteName;
			
            if (this.OverdriveLightActiveParticleSystem != null &&
				this.OverdriveLightActiveParticleSystem.isPlaying == true)
			{
				this.OverdriveLightActiveParticleSystem.Stop(true);
			}
		}
	}
}
