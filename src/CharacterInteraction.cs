/*
 * Handles pointer input on a character in battle: it shows the selection overlay while the
 * character can be targeted, recolours it on hover, and toggles the character's detail panel on
 * click. A soloTarget character drives only its own overlay; otherwise it drives every overlay in
 * interactablesSr, so one hover highlights the whole group. The show and stop methods for
 * card-owner and taunt cues reset the colour to selectableColor when hiding.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CharacterInteraction
    : MonoBehaviour,
        IPointerDownHandler,
        IPointerEnterHandler,
        IPointerExitHandler
{
    public bool interactable;
    public bool soloTarget;
    public Character character;
    public bool player;
    public Collider2D collid;
    public SpriteRenderer interactableSr;
    public List<SpriteRenderer> interactablesSr;

    public Color selectableColor;

    public Color hoverColor;

    public Color ownerColor;

    public Color tauntColor;
    public CharacterStatusDetails details;
    public void SetCharacter(Character chara, SpriteRenderer sr)
    {
        character = chara;
        character.SetCharacter(interactableSr, sr);
    }
    /// <summary>
    /// Collects the overlay of each given interaction, including this one if it is in the list,
    /// into the group that non-solo hovers recolour.
    /// </summary>
    public void SetCharacters(List<CharacterInteraction> ci)
    {
        interactablesSr = new List<SpriteRenderer>();
        foreach (CharacterInteraction chara in ci)
        {
            interactablesSr.Add(chara.interactableSr);
        }
    }
    public void AddCharacter(SpriteRenderer sr)
    {
        interactablesSr.Add(sr);
    }
    public void RemoveCharacter(SpriteRenderer sr)
    {
        interactablesSr.Remove(sr);
    }
    /// <summary>
    /// The collider is switched on whether b is true or false.
    /// </summary>
    public void SetInteraction(bool b)
    {
        interactable = b;
        interactableSr.gameObject.SetActive(interactable);
        ChangeCollider(true);
        if (soloTarget)
        {
            interactableSr.enabled = interactable;
            interactableSr.color = selectableColor;
        }
        else
        {
            foreach (SpriteRenderer sr in interactablesSr)
            {
                sr.gameObject.SetActive(interactable);
                sr.enabled = interactable;
                sr.color = selectableColor;
            }
        }
    }
    public void ChangeCollider(bool activated)
    {
        collid.enabled = activated;
    }
    /// <summary>
    /// Every press shrinks the hand first; details toggle only when no card is chosen and this is a
    /// solo target, and other open details are hidden before this one opens.
    /// </summary>
    public void OnPointerDown(PointerEventData pointerEventData)
    {
        HandController.instance.ScaleDown();
        if (
            GameController.instance.battleController.chosenCard == null
            && soloTarget == true
        )
        {
            if (details.gameObject.activeSelf)
            {
                HideCharacterDetails();
            }
            else
            {
                GameController.instance.battleController.HideCharacterDetails();
                details.ShowDetails(character);
                details.gameObject.SetActive(true);
            }
        }
    }
    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        // Hover is ignored while discarding, so highlight colours stay unchanged during a discard.
        if (interactable && !GameController.instance.battleController.discarding)
        {
            if (soloTarget)
            {
                interactableSr.color = hoverColor;
            }
            else
            {
                foreach (SpriteRenderer sr in interactablesSr)
                {
                    sr.color = hoverColor;
                }
            }
        }
    }
    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (interactable && !GameController.instance.battleController.discarding)
        {
            if (soloTarget)
            {
                interactableSr.color = selectableColor;
            }
            else
            {
                foreach (SpriteRenderer sr in interactablesSr)
                {
                    sr.color = selectableColor;
                }
            }
        }
    }
    /// <summary>
    /// Owner and taunt cues use the character's own overlay only, regardless of soloTarget.
    /// </summary>
    public void CardOwnerShow()
    {
        interactableSr.enabled = true;
        interactableSr.gameObject.SetActive(true);
        interactableSr.color = ownerColor;
    }
    /// <summary>
    /// Hiding restores selectableColor so a later SetInteraction or hover starts from the normal
    /// colour.
    /// </summary>
    public void StopCardOwnerShow()
    {
        interactableSr.enabled = false;
        interactableSr.gameObject.SetActive(false);
        interactableSr.color = selectableColor;
    }
    public void TauntShow()
    {
        interactableSr.enabled = true;
        interactableSr.gameObject.SetActive(true);
        interactableSr.color = tauntColor;
    }
    public void StopTauntShow()
    {
        interactableSr.enabled = false;
        interactableSr.gameObject.SetActive(false);
        interactableSr.color = selectableColor;
    }
    public void HideCharacterDetails()
    {
        details.HideDetails();
        details.gameObject.SetActive(false);
    }
}
