/*
 * Makes particle systems that sit inside the UI scale with the screen, fade with their parent UI
 * control and clip to a viewport rectangle. Start collects this object's and its children's
 * particle systems, gives their renderers their own material instances and puts them in the UI
 * render queue. UpdateClipRegionFromPlanes turns clipping planes into a viewport rectangle, which
 * Update pushes into every material with a _ClipRegion property. Update also works out the
 * combined opacity, pauses or resumes playback, and caches each particle's position. LateUpdate
 * then scales the movement made since that cache and rewrites size and colour, so it depends on
 * Update having run earlier in the same frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIParticleSystem : MonoBehaviour {
	
	public bool TintParticleWithParentUIColour = true;
	/// <summary>
	/// Multiplied by the parent control's opacity each frame; a product of zero or less pauses
	/// playback and hides the renderers.
	/// </summary>
	public float ParticleOpacity = 1.0f;

	/// <summary>
	/// Static, so one value scales particles for every instance; LateUpdate multiplies it into the
	/// screen-height scale.
	/// </summary>
	public static float UIUserScaleSettings = 1.0f;


	List<ParticleSystem> CurrentAndChildParticleSystems;
	
	ParticleSystem ParentParticleSystem;
	/// <summary>
	/// Filled in Update and read in LateUpdate, keyed by randomSeed, with one shared key space for
	/// all systems in a frame.
	/// </summary>
	Dictionary<uint, Vector3> ParticlePosCache;
	
	Vector4 clipRegion = new Vector4(0,0,1,1);
	/// <summary>
	/// Static and shared by all instances; UpdateClipRegionFromPlanes resets it to the unit square
	/// before each use.
	/// </summary>
	static Vector2[] clipRectPoints = new Vector2[] { new Vector2(0,0), new Vector2(0,1), new Vector2(1,0), new Vector2(1,1) };
	dfControl parentUIControl;
	
	List<Material> particleSystemMaterials;
	List<Material> particleSystemMaterialsUsingClipRegion;

	bool particleSystemPlaying;
	bool particleSystemPaused;

	bool particleRendererDisabled;

    private bool ShouldUpdateParticles;


	// cache som annoying math
	const float UIAuthoredHeight = 1280.0f;
	/// <summary>
	/// Equals 0.00078125, so a 720-pixel-high screen gives a scale of 0.5625.
	/// </summary>
	const float oneOverUIAuthredHeight = 1.0f / UIAuthoredHeight;
	float particleOpacityWithUIOpacity;
	
	// cache up for les gc!
	ParticleSystem.Particle[] ParticleWriteArray;
	
	// Use this for initialization
	void Start () {
	
		CurrentAndChildParticleSystems = new List<ParticleSystem>();
		parentUIControl = transform.parent.GetComponent<dfControl>();
		
		GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(transform, CurrentAndChildParticleSystems);
		
		ParentParticleSystem = GetComponent<ParticleSystem>();
		// Until Play or Stop is called, the system counts as playing only if it plays on awake.
		particleSystemPlaying = ParentParticleSystem.playOnAwake;
		
		ParticlePosCache = new Dictionary<uint, Vector3>();
		
		particleSystemMaterialsUsingClipRegion = new List<Material>();
		
		if(parentUIControl != null)
		{
			particleSystemMaterials = new List<Material>();
			
			for(int i=0; i<CurrentAndChildParticleSystems.Count; i++)
			{
                // Reading material gives this renderer its own copy, which is why OnDestroy
                // destroys every entry.
                Material newMaterial = CurrentAndChildParticleSystems[i].renderer.material;
				particleSystemMaterials.Add(newMaterial);
				if( newMaterial.HasProperty("_ClipRegion") )
				{
					particleSystemMaterialsUsingClipRegion.Add( newMaterial );
				}
			}
			
			dfRenderGroup owningRenderGroup = dfRenderGroup.GetRenderGroupForControl( parentUIControl, false );
			
			for(int i=0; i<particleSystemMaterials.Count; i++)
			{
				// Draws particles 500 above the UI manager's base queue, plus the render group's
				// bias when one exists.
				particleSystemMaterials[i].renderQueue = parentUIControl.GetManager().RenderQueueBase + 500;
				
				if( owningRenderGroup != null )
				{
					particleSystemMaterials[i].renderQueue += owningRenderGroup.RenderQueueBias;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Updates the clip region from planes.
	/// This class should only really be used for UI particle systems, and the given planes should be generated from a single dfRenderGroup component that is the direct parent of the dfControl on the same transform
	/// </summary>
	/// <param name='Planes'>
	/// Planes.
	/// </param>
	public void UpdateClipRegionFromPlanes(dfList<Plane> Planes)
	{
		// Only runs in play mode, since the materials and the parent control are set up in Start.
		if( Application.isPlaying )
		{
			if( parentUIControl != null )
			{
				Camera parentUIControlCamera = parentUIControl.GetCamera();
				
				// reset the clip region points to the corners of a unit square
				clipRectPoints[0] = new Vector2(0,0);
				clipRectPoints[1] = new Vector2(0,1);
				clipRectPoints[2] = new Vector2(1,0);
				clipRectPoints[3] = new Vector2(1,1);

				for(int i=0; i<Planes.Count; i++)
				{
					// Uses the negated plane normal in 2D; the plane's point lies along it at the
					// plane's distance.
					Vector2 normal = new Vector2( -Planes[i].normal.x, -Planes[i].normal.y );
					Vector2 point = normal * Planes[i].distance;
					
					// convert to ui camera viewport space
					point = (Vector2) parentUIControlCamera.WorldToViewportPoint( point );
					
					for(int j=0; j<clipRectPoints.Length; j++)
					{
						Vector2 dir = new Vector2(point.x, point.y) - clipRectPoints[j];
						float d = Vector2.Dot (dir, normal);
						
						// When a corner lies past the plane along the normal, it is pulled toward
						// the plane's point on each axis, weighted by the normal's absolute
						// component.
						if(d<0.0f)
						{
							clipRectPoints[j] = new Vector2( clipRectPoints[j].x + (dir.x * System.Math.Abs( normal.x ) ), clipRectPoints[j].y + (dir.y * System.Math.Abs( normal.y )) );
						}	
					}
					
					
				}
				
				// find the minimum and maximum points
				clipRegion = new Vector4( Mathf.Min(Mathf.Min(Mathf.Min(clipRectPoints[0].x, clipRectPoints[1].x),clipRectPoints[2].x),clipRectPoints[3].x),
				                         Mathf.Min(Mathf.Min(Mathf.Min(clipRectPoints[0].y, clipRectPoints[1].y),clipRectPoints[2].y),clipRectPoints[3].y),
				                         Mathf.Max(Mathf.Max(Mathf.Max(clipRectPoints[0].x, clipRectPoints[1].x),clipRectPoints[2].x),clipRectPoints[3].x),
				                         Mathf.Max(Mathf.Max(Mathf.Max(clipRectPoints[0].y, clipRectPoints[1].y),clipRectPoints[2].y),clipRectPoints[3].y) 
				                         );
			}
		}
	}
	
	public void PlayParticleSystem()
	{
		ParentParticleSystem.Play( true );
		particleSystemPlaying = true;
		particleSystemPaused = false;
	}
	
	public void StopParticleSystem()
	{
		ParentParticleSystem.Stop( true );
		particleSystemPlaying = false;
		particleSystemPaused = false;
	}

	void Update () 
	{
		ParticlePosCache.Clear();
		
		particleOpacityWithUIOpacity = ParticleOpacity;
		
		if( parentUIControl != null )
		{
			// A hidden parent forces the opacity to zero.
			particleOpacityWithUIOpacity *= parentUIControl.IsVisible ? parentUIControl.CalculateOpacity() : 0.0f;
		}

		// Pausing happens only while playing, so a system that was stopped stays stopped.
		if(particleOpacityWithUIOpacity <= 0.0f && particleSystemPlaying && !particleSystemPaused)
		{
			ParentParticleSystem.Pause( true );
			particleSystemPaused = true;
		}
		else if(particleOpacityWithUIOpacity > 0.0f && particleSystemPlaying && particleSystemPaused)
		{
			ParentParticleSystem.Play( true );
			particleSystemPaused = false;
		}
		
		ShouldUpdateParticles = (particleOpacityWithUIOpacity > 0.0f && IsParticleSystemAlive());
		
		// update the particles before they are rendered and before they are modified by gravity
		if(ShouldUpdateParticles)
		{
			for(int i=0; i< CurrentAndChildParticleSystems.Count; i++)
			{
                CurrentAndChildParticleSystems[i].renderer.enabled = true;
				int count = GetParticlesFromSystem( CurrentAndChildParticleSystems[i] );
				
				for(int j=0; j<count; j++)
				{
					// Duplicate seeds are re-rolled across the full uint range so that each cache
					// key matches exactly one particle.
					while(ParticlePosCache.ContainsKey( ParticleWriteArray[j].randomSeed ) )
					{
						ParticleWriteArray[j].randomSeed = (uint) (UnityEngine.Random.value * 4294967295.0f);
					}
					ParticlePosCache.Add( ParticleWriteArray[j].randomSeed, ParticleWriteArray[j].position );
				}
				
				for(int j=0; j<particleSystemMaterialsUsingClipRegion.Count; j++)
				{
					particleSystemMaterialsUsingClipRegion[j].SetVector( "_ClipRegion", clipRegion );
				}
			}
			
			particleRendererDisabled = false;
		}
		else if(!particleRendererDisabled)
		{
			for(int i=0; i<CurrentAndChildParticleSystems.Count; i++)
			{
                CurrentAndChildParticleSystems[i].renderer.enabled = false;
			}
			particleRendererDisabled = true;
		}
	}
	
	void LateUpdate()
	{
		if(ShouldUpdateParticles)
		{
			// Depends only on screen height; at 720 pixels with a user scale of 1 this gives
			// 0.5625.
			float scaleFactor = (Screen.height * oneOverUIAuthredHeight) * UIUserScaleSettings;
			
			Vector3 pos = Vector3.zero;
			Vector3 offset	= Vector3.zero;
			int count = 0;
            for (int i = 0; i < CurrentAndChildParticleSystems.Count; i++)
			{
				count = GetParticlesFromSystem( CurrentAndChildParticleSystems[i] );
				
				for(int j=0; j<count; j++)
				{
                    // Size is reset from startSize every frame, so any size change made by the
                    // particle system is replaced.
                    ParticleWriteArray[j].size = CurrentAndChildParticleSystems[i].startSize * scaleFactor;
					
					if( parentUIControl != null && TintParticleWithParentUIColour)
					{
						// Opacity 0.5 becomes an alpha of 127 after the byte cast.
						ParticleWriteArray[j].color = new Color32(parentUIControl.Color.r, parentUIControl.Color.g, parentUIControl.Color.b, (byte)(particleOpacityWithUIOpacity * 255.0f));
					}
					else
					{
						ParticleWriteArray[j].color = new Color32(ParticleWriteArray[j].color.r, ParticleWriteArray[j].color.g, ParticleWriteArray[j].color.b, (byte)(particleOpacityWithUIOpacity * 255.0f));
					}
					
					pos		= Vector3.zero;
					offset	= Vector3.zero;
					
					// A particle missing from the cache has its whole position scaled from the
					// origin.
					if( ParticlePosCache.ContainsKey( ParticleWriteArray[j].randomSeed ) )
					{
						pos = ParticlePosCache[ ParticleWriteArray[j].randomSeed ];
					}
					
					offset = ParticleWriteArray[j].position - pos;
					// Only the motion since Update is scaled: with a scale of 0.5625, moving from
					// 10 to 12 gives 11.125.
					ParticleWriteArray[j].position = pos + (offset * scaleFactor);
				}

                CurrentAndChildParticleSystems[i].SetParticles(ParticleWriteArray, count);
			}
		}
	}
	
	int GetParticlesFromSystem( ParticleSystem particleSystem )
	{
		// The shared buffer grows to the current count and never shrinks.
		if( ParticleWriteArray == null || particleSystem.particleCount > ParticleWriteArray.Length )
		{
			ParticleWriteArray = new ParticleSystem.Particle[ particleSystem.particleCount ];
		}
		
		return particleSystem.GetParticles( ParticleWriteArray );
	}
	
	void OnDestroy()
	{
		if( particleSystemMaterials != null )
		{
			for(int i=0; i<particleSystemMaterials.Count; i++)
			{
				Destroy( particleSystemMaterials[i] );
			}
			particleSystemMaterials.Clear();
		}
	}
	
	bool IsParticleSystemAlive()
	{
		for(int i=0; i<CurrentAndChildParticleSystems.Count; i++)
		{
			// Checks each system without its children, because every child system is already in
			// the list.
			if( CurrentAndChildParticleSystems[i].IsAlive( false ) )
			{
				return true;
			}
		}
		return false;
	}
}
