// Stand-in for the AntiAliasing image effect of Unity's Cinematic Effects package, which no registry
// serves. The game only names the type (IAntiAliasing.OnEnable takes its owner), so it is a plain
// camera behaviour here.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    [RequireComponent(typeof(Camera))]
    public class AntiAliasing : MonoBehaviour
    {
    }
}
