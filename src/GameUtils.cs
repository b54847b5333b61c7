using UnityEngine;
using System.Collections.Generic;

public static class GameUtils
{
    /// <summary>
    /// Depth first search under root (inactive children included) for the first transform with the given name, null if there is none
    /// </summary>
    public static Transform FindChildOfTransformRecursive(this Transform root, string name)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                return child;
            }

            Transform foundChild = FindChildOfTransformRecursive(child, name);
            if (foundChild != null)
            {
                return foundChild;
            }
        }

        return null;
    }

    /// <summary>
    /// Adds to the list every component of type T on root and on all its children (inactive ones included)
    /// </summary>
    public static void GetAllComponentsOfTypeFromChildrenRecursive<T>(Transform root, List<T> foundComponents) where T : Component
    {
        foundComponents.AddRange(root.GetComponents<T>());

        for (int i = 0; i < root.childCount; i++)
        {
            GetAllComponentsOfTypeFromChildrenRecursive(root.GetChild(i), foundComponents);
        }
    }

    /// <summary>
    /// The colour as "RRGGBB", for the [color #RRGGBB] markup of the labels
    /// </summary>
    public static string ColorToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    /// <summary>
    /// Gives every particle system under root its own copy of its material, so the damage shader can work on it, and adds the copies
    /// to createdMaterials for the caller to destroy. On a flipped mech the particle textures are mirrored, as the billboards don't turn with it.
    /// </summary>
    public static void ProcessParticlesForMech(Transform root, bool flip, List<Material> createdMaterials)
    {
        List<ParticleSystem> particleSystems = new List<ParticleSystem>();
        GetAllComponentsOfTypeFromChildrenRecursive(root, particleSystems);

        for (int i = 0; i < particleSystems.Count; i++)
        {
            Material particleMaterial = particleSystems[i].renderer.material;

            if (flip)
            {
                particleMaterial.mainTextureScale = new Vector2(-particleMaterial.mainTextureScale.x, particleMaterial.mainTextureScale.y);
            }

            createdMaterials.Add(particleMaterial);
        }
    }

    /// <summary>
    /// ProcessParticlesForMech for an instantiated prefab, returns the materials created
    /// </summary>
    public static List<Material> FlipParticleSystemsInPrefab(GameObject root, bool flip)
    {
        List<Material> createdMaterials = new List<Material>();
        ProcessParticlesForMech(root.transform, flip, createdMaterials);
        return createdMaterials;
    }

    /// <summary>
    /// Makes all the sprites under root lit by the scene lights. A flipped mech is seen from behind, so it needs the shader that lights the back faces.
    /// </summary>
    public static void AddSpriteDiffuseMaterialToSprites(Transform root, bool flipped)
    {
        Material spriteDiffuseMaterial = new Material(Shader.Find(flipped ? "Sprites/Diffuse Flipped" : "Sprites/Diffuse"));

        List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
        GetAllComponentsOfTypeFromChildrenRecursive(root, spriteRenderers);

        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].sharedMaterial = spriteDiffuseMaterial;
        }
    }

    public static float RoundToNearestN(float value, float n)
    {
        return Mathf.Round(value / n) * n;
    }

    public static int RoundToNearestNToInt(float value, float n)
    {
        return Mathf.RoundToInt(RoundToNearestN(value, n));
    }

    /// <summary>
    /// True if both curves are null, or have the same keys
    /// </summary>
    public static bool AreAnimationCurvesEqual(AnimationCurve curveA, AnimationCurve curveB)
    {
        if (curveA == null || curveB == null)
        {
            return curveA == curveB;
        }

        Keyframe[] keysA = curveA.keys;
        Keyframe[] keysB = curveB.keys;

        if (keysA.Length != keysB.Length)
        {
            return false;
        }

        for (int i = 0; i < keysA.Length; i++)
        {
            if (keysA[i].time != keysB[i].time || keysA[i].value != keysB[i].value ||
                keysA[i].inTangent != keysB[i].inTangent || keysA[i].outTangent != keysB[i].outTangent)
            {
                return false;
            }
        }

        return true;
    }

    public static Vector2 Scale(this Vector2 vector, float x, float y)
    {
        return new Vector2(vector.x * x, vector.y * y);
    }
}
