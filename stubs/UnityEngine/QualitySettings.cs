// Stand-in for the Unity engine (UnityEngine.QualitySettings, BlendWeights): rendering quality settings, kept.
namespace UnityEngine
{
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

    public sealed class QualitySettings
    {
        public static BlendWeights blendWeights = BlendWeights.TwoBones;
        public static int antiAliasing;
    }
}
