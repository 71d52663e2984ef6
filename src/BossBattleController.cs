/*
 * Sets up and tears down a boss fight. StartBattle shows the battle UI and wires the three
 * buttons. It spawns a scene object for each player character through the character generator and
 * instantiates each boss prefab listed in the battle. It then swaps the battle's enemy list for
 * the spawned Character components before starting the hand and the battle. EndBattle unhooks the
 * buttons, destroys the player objects, hides the UI and starts the victory screen. Awake creates
 * the lists that StartBattle fills, so it must run first.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BossBattleController : GenericBattleController
{
    /// <summary>
    /// Assigned in Awake, so it points at whichever controller woke last.
    /// </summary>
    public static BossBattleController instance;
    void Awake()
    {
        instance = this;
        players = new List<CharacterInteraction>();
        enemies = new List<CharacterInteraction>();
        discards = new List<SerializableCard>();
        discardsCI = new List<CardInteraction>();
        tmpListener = new List<UnityAction>();
    }
    public override void LoadListener()
    {       
        // On every settings change, each player character re-raises its status event and the three
        // button labels reload their text.
        SettingsController.instance.settingsChanged.AddListener(() =>
        {
            foreach (Character c in PlayerController.instance.characters)
            {
                c.statusChangeEvent.Invoke();
            }
            endTurnText.ReloadText();
            cancelDiscardText.ReloadText();
            confirmDiscardText.ReloadText();
        });
    }
    public override void StartBattle(GenericBattle b, bool bossBattle)
    {
        GameController.instance.battleController = this;

        tmpListener.Clear();

        battleCanvas.SetActive(true);

        playerGroup.gameObject.SetActive(true);
        enemyGroup.gameObject.SetActive(true);
        board.gameObject.SetActive(true);

        // Integer Random.Range excludes the upper bound, so the index stays within 0..Count-1.
        // This draw also advances Unity's global random state, which GameController saves and
        // restores.
        battleBackground.sprite = battleBackgrounds[Random.Range(0, battleBackgrounds.Count())];
        battleBackground.gameObject.SetActive(true);

        endTurnButton.gameObject.SetActive(true);
        endTurnButton.onClick.AddListener(EndPlayerPhase);
        confirmDiscardButton.onClick.AddListener(UseCard);
        cancelDiscardButton.onClick.AddListener(NoInteraction);
        battle = b;
        // i picks the slot in playerPositions. It is incremented inside the callback, so slots are
        // handed out in the order the callbacks run.
        int i = 0;
        foreach (Character c in PlayerController.instance.characters)
        {


            CharacterGenerator.instance.CreateEmptyCharacterGameObject(battleTransform, (gameObject) =>
            {
                gameObject.transform.localPosition = playerPositions[i].localPosition;
                CharacterInteraction charInter = gameObject.GetComponentInChildren<CharacterInteraction>();
                charInter.SetCharacter(c, charInter.gameObject.GetComponent<SpriteRenderer>());
                players.Add(charInter);
                c.charInteraction = charInter;
                gameObject.GetComponent<CharacterStatus>().SetUp(c, 0);

                i++;
            });
        }



        List<Character> enemiesTmp = new List<Character>();
        // For each enemy ID, counts the copies after the first: the first occurrence stores 0 and
        // each later one adds 1. For example, three enemies with ID "a" leave dic["a"] at 2.
        Dictionary<string, int> dic = new Dictionary<string, int>();
        foreach(var e in battle.enemies)
        {
            if(dic.Keys.Contains(e.ID))
            {
                dic[e.ID]++;
            }
            else
            {
                dic[e.ID] = 0;
            }
        }
        i = 0;
        foreach (BossCharacter bossEnemy in battle.enemies)
        {

            GameObject go = Instantiate(bossEnemy.gameObject, battleTransform);
            go.transform.localPosition = bossEnemy.position;
            Character c = go.GetComponent<Character>();
            CharacterInteraction charInter = go.GetComponentInChildren<CharacterInteraction>();
            charInter.SetCharacter(c, charInter.gameObject.GetComponent<SpriteRenderer>());
            enemies.Add(charInter);
            c.charInteraction = charInter;
            c.Scale();
            // When an enemy dies, the battle is told, and the enemy leaves the enemy group, the
            // board and the enemies list. Its object is destroyed here only during the player's
            // turn.
            c.deathEvent.AddListener(() =>
            {
                battle.DefeatedEnemy(c);
                enemyGroup.RemoveCharacter(charInter.interactableSr);
                board.RemoveCharacter(charInter.interactableSr);
                enemies.Remove(charInter);
                if (battle.playerTurn)
                { 
                    Destroy(go); 
                }
                
            });
            
            // Passes the remaining count and then decrements it, so duplicates get descending
            // numbers. With three copies of one ID, they receive 2, 1, then 0.
            go.GetComponent<CharacterStatus>().SetUp(c, dic[bossEnemy.ID]);
            dic[bossEnemy.ID]--;

            enemiesTmp.Add(c);

        }
        // From here on, battle.enemies holds the spawned Character components rather than the ones
        // it was built with.
        battle.enemies.Clear();
        battle.enemies.AddRange(enemiesTmp);

        // Hand and battle start only after battle.enemies holds the spawned enemies.
        HandController.instance.StartBattle();
        
        battle.StartBattle();
        dic.Clear();
        playerGroup.SetCharacters(players);
        enemyGroup.SetCharacters(enemies);


        // The board gets one combined list, with players first and then enemies.
        var characs = players.ToList();
        characs.AddRange(enemies.ToList());
        board.SetCharacters(characs);
        NoInteraction();

        LoadingController.instance.StopBattleLoad();

    }
    public override void EndBattle()
    {
        // Flags the game as over and saves before any tear-down.
        GameController.instance.DoGameEnd();
        endTurnButton.onClick.RemoveAllListeners();
        confirmDiscardButton.onClick.RemoveAllListeners();
        cancelDiscardButton.onClick.RemoveAllListeners();

        endTurnButton.interactable = false;
        confirmDiscardButton.interactable = false;
        cancelDiscardButton.interactable = false;

        foreach (CharacterInteraction c in players)
        {
            // CharacterInteraction sits on a child, so destroying its parent removes the whole
            // player character object.
            Destroy(c.transform.parent.gameObject);
        }

        HandController.instance.EndBattle();

        players.Clear();
        enemies.Clear();

        playerGroup.gameObject.SetActive(false);
        enemyGroup.gameObject.SetActive(false);
        board.gameObject.SetActive(false);

        battleCanvas.SetActive(false);
        StartCoroutine(EndGameController.instance.Victory());
    }
}
