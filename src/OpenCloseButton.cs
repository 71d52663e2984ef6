/*
 * Each ClickButton call flips click and shows or hides obj to match.
 */
using UnityEngine;

public class OpenCloseButton : MonoBehaviour
{
    public GameObject obj;
    public bool click;
    public void ClickButton()
    {
        click = !click;
        obj.SetActive(click);
    }
}
