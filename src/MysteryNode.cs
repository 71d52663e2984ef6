/*
 * Picks the hidden content of a mystery node by a weighted random draw at generation time. It adds
 * the matching node component to the same GameObject and generates that node with the mystery flag
 * set. Starting this node is then forwarded to the hidden node.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class MysteryNode : Node {
    /// <summary>
    /// The weights total 185, so each chance is its weight over 185; Battle is 100/185, about 54%,
    /// and UpgradeShop is 10/185, about 5%.
    /// </summary>
    private static Dictionary<MysteryEvent, int> weigthedEvents = new Dictionary<MysteryEvent, int>() {
        {MysteryEvent.Battle, 100},
        {MysteryEvent.Chest, 35},
        {MysteryEvent.Shop, 20},
        {MysteryEvent.UpgradeShop, 10},
        {MysteryEvent.Camp, 20},
    };

    public MysteryEvent evenement;

    public Node n;

    private void Start() {
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 0));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 1));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 2));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 3));
        spriteRenderer.sprite = sprites[0];
    }

    public override void StartEvent() {
        n.StartEvent();
    }

    public override IEnumerator GenerateEvent(bool mystery) {
        evenement = MysteryEvent.Camp;

        // Values and ElementAt enumerate the dictionary in the same order, so index i in weights
        // names the same event as ElementAt(i).
        int[] weights = weigthedEvents.Values.ToArray();
        // The draw is in [0, 185). For example, 120 minus Battle's 100 leaves 20, and minus
        // Chest's 35 leaves -15, below zero, so Chest is chosen.
        int randomNumber = UnityEngine.Random.Range(0, weights.Sum());

        for (int i = 0; i < weights.Length; i++) {
            randomNumber -= weights[i];

            if (randomNumber < 0) {
                evenement = weigthedEvents.ElementAt(i).Key;
                break;
            }
        }

        n = null;
        switch (evenement) {
            case MysteryEvent.Chest:
                n = this.gameObject.AddComponent<ChestNode>();
                break;
            case MysteryEvent.Battle:
                n = this.gameObject.AddComponent<BattleNode>();
                break;
            case MysteryEvent.Shop:
                n = this.gameObject.AddComponent<ShopNode>();
                break;
            case MysteryEvent.UpgradeShop:
                n = this.gameObject.AddComponent<UpgradeShopNode>();
                break;
            case MysteryEvent.Camp:
                n = this.gameObject.AddComponent<CampNode>();
                break;
            default:
                n = this.gameObject.AddComponent<ChestNode>();
                break;
        }

        // The hidden node receives true, which ChestNode uses to keep mystery sprites, and it
        // binds its own panel that StartEvent will show.
        yield return StartCoroutine(n?.GenerateEvent(true));
        yield return null;
    }
}
