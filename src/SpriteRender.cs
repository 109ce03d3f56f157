/*
 * Plays a 49-frame sprite sheet laid out ten frames per row, at 20 frames per second, by moving
 * the material's texture offset and scale.
 */
using UnityEngine; 
public class SpriteRender : MonoBehaviour {
    int frame;
    float timer;
    int totalframes;
    // Start is called before the first frame update
    void Start() {
        frame = 0;
        totalframes = 49;
    }

    // Update is called once per frame
    void Update() {
        timer += Time.deltaTime;
        
        //20 FPS
        if (timer >= 0.05){
            timer -= 0.05f;
            frame++;

            if(frame == totalframes){
                frame = 0;
            }
        }

        float u = (frame % 10) / 10.0f;
        // Rows count down from the top. With 49 frames there are 5 rows, so frame 0 gives v = 4/5
        // and frame 48 gives v = 0.
        float v = (float)(totalframes/10-(frame/10))/(totalframes/10+1);
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(u, v);
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.0f/10.0f, 1.0f/(totalframes/10+1));
    }
}
