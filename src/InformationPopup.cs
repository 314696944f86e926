/*
 * Shows a popup with a title, body text and button caption set by Init. The buttons call OnOkClick
 * and OnSupportClick by method name; these set flags that the WaitForOk coroutine polls once per
 * frame. After it ends, SupportButtonPressed tells which button closed the popup.
 */
using System.Collections;
using UnityEngine;

public class InformationPopup : MonoBehaviour {
    public UIButton okButton;
    public UIButton supportButton;
    public SpriteText buttonLabel;
    public SpriteText titleLabel;
    public SpriteText textLabel;

    private bool pressed = false;
    private bool _supportPressed = false;

    private void Awake() {
        okButton.scriptWithMethodToInvoke = this;
        okButton.methodToInvoke = "OnOkClick";

        supportButton.scriptWithMethodToInvoke = this;
        supportButton.methodToInvoke = "OnSupportClick";
    }

    /// <summary>
    /// Without support, the OK button moves to x 0 and the support button is deactivated; the layer
    /// changes only for a non-Default layer.
    /// </summary>
    public void Init(string title, string text, string button, bool supportEnabled = false, CollisionLayers layer = CollisionLayers.GUI) {
        pressed = false;
        _supportPressed = false;

        titleLabel.Text = title;
        textLabel.Text = text;
        buttonLabel.Text = button;

        if (!supportEnabled) {
            okButton.transform.localPosition = new Vector3(0, okButton.transform.localPosition.y, okButton.transform.localPosition.z);
            supportButton.gameObject.SetActiveRecursively(false);
        }

        if (layer != CollisionLayers.Default) {
            Hierarchy.SetLayerRecursively(gameObject, layer);
        }
    }

    private void OnOkClick() {
        pressed = true;
    }

    /// <summary>
    /// Also sets pressed, so WaitForOk ends for either button.
    /// </summary>
    private void OnSupportClick() {
        pressed = true;
        _supportPressed = true;
    }

    public bool SupportButtonPressed {
        get { return _supportPressed; }
    }

    public IEnumerator WaitForOk() {
        while (!pressed) {
            yield return null;
        }
    }
}
