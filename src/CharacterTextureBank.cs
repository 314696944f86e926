/*
 * Composites a character texture by rendering layered mesh parts into a RenderTexture with a
 * temporary camera. A CreateTexture overload builds TextureParameters that list a slot and tier
 * for each part. DrawTexture sets up an orthographic camera that sees only layer 31. For each part
 * it finds the TexturePartBank for the slot; that bank finds the entry for the tier, loads the
 * CombinedTexturePart from the loaded asset bundle, and queues one Graphics.DrawMesh per render
 * step. A single Render call then draws everything queued, and the camera is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hook for writing extra properties into the per-step material copy before it is drawn.
/// </summary>
public abstract class CombinedTextureMaterialModifier
{
    public abstract void Setup( Material material );
}

public class CombinedTexturePart : ScriptableObject
{
    [Serializable]
    public class RenderStep
    {
        public Mesh mesh;
        public Material material;
    }

    /// <summary>
    /// Steps are submitted in list order, each as its own DrawMesh call.
    /// </summary>
    public List<RenderStep> steps;

    public void DrawPartToCamera( Camera camera, Mesh defaultMesh, CombinedTextureMaterialModifier extraParameters, CombinedTextureMaterialModifier partExtraProperties )
    {   
        foreach( RenderStep step in steps )
        {
            // A step without its own mesh falls back to the bank's defaultMesh.
            Mesh mesh = ( step.mesh != null ) ? step.mesh : defaultMesh;
            // Copying the material keeps the shared material asset unchanged when the modifiers
            // write into it.
            Material material = new Material( step.material );
            // The texture-wide modifier runs first and the part's own modifier second, so the
            // part's value wins for any property both of them set.
            if( extraParameters != null ) extraParameters.Setup( material );
            if( partExtraProperties!= null ) partExtraProperties.Setup( material );
            // Layer 31 matches the camera's culling mask, and passing the camera limits the draw
            // to it; the identity matrix places mesh vertices directly in the camera's unit
            // square.
            Graphics.DrawMesh( mesh, Matrix4x4.identity, material, 31, camera );
        }
    }
}

public class CharacterTextureBank : ScriptableObject
{
    [Serializable]
    public class TierIndexToPartDataPath
    {
        public int tierIndex;
        public string path;
    }

    [Serializable]
    public class TexturePartBank
    {        
        public CharacterTextureParts slot;
        public Mesh defaultMesh;
        public List<TierIndexToPartDataPath> parts;
       
        public void DrawPartToCamera( Camera camera, int index, CombinedTextureMaterialModifier materialExtraProperties, CombinedTextureMaterialModifier partExtraProperties )
        {
            // Find returns the first entry with a matching tier, so with duplicate tierIndex
            // values the earlier entry wins; when nothing matches, nothing is drawn and nothing is
            // logged.
            TierIndexToPartDataPath part =  parts.Find( ( TierIndexToPartDataPath p ) => { return p.tierIndex == index; } );
            if( part!= null )
            {
                string path = part.path;
                CombinedTexturePart combinedTexturePart = AssetBundleManager.Instance.LoadedBundle.Load( path ) as CombinedTexturePart;
                if( combinedTexturePart != null )
                {
                    combinedTexturePart.DrawPartToCamera( camera, defaultMesh, materialExtraProperties, partExtraProperties );
                }
                else
                {
                    Debug.LogError( "Texture Part Load Failed" );
                }
            }            
        }
    }

    /// <summary>
    /// Base size in pixels; the reductionLevel overload halves both dimensions per level.
    /// </summary>
    public int defaultTextureWidth = 512;
    public int defaultTextureHeight = 256;

    public List<TexturePartBank> texturePartBanks;

    public class TexturePartParameters
    {
        public CharacterTextureParts slot;
        public int index;
        public CombinedTextureMaterialModifier materialExtraProperties;

        public TexturePartParameters( CharacterTextureParts slot, int index, CombinedTextureMaterialModifier materialExtraProperties = null )
        {
            this.slot = slot;
            this.index = index;
            this.materialExtraProperties = materialExtraProperties;
         }
    }

    public class TextureParameters
    {
        public TexturePartParameters[] partsParameters;
        public CombinedTextureMaterialModifier materialExtraProperties;
    }

    public void DrawTexture( RenderTexture renderTexture, TextureParameters parameters )
    {
        GameObject cameraGameObject = new GameObject( "RenderTextureCamera" );
        Camera paperdollCamera = cameraGameObject.AddComponent< Camera >();

        paperdollCamera.isOrthoGraphic = true;
        // With orthographic size 0.5 and aspect 1, the view spans from 0 to 1 on both x and y
        // around (0.5, 0.5), so part meshes are authored in that square; because the aspect is
        // fixed at 1, the square is stretched over a non-square texture such as 512×256.
        paperdollCamera.transform.position = new Vector3( 0.5f, 0.5f, -1.0f );
        paperdollCamera.orthographicSize = 0.5f;

        paperdollCamera.clearFlags  = CameraClearFlags.Color;
        // A transparent clear color leaves alpha 0 wherever no part covers the texture.
        paperdollCamera.backgroundColor = Color.clear;

        paperdollCamera.cullingMask = 1 << 31;  // render only layer 31

        paperdollCamera.aspect = 1.0f;

        renderTexture.DiscardContents();
        paperdollCamera.targetTexture = renderTexture;

        foreach( TexturePartParameters partParameters in parameters.partsParameters )
        {
            // Parts whose slot has no bank are skipped without any log.
            TexturePartBank part = texturePartBanks.Find( ( TexturePartBank bank ) => { return bank.slot == partParameters.slot; } );
            if( part != null ) part.DrawPartToCamera(paperdollCamera, partParameters.index, parameters.materialExtraProperties, partParameters.materialExtraProperties );
        }

        // The DrawMesh calls only queue work for this camera and are drawn here, so every part
        // must be submitted before this call.
        paperdollCamera.Render();
        // DestroyImmediate removes the temporary camera within this call, so cameras do not pile
        // up across textures.
        DestroyImmediate( paperdollCamera.gameObject );
    }

    public RenderTexture CreateTexture( TextureParameters parameters )
    {
        return CreateTexture( parameters, defaultTextureWidth, defaultTextureHeight );
    }
    
    public RenderTexture CreateTexture( TextureParameters parameters, int reductionLevel  )
    {
        // The right shift halves the size per level: from the defaults, level 1 gives 256×128 and
        // level 2 gives 128×64.
        return CreateTexture( parameters, defaultTextureWidth >> reductionLevel, defaultTextureHeight >> reductionLevel );
    }

    public RenderTexture CreateTexture( TextureParameters parameters, int textureWidth, int textureHeight  )
    {
        // No depth buffer is requested, and each call hands the caller a new RenderTexture.
        RenderTexture renderTexture = new RenderTexture( textureWidth, textureHeight, 0, RenderTextureFormat.ARGB32 );
        renderTexture.name = "RenderTexture";

        DrawTexture( renderTexture, parameters );

        return renderTexture;
    }

    public RenderTexture CreateTexture( int helmTier, int armorTier, int weaponTier, Color[] colors = null, Texture[] textures = null )
    {
        // Only three parts are listed, so this overload draws no Main slot, unlike the single-tier
        // overload below.
        TexturePartParameters[] partsParameters = new TexturePartParameters[ 3 ];
        partsParameters[ 0 ] = new TexturePartParameters( CharacterTextureParts.Helm, helmTier );
        partsParameters[ 1 ] = new TexturePartParameters( CharacterTextureParts.Armor, armorTier );
        partsParameters[ 2 ] = new TexturePartParameters( CharacterTextureParts.Weapon, weaponTier );

        TextureParameters parameters = new TextureParameters();
        parameters.partsParameters = partsParameters;
        // colors and textures, even when null, are wrapped in a single texture-wide modifier that
        // is applied to every step.
        CombinedTextureExtraColorsAndTextures extraProperties = new CombinedTextureExtraColorsAndTextures();
        extraProperties.extraColors = colors;
        extraProperties.extraTextures = textures;
        parameters.materialExtraProperties = extraProperties;

        return CreateTexture( parameters );
    }

    public RenderTexture CreateTexture( int tier, Color[] colors = null, Texture[] textures = null )
    {
        TexturePartParameters[] partsParameters = new TexturePartParameters[ 4 ];
        partsParameters[ 0 ] = new TexturePartParameters( CharacterTextureParts.Helm, tier );
        partsParameters[ 1 ] = new TexturePartParameters( CharacterTextureParts.Armor, tier );
        partsParameters[ 2 ] = new TexturePartParameters( CharacterTextureParts.Weapon, tier );
        partsParameters[ 3 ] = new TexturePartParameters( CharacterTextureParts.Main, tier );

        TextureParameters parameters = new TextureParameters();
        parameters.partsParameters = partsParameters;
        CombinedTextureExtraColorsAndTextures extraProperties = new CombinedTextureExtraColorsAndTextures();
        extraProperties.extraColors = colors;
        extraProperties.extraTextures = textures;
        parameters.materialExtraProperties = extraProperties;

        return CreateTexture( parameters );
    }
}
