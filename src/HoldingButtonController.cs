/*
 * Repeats the OnLongClick event while a pointer holds the button. Pointer down starts the
 * LongClick coroutine and pointer up stops it. Update also stops it when the button turns
 * non-interactable while the left mouse button is down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class HoldingButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent OnLongClick;

    public void OnPointerDown(PointerEventData EventData)
    {
        // The coroutine is started by name so that the name-based StopCoroutine calls here and in
        // MenuController can end it.
        if (GetComponent<Button>().interactable) StartCoroutine("LongClick");
    }

    public void OnPointerUp(PointerEventData EventData)
    {
        StopCoroutine("LongClick");
    }

    void Update()
    {
        if (Input.GetMouseButton(0) && !GetComponent<Button>().interactable) StopCoroutine("LongClick");
    }

    public IEnumerator LongClick()
    {
        OnLongClick.Invoke();

        // The event fires once right away, then runs through five phases that each last until
        // HoldingTime reaches 1. In each phase the frame gap between fires is 12*(5-i): 60, 48,
        // 36, 24 and 12 frames. HoldingTime grows by fixedDeltaTime once per rendered frame, so
        // each phase lasts 1/fixedDeltaTime frames.
        for (byte i = 0; i < 5; i++)
        {
            float HoldingTime = 0;
            int Frames = 0;

            while(HoldingTime < 1)
            {
                if(Frames >= 12 * (6 - (i + 1)))
                {
                    OnLongClick.Invoke();
                    Frames = 0;
                }

                HoldingTime += Time.fixedDeltaTime;
                Frames++;

                yield return null;
            }
            
        }

        // After the ramp, the event fires every second frame until the coroutine is stopped.
        byte ClickFrames = 0;

        while (true)
        {
            if (ClickFrames >= 2)
            {
                OnLongClick.Invoke();
                ClickFrames = 0;
            }

            ClickFrames++;

            yield return null;
        }
    }
}
