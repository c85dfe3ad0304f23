/*
 * A directional light for the six colour lighting: its colour, and its direction, which is this
 * object's forward.
 */
using UnityEngine;

namespace SixColorLighting
{
    public class DirectionalLight : MonoBehaviour
    {
        public Color LightColor = Color.white;
    }
}
