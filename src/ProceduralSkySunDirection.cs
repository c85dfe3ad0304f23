/*
 * Installs the given skybox material. Every frame, in edit and play mode, it sets the material's
 * _sunDir to the reverse of this object's forward axis, which points back toward the light.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ProceduralSkySunDirection: MonoBehaviour {
    Transform lightTransform;
    public Material skyboxMaterial;
    void Start () {
        lightTransform = transform;
        if (skyboxMaterial != null) {
            RenderSettings.skybox = skyboxMaterial;
        }

    }
	
    void Update () {
        if (skyboxMaterial != null) {
            skyboxMaterial.SetVector ("_sunDir", -lightTransform.forward);
        }
    }
}
