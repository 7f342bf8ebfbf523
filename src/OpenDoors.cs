/*
 * Aims a ray from the camera centre each frame, shows an interact prompt when a door is within
 * distanceToOpen, and on E starts a half-second coroutine whose short-lived flag makes Update
 * toggle the door's animation and state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpenDoors : MonoBehaviour
{
    [HideInInspector]
    public Transform _door;
    Camera cam;
    Door doorCurrent;
    [SerializeField]
    Image interactImage;
    [SerializeField]
    Image loadInteractImage;
    [SerializeField]
    float actionTime;
    bool open = false;
    bool close = false;
    bool interactOpen = false;
    bool interactClose = false;

    public float distanceToOpen;

    void Start()
    {
        cam = GetComponentInChildren<Camera>();
        interactImage.enabled = false;
    }

    void Update()
    {
        loadInteractImage.fillAmount = actionTime;
        // Casts from the viewport centre along the camera's forward, up to 15 units.
        if (Physics.Raycast(cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f)), cam.transform.forward, out RaycastHit hit, 15f)) {
            if (hit.collider.tag == "Door" && hit.distance <= distanceToOpen)
            {
                _door = hit.transform;
                doorCurrent = _door.GetComponent<Door>();
                interactImage.enabled = true;
            }

            if (hit.collider.tag == "Door" && hit.distance <= distanceToOpen)
            {
                // If the door's open flag is set, the press leads to CloseAnimated and the door
                // switching its flags to closed.
                if (Input.GetKeyDown(KeyCode.E) && doorCurrent.open)
                {
                    interactOpen = true;
                }
                else if (Input.GetKeyDown(KeyCode.E) && doorCurrent.close)
                {
                    interactClose = true;
                }
            }
            else
            {
                // The prompt hides when the ray hits something else; if it hits nothing, the
                // prompt keeps its last state.
                interactImage.enabled = false;
            }
        }

        if (interactOpen)
        {
            // The coroutine clears interactOpen before its first yield, so each press starts one
            // coroutine.
            StartCoroutine("OpenEvent");
        }

        if (interactClose)
        {
            StartCoroutine("CloseEvent");
        }

        if (open)
        {
            // Acts on doorCurrent, the door the ray last hit in range.
            doorCurrent.CloseAnimated();
            doorCurrent.close = true;
            doorCurrent.open = false;
        }

        if (close)
        {
            doorCurrent.OpenAnimated();
            doorCurrent.open = true;
            doorCurrent.close = false;
        }
    }

    IEnumerator OpenEvent()
    {
        interactOpen = false;
        // Raised once per press by deltaTime times 5, about 0.08 at 60 fps, which the fill image
        // shows until it is reset after 0.5 s.
        actionTime += Time.deltaTime * 5f;
        yield return new WaitForSeconds(0.5f);
        open = true;
        close = false;
        actionTime = 0f;
        yield return new WaitForSeconds(0f);
        open = false;
    }

    IEnumerator CloseEvent()
    {
        interactClose = false;
        actionTime += Time.deltaTime * 5f;
        yield return new WaitForSeconds(0.5f);
        close = true;
        open = false;
        actionTime = 0f;
        yield return new WaitForSeconds(0f);
        close = false;
    }
}
