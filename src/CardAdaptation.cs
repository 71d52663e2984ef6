/*
 * When enabled, turns the toggle off, clears the card's upgrad flag and redraws the card's menu
 * visual.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardAdaptation : MonoBehaviour
{
    public CardUIVisual card;
    public Toggle toggle;

    private void OnEnable()
    {
        toggle.isOn = false;
        card.upgrad = false;
        card.VisualMainMenu();
    }
}
