/*
 * Plays named open and close clips on an Animation and tracks door_open: Open sets it at once,
 * while Close clears it only when LateUpdate sees the clip has stopped playing.
 */
using UnityEngine;

public class BusDoor : MonoBehaviour {

    public Animation anim;

    [HideInInspector]
    public bool door_open;

    bool check_door_closed;

    public string open_anim;
    public string close_anim;

    public void Open () {
        anim.Play( open_anim );
        door_open = true;
        check_door_closed = false;
    }

    public void Close () {
        anim.Play( close_anim );
        check_door_closed = true;
    }

    void LateUpdate () {
        if(check_door_closed && !anim.isPlaying) {
            check_door_closed = false;
            door_open = false;
        }
    }
}
