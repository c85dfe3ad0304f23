/*
 * Toggles a renderer between the material it started with and secondMaterial on each SwapMaterial
 * call, tracking which one is shown with a flag.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class MaterialSwapper : MonoBehaviour {

    
    public Material secondMaterial;
    Material defaultMaterial;
    Renderer myRenderer;

    bool isDefaultMaterial = true;

	// Use this for initialization
	void Awake () {
        myRenderer = GetComponent<Renderer>();
        defaultMaterial = myRenderer.sharedMaterial;
	}

    public void SwapMaterial()
    {
        if (isDefaultMaterial)
        {
            // Assigning sharedMaterial swaps the asset reference directly instead of creating a
            // per-renderer material instance.
            myRenderer.sharedMaterial = secondMaterial;
            isDefaultMaterial = false;
        }
        else
        {
            myRenderer.sharedMaterial = defaultMaterial;
            isDefaultMaterial = true;
        }
    }
}
