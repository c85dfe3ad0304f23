/*
 * Dims the player's SixColorLighting each LateUpdate by multiplying its last spot and point light
 * intensities by lightScale and writing them back, only for the light kinds the target has
 * enabled.
 */
using System;
using UnityEngine;
using SixColorLighting;

public class PlayerCustomLightModifier : MonoBehaviour {
	SixColorLighting.SixColorLighting target;

	[Range (0.0f, 1.0f)]
	public float lightScale = 0.5f;

	void Start () {
		var player = FindObjectOfType<Player>();
		target = player.GetComponent<SixColorLighting.SixColorLighting>();
		if(target == null){
			Debug.LogError("Player Custom Light Modifier could not find a player object");
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		
		if (target.useSpotLight) {
			// Example: intensities (1, 0.8, 0, 0) with lightScale 0.5 become (0.5, 0.4, 0, 0).
			Vector4 scaledSpotLightIntensities = target.lastSpotLightIntensities * lightScale;
			target.UpdateSpotLightIntensities( scaledSpotLightIntensities );
		}

		if (target.usePointLight) {
			Vector4 scaledPointLightIntensities = target.lastPointLightIntensities * lightScale;
			target.UpdatePointLightLightIntensities( scaledPointLightIntensities);
		}
	}
}
