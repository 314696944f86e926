/*
 * Lets the player build a guild crest from a background, a symbol and a color. On the first Show
 * it creates one crest per background anchor, one per symbol anchor and a final preview crest, and
 * wires up the color pickers; later Shows reuse these. Crest presses arrive in OnCrestPressed,
 * where -1 marks the part a crest does not carry. The selector highlight moves, and the preview
 * takes the chosen part while keeping the others. OnOkButtonPressed reports the preview's three
 * indices through EventOnPopupClosed and deactivates the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class GuildCrestPopupController : MonoBehaviour
{
    public GuildCrest _crestPrefab;
    public Transform[] _crestBackgroundAnchors;
    public Transform[] _crestSymbolAnchors;
    public GuildCrestColorPicker[] _crestColorPickers;
    public Transform _finalCrestAnchor;
    public Transform _backgroundCrestSelector;
    public Transform _symbolCrestSelector;
    public Transform _colorCrestSelector;
    public Vector3 _backgroundGuildCrestScale = Vector3.one;
    public Vector3 _symbolGuildCrestScale = Vector3.one;
    public Vector3 _finalGuildCrestScale = Vector3.one;

    /// <summary>
    /// Makes Init build the crests only once, so on later Show calls the passed indices reach the
    /// crests only through the two press handlers.
    /// </summary>
    private bool _isInitialized;
    private GuildCrest _finalGuildCrestInstance;
    /// <summary>
    /// Kept so OnColorPressed can recolor them; position in the list equals the symbol index.
    /// </summary>
    private List<GuildCrest> _symbolGuildCrests;

    public Action<int, int, int> EventOnPopupClosed;
    
    public void Show(int crestIndexBG, int crestIndexSymbol, int colorIndex)
    {
        // Must run first, because the press calls below read _finalGuildCrestInstance and
        // _symbolGuildCrests.
        Init(crestIndexBG, crestIndexSymbol, colorIndex);
        
        gameObject.SetActiveRecursively(true);
        
        // Both indices are set here, so OnCrestPressed takes its last branch and moves both
        // selectors together.
        OnCrestPressed(crestIndexBG, crestIndexSymbol);
        OnColorPressed(colorIndex);
    }

    private void Init(int crestIndexBG, int crestIndexSymbol, int colorIndex)
    {
        if(_isInitialized==false)
        {
           _isInitialized = true;


            for(int i=0;i<_crestBackgroundAnchors.Length;i++)
            {
                GuildCrest guildCrest = CreateGuildCrest(_crestBackgroundAnchors[i]);
                // A symbol index of -1 leaves this crest as background only, which OnCrestPressed
                // treats as an unchosen symbol.
                guildCrest.Setup(_backgroundGuildCrestScale, i, -1, colorIndex);
            }


            _symbolGuildCrests = new List<GuildCrest>();
            for(int i=0;i<_crestSymbolAnchors.Length;i++)
            {
                _symbolGuildCrests.Add(CreateGuildCrest(_crestSymbolAnchors[i]));
                _symbolGuildCrests[i].Setup(_symbolGuildCrestScale, -1, i, colorIndex);
            }


            for(int i=0;i<_crestColorPickers.Length;i++)
            {
                _crestColorPickers[i].Setup(i);
                _crestColorPickers[i].EventOnPressed = OnColorPressed;
            }

            _finalGuildCrestInstance = CreateGuildCrest(_finalCrestAnchor);
            _finalGuildCrestInstance.Setup(_finalGuildCrestScale, crestIndexBG, crestIndexSymbol, colorIndex);
        }
    }
    
    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
    
    
    private GuildCrest CreateGuildCrest(Transform parent)
    {
        GuildCrest guildCrest = GameObject.Instantiate(_crestPrefab) as GuildCrest;

        Hierarchy.ParentToAndResetLocals(guildCrest.transform, parent);

        // Every created crest, including the preview, reports its presses to OnCrestPressed.
        guildCrest.EventOnCrestPressed += OnCrestPressed;

        UIButton button = parent.GetComponent<UIButton>();
        // Only anchors with a UIButton forward input to the crest, so anchors without one stay
        // inert.
        if(button!=null)
        {
           button.AddInputDelegate(guildCrest.OnPressed);
        }

        return guildCrest;
    }
    
    private void OnCrestPressed(int bgIndex, int symbolIndex)
    {
        // A press of (2, -1) takes the middle branch and moves the background selector onto anchor
        // 2.
        if(bgIndex == -1)
        {
            _symbolCrestSelector.position = _crestSymbolAnchors[symbolIndex].transform.position;
            // Stopping before Play restarts the highlight animation from its start even if it is
            // already running.
            _symbolCrestSelector.animation.Stop();
            _symbolCrestSelector.animation.Play();
        }
        else if(symbolIndex==-1)
        {
            _backgroundCrestSelector.position = _crestBackgroundAnchors[bgIndex].transform.position;
            _backgroundCrestSelector.animation.Stop();
            _backgroundCrestSelector.animation.Play();
        }
        else
        {
            _symbolCrestSelector.animation.Stop();
            _symbolCrestSelector.animation.Play();

            _backgroundCrestSelector.animation.Stop();
            _backgroundCrestSelector.animation.Play();

            _symbolCrestSelector.position = _crestSymbolAnchors[symbolIndex].transform.position;
            _backgroundCrestSelector.position = _crestBackgroundAnchors[bgIndex].transform.position;

        }        

        // A -1 falls back to the preview's current part, so (-1, 4) on a preview at (1, 0) yields
        // (1, 4), with the color unchanged.
        bgIndex = bgIndex != -1? bgIndex : _finalGuildCrestInstance.BackgroundIndex;
        symbolIndex = symbolIndex != -1? symbolIndex : _finalGuildCrestInstance.SymbolIndex;
        

        _finalGuildCrestInstance.Setup(_finalGuildCrestScale, bgIndex, symbolIndex, _finalGuildCrestInstance.ColorIndex);
    }
    
    private void OnColorPressed(int colorIndex)
    {
        // Only symbol crests are recolored; background crests keep the color given in Init.
        for(int i=0;i<_symbolGuildCrests.Count;i++)
        {
            _symbolGuildCrests[i].Setup(_symbolGuildCrestScale, -1 , i, colorIndex);
        }

        // colorIndex must be a valid index into _crestColorPickers.
        _colorCrestSelector.position = _crestColorPickers[colorIndex].transform.position;
        _colorCrestSelector.animation.Stop();
        _colorCrestSelector.animation.Play();

        _finalGuildCrestInstance.Setup(_finalGuildCrestScale, _finalGuildCrestInstance.BackgroundIndex ,_finalGuildCrestInstance.SymbolIndex , colorIndex);
    }
        
    private void OnOkButtonPressed()
    {
        // The check skips the call when no listener is attached; the popup still closes.
        if(EventOnPopupClosed != null)
        {
          EventOnPopupClosed(_finalGuildCrestInstance.BackgroundIndex, _finalGuildCrestInstance.SymbolIndex, _finalGuildCrestInstance.ColorIndex);
        }    
        gameObject.SetActiveRecursively(false);
    }
}
