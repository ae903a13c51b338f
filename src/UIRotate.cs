using UnityEngine;

/// <summary>
/// Spins the attached element around its z axis at speed degrees per second, frame rate
/// independent.
/// </summary>
public class UIRotate : MonoBehaviour {

    private RectTransform thisObject;
    public float speed;

    // Use this for initialization
    void Start () {
        thisObject = this.gameObject.GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () {
        thisObject.transform.Rotate(Vector3.forward * speed * Time.deltaTime);
    }
}
