/*
 * Publishes the player's position and the current diameter every frame, after movement, as global
 * shader values for shaders reading the _WIRE_ properties.
 */
using UnityEngine;

public class WireFollowerManager : SceneSingletonMonoBehaviour<WireFollowerManager>
{

    public float diameter;
    Transform player;

    void Start()
    {
        player = FindObjectOfType<Player>().transform;
    }

    void LateUpdate()
    {
        Shader.SetGlobalVector("_WIRE_TargetObjectCenter", player.position);
        Shader.SetGlobalFloat("_WIRE_TargetObjectDiameter", diameter);
    }
}
