/*
 * A Toggle whose click is passed to its RewardToggleManager instead of flipping itself; Awake
 * caches the child "Image" as characterImage.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharToggleClick : Toggle
{
    public string characterID;
    public RewardToggleManager rtm;
    public Image characterImage;

    protected override void Awake()
    {
        characterImage = this.gameObject.transform.Find("Image").gameObject.GetComponent<Image>();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        rtm.ClickToggle(this);
    }
}
