/*
 * Boss map node that creates a BossBattle with argument 0 when generated and, when entered, starts
 * it after the half-second battle loading pause.
 */
using System.Collections;
using UnityEngine;

public class BossNode : Node
{
    public BossBattle battle;

    void Start()
    {
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Boss", 0));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Boss", 1));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Boss", 2));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("Boss", 3));

        spriteRenderer.sprite = sprites[0];
    }

    public override IEnumerator GenerateEvent(bool mystery)
    {
        panel = GameObject.Find("FrontCanvas").transform.Find("Battle").gameObject;
        battle = new BossBattle(0);

        yield return null;
    }

    public override IEnumerator Event()
    {
        LoadingController.instance.LoadBattle();
        yield return new WaitForSeconds(0.5f);
        // Only a node tagged NodeID.BossNode, as LevelGenerator tags the last node at game depth
        // 4, uses the boss controller; any other goes through the regular battle controller with
        // true.
        if(nodeID == NodeID.BossNode)
        {
            BossBattleController.instance.StartBattle(battle, false);
        }
        else
        {
            BattleController.instance.StartBattle(battle, true);
        }
        yield return null;
    }
}
