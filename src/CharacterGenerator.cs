/*
 * Builds weighted spawn tables from Addressables-labelled enemy and boss prefabs, picks a prefab
 * name by weighted random choice, then loads the prefab with that name as its address and hands it
 * to a callback. CountCharacters must finish before any Generate method, since the pickers read
 * the tables it fills. Enemy weights are per depth, indexed by gameDepth minus one; boss weights
 * use only their first entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using static UnityEngine.AddressableAssets.Addressables;
using UnityEngine.ResourceManagement.AsyncOperations;
public class CharacterGenerator : MonoBehaviour
{
    public static CharacterGenerator instance;
    public GameObject characterPrefab;
    /// <summary>
    /// Keyed by prefab name, which later serves as the Addressables key when loading, so each
    /// prefab name must match its address.
    /// </summary>
    public Dictionary<string, List<int>> charactersID;
    public Dictionary<string, List<int>> flyingCharactersID;
    public Dictionary<string, int> bossCharactersID;
    void Awake()
    {
        instance = this;
        charactersID = new Dictionary<string, List<int>>();
        flyingCharactersID = new Dictionary<string, List<int>>();
        bossCharactersID = new Dictionary<string, int>();
    }
    public IEnumerator CountCharacters()
    {
        var handle = LoadAssetsAsync<GameObject>(
            "EnemyCharacters",
            chara =>
            {
                EnemyCharacter enemyChara = chara.GetComponent<EnemyCharacter>();
                // A character flagged both flying and grounded enters both tables; one with
                // neither flag enters none.
                if (enemyChara.flying)
                {
                    flyingCharactersID[enemyChara.name] = enemyChara.weights;
                }
                if (enemyChara.grounded)
                {
                    charactersID[enemyChara.name] = enemyChara.weights;
                }
            }
        );
        yield return handle;
        Release(handle);
        handle = LoadAssetsAsync<GameObject>(
            "BossCharacters",
            chara =>
            {
                EnemyCharacter bossChara = chara.GetComponent<EnemyCharacter>();
                bossCharactersID[bossChara.name] = bossChara.weights[0];
            }
        );
        yield return handle;
        Release(handle);
    }
    public IEnumerator GenerateRandomCharacter(Action<GameObject> c)
    {
        yield return StartCoroutine(LoadCharacterPrivate(GetRandomCharacter(), c));
    }
    public IEnumerator GenerateRandomFlyingCharacter(Action<GameObject> c)
    {
        yield return StartCoroutine(
            LoadCharacterPrivate(GetRandomFlyingCharacter(), c)
        );
    }
    /// <summary>
    /// Rebuilds the boss table sorted by random keys, changing the order that GetRandomBoss walks.
    /// </summary>
    public void RandomizeBossWeight()
    {
        bossCharactersID = bossCharactersID
            .OrderBy(x => UnityEngine.Random.Range(0, 2000000000))
            .ToDictionary(item => item.Key, item => item.Value);
    }
    /// <summary>
    /// Weighted pick: with depth weights 3, 5, 2 the roll is 0 to 9; a roll of 6 passes the first
    /// entry (6-3=3) and stops at the second (3-5&lt;0). If every weight is 0 the roll is 0, no
    /// entry goes negative and the first key is returned; an empty table returns null.
    /// </summary>
    string GetRandomCharacter()
    {
        int[] weights = new int[charactersID.Count()];
        int i = 0;
        foreach (List<int> ints in charactersID.Values)
        {
            // gameDepth starts at 1, so each weights list needs an entry for every reachable
            // depth.
            weights[i] = ints[GameController.instance.gameState.gameDepth - 1];
            i++;
        }
        int random = UnityEngine.Random.Range(0, weights.Sum());
        for (int j = 0; j < weights.Length; j++)
        {
            random -= weights[j];
            if (random < 0)
            {
                return charactersID.ElementAt(j).Key;
            }
        }
        return charactersID.FirstOrDefault().Key;
    }
    string GetRandomFlyingCharacter()
    {
        int[] weights = new int[flyingCharactersID.Count()];
        int i = 0;
        foreach (List<int> ints in flyingCharactersID.Values)
        {
            weights[i] = ints[GameController.instance.gameState.gameDepth - 1];
            i++;
        }
        int random = UnityEngine.Random.Range(0, weights.Sum());
        for (int j = 0; j < weights.Length; j++)
        {
            random -= weights[j];
            if (random < 0)
            {
                return flyingCharactersID.ElementAt(j).Key;
            }
        }
        return flyingCharactersID.FirstOrDefault().Key;
    }
    string GetRandomBoss()
    {
        RandomizeBossWeight();
        int[] weights = bossCharactersID.Values.ToArray();
        int random = UnityEngine.Random.Range(0, weights.Sum());
        for (int j = 0; j < weights.Length; j++)
        {
            random -= weights[j];
            if (random < 0)
            {
                return bossCharactersID.ElementAt(j).Key;
            }
        }
        return bossCharactersID.FirstOrDefault().Key;
    }
    public IEnumerator GenerateRandomBossCharacter(Action<GameObject> c)
    {
        yield return StartCoroutine(LoadCharacterPrivate(GetRandomBoss(), c));
    }
    public IEnumerator LoadCharacter(string charaID, Action<GameObject> chara)
    {
        yield return StartCoroutine(LoadCharacterPrivate(charaID, chara));
    }
    /// <summary>
    /// The callback runs only when the load succeeds; on failure the caller is never called back.
    /// </summary>
    IEnumerator LoadCharacterPrivate(string charaID, Action<GameObject> chara)
    {
        var tmp = LoadAssetAsync<GameObject>(charaID);
        yield return tmp;
        if (tmp.Status == AsyncOperationStatus.Succeeded)
        {
            chara(tmp.Result);
        }
    }
    /// <summary>
    /// Instantiates the blank character prefab as a child of the given transform and passes it on
    /// at once, without waiting.
    /// </summary>
    public void CreateEmptyCharacterGameObject(Transform transform, Action<GameObject> chara)
    {
        chara(Instantiate(characterPrefab, transform));
    }
    /// <summary>
    /// Calls charaAction once per prefab labelled Characters as each finishes loading.
    /// </summary>
    public IEnumerator LoadAllPlayableCharacters(Action<GameObject> charaAction)
    {
        var tmp = LoadAssetsAsync<GameObject>(
            "Characters",
            chara =>
            {
                charaAction(chara);
            }
        );
        yield return tmp;
    }
}
