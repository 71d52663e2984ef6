/*
 * Writes the selected indices of both TMP dropdowns into a label when the button is clicked, or an
 * error message when the placeholder dropdown has nothing chosen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text = null;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder = null;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder = null;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked, and a value of -1 counts as no selection.
        this.text.text = this.dropdownWithPlaceholder.value > -1
            ? "Selected values:\n" + this.dropdownWithoutPlaceholder.value + " - " + this.dropdownWithPlaceholder.value
            : "Error: Please make a selection";
    }
}
