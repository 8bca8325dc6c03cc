// Stand-in for Unity (UnityEngine core): layer names of the game's project settings.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "CanvasMain", "CemeteryFront"
        };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName);
        }
    }
}
