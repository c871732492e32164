/*
 * Keeps one lasting instance alive only in the macOS player; on other platforms it destroys
 * itself, and it also destroys any later duplicate. It draws an "OS X Build" label.
 */
using UnityEngine;

public class OSXHandler : MonoBehaviour {
    public static OSXHandler Instance;
    
    GUIStyle style;
    string text = "OS X Build";
    Rect rect = new Rect( 0, 0, 100, 100 );
    /// <summary>
    /// Alpha is 0, so the label is drawn fully transparent.
    /// </summary>
    Color color = new Color( 0, 0, 0, 0 ); 

	void Awake () {
        if ( Application.platform != RuntimePlatform.OSXPlayer ) {
            Destroy( gameObject );
		} else if ( Instance == null ) {
            Instance = this;
            DontDestroyOnLoad( gameObject );
            transform.parent = null;
            style = new GUIStyle();
            style.normal.textColor = color;
		} else {
			Destroy(gameObject);
		}
	}
	
	void OnGUI () {
        GUI.Label( rect, text, style );
	}
}
