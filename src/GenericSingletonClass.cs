/*
 * Gives type T one shared instance. The Instance getter finds an existing T in the scene, or
 * creates a GameObject named after T and adds one. Awake keeps the first instance across scene
 * loads.
 */
using UnityEngine;

public class GenericSingletonClass<T> : MonoBehaviour where T : Component {
	private static T instance;

	//instance for use in every place with pattern singleton
	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
				if (instance == null) {
					GameObject obj = new GameObject();
					obj.name = typeof(T).Name;
					instance = obj.AddComponent<T>();
				}
			}
			return instance;
		}
	}
	
	public virtual void Awake() {
		if (instance == null || instance == this) {
			instance = this as T;
			DontDestroyOnLoad(gameObject);
		} else {
			// A later duplicate loses its whole GameObject, including any other components on it.
			Destroy(gameObject);
		}
	}
}
