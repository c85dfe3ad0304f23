/*
 * Base for game-wide single components. Instance returns the one object of type T, creating it on
 * a new GameObject named after T when there is none yet, and keeps that object alive across scene
 * loads.
 */
using UnityEngine;

public class SingletonMonoBehaviour <T> : MonoBehaviour where T : MonoBehaviour {

    private static T instance;

    public static T Instance {
        get {
            // Unity's == also reports a destroyed instance as null, so a new one is made then.
            if (instance == null) {
                GameObject singletonObject = new GameObject(typeof(T).Name);
                instance = singletonObject.AddComponent<T>();
                DontDestroyOnLoad(singletonObject);
            }
            return instance;
        }
    }

}
