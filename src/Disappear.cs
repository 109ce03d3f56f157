/*
 * Fades this object out and then destroys it once the player comes within mindistance. tooclose
 * never resets, so moving away again does not stop the fade.
 */
using UnityEngine; 
public class Disappear : MonoBehaviour {
    public GameObject player;
    public float mindistance;
    private bool tooclose;
    private float alpha;
    // Start is called before the first frame update
    void Start() {
        tooclose = false;
        alpha = 1;
    }

    // Update is called once per frame
    void Update() {
        if (Vector3.Distance(transform.position, player.transform.position) < mindistance) {
            tooclose = true;
        }

        if (tooclose) {
            // Alpha falls by 0.5 per second from 1, so the object is destroyed about two seconds
            // after the fade starts.
            alpha -= Time.deltaTime / 2;
            Color tempColour = GetComponent<Renderer>().material.color;
            tempColour.a = alpha;
            GetComponent<Renderer>().material.color = tempColour;
            if (alpha < 0) {
                Destroy(gameObject);
            }
        }
    }
}
