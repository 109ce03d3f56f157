/*
 * Holds the lines Player queues when this trigger is used.
 */
using UnityEngine; 
using System.Collections.Generic;
public class DialogueTrigger : MonoBehaviour {
    public List<string> Dialogue;
}
