/*
 * Hides an object on request and, when Unhide is called with no police assigned, shows it again
 * once more than three seconds have passed, checked in LateUpdate.
 */
using UnityEngine;

public class Point : MonoBehaviour {
    public GameObject to_hide;
    public Transform rotable;
    private float last_update;
    private bool unhide;

    public Police police;
    public Company company;
    void LateUpdate()
    {
        if (unhide && Time.time - last_update > 3)
        {
            to_hide.SetActive(true);
            unhide = false;
        }
    }

    public void Hide()
    {
        to_hide.SetActive(false);
    }

    public void Unhide()
    {
        if (police == null)
        {
            last_update = Time.time;
            unhide = true;
        }
    }
}
