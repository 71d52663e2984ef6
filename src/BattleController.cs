/*
 * Runs one battle from setup to rewards. StartBattle spawns the party and the enemies, places each
 * enemy and links its death to the battle, board and groups, then hands control to the hand and
 * the battle. EndBattle tears the fight down, pays gold and experience, and opens the reward
 * panel. The reward panel then runs LevelRewards and/or CardRewards as coroutines. LeaveNode, and
 * for boss battles NextReward first, close it. The leave button's temporary listeners, tracked in
 * tmpListener, must be removed by ResultBattle before the next StartBattle clears that list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//This class manage the battles of the game.
public class BattleController : GenericBattleController
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened controller.
    /// </summary>
    public static BattleController instance;

    public GameObject rewardPanel; //Panel reward at the end of a battle
    public GameObject cardRewardPanel; //Position of the card

    public Button leaveNodeButton; //Button to close rewardPanel
    /// <summary>
    /// Holds the result of AddExperience from EndBattle; LeaveNode reads it to decide whether the
    /// character reward panels still need End.
    /// </summary>
    public bool levelUp; //Manage the result after the battle

    public List<CharacterRewardPanel> characterPanels;
    public Text goldsText;        //UI for the Gold
    /// <summary>
    /// Boss battles pay a fixed 50; other battles pay a random amount scaled by enemy count (see
    /// EndBattle).
    /// </summary>
    public int nbGold;            //Total of golds obtained

    /// <summary>
    /// Each card reward's toggle mapped to its card; ResultBattle reads the toggle's selected
    /// character only at leave time, so the last choice made is the one that receives the card.
    /// </summary>
    public Dictionary<RewardToggleManager, SerializableCard> results; //Result of the card battle
    public List<SerializableCard> cards; //List of the SerializableCard obtained in the reward panel

    public AdaptativeText leaveNodeButtonText; //Allow to see what's written

    /// <summary>
    /// Set by StartBattle and read in EndBattle to choose between the boss and the regular reward
    /// flow.
    /// </summary>
    public bool bossBattle;
    public Button nextRewardButton;
    /// <summary>
    /// How many cards CardRewards generates: 1 to 3 after a normal battle, always 3 when NextReward
    /// starts it.
    /// </summary>
    public int reward;

    /// <summary>
    /// Needs at least two entries whenever a single enemy is centred, since the midpoint of entries
    /// 0 and 1 is used.
    /// </summary>
    public List<Transform> groundEnemiesPositions; //Different positions of the enemies on the ground
    public List<Transform> flyingEnemiesPositions; //Different positions of the enemies in the sky

    private void Awake()
    {
        // The base-class lists are created here, once per controller; StartBattle only clears some
        // of them and EndBattle clears players and enemies.
        instance = this;
        players = new List<CharacterInteraction>();
        enemies = new List<CharacterInteraction>();
        discards = new List<SerializableCard>();
        discardsCI = new List<CardInteraction>();
        tmpListener = new List<UnityAction>();
        cards = new List<SerializableCard>();
        results = new Dictionary<RewardToggleManager, SerializableCard>();
        // Panels get their lists before any battle can call SetUp on them from LevelRewards.
        foreach (CharacterRewardPanel crp in characterPanels)
            crp.CreateLists();
    }

    public override void LoadListener()
    {
        // Adds a listener, so calling LoadListener again stacks another refresh; the refresh
        // re-fires each character's status event and reloads every button label in the current
        // language settings.
        SettingsController.instance.settingsChanged.AddListener(() => { 
            foreach (Character c in PlayerController.instance.characters)
                c.statusChangeEvent.Invoke();
            goldsText.text = nbGold.ToString();
            leaveNodeButtonText.ReloadText();
            endTurnText.ReloadText();
            cancelDiscardText.ReloadText();
            confirmDiscardText.ReloadText();
        });
    }

    //Check the player's characters and the enemies to start a battle
    public override void StartBattle(GenericBattle b, bool bossBattle) //Depending if it a boss battle or not
    {
        this.bossBattle = bossBattle;
        battle = b; //The battle
        // Other code reaches the live battle through this reference; Thief, for example, picks
        // poison targets from battleController.battle.enemies.
        GameController.instance.battleController = this; //The current battle
        // tmpListener is emptied here, so its listeners must already have been removed from the
        // leave button by ResultBattle, or they would stay attached with no way to reach them.
        results.Clear();
        cards.Clear();
        tmpListener.Clear();

        //Activate or desactivate each screen.
        rewardPanel.SetActive(false);
        battleCanvas.SetActive(true);
        playerGroup.gameObject.SetActive(true);
        enemyGroup.gameObject.SetActive(true);
        board.gameObject.SetActive(true);

        Sprite newBackground;
        // With more than one background, two battles in a row never share one; a single
        // background is simply used again.
        if (lastBackground != null && battleBackgrounds.Count() > 1) //Allow to have a different background than the last one
        {
            IEnumerable<Sprite> backgrounds = battleBackgrounds.Where(x => x != lastBackground);
            // Random.Range with ints excludes the maximum, so with three backgrounds two remain
            // and the index is 0 or 1.
            newBackground = backgrounds.ElementAt(Random.Range(0, backgrounds.Count()));
        }
        else //Or pick any background
        {
            newBackground = battleBackgrounds[Random.Range(0, battleBackgrounds.Count())];
        }
        lastBackground = newBackground;
        battleBackground.sprite = newBackground;

        battleBackground.gameObject.SetActive(true);
        endTurnButton.gameObject.SetActive(true);
        //Add different listeners to buttons
        endTurnButton.onClick.AddListener(() => EndPlayerPhase());
        confirmDiscardButton.onClick.AddListener(() => UseCard());
        cancelDiscardButton.onClick.AddListener(() => NoInteraction());

        //Gather the current state of the different players
        //The details of each character will be added acccording to the player team.
        int i = 0;
        // Collects the spawned enemy Characters in spawn order so they can replace battle.enemies
        // once every enemy exists.
        List<Character> enemiesTmp = new List<Character>();
        // Per enemy ID, one less than the number of enemies sharing it; SetUp receives these
        // values counting down.
        Dictionary<string, int> enemyNumber = new Dictionary<string, int>();
        foreach (Character c in PlayerController.instance.characters) //Add characters to the player group
        {
            // i is advanced inside the callback, so player slots follow the order in which
            // callbacks run, and playerPositions needs one entry per character.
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

        foreach (Character c in b.enemies)
        {
            // Example: enemies with IDs A, A, B give A → 1 and B → 0; the two A enemies are later
            // set up with 1 then 0.
            if (enemyNumber.Keys.Contains(c.ID))
                enemyNumber[c.ID]++;
            else
                enemyNumber[c.ID] = 0;
        }

        if (bossBattle) //If it's a boss.
        {
            // The foreach casts each element, so every enemy in a boss battle has to be a
            // BossCharacter.
            foreach (BossCharacter c in b.enemies)
            {
                GameObject go = Instantiate(c.gameObject, battleTransform);
                // Boss enemies carry their own position instead of using the ground or flying
                // slots.
                go.transform.localPosition = c.position;
                Character chara = go.GetComponent<Character>();
                CharacterInteraction charInter = go.GetComponentInChildren<CharacterInteraction>();
                charInter.SetCharacter(chara, charInter.gameObject.GetComponent<SpriteRenderer>());
                enemies.Add(charInter);
                chara.charInteraction = charInter;
                chara.Scale();
                // On death the enemy leaves the battle, both groups and the list; its object is
                // destroyed only if this happens during the player's turn.
                chara.deathEvent.AddListener(() => {
                    battle.DefeatedEnemy(chara);
                    enemyGroup.RemoveCharacter(charInter.interactableSr);
                    board.RemoveCharacter(charInter.interactableSr);
                    enemies.Remove(charInter);
                    if (battle.playerTurn)
                        Destroy(go);
                });
                // Passes this enemy's index among same-ID enemies, then counts down so the next
                // twin gets a lower one.
                go.GetComponent<CharacterStatus>().SetUp(chara, enemyNumber[c.ID]);
                enemyNumber[c.ID]--;
                enemiesTmp.Add(chara);
            }
        }
        else //For a regular battle
        {
            int j = 0;
            int k = 0;
            foreach (EnemyCharacter c in battle.flyingEnemies)
            {
                GameObject go = Instantiate(c.gameObject, battleTransform);
                // With no grounded enemies, flying enemies take the ground slots instead of the
                // sky slots.
                if (battle.groundedEnemies.Count == 0)
                {
                    if(battle.nbFlyingEnemies == 1)
                    {
                        // Example: slots at x = -2 and x = 2 centre a lone enemy at x = 0, keeping
                        // the y of slot 0 and averaging z.
                        go.transform.localPosition = new Vector3((groundEnemiesPositions[0].localPosition.x+ groundEnemiesPositions[1].localPosition.x)/2, groundEnemiesPositions[0].localPosition.y, (groundEnemiesPositions[0].localPosition.z+ groundEnemiesPositions[1].localPosition.z) / 2);
                    }
                    else
                    {
                        go.transform.localPosition = groundEnemiesPositions[j].localPosition;
                        j++;
                    }
                }
                else
                {
                    if(battle.nbFlyingEnemies == 1)
                    {
                        go.transform.localPosition = new Vector3((flyingEnemiesPositions[0].localPosition.x + flyingEnemiesPositions[1].localPosition.x) / 2, flyingEnemiesPositions[0].localPosition.y, (flyingEnemiesPositions[0].localPosition.z + flyingEnemiesPositions[1].localPosition.z) / 2);
                    }
                    else
                    {
                        go.transform.localPosition = flyingEnemiesPositions[k].localPosition;
                        k++;
                    }
                }
                Character chara = go.GetComponent<Character>();
                CharacterInteraction charInter = go.GetComponentInChildren<CharacterInteraction>();
                charInter.SetCharacter(chara, charInter.gameObject.GetComponent<SpriteRenderer>());
                enemies.Add(charInter);
                chara.charInteraction = charInter;
                chara.Scale();
                chara.deathEvent.AddListener(() => {
                    battle.DefeatedEnemy(chara);
                    enemyGroup.RemoveCharacter(charInter.interactableSr);
                    board.RemoveCharacter(charInter.interactableSr);
                    enemies.Remove(charInter);
                    if (battle.playerTurn)
                        Destroy(go);
                });
                go.GetComponent<CharacterStatus>().SetUp(chara, enemyNumber[c.ID]);
                enemyNumber[c.ID]--;
                enemiesTmp.Add(chara);
            }
            // j is still 0 here whenever this loop has elements, because the flying loop only
            // advances j when there are no grounded enemies.
            foreach (EnemyCharacter c in battle.groundedEnemies)
            {
                GameObject go = Instantiate(c.gameObject, battleTransform);
                if (battle.nbGroundedEnemies == 1)
                {
                    go.transform.localPosition = new Vector3((groundEnemiesPositions[0].localPosition.x + groundEnemiesPositions[1].localPosition.x) / 2, groundEnemiesPositions[0].localPosition.y, (groundEnemiesPositions[0].localPosition.z + groundEnemiesPositions[1].localPosition.z) / 2);
                }
                else
                {
                    go.transform.localPosition = groundEnemiesPositions[j].localPosition;
                    j++;
                }
                Character chara = go.GetComponent<Character>();
                CharacterInteraction charInter = go.GetComponentInChildren<CharacterInteraction>();
                charInter.SetCharacter(chara, charInter.gameObject.GetComponent<SpriteRenderer>());
                enemies.Add(charInter);
                chara.charInteraction = charInter;
                chara.Scale();
                chara.deathEvent.AddListener(() => {
                    battle.DefeatedEnemy(chara);
                    enemyGroup.RemoveCharacter(charInter.interactableSr);
                    board.RemoveCharacter(charInter.interactableSr);
                    enemies.Remove(charInter);
                    if (battle.playerTurn)
                        Destroy(go);
                });
                go.GetComponent<CharacterStatus>().SetUp(chara, enemyNumber[c.ID]);
                enemyNumber[c.ID]--;
                enemiesTmp.Add(chara);
            }
        }

        // Replaces the enemy list with the instantiated copies, so later lookups such as Thief's
        // target choice see scene objects.
        battle.enemies.Clear();
        battle.enemies.AddRange(enemiesTmp);

        // Loading cards

        HandController.instance.StartBattle();


        // Starting battle

        battle.StartBattle();

        enemyNumber.Clear();

        // Setting groups
        playerGroup.SetCharacters(players);
        // The board gets players first, then enemies, in one combined list.
        enemyGroup.SetCharacters(enemies);
        List<CharacterInteraction> characters = new List<CharacterInteraction>(players.ToList());
        characters.AddRange(enemies.ToList());
        board.SetCharacters(characters);
        // Called after the groups are set, so the interaction state it resets covers every spawned
        // character.
        NoInteraction();

        // Stop loader
        LoadingController.instance.StopBattleLoad();
    }

    public override void EndBattle()
    {
        // The level counter rises on every battle end, win or not, before any reward is shown.
        GameController.instance.gameState.level++;
        PlayerController.instance.EndTurn();

        // Pairs with the AddListener calls in StartBattle.
        endTurnButton.onClick.RemoveAllListeners();
        confirmDiscardButton.onClick.RemoveAllListeners();
        cancelDiscardButton.onClick.RemoveAllListeners();
        
        endTurnButton.interactable = false;
        confirmDiscardButton.gameObject.SetActive(false);
        cancelDiscardButton.gameObject.SetActive(false);

        endTurnButton.gameObject.SetActive(false);

        foreach(CharacterInteraction chi in players)
        {
            // Each CharacterInteraction sits on a child object, so the parent is destroyed to
            // remove the whole character.
            Destroy(chi.transform.parent.gameObject);
        }

        HandController.instance.EndBattle();

        players.Clear();
        enemies.Clear();

        playerGroup.gameObject.SetActive(false);
        enemyGroup.gameObject.SetActive(false);
        board.gameObject.SetActive(false);

        //If it's a boss battle then the reward is strong and the player has access to a new card.
        nbGold = bossBattle ? 50 : Random.Range(battle.nbEnemy * 7, battle.nbEnemy * 14); //Random gold for a normal battle
        goldsText.text = nbGold.ToString();
        GameController.instance.gameState.AddGolds(nbGold);

        if (bossBattle)
        {
            // A boss always grants 10 experience and always goes through LevelRewards, even if no
            // level was gained.
            levelUp = PlayerController.instance.AddExperience(10);
            LoadingController.instance.LoadLeveling(); //Load the leveling

            rewardPanel.SetActive(true);
        
            nextRewardButton.gameObject.SetActive(true);
            leaveNodeButton.gameObject.SetActive(false);

            // The player then presses nextRewardButton, which runs NextReward for the card reward.
            StartCoroutine(LevelRewards());
        }
        else
        {
            nextRewardButton.gameObject.SetActive(false);
            leaveNodeButton.gameObject.SetActive(true);

            levelUp = PlayerController.instance.AddExperience(battle.nbEnemy);
            if (levelUp)
                LoadingController.instance.LoadLeveling();
            else
                LoadingController.instance.LoadChest();
            
            rewardPanel.SetActive(true);
        
            if (levelUp)
            {
                StartCoroutine(LevelRewards());
            }
            else
            {
                // 1 to 3 cards, since the upper bound 4 is excluded.
                reward = Random.Range(1, 4);
                StartCoroutine(CardRewards());
            }
        }
    }

    /// <summary>
    /// Sets up one reward panel per party member by index, so characterPanels needs at least as
    /// many entries as there are characters.
    /// </summary>
    IEnumerator LevelRewards()
    {
        for (int i = 0; i < PlayerController.instance.characters.Count; i++)
        {
            characterPanels[i].gameObject.SetActive(true);
            // Waits for each panel before the next, and stops the leveling loader only after the
            // last one.
            yield return StartCoroutine(characterPanels[i].SetUp((PlayerCharacter)PlayerController.instance.characters[i]));
        }
        LoadingController.instance.StopLevelingLoad();
    }


    /// <summary>
    /// Generates the reward cards first, then builds one UI card each, then stops the chest loader.
    /// </summary>
    IEnumerator CardRewards()
    {
        cards.Clear();
        //Determine the card rewards, depending of the level of the player.
        for (int i = 0; i < reward; i++)
        {
            // Generation is awaited one card at a time, so cards holds exactly reward entries
            // before the UI loop starts.
            yield return StartCoroutine(CardGenerator.instance.GenerateRandomCard((card) =>
            {
                cards.Add(card);
            }));
        }

        //Create the card reward in the panel
        foreach(SerializableCard card in cards)
        {
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(card.cardID, (go) =>
            {
                GameObject cardGO = Instantiate(GameController.instance.cardUIPrefab, cardRewardPanel.transform);
                CardUIVisual cardVisual = cardGO.GetComponent<CardUIVisual>();
                // specialCard names a CardUIVisual subtype; it replaces the default visual,
                // copying its state before the default is destroyed.
                if (card.specialCard != null && card.specialCard != string.Empty)
                {
                    CardUIVisual newCardVisual = cardGO.AddComponent(System.Type.GetType(card.specialCard)) as CardUIVisual;
                    newCardVisual.Copy(cardVisual);
                    Destroy(cardVisual);
                    cardVisual = newCardVisual;
                }

                RewardToggleManager rtm = cardGO.GetComponentInChildren<RewardToggleManager>();
                rtm.SetUpCharacters();
                // Refreshes the card for the chosen character: owned cards show their upgrade and
                // counts, new ones show zeros.
                System.Action<string> deleg = (valeur) =>
                {
                    PlayerCharacter characterForReward = (PlayerCharacter)PlayerController.instance.GetCharacter(valeur);
                    SerializableCard cardInChara = characterForReward.skillCardID.Where(x => x.cardID == card.cardID).FirstOrDefault();
                    if (cardInChara != null) //Check if the card is already in the character
                    {
                        cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, go.GetComponent<Card>(), cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);

                        //Update the card in the panel if the settings changed
                        UnityAction settingListener = new UnityAction(() => {
                            cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, go.GetComponent<Card>(), cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        });

                        SettingsController.instance.settingsChanged.AddListener(settingListener);
                        // Each call of deleg registers a settings listener and a remover for it on
                        // the leave button, so every selection change adds another pair.
                        UnityAction changer = new UnityAction(() => {
                            SettingsController.instance.settingsChanged.RemoveListener(settingListener);
                        });
                        tmpListener.Add(changer);
                        leaveNodeButton.onClick.AddListener(changer);
                    }
                    else
                    {
                        cardVisual.SetUpInReward(false,  characterForReward, go.GetComponent<Card>(), 0, 0, 0);
                        //Update the card in the panel if the settings changed
                        UnityAction settingListener = new UnityAction(() => {
                            cardVisual.SetUpInReward(false, characterForReward, go.GetComponent<Card>(), 0, 0, 0);
                        });

                        SettingsController.instance.settingsChanged.AddListener(settingListener);
                        UnityAction changer = new UnityAction(() => {
                            SettingsController.instance.settingsChanged.RemoveListener(settingListener);
                        });
                        tmpListener.Add(changer);
                        leaveNodeButton.onClick.AddListener(changer);
                    }
                };
                rtm.onValueChanged.AddListener((v) => deleg(v));
                // Runs once for the preselected character so the card is correct before any toggle
                // change.
                deleg(rtm.selected.characterID);

                // Recorded per toggle; the character is resolved later in ResultBattle, not here.
                results[rtm] = card;
                // Destroys the UI card when the leave button is clicked.
                UnityAction listener = new UnityAction(() => {
                    Destroy(cardGO);
                    });
                tmpListener.Add(listener);
                leaveNodeButton.onClick.AddListener(listener);
            }));
        }
        LoadingController.instance.StopChestLoad();
    }

    //Close the reward panel after a battle and add the card chosen if it's a normal battle
    public void LeaveNode()
    {
        // Hides the battle visuals, ends level panels if they were used, then applies results.
        battleBackground.gameObject.SetActive(false);
        battleCanvas.SetActive(false);
        if (levelUp)
        {
            foreach (CharacterRewardPanel crp in characterPanels)
                crp.End();
        }
        ResultBattle();
    }

    public void ResultBattle()
    {
        // Gives each reward card to the character currently selected on its toggle.
        foreach (KeyValuePair<RewardToggleManager, SerializableCard> result in results)
        {
            PlayerController.instance.AddCard((PlayerCharacter)PlayerController.instance.GetCharacter(result.Key.selected.characterID), result.Value);
        }

        // Detaches this battle's temporary listeners so they do not fire on a later battle's leave
        // click.
        foreach (UnityAction listener in tmpListener)
        {
            leaveNodeButton.onClick.RemoveListener(listener);
        }

        foreach (CharacterRewardPanel crp in characterPanels)
            crp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Second step of boss rewards: closes the level panels, swaps the buttons and offers three
    /// cards.
    /// </summary>
    public void NextReward()
    {
        LoadingController.instance.LoadChest();
        foreach (CharacterRewardPanel crp in characterPanels)
        {
            crp.End();
            crp.gameObject.SetActive(false);
        }

        nextRewardButton.gameObject.SetActive(false);
        leaveNodeButton.gameObject.SetActive(true);
        reward = 3;
        StartCoroutine(CardRewards());
    }
}
