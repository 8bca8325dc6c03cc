// Stand-in for Unity (UnityEngine core): how a sprite renderer meets sprite masks.
namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }
}
