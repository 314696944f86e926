/*
 * Builds a structure by growing its main sprite. While constructing, the sprite is shifted down
 * and truncated from the bottom in step with progress, and the construction site and render are
 * shown or hidden per state. Both setup overloads store the render, the optional site, the sprite
 * and the truncate amount before calling the base setup. This order matters because the base setup
 * immediately calls OnEnterState and SampleAtProgression, which read those fields.
 */
using UnityEngine;

public class ConstructionEffectControllerBuilding : ConstructionEffectControllerBase
{
    protected GameObject _buildingRender;
    protected GameObject _constructionSite;
    protected SpriteRoot _mainSprite;
    /// <summary>
    /// Captured at setup so the offset is scaled by the sprite's starting height, not by its
    /// truncated height.
    /// </summary>
    protected float _mainSpriteOriginalHeight;
    protected float _mainSpriteTruncate;

    public void SetupFromStart(Transform constructionAnimationAnchor, GameObject buildingRender, GameObject constructionSite, float mainSpriteTruncate)
    {
        _buildingRender = buildingRender;
        _constructionSite = constructionSite;
        _mainSprite = _buildingRender.GetComponent<SpriteRoot>();
        _mainSpriteOriginalHeight = _mainSprite.height;
        _mainSpriteTruncate = mainSpriteTruncate;

        SetupFromStart(constructionAnimationAnchor);
    }

    public void SetupFromProgress(Transform constructionAnimationAnchor, float progress, GameObject buildingRender, GameObject constructionSite, float mainSpriteTruncate)
    {
        _buildingRender = buildingRender;
        _constructionSite = constructionSite;
        _mainSprite = _buildingRender.GetComponent<SpriteRoot>();
        _mainSpriteOriginalHeight = _mainSprite.height;
        _mainSpriteTruncate = mainSpriteTruncate;

        SetupFromProgress(constructionAnimationAnchor, progress);
    }


    protected override void SampleAtProgression(float progression)
    {
        base.SampleAtProgression(progression);
        // Example: truncate 0.5, height 100 and progression 0.2 give offset -40 and
        // TruncateBottom(0.1). At progression 1 the offset is 0.
        _mainSprite.SetOffset(new Vector3(0, -_mainSpriteTruncate * (1.0f - progression) * _mainSpriteOriginalHeight, 0));
        _mainSprite.TruncateBottom(_mainSpriteTruncate * progression);
    }

    protected override void OnEnterState(ConstructionState state)
    {
        base.OnEnterState(state);
        switch (state)
        {
            case ConstructionState.Starting:
                if (_constructionSite != null)
                {
                    _constructionSite.gameObject.SetActiveRecursively(true);
                }
                // _mainSprite lives on _buildingRender's own object. This pair therefore hides the
                // render's children and then reactivates only the root object.
                _buildingRender.gameObject.SetActiveRecursively(false);
                _mainSprite.gameObject.active = true;
                break;

            case ConstructionState.Constructing:
                if (_constructionSite != null)
                {
                    _constructionSite.gameObject.SetActiveRecursively(false);
                }
                _buildingRender.gameObject.SetActiveRecursively(false);
                _mainSprite.gameObject.active = true;
                break;
            case ConstructionState.Finishing:
                // Finishing clears the offset, truncates by 1.0 and reactivates the whole render
                // with its children.
                _mainSprite.SetOffset(new Vector3(0f, 0f, 0f));
                _mainSprite.TruncateBottom(1.0f);
                _buildingRender.gameObject.SetActiveRecursively(true);
                break;

            case ConstructionState.Finished:
                break;
        }
    }
}
