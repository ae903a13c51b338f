using UnityEngine;

/// <summary>
/// In-level joystick; hands itself to GameManager so the quit dialog can hide and reset it.
/// </summary>
public class UIJoystickController : MonoBehaviour {

    public Transform handle;
    public Vector2 direction;

    void Start() {
        GameManager.instance.uiJoystickController = this;
    }

    public void Initialize() {
        handle.localPosition = Vector3.zero;
        direction = Vector2.zero;
    }
}
