/*
 * A trigger box that, while the target's object is inside, hands the target any PointLight or
 * SpotLight found on this object or its parents and sets the matching use flag. Leaving the box
 * clears those flags again.
 */
using UnityEngine;
using SixColorLighting;

[RequireComponent(typeof(BoxCollider))]
public class LightArea : MonoBehaviour
{

    public SixColorLighting.SixColorLighting target;

    PointLight pointLight;
    SpotLight spotLight;

    // Use this for initialization
    void Start()
    {
        // Init runs before the light lookups, and fills in target from the Player's object when
        // none was assigned in the Inspector.
        Init();
        pointLight = GetComponentInParent<PointLight>();
        spotLight = GetComponentInParent<SpotLight>();
    }

    private void Init()
    {
        BoxCollider triggerCollider = GetComponent<BoxCollider>();
        triggerCollider.isTrigger = true;
        gameObject.layer = LayerMask.NameToLayer(Constants.IgnoreRaycastLayerName);
        if (target == null)
        {
            target = FindObjectOfType<Player>().gameObject.GetComponent<SixColorLighting.SixColorLighting>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == target.gameObject)
        {
            if (pointLight)
            {
                target.usePointLight = true;
                target.pointLight0 = pointLight;
            }

            if (spotLight)
            {
                target.useSpotLight = true;
                target.spotLight = spotLight;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == target.gameObject)
        {
            if (pointLight)
            {
                // On exit only the use flags are cleared, and the pointLight0 and spotLight
                // references keep the last assigned lights.
                target.usePointLight = false;
            }

            if (spotLight)
            {
                target.useSpotLight = false;
            }
        }
    }

}
