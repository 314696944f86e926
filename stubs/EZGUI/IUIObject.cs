// Stand-in for EZ GUI (IUIObject, IUIListObject): what every control offers, and what a scroll list holds.
using UnityEngine;

public interface IUIObject
{
    GameObject gameObject { get; }
    // Takes one pointer event (press, tap, drag...) as the kit's input loop would deliver it.
    void OnInput(ref POINTER_INFO ptr);
}

public interface IUIListObject : IUIObject
{
}
