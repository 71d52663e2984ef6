/*
 * Moves the main camera along x only. SetCamera places it at a fixed x chosen by level depth,
 * clamped to the right limit on deeper bands, and ResetCamera returns it to the origin. The drag
 * handlers pan it while the game is not occupied and gameDepth is not 4. Both setters are
 * coroutines that yield one frame, so GameController can chain them with yield return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraController : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public static CameraController instance;

    public Camera cam;
    public Transform limitLeft;
    public Transform limitRight;
    public Vector3 initialPosition;

    void Awake()
    {
        instance = this;
    }

    public IEnumerator ResetCamera()
    {
        cam.transform.position = new Vector3(0, 0, -10);
        yield return null;
    }

    public IEnumerator SetCamera()
    {
        int levelDepth = GameController.instance.gameState.levelDepth;
        // Depth bands map to x as follows: 0–2 gives 0, 3–6 gives 15, 7–10 gives 30, 11–14 gives
        // 45, and 15 or more gives 60. Negative depths fall to the final else, x = 0. From depth 7
        // upward x is capped at limitRight: depth 8 with limitRight at x = 20 puts the camera at
        // 20.
        if (levelDepth >= 0 && levelDepth < 3)
        {
            cam.transform.position = new Vector3(0, 0, -10);
        }
        else if (levelDepth >= 3 && levelDepth < 7)
        {
            cam.transform.position = new Vector3(15, 0, -10);

        }
        else if (levelDepth >= 7 && levelDepth < 11)
        {
            cam.transform.position = new Vector3((30 > limitRight.position.x ? limitRight.position.x : 30), 0, -10);
        }
        else if (levelDepth >= 11 && levelDepth < 15)
        {
            cam.transform.position = new Vector3((45 > limitRight.position.x ? limitRight.position.x : 45), 0, -10);
        }
        else if (levelDepth >= 15)
        {
            cam.transform.position = new Vector3((60 > limitRight.position.x ? limitRight.position.x : 60), 0, -10);
        }
        else
        {
            cam.transform.position = new Vector3(0, 0, -10);
        }
        yield return null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if(GameController.instance.gameState.gameDepth == 4)
        {
            return;
        }
        if (!GameController.instance.occupied)
        {
            initialPosition = cam.ScreenToWorldPoint(eventData.position);
        }

    }
    public void OnDrag(PointerEventData data)
    {
        if(GameController.instance.gameState.gameDepth == 4)
        {
            return;
        }
        if (!GameController.instance.occupied)
        {
            // World-space offset between the pointer now and the point sampled at the last
            // accepted move.
            Vector3 diff = cam.ScreenToWorldPoint(data.position) - initialPosition;

            // Negating x makes the camera move opposite to the drag; y and z are dropped, so
            // panning is horizontal only.
            diff = new Vector3(-diff.x, 0, 0);
            // A move that would cross either limit is skipped entirely rather than clamped.
            if ((transform.position + diff).x >= limitLeft.position.x && (transform.position + diff).x <= limitRight.position.x)
            {
                cam.transform.Translate(diff, Space.World);
                // Re-samples after moving, because the same screen point now maps to a different
                // world point.
                initialPosition = cam.ScreenToWorldPoint(data.position);
            }
        }

    }
}
