/*
 * Draws a guild crest on this object's renderer from three indices (background, symbol, color)
 * that are looked up in a shared GuildCrestData asset. Each lookup becomes a shader color or a
 * texture offset and scale. Every public Setup overload and Hide store the indices, then rerun the
 * private Setup, which applies only the parts whose index is valid and then resets the role icons.
 * Awake assigns the data asset's material first, so that later per-renderer material changes start
 * from it. Taps and releases report the current background and symbol indices to any subscriber.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuildCrest : MonoBehaviour
{
	public int _backgroundIndex;
	public int _symbolIndex;
	public int _colorIndex;

    public GuildCrestData _guildCrestData;

    public SimpleSprite _guardianIcon;
    public SimpleSprite _leaderIcon;


	public int BackgroundIndex { get { return _backgroundIndex; } }
	public int SymbolIndex { get { return _symbolIndex; } }
	public int ColorIndex { get { return _colorIndex; } }

	void Awake()
	{
        gameObject.renderer.sharedMaterial = _guildCrestData.Material;
        Setup();
    }

    private void Setup()
    {
        if( _guildCrestData != null)
		{
			if(_guildCrestData.IsColorIndexValid(_colorIndex))
			{
	            gameObject.renderer.material.SetColor("_DecalColor", _guildCrestData.GetColor(_colorIndex) );
			}

			if(_guildCrestData.IsBackgroundIndexValid(_backgroundIndex))
			{
		        gameObject.renderer.material.SetTextureOffset("_MainTex", _guildCrestData.GetBackgroundUVOffset(_backgroundIndex));
		        gameObject.renderer.material.SetTextureScale( "_MainTex", _guildCrestData.GetBackgroundUVTiling(_backgroundIndex));
			}
			else
			{
				// An out-of-range background index zeroes the tiling instead of leaving the
				// previously applied region in place; Hide relies on this by passing -1.
				gameObject.renderer.material.SetTextureScale( "_MainTex", Vector2.zero);
			}

			if(_guildCrestData.IsSymbolIndexValid(_symbolIndex))
			{
		        gameObject.renderer.material.SetTextureOffset("_DecalTex", _guildCrestData.GetSymbolUVOffset(_symbolIndex));
		        gameObject.renderer.material.SetTextureScale( "_DecalTex", _guildCrestData.GetSymbolUVTiling(_symbolIndex));
			}
			else
			{
				gameObject.renderer.material.SetTextureScale( "_DecalTex", Vector2.zero);
			}
		}

        // Every redraw hides both role icons, so a caller that wants an icon shown must call
        // SetGuildRole after Setup.
        SetGuildRole( GuildMemberRole.Invalid );
    }

    public void Setup(CrestDescription crestDescription)
    {
		Setup(crestDescription.backIndex, crestDescription.frontIndex, crestDescription.colorIndex);
    }

	public void Setup( int backgroundIndex, int symbolIndex, int colorIndex)
    {
		_backgroundIndex = backgroundIndex;
		_symbolIndex = symbolIndex;
		_colorIndex = colorIndex;

		Setup();
    }

	public void Setup( Vector3 scale, int backgroundIndex, int symbolIndex, int colorIndex)
    {
		_backgroundIndex = backgroundIndex;
		_symbolIndex = symbolIndex;
		_colorIndex = colorIndex;

		gameObject.transform.localScale = scale;
        Setup();
    }

    public void SetGuildRole( GuildMemberRole role )
    {
        if( _guardianIcon != null && _leaderIcon != null )
        {
            _guardianIcon.renderer.enabled = false;
            _leaderIcon.renderer.enabled = false;

            // Only Guardian and Leader turn an icon on; any other role leaves both hidden.
            switch( role )
            {
                case GuildMemberRole.Guardian: _guardianIcon.renderer.enabled = true; break;
                case GuildMemberRole.Leader: _leaderIcon.renderer.enabled = true; break;
            }
        }
    }

	public System.Action<int, int> EventOnCrestPressed;
	
	public  void OnPressed( ref POINTER_INFO inf )
	{
		// The handler receives the background and symbol indices only; the color index is not
		// passed.
		if ( inf.evt == POINTER_INFO.INPUT_EVENT.TAP || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
		{
			if(EventOnCrestPressed != null)
			{
				EventOnCrestPressed(_backgroundIndex, _symbolIndex);
			}
		}
	}
	
	public void Hide()
	{
		_backgroundIndex = -1;
		_symbolIndex = -1;
		_colorIndex = 0;
		
		Setup();
	}
}
