/*
 * Holds the state shared by the character panels: owning content, character type, selection frame
 * and drop sound. Awake hides the frame's renderer and caches its particle systems, inactive ones
 * included, for SetSelectedFrameVisibility.
 */
using UnityEngine;

public class CharacterContentBase : MonoBehaviour
{
    protected BaseABContent parent;
    protected CharType      charType;

    public GameObject       selectedFrame;
    public AudioClip        itemDropEffect;

    private ParticleSystem[] _selectedFrameParticles;

    //--------------------------------
    //-- Unity Stuff
    //--
    //--------------------------------

    public void Awake()
    {
        if(selectedFrame != null)
        {
            selectedFrame.renderer.enabled = false;
            _selectedFrameParticles = selectedFrame.GetComponentsInChildren<ParticleSystem>(true);
        }
    }

    //--------------------------------
    //-- Public Function
    //--
    //--------------------------------

    public virtual ItemIcon[] GetAllItemIcons()
    {
        // The base has no slots and returns null, not an empty array.
        return null;
    }

    public void SetSelectedFrameVisibility(bool visible)
    {
        foreach(ParticleSystem system in _selectedFrameParticles)
        {
            system.enableEmission = visible;
        }
    }
}
