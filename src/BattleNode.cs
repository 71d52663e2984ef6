/*
 * Map node that, when generated, rolls a Battle whose integer argument depends on hard mode, the
 * run's game depth and, in hard mode, how far along the map the node sits. When entered, it shows
 * the battle loading screen and hands that stored battle to the battle controller, so
 * GenerateEvent must run before Event. Start loads either the mystery or the battle sprite set and
 * shows the first of the four.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

public class BattleNode : Node
{
    public Battle battle;

    void Start()
    {
        // The mystery flag only changes which four sprites are loaded; the battle rolled in
        // GenerateEvent does not depend on it.
        if (mystery)
        {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 3));
        }
        else
        {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Battle", 0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Battle", 1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Battle", 2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Battle", 3));
        }
        spriteRenderer.sprite = sprites[0];
    }

    public override IEnumerator GenerateEvent(bool mystery)
    {
        this.mystery = mystery;
        panel = GameObject.Find("FrontCanvas").transform.Find("Battle").gameObject;

        if(GameController.instance.gameState.hardMode)
        {
            switch (GameController.instance.gameState.gameDepth)
            {
                case 1:
                    // Level.nodes holds one entry per column, so a map with 11 columns gives 11 /
                    // 2 = 5, and columns 0 to 4 get the smaller roll. Integer Random.Range
                    // excludes its upper bound, so (1, 3) yields 1 or 2.
                    if (nodeDepth < LevelGenerator.instance.level.nodes.Count() / 2)
                    {
                        battle = new Battle(UnityEngine.Random.Range(1, 3));
                    }
                    else
                    {
                        battle = new Battle(UnityEngine.Random.Range(2, 4));
                    }
                    break;
                case 2:
                    if (nodeDepth < LevelGenerator.instance.level.nodes.Count() / 2)
                    {
                        battle = new Battle(UnityEngine.Random.Range(2, 4));
                    }
                    else
                    {
                        battle = new Battle(UnityEngine.Random.Range(2, 5));
                    }
                    break;
                case 3:
                    // At depth 3 in hard mode the node's position on the map is ignored, and the
                    // roll is 3 or 4.
                    battle = new Battle(UnityEngine.Random.Range(3, 5));
                    break;
                default:
                    battle = new Battle(UnityEngine.Random.Range(2, 5));
                    break;
            }
        } else
        {
            switch (GameController.instance.gameState.gameDepth)
            {
                case 1:
                    battle = new Battle(UnityEngine.Random.Range(1, 3));
                    break;
                case 2:
                    battle = new Battle(UnityEngine.Random.Range(2, 4));
                    break;
                case 3:
                    battle = new Battle(UnityEngine.Random.Range(2, 5));
                    break;
                default:
                    battle = new Battle(UnityEngine.Random.Range(2, 4));
                    break;
            }
        }
        yield return null;
    }

    public override IEnumerator Event()
    {
        LoadingController.instance.LoadBattle();
        // StartBattle is only called after this half-second pause that follows the loading call.
        yield return new WaitForSeconds(0.5f);
        BattleController.instance.StartBattle(battle, false);
        yield return null;
    }
}
