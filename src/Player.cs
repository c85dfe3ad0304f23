/*
 * Caches its PlayerAnimation and PlayerNavigation components in Awake so other scripts, such as
 * PlayerInitFaded in Start, can reach them through this component.
 */
using UnityEngine;


[RequireComponent(typeof(PlayerNavigation))]
[RequireComponent(typeof(PlayerAnimation))]
public class Player : MonoBehaviour {

    [HideInInspector]
    public PlayerAnimation playerAnimation;
    [HideInInspector]
    public PlayerNavigation playerNavigation;

    void Awake(){
        playerAnimation  = GetComponent<PlayerAnimation>();
        playerNavigation = GetComponent<PlayerNavigation>();
    }
}
