// Stand-in for the Unity engine's attributes (UnityEngine.SerializeField, HideInInspector, RequireComponent,
// ExecuteInEditMode, RangeAttribute, TooltipAttribute, ContextMenu, AddComponentMenu); RequireComponent is
// honoured by GameObject.AddComponent, SerializeField by the copy and the placeholders.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Range and Tooltip drop their arguments here, unlike Unity's, which keep min, max and
    /// tooltip; RequireComponent takes one type, Unity's up to three.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
