// Stand-in for the Unity engine (UnityEngine.TrackedReference): base of engine-owned handles such as
// AnimationState; compares and converts to bool by presence.
namespace UnityEngine
{
    public class TrackedReference
    {
        public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
        public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
        public static implicit operator bool(TrackedReference exists) { return (object)exists != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
