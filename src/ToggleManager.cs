/*
 * Keeps up to three selected character toggles in click order and mirrors them onto three portrait
 * images. Selecting a fourth toggle drops the oldest one. Clicking a toggle that is already
 * selected removes it, and the others keep their order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ToggleManager : MonoBehaviour
{
    public static ToggleManager instance;

    public Queue<ToggleClick> toggles;

    public Image chara1, chara2, chara3;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // AddToggle and CancelCreation use the queue created here.
        toggles = new Queue<ToggleClick>();
    }

    public void AddToggle(ToggleClick changed)
    {
        if (toggles.Contains(changed))
        {
            // Rebuilds the queue without the clicked toggle and keeps the order: A, B, C with B
            // clicked becomes A, C.
            toggles = new Queue<ToggleClick>(toggles.Where(x => x != changed));

            changed.isOn = false;
            ToggleToImage();
            return;
        }
        changed.isOn = true;
        // With A, B, C queued, adding D turns A off and leaves B, C, D.
        if (toggles.Count == 3)
        {
            toggles.Dequeue().isOn = false;
        }
        toggles.Enqueue(changed);
        ToggleToImage();
    }

    public void CancelCreation()
    {
        foreach (ToggleClick toggle in toggles)
        {
            toggle.isOn = false;
        }
        toggles.Clear();
        ToggleToImage();
    }

    private void ToggleToImage()
    {
        // The copy is emptied slot by slot, so the real queue stays intact.
        Queue<ToggleClick> queueCopy = new Queue<ToggleClick>(toggles);

        if (queueCopy.Count() > 0)
        {
            chara1.sprite = queueCopy.Dequeue().characterImage.sprite;
        }
        else
        {
            chara1.sprite = null;
        }
        if (queueCopy.Count() > 0)
        {
            chara2.sprite = queueCopy.Dequeue().characterImage.sprite;
        }
        else
        {
            chara2.sprite = null;
        }
        if (queueCopy.Count() > 0)
        {
            chara3.sprite = queueCopy.Dequeue().characterImage.sprite;
        }
        else
        {
            chara3.sprite = null;
        }

        // A slot is shown only when it received a sprite, so empty slots are hidden.
        chara1.gameObject.SetActive(chara1.sprite != null);
        chara2.gameObject.SetActive(chara2.sprite != null);
        chara3.gameObject.SetActive(chara3.sprite != null);
    }
}
