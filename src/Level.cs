using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Level class
/// </summary>
[Serializable]
public class Level
{
    /// <summary>
    /// The first node of the level
    /// </summary>
    public Node firstNode;
    /// <summary>
    /// All nodes of the level with as keys the depth of the levels
    /// </summary>
    public Dictionary<int, List<Node>> nodes;

    /// <summary>
    /// Init dictionary
    /// </summary>
    public Level()
    {
        //need to be init
        nodes = new Dictionary<int, List<Node>>();
    }
    /// <summary>
    /// Called when level is re set, so that it reinit list
    /// </summary>
    public void Reset()
    {
        // The same dictionary is cleared rather than replaced, so any reference to it held
        // elsewhere stays valid.
        nodes.Clear();
        firstNode = null;
    }
}
