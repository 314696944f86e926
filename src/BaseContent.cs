/*
 * Turns raw pointer events from the sibling UIListItem into one ContentSelected call per clean
 * press-and-release, and otherwise just holds a Description reference. The press and drag flags
 * carry state between events, so events must arrive in pointer order.
 */
using UnityEngine;

public class BaseContent : MonoBehaviour
{
    protected Description currentDescription;

    private bool _isDragging;
    private bool _pressed;

    private void Awake()
    {
        currentDescription = null;

        GetComponent<UIListItem>().SetInputDelegate(InputEvents);
    }

    public Description GetDescription()
    {
        return currentDescription;
    }

    public void SetDescription(Description description)
    {
        currentDescription = description;
    }

    /// <summary>
    /// Every sprite in the array must have a renderer, since each one is dereferenced.
    /// </summary>
    protected void SetRenderer(SpriteBase[] sprites, bool enableRenderer)
    {
        foreach (SpriteBase sprite in sprites)      
            sprite.renderer.enabled = enableRenderer;     
    }

    protected virtual void ContentSelected(ref POINTER_INFO info)
    {    
    }

    /// <summary>
    /// For example, PRESS sets pressed, DRAG sets dragging, and the following RELEASE skips
    /// ContentSelected and clears both flags. Moving or releasing off the item clears them at any
    /// point.
    /// </summary>
    public virtual void InputEvents(ref POINTER_INFO info)
    {
        if (info.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || info.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            _isDragging = false;
            _pressed = false;
        }
        else
        {
            if (_pressed)
            {
                if (info.evt == POINTER_INFO.INPUT_EVENT.TAP || info.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
                {
                    if (!_isDragging)
                        ContentSelected(ref info);

                    _isDragging = false;
                    _pressed = false;
                }
                else if (info.evt == POINTER_INFO.INPUT_EVENT.DRAG)
                {
                    _isDragging = true;
                }
            }
            else
            {
                if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS && !_pressed)
                {
                    _pressed = true;
                    _isDragging = false;
                }
            }
        }
    }
}
