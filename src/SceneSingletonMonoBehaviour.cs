/*
 * Base for one-per-scene components. Awake logs an error when more than one object of type T
 * exists but removes none of them.
 */
using UnityEngine;

public class SceneSingletonMonoBehaviour <T> : MonoBehaviour where T : MonoBehaviour {
    
    protected virtual void Awake() {
        T[] instances = FindObjectsOfType<T>();
        if (instances.Length > 1) {
            Debug.LogError("There is more than one instance of "+ typeof(T).Name);
        }
    }
    
}
