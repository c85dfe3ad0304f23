/*
 * Runs the attached camera's image through a material built once in Awake from the assigned
 * shader, and feeds that material the serialized aberration strength.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]

public class ChromaticAberrationEffect : MonoBehaviour
{

    [SerializeField]
    private Shader chromaticAberrationShader;
    [SerializeField]
    private float chromaticAberration;

    private Material material;



    void Awake()
    {
        material = new Material(chromaticAberrationShader);
        material.hideFlags = HideFlags.DontSave;
        // The strength is pushed to the material only here, so later Inspector edits to
        // chromaticAberration are not picked up until Awake runs again.
        SetMaterialProperties();
    }

    private void SetMaterialProperties()
    {
        material.SetFloat("_ChromaticAberration", chromaticAberration);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }
}
