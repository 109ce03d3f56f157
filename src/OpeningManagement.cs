using UnityEngine; 
/// <summary>
/// Keeps player input locked until the camera passes this object's z, then queues the opening lines
/// and removes itself.
/// </summary>
public class OpeningManagement : MonoBehaviour {
    public GameObject Camera;
    public GameObject player;
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        player.GetComponent<Player>().lockinput = true; 
        if(Camera.transform.position.z > transform.position.z) {
            player.GetComponent<Player>().DialogueQueue.Add("Where am I?");
            player.GetComponent<Player>().DialogueQueue.Add("It looks like the local museum.");
            player.GetComponent<Player>().DialogueQueue.Add("How did I get here?");
            Destroy(gameObject);
        }
    }
}
