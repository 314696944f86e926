/*
 * Dresses a player character model. Init stores the model and attach points and gives most
 * renderers a shared tint material. Each Setup method returns earlier pooled effects first, then
 * builds a combined texture from part tiers through the character type's texture bank and swaps it
 * into that material. After that it pools and attaches weapon visual effects, which are tracked in
 * _attachedEffects. Init must run before any Setup, since the setups use _material,
 * _characterModelAttachments and _attachedEffects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCharacterVisual : MonoBehaviour
{
    private CharType _charType;

    private GameObject _model;
    private Material _material;
    private ModelAttachPoints _characterModelAttachments;

    /// <summary>
    /// Null until Init. OnApplicationQuit nulls it so that OnDestroy during shutdown skips
    /// detaching and pooling effects.
    /// </summary>
    private List<Attachable> _attachedEffects = null;

    private Animation _animation;

    public CharType CharType{get{return _charType;}}

    public void Init(CharType charType, GameObject model, ModelAttachPoints characterModelAttachments)
    {
        _charType = charType;
        _model = model;
        _animation = _model.animation;
        _characterModelAttachments = characterModelAttachments;
        _attachedEffects = new List<Attachable>();
        CreateModelMaterial();
    }

    void CreateModelMaterial()
    {
		// Each instance gets its own material from the bundle's shader, so textures set later
		// affect only this model.
		_material = new Material(AssetBundleManager.Instance.LoadedBundle.Load("Shader/AlphaBlendTint") as Shader);
        SetModelMaterial(_material);
    }
	
	private void OnApplicationQuit()
	{
		_attachedEffects = null ;
	}

    private void OnDestroy()
    {
        // Effects go back to the pool first, then the generated texture is destroyed.
        ClearAttachedEffects();
        DestroyTexture();
    }

    public void SetupFromTier(int tier, int textureReductionLevel)
    {
		// Uses the same tier for weapon, armor and helm.
		SetupFromTiers(tier, tier, tier, textureReductionLevel);
    }

    public void SetupFromTiers(int weaponTier, int armorTier, int helmTier, int textureReductionLevel)
    {
        // Earlier effects are returned before new ones are created, so repeated setups do not pile
        // up attachments.
        ClearAttachedEffects();

        Texture texture = CreateTexture(CreateParametersFromTiers(weaponTier, armorTier, helmTier), textureReductionLevel);
        SetModelTexture(texture);
        
        // Without a PrefabBank the texture is still applied, but no effects are attached.
        if(PrefabBank.Instance != null)
        {
            List<VisualEffect> visualEffectPrefabs = GetVisualEffectsForTiers(weaponTier, armorTier, helmTier);
            CreateVisualEffects(visualEffectPrefabs);
        }
    }

    public void SetupFromTierAndDesaturation(int tier, bool weaponEnabled, bool armorEnabled, bool helmEnabled, int textureReductionLevel)
    {
        // Disabled parts are drawn desaturated, and weapon effects appear only when the weapon
        // part is enabled.
        ClearAttachedEffects();

        Texture texture = CreateTexture(CreateParametersFromTierAndDesaturation(tier, weaponEnabled, armorEnabled, helmEnabled), textureReductionLevel);
        SetModelTexture(texture);

        if(weaponEnabled && PrefabBank.Instance != null)
        {
            List<VisualEffect> visualEffectPrefabs = GetVisualEffectsForTiers(tier, tier, tier);
            CreateVisualEffects(visualEffectPrefabs);
        }
    }

    public void SetupFromInventory(Inventory inventory, int textureReductionLevel)
    {
        ClearAttachedEffects();

        Texture texture = CreateTexture(CreateParametersFromTiers(inventory.WeaponTier, inventory.ArmorTier, inventory.HelmTier), textureReductionLevel);
        SetModelTexture(texture);
        
        if(PrefabBank.Instance != null)
        {
            // Unlike the tier setups, effects here follow the equipped weapon's particle style.
            List<VisualEffect> visualEffectPrefabs = GetVisualEffectsForInventory( inventory );
            CreateVisualEffects(visualEffectPrefabs);
        }
    }

    public void PlayAnimationLooping(string animationName)
    {
        // An unknown animation name leaves playback unchanged.
        AnimationState state = _animation[animationName];
        if(state != null)
        {
            _animation.clip = state.clip;
            state.wrapMode = WrapMode.Loop;
            _animation.Play(animationName);
        }
    }

    List<VisualEffect> GetVisualEffectsForInventory( Inventory inventory )
    {
        List<VisualEffect> effects = new List<VisualEffect>();

        Item currentWeapon = inventory.Weapon;

        if(currentWeapon != null)
        {
            // Element styles use the style's effect for this character type. Otherwise only
            // wizards get a default effect by tier, clamped to the last array entry: with five
            // entries, tierIndex 7 uses index 4. No weapon gives an empty list.
            WeaponParticleEffectStyle effectStyle = currentWeapon.GetWeaponParticleEffectStyle();

            if(VisualEffectsUtil.IsStyleElement( effectStyle ))
            {
                effects.Add( PrefabBank.Instance.GetWeaponParticleEffectByStyle(effectStyle, _charType) );
            }
            else if(_charType == CharType.Wizard)
            {
                int tierWeapon = Mathf.Min(currentWeapon.tierIndex, PrefabBank.Instance.particles.wizardDefaultWeapon.Length - 1 );
                effects.Add( PrefabBank.Instance.particles.wizardDefaultWeapon[tierWeapon] );
            }
        }

        return effects;
    }

    List<VisualEffect> GetVisualEffectsForTiers(int weaponTier, int armorTier, int helmTier)
    {
        List<VisualEffect> effects = new List<VisualEffect>();

        // Only wizards receive a tier effect, so every other type gets an empty list.
        if(_charType == CharType.Wizard)
        {
            effects.Add( MapTierToWizardEffect(weaponTier) );
        }

        return effects;
    }

    static VisualEffect MapTierToWizardEffect(int weaponTier)
    {
        switch(weaponTier)
        {
            case (int)ItemTier.PoisonWeaponRare: return PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Poison, CharType.Wizard );
            case (int)ItemTier.FireWeaponRare: return PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Fire, CharType.Wizard );
            case (int)ItemTier.AirWeaponRare: return PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Air, CharType.Wizard );
            case (int)ItemTier.ElectricWeaponRare: return PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Electric, CharType.Wizard );
            case (int)ItemTier.IcedWeaponRare: return PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Ice, CharType.Wizard );
            default:
            {
                // Any other tier is clamped into the array, so -1 uses index 0, and PincelD is
                // forced to the last entry.
                int defaultWeaponTierIndex = Mathf.Clamp(weaponTier, 0, PrefabBank.Instance.particles.wizardDefaultWeapon.Length - 1);

                if(weaponTier == (int)ItemTier.PincelD)
                    defaultWeaponTierIndex = PrefabBank.Instance.particles.wizardDefaultWeapon.Length - 1;

                return PrefabBank.Instance.particles.wizardDefaultWeapon[defaultWeaponTierIndex];
            };
        }
    }

    void CreateVisualEffects(List<VisualEffect> visualEffectPrefabs)
    {
        foreach( VisualEffect prefab in visualEffectPrefabs )
        {
            // Attach points are fetched again for each prefab, and one instance is created per
            // point.
            AttachPoint[] weaponAttachPoints = _characterModelAttachments.GetAllWeaponAttachPoints();
            List<Attachable> attachables = new List<Attachable>();
            foreach(AttachPoint attachPoint in weaponAttachPoints)
            {
                VisualEffect clonedVisualEffect = GetEffectInstance(prefab);
                if(clonedVisualEffect != null)
                {
                    // Sword effects are attached across the weapon points plus WeaponBase at once
                    // through AttachMultiple. Other effects attach to this iteration's single
                    // point.
                    if(clonedVisualEffect.GetComponent<VisualEffectSword>() != null)
                    {
                        Attachable attachableMesh = Hierarchy.GetOrAddComponent<Attachable>(clonedVisualEffect);
                        attachables.Add(attachableMesh);

                        clonedVisualEffect.Setup(0f, Quaternion.identity);
                        clonedVisualEffect.ClearAndPlay();

                        // Resize swaps in a new array, and the foreach keeps walking the array it
                        // started with, so the number of iterations stays the fetched count.
                        System.Array.Resize(ref weaponAttachPoints, weaponAttachPoints.Length + 1);
                        weaponAttachPoints[weaponAttachPoints.Length - 1] = AttachPoint.WeaponBase;

                        attachableMesh.AttachMultiple(_characterModelAttachments, weaponAttachPoints);
                    }
                    else
                    {
                        Attachable attachableEffect = Hierarchy.GetOrAddComponent<Attachable>(clonedVisualEffect);
                        attachables.Add(attachableEffect);

                        clonedVisualEffect.Setup(0f, Quaternion.identity);
                        clonedVisualEffect.ClearAndPlay();

                        attachableEffect.Attach(_characterModelAttachments, attachPoint);
                    }
                }
            }

            // Recorded so ClearAttachedEffects can detach them and return them to the pool.
            _attachedEffects.AddRange(attachables);
        }
    }

    /// <summary>
    /// Returns null for a null prefab or a failed pool creation, and the caller then skips that
    /// point.
    /// </summary>
    static VisualEffect GetEffectInstance(VisualEffect prefab)
    {
        if(prefab != null)
        {
            GameObject clonedGameObject = ObjectPool.instance.Create( prefab.gameObject, Vector3.zero );
            if(clonedGameObject != null)
                return clonedGameObject.GetComponent<VisualEffect>();
        }

        return null;
    }

    void ClearAttachedEffects()
    {
        if( _attachedEffects != null )
        {
            // Entries already destroyed compare equal to null and are skipped. Every other entry
            // is detached and its VisualEffect returned to the pool before the list is emptied.
            foreach (Attachable attachable in _attachedEffects)
            {
                if( attachable != null )
                {
                    attachable.Deattach();
                    attachable.GetComponent<VisualEffect>().ReturnToPool();
                }
            }

            _attachedEffects.Clear();
        }
    }

    void DestroyTexture()
    {
        // Only the texture is destroyed and the material is kept. The reference is nulled so a
        // second call finds nothing to destroy.
        if( _material.mainTexture != null)
        {
            Destroy(_material.mainTexture);
            _material.mainTexture = null;
        }
    }

    CharacterTextureBank.TextureParameters CreateParametersFromTiers(int weaponTier, int armorTier, int helmTier)
    {
        // Part order here is helm, armor, weapon, and no part is desaturated.
        CharacterTextureBank.TexturePartParameters[] parameters = new CharacterTextureBank.TexturePartParameters[3];

        parameters[0] = new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Helm, helmTier);
        parameters[1] = new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Armor, armorTier);
        parameters[2] = new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Weapon, weaponTier);
        
        CharacterTextureBank.TextureParameters characterTextureParameters = new CharacterTextureBank.TextureParameters();
        characterTextureParameters.partsParameters = parameters;
        characterTextureParameters.materialExtraProperties = null;

        return characterTextureParameters;
    }

    CharacterTextureBank.TextureParameters CreateParametersFromTierAndDesaturation(int tier, bool weaponEnabled, bool armorEnabled, bool helmEnabled)
    {
        CharacterTextureBank.TexturePartParameters[] parameters = new CharacterTextureBank.TexturePartParameters[3];

        // A null modifier draws a part normally, and a disabled part gets
        // CombinedTextureDesaturated.
        parameters[0] = new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Weapon, tier, weaponEnabled?null:new CombinedTextureDesaturated());
        parameters[1] = new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Armor, tier, armorEnabled?null:new CombinedTextureDesaturated());
        parameters[2] = new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Helm, tier, helmEnabled?null:new CombinedTextureDesaturated());
        
        CharacterTextureBank.TextureParameters characterTextureParameters = new CharacterTextureBank.TextureParameters();
        characterTextureParameters.partsParameters = parameters;
        characterTextureParameters.materialExtraProperties = null;

        return characterTextureParameters;
    }

    Texture CreateTexture(CharacterTextureBank.TextureParameters parameters, int textureReductionLevel)
    {
        // The texture bank is chosen by this character's type, and the reduction level is passed
        // through unchanged.
        CharacterTextureBank characterTextureBank = PrefabBankChar.Instance.GetPrefabBankPlayerChar(_charType).textureBank;
        Texture tex = characterTextureBank.CreateTexture(parameters, textureReductionLevel);
        return tex;
    }

    void SetModelMaterial(Material material)
    {
        Renderer[] renderers = _model.GetComponentsInChildren<Renderer>(true);
        foreach(Renderer renderer in renderers)
        {
            // Particle renderers keep their own materials.
            if(renderer is ParticleSystemRenderer)
                continue;
            
            string rendererNameLwr = renderer.name;

            // The name is compared as is, so the match is case-sensitive. Renderers named with
            // Texturized_ or WeaponTrail keep their materials.
            if(rendererNameLwr.Contains("Texturized_") || rendererNameLwr.Contains("WeaponTrail"))
                continue;

            renderer.material = material;
        }
    }

    void SetModelTexture(Texture texture)
    {
        // Each setup creates a new texture, so the previous one is destroyed before it is
        // replaced. Without a material, nothing happens.
        if(_material != null)
        {
            DestroyTexture();        
            _material.mainTexture = texture;
        }
    }
}
