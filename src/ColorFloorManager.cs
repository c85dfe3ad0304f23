/*
 * Sets the floor material's mix-in colour and diameter once at start, then moves the mix-in centre
 * to the player's position every frame, in LateUpdate after movement.
 */
using UnityEngine;

public class ColorFloorManager : MonoBehaviour {

    public Material material;
    public float diameter;
    public Color color;
    Transform player;

	// Use this for initialization
	void Start () {
        player = FindObjectOfType<Player>().transform;
        InitMaterialValues();
	}

    private void InitMaterialValues()
    {
        material.SetFloat("_MixinColorDiameter", diameter);
        material.SetColor("_MixinColor", color);
    }

    void LateUpdate()
    {
        material.SetVector("_MixinColorCenter", player.position);
    }
}
