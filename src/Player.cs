/*
 * Runs the player each frame. It handles interaction with the current trigger, a dialogue queue
 * shown letter by letter on a sliding text panel, movement with gravity and sprite animation, a
 * drifting follow camera, and the final fade and scene reload. OnTriggerEnter and OnTriggerExit
 * set the trigger and prompt that Update and activatePainting act on. Paintings and keys share
 * cypherprogress: activating paintings in ordernum order opens Door1, three keys open Door2, and a
 * wrong painting resets progress and the solved paintings. MainMenu calls activatePainting from
 * its Activate button.
 */
using UnityEngine; 
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour {
    /// <summary>
    /// permatime counts seconds since permalock was set, and permaalpha is the alpha of the fade
    /// sprite.
    /// </summary>
    private float permaalpha;
    private float permatime;
    private CharacterController controller;
    /// <summary>
    /// Passed to Move as a raw per-frame displacement. It is zeroed on the ground and decreases by
    /// 2 per second while airborne.
    /// </summary>
    private float gravity;
    public float speed;

    //Dialogue goes to camera close to the player
    public GameObject Camera;
    public GameObject DialogueDisplay; // It's a 3d text that reveals over time. 
    public GameObject DialogueText;
    /// <summary>
    /// Lines waiting to be shown. The front line moves into Dialogue only when Dialogue is empty.
    /// </summary>
    public List<string> DialogueQueue;
    public bool cameraLocktoStart;
    /// <summary>
    /// Full text of the current line. An empty string means no line is active, and the panel slides
    /// down.
    /// </summary>
    public string Dialogue;
    float texttimer;
    /// <summary>
    /// Revealed prefix of Dialogue. Once it equals Dialogue, the line is complete and can be
    /// dismissed.
    /// </summary>
    string displaydialogue;
    int txtpos;
    bool lockmovement;
    /// <summary>
    /// Characters per second for the next reveal. It starts at 30 and is re-rolled between 10 and
    /// 30 after each character.
    /// </summary>
    float nexttime;


    //Camera movement.
    //Opening overview:
    //Pan around and goto menu
    //Pan around when stop
    Vector3 RandomCamMovement;
    /// <summary>
    /// oldRCM is the previous drift offset, faded out as UpdateRCM counts down. camslow fades the
    /// new offset in from 0 over half of randlength.
    /// </summary>
    Vector3 oldRCM;
    float UpdateRCM;
    float camslow;
    float randlength;
    Vector3 camstartpos;

    /// <summary>
    /// Freezes movement for one frame only, because Update clears it after use. A caller must set
    /// it every frame to hold the player still.
    /// </summary>
    public bool lockinput;


    //Animation stuff
    int frame;
    /// <summary>
    /// Frame count and frames per second of the current sprite sheet. Each movement branch in
    /// Update resets both.
    /// </summary>
    int totalframes;
    float timer; 
    public Texture BackSprite;
    public Texture ForwardSprite;
    public Texture LeftSprite;
    public Texture RightSprite;
    public Texture IdleSprite;
    float framerate;

    //Important secret stuff.
    int cypherprogress;

    //Interactable stuff
    public GameObject trigger; 
    public GameObject prompt;
    /// <summary>
    /// True while the player stands in a usable trigger. Pressing Interact then acts on trigger.
    /// </summary>
    bool interact;
    //audioclips
    public AudioSource bang;
    public AudioSource bingbong;
    public AudioSource woah;
    public AudioSource monkey;
    public AudioSource key;
    public AudioSource slither;
    public AudioSource cresend;
    //Dat interactable stuff
    public GameObject Buttons;
    /// <summary>
    /// Paintings darkened in the current sequence, kept so a wrong choice can reset them all.
    /// </summary>
    List<PaintingData> solved;
    public GameObject Door1;
    public GameObject Door2;
    public GameObject Door3;


    //manages final area.
    bool permalock;
    public GameObject Area3;
    public GameObject fadesprite;

    void Start() {
        permaalpha = 0.0f;
        permatime = 0.0f;
        solved = new List<PaintingData>();
        controller = GetComponent<CharacterController>();
        gravity = 0;
        Dialogue = "";
        displaydialogue = "";
        txtpos = 0;
        nexttime = 30;
        // The camera holds at its starting position until MainMenu.StartGame clears this.
        cameraLocktoStart = true;
        RandomCamMovement = new Vector3(0, 0, 0);
        camstartpos = Camera.transform.position;
        totalframes = 12;
        framerate = 20;
        // Clip data is loaded up front, before any of these sounds is played.
        bang.clip.LoadAudioData();
        bingbong.clip.LoadAudioData();
        woah.clip.LoadAudioData();
        key.clip.LoadAudioData();
        monkey.clip.LoadAudioData();
        slither.clip.LoadAudioData();
        cresend.clip.LoadAudioData();
        Area3.SetActive(false);
        permalock = false;
    }

    /// <summary>
    /// Shifts each character down by 1 + cyphnum - cypherprogress and adds 26 to results below 65.
    /// For example, 'B' with cyphnum 2 and cypherprogress 0 gives 66 - 3 = 63, then 89, which is
    /// 'Y'. A larger cypherprogress gives a smaller shift.
    /// </summary>
    string cypher(string text, int cyphnum){
        string final = "";
        for(int i = 0; i < text.Length; i++) {
            int letter = text[i];
            //A = 65, Z = 90
            letter -= ((1 + cyphnum) - cypherprogress);
            if(letter < 65) {
                letter += 26;
            }
            final += ((char)(letter)).ToString();
        }
        return (final);
    }
    // Update is called once per frame
    void Update() {

        //Interaction management
        if (interact && Input.GetAxis("Interact") > 0) {
            // The painting tag queues the shifted name and opens the activate and cancel menu. The
            // other tags queue the trigger's own lines.
            if (trigger.tag == "painting") {
                PaintingData t; 
                t = trigger.GetComponent<PaintingData>();
                    
                DialogueQueue.Add(cypher(t.PaintingName,t.shiftamt));
                Buttons.GetComponent<MainMenu>().activateMenu();
            }
            else if (trigger.tag == "DialogueTrigger") {
                DialogueTrigger t;
                t = trigger.GetComponent<DialogueTrigger>();
                DialogueQueue.AddRange(t.Dialogue);
            }
            else if (trigger.tag == "Key") {
                DialogueTrigger t; 
                t = trigger.GetComponent<DialogueTrigger>();
                DialogueQueue.AddRange(t.Dialogue);
                // Keys share cypherprogress with paintings. The third key resets it to 0 and opens
                // Door2.
                cypherprogress++;
                if(cypherprogress == 3) {
                    cypherprogress = 0;
                    Door2.GetComponent<DoorScript>().open = true;
                    woah.Play();
                }
                else {
                    key.Play();
                }
                // Key triggers are destroyed so they cannot be used twice.
                Destroy(trigger);
            }
            else if (trigger.tag == "Monkey") {
                monkey.Play();
                DialogueTrigger t; 
                t = trigger.GetComponent<DialogueTrigger>();
                DialogueQueue.AddRange(t.Dialogue);
                Destroy(trigger);
            }
            // Cleared so that holding Interact does not repeat the action. Interact is only set
            // again by entering a trigger.
            interact = false;
            prompt.SetActive(false);
        }

        // A line can be dismissed only once it is fully revealed and the painting menu is closed.
        // Clearing both strings lets the next queued line start in this same frame.
        if (displaydialogue == Dialogue && Input.GetAxis("AdvanceDialogue") > 0 && !Buttons.GetComponent<MainMenu>().MenuActive) {
            Dialogue = "";
            displaydialogue = "";
        }

        //Dialogue management
        if(DialogueQueue.Count > 0 && Dialogue == "") {
            // A new line resets the reveal position and blanks the text mesh.
            txtpos = 0; 
            displaydialogue = "";
            Dialogue = DialogueQueue[0];
            DialogueQueue.RemoveAt(0);
            DialogueText.GetComponent<TextMesh>().text = "";
        }

        Transform dd; 
        dd = DialogueDisplay.transform; 
        // With no line, the panel slides down at 0.5 units per second and is clamped at y = -1.2.
        // With a line, it rises to -0.8 before any characters appear.
        if (Dialogue == "") {
            if (dd.localPosition.y > -1.2) {
                dd.Translate(new Vector3(0, -Time.deltaTime * 0.5f));
                if (dd.localPosition.y < -1.2f) {
                    dd.localPosition = new Vector3(0, -1.2f, 0);
                }
            }
        }

        else {
            if (dd.localPosition.y < -0.8f) {
                dd.Translate(new Vector3(0, Time.deltaTime * 0.5f));
                if (dd.localPosition.y > -0.8f) {
                    dd.localPosition = new Vector3(0, -0.8f, 0);
                }
            }
            else {
                if (displaydialogue != Dialogue) {
                    texttimer += Time.deltaTime;
                    //reveal next character
                    if (texttimer > (1.0f/nexttime)) {
                        texttimer = 0;
                        nexttime = Random.value * 20 + 10;

                        txtpos++;
                        // Each tick reveals one more character, until displaydialogue equals
                        // Dialogue and reveals stop.
                        displaydialogue = Dialogue.Substring(0, txtpos);
                        DialogueText.GetComponent<TextMesh>().text = displaydialogue;
                    }
                }
            }
        }

        //Movement lock
        lockmovement = (dd.localPosition.y > -1.2);
        // Vertical motion comes only from this accumulated value, so a grounded player gets no
        // downward push.
        if (controller.isGrounded) {
            gravity = 0;
        }

        else {
            gravity -= Time.deltaTime * 2;
        }

        //Control
        float xmove = Input.GetAxis("Horizontal") * Time.deltaTime * speed;
        // The axes are scaled by deltaTime and speed here, so Move receives a per-frame
        // displacement.
        float zmove= Input.GetAxis("Vertical") * Time.deltaTime * speed;

        // Movement freezes while the panel sits above its resting height of -1.2 (including while
        // it slides), while lockinput is set, or during the final sequence. lockinput is consumed
        // here.
        if (lockmovement || lockinput || permalock) {
            xmove = 0;
            zmove = 0;
            lockinput = false;
        }

        // Vertical input picks the back or forward sheet even on diagonals. The left and right
        // sheets show only for purely sideways motion.
        if (zmove != 0) {
            if(zmove>0){
                GetComponent<Renderer>().material.mainTexture = BackSprite;
                totalframes = 12;
                framerate = 20;
            }
            else{
                GetComponent<Renderer>().material.mainTexture = ForwardSprite;
                totalframes = 12;
                framerate = 20;
            }
            if (xmove != 0) {
                // 0.707 is about 1/sqrt(2), so diagonal speed matches straight speed.
                xmove *= 0.707f;
                zmove *= 0.707f;
            }
        }

        else if (xmove > 0) {
            GetComponent<Renderer>().material.mainTexture = RightSprite;
            totalframes = 12;
            framerate = 20;

        }

        else if (xmove < 0) {
            GetComponent<Renderer>().material.mainTexture = LeftSprite;
            totalframes = 12;
            framerate = 20;
        }
        else{
            // Idle uses a 6-frame sheet at 5 frames per second, and walking uses 12 frames at 20.
            GetComponent<Renderer>().material.mainTexture = IdleSprite;
            totalframes = 6;
            framerate = 5;
        }

        controller.Move(new Vector3(xmove, gravity, zmove));

        //Camera movement:
        //Black box setup/ Start
        UpdateRCM -= Time.deltaTime;
        // camslow rises toward 1 at a rate of 2/randlength per second, fading in the new drift
        // offset.
        if (camslow <= 1)
        {
            camslow += Time.deltaTime / (randlength / 2);
        }
        // Every 2 to 3.5 seconds, a new random offset of up to 0.2 per axis is chosen. The
        // previous offset fades out as UpdateRCM runs down.
        if (UpdateRCM < 0)
        {
            randlength = Random.value * 1.5f + 2;
            UpdateRCM = randlength;
            //After randlength/2 move again. 
            camslow = 0;
            oldRCM = RandomCamMovement;
            RandomCamMovement = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * 0.4f;
        }

        // The target sits 2 units above and 5 units back along z from the player, plus both drift
        // offsets.
        Vector3 diff = transform.position - Camera.transform.position + new Vector3(0, 2, -5) + (oldRCM * UpdateRCM / randlength) + (RandomCamMovement * camslow);
        if (cameraLocktoStart) {
            // Before StartGame, the camera drifts around its starting position instead of
            // following the player.
            diff = camstartpos - Camera.transform.position + (oldRCM * UpdateRCM / randlength) + (RandomCamMovement * camslow);
            
        }

        // The final sequence shows the fade sprite and waits 3 seconds. It then raises the
        // sprite's alpha by a third per second and reloads the active scene once permatime passes
        // 7. Meanwhile the camera target moves toward the player along z by 2 units per second,
        // and the camera rolls 8 degrees per second.
        if (permalock) { 
            fadesprite.SetActive(true);
            permatime += Time.deltaTime;
            if(permatime > 3) {
                permaalpha += Time.deltaTime/3;

                Color tempColour = fadesprite.GetComponent<Image>().color;
                tempColour.a = permaalpha;
                fadesprite.GetComponent<Image>().color = tempColour;
                if (permatime > 7) {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
            }
            diff = transform.position - Camera.transform.position + new Vector3(0, 2, -5 + (permatime) * 2) + (oldRCM * UpdateRCM / randlength) + (RandomCamMovement * camslow);
            Camera.transform.Rotate(new Vector3(0, 0, Time.deltaTime * 8), Space.Self);
        }

        // Moving a thirtieth of the gap each frame gives a smoothed follow whose speed depends on
        // the frame rate.
        Camera.transform.Translate(diff / 30);
        manageAnimation();
        //Quit game. 
        if(Input.GetKeyDown(KeyCode.Escape)){
            Application.Quit();
        }
    }

    /// <summary>
    /// Advances frame at framerate and maps it onto a horizontal strip. With 12 frames, frame 3
    /// gives an offset of 0.25 and a scale of 1/12.
    /// </summary>
    void manageAnimation() {

        timer += Time.deltaTime;
        if(timer >= (1.0f/framerate)){
            // Subtracting the interval instead of zeroing keeps the leftover time, so the timing
            // does not drift.
            timer -= 1.0f/framerate;
            frame++;
        }
        // Also catches a switch from the 12-frame sheet to the 6-frame one, which would otherwise
        // leave frame out of range.
        if(frame >= totalframes){
            frame = 0;
        }

        //texture offsetting lets you index the frame that is being animated in a large texture filled with a bunch of subframes.
        float u = (float)frame/totalframes;

        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(u, 0.0f);
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.0f/totalframes, 1f);
        
    }

    /// <summary>
    /// Interactable tags store the collider as the current trigger and show the prompt, with
    /// paintings only while not done. Other tags fire their effects directly.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        bool changetrigger = false;
        if (other.tag == "painting") {
            if (!other.gameObject.GetComponent<PaintingData>().done) {
                changetrigger = true;
            }  
        }
        else if(other.tag == "DialogueTrigger" || other.tag == "Key" || other.tag == "Monkey") {
            changetrigger = true;
        }
        else if (other.tag == "Area3") {
            Area3.SetActive(true);
        }
        else if (other.tag == "lastdoor") {
            Door3.GetComponent<DoorScript>().open = true;
        }
        else if (other.tag == "SoundA") {
            cresend.Play();
            // Destroying only the Collider component removes the trigger, so the sound cannot play
            // again from it.
            Destroy(other);
        }
        else if(other.tag == "Lasttrig") {
            permalock = true;
            slither.Play();
        }

        if (changetrigger) {
            trigger = other.gameObject;
            //turn trigger on. 
            prompt.SetActive(true);
            interact = true;
        }
    }

    /// <summary>
    /// Leaving Area3 hides it; leaving any other trigger but the last door's and the last one clears
    /// the current interaction.
    /// </summary>
    private void OnTriggerExit(Collider other) {
        if (other.tag == "Area3") {
            Area3.SetActive(false);
        }
        else if (other.tag == "lastdoor" || other.tag == "Lasttrig") {
        }
        else {
            // Any other collider clears the stored trigger, the prompt and interact.
            trigger = null;
            prompt.SetActive(false);
            interact = false;
        }
    }

    /// <summary>
    /// Called from MainMenu.Activate. A painting whose ordernum equals cypherprogress is darkened,
    /// added to solved, and its plain name queued; the third such painting resets progress and
    /// opens Door1. Any other painting resets progress and every painting in solved.
    /// </summary>
    public void activatePainting() {
        PaintingData p = trigger.GetComponent<PaintingData>();
        if(cypherprogress == p.ordernum) {
            p.DarkenPainting();
            solved.Add(p);
            cypherprogress++;
            // Clearing the current shifted name lets the plain name from the queue show next.
            Dialogue = "";
            DialogueQueue.Add(p.PaintingName);
            if (cypherprogress == 3) {
                cypherprogress = 0;
                woah.Play();
                Door1.GetComponent<DoorScript>().open = true;
                
            }
            else {
                bang.Play();
            }
        }
        else {
            bingbong.Play();
            cypherprogress = 0;
            foreach(PaintingData p2 in solved) {
                p2.ResetPainting();
            }
            solved.Clear();
        }
    }

    
}
