/*
 * Keeps the sky material's _SunDirection vector equal to this object's forward direction, setting
 * it in Start and again every frame, also in the editor.
 */
using UnityEngine;

namespace SixColorLighting
{
    // This class makes sure the sky or backgroud image is compatible with the rest of the world,
    // which is in this case being affect by the six color lighting shader.
    [ExecuteInEditMode]
    public class SunDirection : MonoBehaviour
    {
        public Material sky;

        void Start()
        {
            if(sky == null)
            {
                Debug.LogError("There is no sky material set.");
                return;
            }

            SetSkySunDirection();
        }

        private void SetSkySunDirection()
        {
            // Forward is a unit world-space vector, so rotating this object steers the sky's sun.
            sky.SetVector("_SunDirection", transform.forward);
        }

        void Update()
        {
            if (sky != null)
                SetSkySunDirection();
        }
    }
}
