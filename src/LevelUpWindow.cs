/*
 * Opens whenever PlayerData reports a level different from the last one seen, showing the new
 * level and playing an animation; hiding resets the animation, notifies the menu and lets instant
 * videos show again.
 */
using UnityEngine;

public class LevelUpWindow : Window, IEscapeBackable {
    bool initialized;
    public TextMesh levelDisplay;
    int lastLevel;
    public AfterEffectAnimation anim;

    public void Init() {
        if (!initialized) {
            // Activating and then deactivating once lets Unity run the object's Awake and OnEnable
            // before it is first shown, while leaving it hidden.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
            PlayerData.ChangedEvent += PlayerDataChanged;
            lastLevel = PlayerData.Level;
            initialized = true;
        }
    }

    void OnDestroy() {
        PlayerData.ChangedEvent -= PlayerDataChanged;
    }

    void PlayerDataChanged() {
        if (PlayerData.Level != lastLevel) {
            if (InstantVideo.instance != null) {
                InstantVideo.instance.SetCanShow(false);
            }
            lastLevel = PlayerData.Level;
            SetLevel(lastLevel);

            // Shows only if not already open, so a second level-up just updates the number.
            if (!IsActive()) {
                Show();
            }
        }

    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
        anim.Play();
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
        anim.GoToAndStop(0);
        MenuControl.instance.LevelupWindowHidden();
        InstantVideo.instance.SetCanShow(true);
    }

    void SetLevel(int level) {
        // The stored level is zero-based: level 4 displays as 5.
        levelDisplay.text = (level + 1).ToString();
    }

    public void EscapeButtonAction() {
        Hide();
    }
}
