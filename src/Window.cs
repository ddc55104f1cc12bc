/*
 * Shows and hides by toggling its object; IsActive ignores whether parents are active.
 */
using UnityEngine;

public class Window : MonoBehaviour {
    public virtual void Show() {
        gameObject.SetActive(true);
    }

    public virtual void Hide() {
        gameObject.SetActive(false);
    }

    public virtual bool IsActive() {
        return gameObject.activeSelf;
    }
}
