using UnityEngine; 
/// <summary>
/// Turns the light on only while both flags are true; active is set by PaintingData.
/// </summary>
public class LightingScript : MonoBehaviour {
    public GameObject lightobj;
    public bool active;
    public bool inrange;
    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if(inrange && active) {
            lightobj.SetActive(true);

        }
        else {
            lightobj.SetActive(false);
        }
    }
}
