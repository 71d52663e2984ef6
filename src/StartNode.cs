/*
 * A start node on the map that loads its sprites when it starts and whose event methods yield once
 * without doing anything else.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StartNode : Node
{
    public List<(string, Character)> cardCharas;
    public List<Toggle> upgradeButtons;
    public List<CardVisual> visualUpgrades;
    public Button button;

    private void Start()
    {
        // Appends three identical "Start" sprites, then a fourth fetched with argument 3;
        // sprites[0] is displayed.
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Start"));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Start"));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Start"));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Start", 3));
        spriteRenderer.sprite = sprites[0];
    }

    public override void StartEvent()
    {
        
    }

    /// <summary>
    /// The mystery flag is ignored, and this coroutine and Event each yield null once and end.
    /// </summary>
    public override IEnumerator GenerateEvent(bool mystery)
    {
        yield return null;
    }

    public override IEnumerator Event()
    {
        yield return null;
    }
}
