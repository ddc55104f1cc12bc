/*
 * Spawns at most one listener under the persistent anchor, except on iPhone, and fires EscapeEvent
 * on each frame where Escape goes down.
 */
using UnityEngine;

public class EscapeButtonListener : MonoBehaviour {
    public static bool created;

    public static event EventExtensions.EventDelegate EscapeEvent;

    public static void Create() {
        if (!created && Application.platform != RuntimePlatform.IPhonePlayer) {
            new GameObject("EscapeListener") { transform = { parent = PersistentAnchor.Get() } }.AddComponent<EscapeButtonListener>();
            created = true;
        }
    }
    
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            EventExtensions.EventExtensions.Fire(EscapeEvent);
        }  
    }
}
