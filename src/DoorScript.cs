using UnityEngine; 
/// <summary>
/// When open is set, plays the creak once and swings the door about 90 degrees at 20 degrees per
/// second.
/// </summary>
public class DoorScript : MonoBehaviour {
    public AudioSource creaky;
    public bool open;
    bool init;
    float rotated;
    // Start is called before the first frame update
    void Start() {
        init = true;
        creaky.clip.LoadAudioData();
        rotated = 0;
    }

    // Update is called once per frame
    void Update() {
        if (open) {
            if (init) {
                init = false;
                creaky.Play();
            }
            // The last step can overshoot -90 by up to one frame's turn.
            if (rotated > -90) {
                rotated -= (Time.deltaTime) * 20;
               transform.Rotate(0, 0, -Time.deltaTime * 20);
            }
        }
    }
}
