/*
 * Builds the map for one game depth as columns of nodes in level.nodes, keyed by column index,
 * with the start node in column 0 and, except at depth 4, an end node in column depth.
 * CreateNewLevel clears the old map, sizes the grid from game depth and hard mode, fills the
 * middle columns through NodeGenerator, links neighbouring columns with AddNext, lays nodes out,
 * draws a path sprite per link and then runs GeneratesEvents. Depth 4 instead builds a fixed
 * start, camp, shop and boss chain. The offset and difference fields are the layout cursor shared
 * by both branches.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; BattleNode reads instance.level through it.
    /// </summary>
    public static LevelGenerator instance;

    public GameObject nodePrefab;
    public GameObject pathPrefab;

    public Transform levelTransform;

    public SpriteRenderer levelBackground;
    public List<Sprite> sprites;

    public Level level;

    public int gameDepth;
    /// <summary>
    /// Key of the end column; middle columns are 1 to depth - 1, so the map has depth + 1 columns.
    /// </summary>
    public int depth;
    /// <summary>
    /// Upper bound on nodes per middle column: each middle column gets 2 to height nodes.
    /// </summary>
    public int height;
    public float offsetX;
    public float offsetY;
    public float differenceX;
    public float differenceY;

    void Awake()
    {
        instance = this;
        level = new Level();
    }

    public IEnumerator CreateNewLevel(int gameDepth)
    {
        yield return null;

        this.gameDepth = gameDepth;
        
        // offsetX has to be reset here because the previous layout leaves it one step past that
        // map's last column.
        offsetX = -7f;
        level.Reset();
        NodeGenerator.instance.ResetGenerator();

        // Children are collected first and destroyed in a second loop so the child list is not
        // changed while it is being enumerated; the background is kept.
        List<Transform> toDestroy = new List<Transform>();
        foreach (Transform child in levelTransform)
        {
            if (child != levelBackground.gameObject.transform)
            {
                toDestroy.Add(child);
            }
        }
        foreach (Transform child in toDestroy)
        {
            Destroy(child.gameObject);
        }
        // Integer Random.Range excludes its upper bound, so, for example, easy depth 1 gives depth
        // 8 to 10 and hard depth 3 gives 14 to 20.
        switch (gameDepth)
        {
            case 1:
                if (GameController.instance.gameState.hardMode)
                {
                    height = 3;
                    depth = UnityEngine.Random.Range(10, 15);
                }
                else
                {
                    height = 3;
                    depth = UnityEngine.Random.Range(8, 11);
                }
                break;
            case 2:
                if (GameController.instance.gameState.hardMode)
                {
                    height = 4;
                    depth = UnityEngine.Random.Range(12, 17);
                }
                else
                {
                    height = 3;
                    depth = UnityEngine.Random.Range(9, 12);
                }
                break;
            case 3:
                if (GameController.instance.gameState.hardMode)
                {
                    height = 4;
                    depth = UnityEngine.Random.Range(14, 21);
                }
                else
                {
                    height = 4;
                    depth = UnityEngine.Random.Range(10, 14);
                }
                break;
            case 4:
                // Depth 4 builds one node per column and returns before the random generation
                // below.
                GameObject startGameObject = Instantiate(nodePrefab, levelTransform);
                level.firstNode = startGameObject.AddComponent<StartNode>();

                GameObject campGameObject = Instantiate(nodePrefab, levelTransform);
                CampNode campNode = campGameObject.AddComponent<CampNode>();

                GameObject shopGameObject = Instantiate(nodePrefab, levelTransform);
                ShopNode shopNode = shopGameObject.AddComponent<ShopNode>();

                GameObject bossGameObject = Instantiate(nodePrefab, levelTransform);
                BossNode bossNode = bossGameObject.AddComponent<BossNode>();
                bossNode.nodeID = NodeID.BossNode;

                level.nodes[0] = new List<Node>() { level.firstNode };
                level.nodes[1] = new List<Node>() { campNode };
                level.nodes[2] = new List<Node>() { shopNode };
                level.nodes[3] = new List<Node>() { bossNode };

                level.firstNode.AddNext(campNode);
                campNode.AddNext(shopNode);
                shopNode.AddNext(bossNode);

                foreach (KeyValuePair<int, List<Node>> pair in level.nodes)
                {
                    // Each column has a single node at y = 0, so the columns land at x = -7, -3, 1
                    // and 5.
                    differenceX = 4f;
                    differenceY = 3f;
                    offsetY = 0;

                    int i = 0;
                    foreach (Node node in pair.Value)
                    {
                        node.gameObject.transform.position = new Vector3(offsetX, offsetY, 0f);
                        node.nodeDepth = pair.Key;
                        node.nodeHeight = i;
                        node.gameObject.name = node.nodeDepth + "-" + node.nodeHeight;

                        offsetY -= differenceY;
                        i++;
                    }

                    offsetX += differenceX;
                }

                levelBackground.sprite = sprites[gameDepth - 1];
                levelBackground.gameObject.transform.position = new Vector3(0f, 0f, 0f);

                foreach (KeyValuePair<int, List<Node>> pair in level.nodes)
                {
                    // The start column is skipped and each link is drawn from the later stop back
                    // to the stop before it, through its before list, so every link is
                    // drawn exactly once.
                    if (!pair.Value.Contains(level.firstNode))
                    {
                        foreach (Node node in pair.Value)
                        {
                            foreach (Node previous in node.before)
                            {
                                GameObject path = Instantiate(pathPrefab, levelTransform);
                                path.name = node.gameObject.name + " -> " + previous.gameObject.name;
                                path.transform.position = new Vector3((node.transform.position.x + previous.transform.position.x) / 2f,
                                    (node.transform.position.y + previous.transform.position.y) / 2f, 0f);
                                path.transform.rotation = Quaternion.Euler(0f, 0f,
                                    (float)(180d / Math.PI * Math.Atan((previous.transform.position.y - node.transform.position.y) /
                                         (previous.transform.position.x - node.transform.position.x))));
                            }
                        }
                    }
                }

                // The boss's only predecessor is the shop, so the camera's right limit sits on the
                // shop.
                CameraController.instance.limitRight.position = bossNode.before[0].transform.position;

                yield return StartCoroutine(GeneratesEvents());
                yield break;
            default:
                height = 3;
                depth = UnityEngine.Random.Range(7, 9);
                break;
        }

        GameObject startNode = Instantiate(nodePrefab, levelTransform);
        GameObject endNode = Instantiate(nodePrefab, levelTransform);

        level.firstNode = startNode.AddComponent<StartNode>();
        EndNode end = endNode.AddComponent<EndNode>();

        for (int i = 0; i < depth; i++)
        {
            level.nodes[i] = new List<Node>();
        }

        level.nodes[0] = new List<Node>() { level.firstNode };
        level.nodes[depth] = new List<Node>() { end };

        // nbCols is 1 to height - 1 and the inner loop runs nbCols + 1 times, so with height 3 a
        // column gets 2 or 3 nodes, and with height 4 it gets 2 to 4.
        for (int i = 1; i < depth; i++)
        {
            int nbCols = UnityEngine.Random.Range(1, height);
            for (int j = 0; j <= nbCols; j++)
            {
                GameObject obj = Instantiate(nodePrefab, levelTransform);
                Node node = NodeGenerator.instance.CreateNode(obj, i);
                level.nodes[i].Add(node);
            }
        }

        // The start links to every node of column 1 and every node of the last middle column links
        // to the end, which is why the loop below skips those columns.
        foreach (Node node in level.nodes[1])
        {
            level.firstNode.AddNext(node);
        }

        foreach (Node node in level.nodes[depth - 1])
        {
            node.AddNext(end);
        }

        // Links only go to the next column, and start links only reach column 1, so the before
        // checks below on column key + 1 see only links made from this column.
        foreach (KeyValuePair<int, List<Node>> pair in level.nodes)
        {
            if (pair.Key != 0 && pair.Key != depth - 1 && pair.Key != depth)
            {
                // Equal sizes link straight across by index, e.g. 3 to 3 gives 0 to 0, 1 to 1 and
                // 2 to 2.
                if (pair.Value.Count == level.nodes[pair.Key + 1].Count)
                {
                    for (int i = 0; i < pair.Value.Count; i++)
                    {
                        pair.Value[i].AddNext(level.nodes[pair.Key + 1][i]);
                    }
                }
                else if (pair.Value.Count > level.nodes[pair.Key + 1].Count)
                {
                    // When the column narrows, its outer nodes take the outer targets; inner nodes
                    // are then kept between them, so no two links cross.
                    pair.Value[0].AddNext(level.nodes[pair.Key + 1][0]);
                    pair.Value[pair.Value.Count - 1].AddNext(level.nodes[pair.Key + 1][level.nodes[pair.Key + 1].Count - 1]);
                    // A next column of 2 means this one has 3 or 4 nodes: node 1 picks either
                    // target, and with 4 nodes, node 2 picks either if node 1 took target 0, or
                    // else also takes target 1.
                    if (level.nodes[pair.Key + 1].Count == 2)
                    {
                        int x = UnityEngine.Random.Range(0, 2);
                        pair.Value[1].AddNext(level.nodes[pair.Key + 1][x]);

                        if(pair.Value.Count == 4)
                        {
                            if(x == 0)
                            {
                                x = UnityEngine.Random.Range(0, 2);
                                pair.Value[2].AddNext(level.nodes[pair.Key + 1][x]);
                            } else
                            {
                                pair.Value[2].AddNext(level.nodes[pair.Key + 1][1]);
                            }
                        } 
                    } else
                    {                       
                        // Here 4 nodes narrow to 3: node 1 goes to target 0 or 1 and node 2 to
                        // target 1 or 2, and if target 1 got no link, node 1 or 2 is linked to it.
                        int x = UnityEngine.Random.Range(0, 2);
                        pair.Value[1].AddNext(level.nodes[pair.Key + 1][x]);
                        x = UnityEngine.Random.Range(1, 3);
                        pair.Value[2].AddNext(level.nodes[pair.Key + 1][x]);
                        if (!level.nodes[pair.Key + 1][1].before.Any())
                        {
                            x = UnityEngine.Random.Range(1, 3);
                            pair.Value[x].AddNext(level.nodes[pair.Key + 1][1]);
                        }
                    }
                }
                else
                {
                    // When the column widens, outer nodes take the outer targets, and the code
                    // below gives each inner target at least one incoming link.
                    pair.Value[0].AddNext(level.nodes[pair.Key + 1][0]);
                    pair.Value[pair.Value.Count - 1].AddNext(level.nodes[pair.Key + 1][level.nodes[pair.Key + 1].Count - 1]);
                    if (pair.Value.Count == 2)
                    {
                        // Two nodes widening to 3 or 4: in 1 of 10 rolls both link to target 1,
                        // otherwise one chosen at random does; with 4 targets node 1 also takes
                        // target 2.
                        if (UnityEngine.Random.Range(0, 10) == 0)
                        {
                            pair.Value[0].AddNext(level.nodes[pair.Key + 1][1]);
                            pair.Value[pair.Value.Count - 1].AddNext(level.nodes[pair.Key + 1][1]);
                        }
                        else
                        {
                            int x = UnityEngine.Random.Range(0, 2);
                            pair.Value[x].AddNext(level.nodes[pair.Key + 1][1]);
                        }

                        if (level.nodes[pair.Key + 1].Count == 4)
                        {
                            pair.Value[1].AddNext(level.nodes[pair.Key + 1][2]);
                        }  
                    }
                    else
                    {
                        // Three nodes widening to 4: node 1 takes targets 1 and 2 in 1 of 11
                        // rolls, target 1 in 5 (x = 1 to 5) and target 2 in the other 5.
                        int x = UnityEngine.Random.Range(0, 11);
                        if(x == 0)
                        {
                            pair.Value[1].AddNext(level.nodes[pair.Key + 1][1]);
                            pair.Value[1].AddNext(level.nodes[pair.Key + 1][2]);
                        }
                        else if(x > 0 && x <= 5)
                        {
                            pair.Value[1].AddNext(level.nodes[pair.Key + 1][1]);
                        } else
                        {
                            pair.Value[1].AddNext(level.nodes[pair.Key + 1][2]);
                        }

                        // An unlinked target 1 gets node 0; otherwise node 0 adds a second link in
                        // 1 of 5 rolls. Target 2 is handled the same way with node 2.
                        if(!level.nodes[pair.Key + 1][1].before.Any())
                        {
                            pair.Value[0].AddNext(level.nodes[pair.Key + 1][1]);
                        } else
                        {
                            x = UnityEngine.Random.Range(0, 5);
                            if (x == 0)
                            {
                                pair.Value[0].AddNext(level.nodes[pair.Key + 1][1]);
                            }
                        }

                        if (!level.nodes[pair.Key + 1][2].before.Any())
                        {
                            pair.Value[2].AddNext(level.nodes[pair.Key + 1][2]);
                        }
                        else
                        {
                            x = UnityEngine.Random.Range(0, 5);
                            if (x == 0)
                            {
                                pair.Value[2].AddNext(level.nodes[pair.Key + 1][2]);
                            }
                        }
                    }
                }
            }
        }

        // Each column starts at a y chosen by its size so it is centred on 0: 2 nodes sit at 1.5
        // and -1.5, 3 at 3, 0 and -3, and 4 at 3, 1, -1 and -3 with a step of 2.
        foreach (KeyValuePair<int, List<Node>> pair in level.nodes)
        {
            differenceX = 4f;
            differenceY = 3f;

            switch (pair.Value.Count)
            {
                case 1:
                    offsetY = 0;
                    break;
                case 2:
                    offsetY = 1.5f;
                    break;
                case 3:
                    offsetY = 3f;
                    break;
                case 4:
                    offsetY = 3f;
                    differenceY = 2f;
                    break;
                default:
                    offsetY = 0f;
                    break;

            }

            int i = 0;
            foreach (Node node in pair.Value)
            {
                node.gameObject.transform.position = new Vector3(offsetX, offsetY, 0f);
                node.nodeDepth = pair.Key;
                node.nodeHeight = i;
                node.gameObject.name = node.nodeDepth + "-" + node.nodeHeight;

                offsetY -= differenceY;
                i++;
            }

            offsetX += differenceX;
        }

        levelBackground.sprite = sprites[gameDepth - 1];
        // offsetX ends one step past the last column, so (offsetX - 11) / 2 is the midpoint of the
        // first and last columns; depth 8 gives offsetX 29 and x = 9, halfway between -7 and 25.
        levelBackground.gameObject.transform.position = new Vector3((offsetX - 11f) / 2, 0f, 0f);

        foreach (KeyValuePair<int, List<Node>> pair in level.nodes)
        {
            if (!pair.Value.Contains(level.firstNode))
            {
                foreach (Node node in pair.Value)
                {
                    foreach (Node previous in node.before)
                    {
                        // Each path sits at the link's midpoint, rotated by atan(dy / dx) in
                        // degrees; linked nodes are one column apart, so dx is -4. A node at (13,
                        // -3) after one at (9, 0) gives atan(3 / -4), about -36.9 degrees.
                        GameObject path = Instantiate(pathPrefab, levelTransform);
                        path.name = node.gameObject.name + " -> " + previous.gameObject.name;
                        path.transform.position = new Vector3((node.transform.position.x + previous.transform.position.x) / 2f,
                            (node.transform.position.y + previous.transform.position.y) / 2f, 0f);
                        path.transform.rotation = Quaternion.Euler(0f, 0f,
                            (float)(180d / Math.PI * Math.Atan((previous.transform.position.y - node.transform.position.y) /
                                 (previous.transform.position.x - node.transform.position.x))));
                    }
                }
            }
        }

        // The camera's right limit goes to the first node recorded in the end node's before list,
        // which is in the last middle column.
        CameraController.instance.limitRight.position = end.before[0].transform.position;

        // Events are generated only after linking and layout, so nodeDepth, which BattleNode
        // reads, is already set.
        yield return StartCoroutine(GeneratesEvents());
    }

    IEnumerator GeneratesEvents()
    {
        // Dictionary and lists are copied with ToList before iterating, and each node's
        // GenerateEvent finishes before the next starts.
        foreach (KeyValuePair<int, List<Node>> pair in level.nodes.ToList())
        {
            foreach (Node node in pair.Value.ToList())
            {
                yield return StartCoroutine(node.GenerateEvent(false));
            }
        }

        yield return null;
    }
}
