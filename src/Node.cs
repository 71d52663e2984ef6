/*
 * Base class for every map node. It holds the node's depth and height, its links to the nodes
 * before and after it, four sprite states, and pointer handling that moves the player here when
 * the node is clickable. Subclasses fill sprites in Start, override GenerateEvent to prepare their
 * panel and override Event to run it; StartEvent shows the panel and then runs Event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Node : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {
    public NodeID nodeID;

    public int nodeDepth;
    public int nodeHeight;

    public bool mystery;

    public List<Node> next;
    public List<Node> before;

    public bool clickable;

    /// <summary>
    /// Four entries by convention: 0 idle or left, 1 clickable, 2 hovered, 3 current. Each
    /// subclass's Start fills them, and every sprite setter here indexes into them.
    /// </summary>
    public List<Sprite> sprites;
    public SpriteRenderer spriteRenderer;
    public BoxCollider2D boxCollider;

    public GameObject panel;

    /// <summary>Settings listener that GenerateEvent adds for the panel's texts; removed when the node is destroyed.</summary>
    public UnityAction settingsListener;

    private void Awake() {
        this.next = new List<Node>();
        this.before = new List<Node>();
        sprites = new List<Sprite>();
        // Only the child named "Sprite" is used for both the renderer and the collider; if none
        // exists, these stay null.
        spriteRenderer = GetComponentsInChildren<SpriteRenderer>().Where(x => x.gameObject.name == "Sprite").FirstOrDefault();
        boxCollider = GetComponentsInChildren<BoxCollider2D>().Where(x => x.gameObject.name == "Sprite").FirstOrDefault();
    }

    /// <summary>
    /// Drops the panel text listener so a destroyed node is not called on later settings changes.
    /// </summary>
    private void OnDestroy() {
        if (settingsListener != null) {
            SettingsController.instance.settingsChanged.RemoveListener(settingsListener);
        }
    }

    public virtual void StartEvent() {
        panel.SetActive(true);
        StartCoroutine(Event());
    }

    public void OnPointerDown(PointerEventData pointerEventData) {
        // Input is ignored while GameController reports itself occupied, even on a clickable node.
        if (clickable && !GameController.instance.occupied) {
            StartCoroutine(PlayerController.instance.MoveToNode(this));
            this.spriteRenderer.sprite = this.sprites[3];
        }
    }
    public void OnPointerEnter(PointerEventData pointerEventData) {
        if (clickable && !GameController.instance.occupied) {
            this.spriteRenderer.sprite = this.sprites[2];
        }
    }
    public void OnPointerExit(PointerEventData pointerEventData) {
        if (clickable && !GameController.instance.occupied) {
            this.spriteRenderer.sprite = this.sprites[1];
        }
    }

    /// <summary>
    /// Disabling the collider also stops the pointer handlers from firing for this node.
    /// </summary>
    public void NotClickable() {
        clickable = false;
        boxCollider.enabled = false;
        spriteRenderer.sprite = sprites[0];
    }

    public void Clickable() {
        clickable = true;
        boxCollider.enabled = true;
        spriteRenderer.sprite = sprites[1];
    }

    public void MoveToNode() {
        this.spriteRenderer.sprite = this.sprites[3];
    }

    public void LeaveNode() {
        this.spriteRenderer.sprite = this.sprites[0];
    }

    public virtual IEnumerator GenerateEvent(bool mystery) {
        yield return null;
    }

    public virtual IEnumerator Event() {
        yield return null;
    }


    /// <summary>
    /// Links both directions, so next and before always stay mirrored when edges are added through
    /// this method.
    /// </summary>
    public void AddNext(Node node) {
        this.next.Add(node);
        node.before.Add(this);
    }
}
