using UnityEngine;

public class ScreenOrientationController : MonoBehaviour
{
    void Start()
    {
        // Portrait is blocked first, so that enabling auto-rotation afterwards only switches
        // between the two landscape orientations.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        // Forcing a landscape orientation first turns the device landscape before rotation is
        // allowed.
        Screen.orientation = ScreenOrientation.LandscapeLeft; // to set landscape mode
        Screen.orientation = ScreenOrientation.AutoRotation; // to let it rotate between allowed orientations
    }
}
