/*
 * Runs a scripted intro camera sequence as a numbered state machine. Initiate puts it in state 0
 * at the first camera pose. Update drifts the camera during states 0 to 2 and, after a timed wait,
 * asks for the next state. ShowPoint and ShowTrailer start states 4 and 6 from outside. After
 * Initiate, each state change goes through the FadeInOut coroutine. It fades a black widget in,
 * switches the state and camera setup while the screen is black, and then fades back out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicIntro : MonoBehaviour
{
    public MainGameplay main;
    public Camera main_camera;
    public Transform cam_pos_0;
    public Transform cam_pos_1;
    public Transform cam_pos_2;
    public Transform cam_pos_3;

    /// <summary>
    /// -1 means not started: Update matches no branch until Initiate runs. States 3, 5 and 7 also
    /// have no Update branch, so they hold until ShowPoint or ShowTrailer is called.
    /// </summary>
    int status = -1;
    /// <summary>
    /// Time the current state began; Update measures each state's delay from here.
    /// </summary>
    float last_update_status;
    /// <summary>
    /// Set once a transition's coroutine has been started, so Update, which keeps running during
    /// the one-second fade-in, does not start it again. FadeInOut clears it after the new state is
    /// applied.
    /// </summary>
    bool change_status_sent;
    
    public void Initiate() {
        last_update_status = Time.time;
        status = 0;
        main.HideMainPanels(false);
        main.main_camera.DisableEverything();  
        main_camera.transform.position = cam_pos_0.position;
        main_camera.transform.rotation = cam_pos_0.rotation;
    }

    void Update(){
        if (status == 0)
        {
            // Drifts left in the camera's own space at 0.2 units per second. The old state lasts
            // through the fade-in too, so state 0 drifts about 2.5 s + 1 s = 3.5 s, or 0.7 units.
            main_camera.transform.Translate(Vector3.right * -0.2f * Time.deltaTime, main_camera.transform);

            if (Time.time - last_update_status > 2.5f && !change_status_sent){
                ChangeStatus(1);
                change_status_sent = true;
            }
        }
        if (status == 1)
        {
            main_camera.transform.Translate(Vector3.right * -0.2f * Time.deltaTime, main_camera.transform);
            main_camera.transform.Translate(Vector3.up * 0.05f * Time.deltaTime, main_camera.transform);

            if (Time.time - last_update_status > 2.0f && !change_status_sent)
            {
                ChangeStatus(2);
                change_status_sent = true;
            }
        }
        if (status == 2)
        {
            // State 2 reverses the drift, moving right and down.
            main_camera.transform.Translate(Vector3.right * 0.2f * Time.deltaTime, main_camera.transform);
            main_camera.transform.Translate(Vector3.up * -0.05f * Time.deltaTime, main_camera.transform);

            if (Time.time - last_update_status > 2.0f && !change_status_sent)
            {
                ChangeStatus(3);
                change_status_sent = true;
            }
        }
        // States 4 and 6 hold the camera still for 3 s before moving on to 5 and 7.
        if (status == 4)
        {
            if (Time.time - last_update_status > 3.0f && !change_status_sent)
            {
                ChangeStatus(5);
                change_status_sent = true;
            }
        }
        if (status == 6)
        {
            if (Time.time - last_update_status > 3.0f && !change_status_sent)
            {
                ChangeStatus(7);
                change_status_sent = true;
            }
        }
    }

    /// <summary>
    /// States 1 and 2 jump to preset poses via the p argument. Passing null leaves the pose to the
    /// state-specific code in FadeInOut.
    /// </summary>
    void ChangeStatus(int s){
        
        if (s == 1){
            StartCoroutine(FadeInOut(main.black_transition, 1f, cam_pos_1, s));
        }
        else if (s == 2)
        {
            StartCoroutine(FadeInOut(main.black_transition, 1f, cam_pos_2, s));
        }
        else if (s == 3)
        {
            StartCoroutine(FadeInOut(main.black_transition, 1f, null, s));
        }
        else if (s == 4)
        {
            StartCoroutine(FadeInOut(main.black_transition, 1f, null, s));
        }
        else if (s == 5)
        {
            StartCoroutine(FadeInOut(main.black_transition, 1f, null, s));
        }
        else if (s == 6)
        {
            StartCoroutine(FadeInOut(main.black_transition, 1f, null, s));
        }
        else if (s == 7)
        {
            StartCoroutine(FadeInOut(main.black_transition, 1f, null, s));
        }        
    }

    public IEnumerator FadeInOut(UIWidget w, float durationInSeconds, Transform p, int next_status)
    {
        w.gameObject.SetActive(true);
        float currentTime = 0.0f;
        
        while (currentTime < durationInSeconds)
        {
            w.alpha = Mathf.Lerp(0.0f, 1.0f, currentTime / durationInSeconds);
            currentTime += Time.deltaTime;
            yield return null;
        }
        w.alpha = 1.0f;

        // The state only switches once the screen is fully black, so any pose jump below happens
        // unseen.
        status = next_status;
        last_update_status = Time.time;

        if (p != null){
            main_camera.transform.position = p.position;
            main_camera.transform.rotation = p.rotation;
        }

        // State 3 hands control to the exterior camera at cam_pos_3 and shows the first tutorial
        // panel.
        if (status == 3)
        {
            main.main_camera.cam_exterior.enabled = true;
            main.main_camera.cam_exterior.Init();
            main_camera.transform.position = cam_pos_3.position;
            main_camera.transform.rotation = cam_pos_3.rotation;
            main.main_camera.UpdateTargets();
            main.Panel_Tutorial_0.Show(false);
        }
        if (status == 4)
        {
            main.main_camera.cam_exterior.enabled = false;
            // Frames the first bus stop from a fixed offset. A stop at (10, 0, 20) puts the camera
            // at (15, 3, 28), looking back at the stop. This needs at least one bus stop on the
            // route.
            Transform first_stop = main.route.bus_stops[0].transform;
            main_camera.transform.position = new Vector3(first_stop.position.x + 5f, first_stop.position.y + 3f, first_stop.position.z + 8f);
            main_camera.transform.LookAt(first_stop.position);
        }

        if (status == 5)
        {
            main.main_camera.cam_exterior.enabled = true;
            main.main_camera.cam_exterior.Init();
            main_camera.transform.position = cam_pos_3.position;
            main_camera.transform.rotation = cam_pos_3.rotation;
            main.main_camera.UpdateTargets();

            // Without a controller, the second tutorial panel is shown; with one, the controller
            // mapping panel is shown.
            if (!MainGameplay.controller_connected)
            {
                main.Panel_Tutorial_1.Show(false);
            }
            else
            {
                main.Panel_ControllerMapping.Show(true);
                
            }
            main.main_camera.ExteriorCamera();
        }

        // Cleared before the fade-out, so the new state's timer in Update can already fire.
        change_status_sent = false;

        // Fades from the current alpha down to 0, then hides the widget.
        float startA = w.alpha;
        currentTime = 0.0f;
        while (currentTime < durationInSeconds)
        {
            w.alpha = Mathf.Lerp(startA, 0.0f, currentTime / durationInSeconds);
            currentTime += Time.deltaTime;
            yield return null;
        }
        w.alpha = 0.0f;
        
        w.gameObject.SetActive(false);  
    }

    public void ShowPoint()
    {
        ChangeStatus(4);
        // Marks the transition as in progress, the same way Update does.
        change_status_sent = true;
    }
    public void ShowTrailer()
    {
        ChangeStatus(6);
        change_status_sent = true;
    }
}
