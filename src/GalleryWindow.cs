/*
 * While shown, this window sits in the escape back stack and hides itself when Escape reaches it.
 */
using UnityEngine;

public class GalleryWindow : Window, IEscapeBackable {
    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    public void EscapeButtonAction() {
        Hide();
    }
}
