// Stand-in for the ToJ Alpha Mask plug-in: the mask component, whose switch is only stored.
using UnityEngine;

namespace ToJ
{
    public class Mask : MonoBehaviour
    {
        public bool IsMaskingEnabled { get; set; } = true;
    }
}
