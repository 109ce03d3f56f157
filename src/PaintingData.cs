/*
 * Holds a painting's textures, name, shift amount and required order. Player calls DarkenPainting
 * on a correct activation, which swaps in ChangedImage and enables the light. ResetPainting undoes
 * both after a wrong one.
 */
using UnityEngine; 
public class PaintingData : MonoBehaviour {
    public GameObject painting;
    public GameObject lightref;
    public Texture OriginalImage;
    public Texture ChangedImage;
    public string PaintingName;
    public int shiftamt;
    public int ordernum;
    public bool done;
    public void DarkenPainting() {
        done = true;
        painting.GetComponent<MeshRenderer>().material.mainTexture = ChangedImage;
        lightref.GetComponent<LightingScript>().active = true;
    }

    public void ResetPainting() {
        done = false;
        painting.GetComponent<MeshRenderer>().material.mainTexture = OriginalImage;
        lightref.GetComponent<LightingScript>().active = false;
    }
}
