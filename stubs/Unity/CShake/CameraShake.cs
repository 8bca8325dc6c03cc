// Stand-in for the Thinksquirrel CShake plug-in: a camera shake, which has nothing to move here.
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        /// <summary>
        /// This is empty here; the plug-in's Shake moves the camera.
        /// </summary>
        public void Shake()
        {
        }
    }
}
