/*
 * Slime King summons Slime minions onto free preset positions and attacks each turn, with an area
 * attack on its own cycle. Summons are loaded through CharacterGenerator, scaled, and registered
 * with the battle controller, enemy group and board. Each minion's death handler reverses that
 * registration and frees its slot. summonedSlimes caps live minions at maxSlimeSummons, while
 * totalSummonedSlimes numbers them for display. StartBattle must run first, since it builds
 * availablePositions and arms the first summon.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlimeKing : BossCharacter
{
    public List<Vector3> summonPositions;
    /// <summary>
    /// True marks a free slot; the keys come from summonPositions.
    /// </summary>
    public Dictionary<Vector3, bool> availablePositions;
    public int maxSlimeSummons;
    public int totalSummonedSlimes;
    public int summonedSlimes;
    public int summonTurn;
    public bool summon;

    public int aoeTurn;

    public override IEnumerator PlayTurn()
    {
        if (stunned)
        {
            yield break;
        }

        // A summon is skipped while the cap is reached, and summon then stays set until a slot
        // opens.
        if (summonedSlimes < maxSlimeSummons && summon)
        {
            summon = false;
            yield return StartCoroutine(CharacterGenerator.instance.LoadCharacter("Slime", (obj) =>
            {
                GameObject characterGo = Instantiate(obj, GameController.instance.battleController.battleTransform);
                foreach (KeyValuePair<Vector3, bool> kvp in availablePositions)
                {
                    if (kvp.Value)
                    {
                        characterGo.transform.localPosition = kvp.Key;
                        availablePositions[kvp.Key] = false;
                        break;
                    }
                }
                Character character = characterGo.GetComponent<Character>();
                character.Scale();
                CharacterInteraction characterInteraction = characterGo.GetComponentInChildren<CharacterInteraction>();
                characterInteraction.SetCharacter(character, characterInteraction.gameObject.GetComponent<SpriteRenderer>());
                GameController.instance.battleController.enemies.Add(characterInteraction);
                character.charInteraction = characterInteraction;
                // The death handler undoes every registration made below, lowers the live count
                // and frees the slot found by the minion's local position. The object is destroyed
                // here only during the player's turn.
                character.deathEvent.AddListener(
                    () =>
                    {
                        GameController.instance.battleController.battle.DefeatedEnemy(character);
                        GameController.instance.battleController.enemies.Remove(characterInteraction);
                        GameController.instance.battleController.enemyGroup.RemoveCharacter(characterInteraction.interactableSr);
                        GameController.instance.battleController.board.RemoveCharacter(characterInteraction.interactableSr);
                        summonedSlimes--;
                        availablePositions[character.gameObject.transform.localPosition] = true;
                        if (GameController.instance.battleController.battle.playerTurn)
                        {
                            Destroy(character.gameObject);
                        }
                    }
                );
                GameController.instance.battleController.battle.enemies.Add(character);
                summonedSlimes++;
                totalSummonedSlimes++;
                // totalSummonedSlimes becomes the minion's nbEnemy, so names stay distinct even
                // after earlier minions die.
                characterGo.GetComponent<CharacterStatus>().SetUp(character, totalSummonedSlimes);
                GameController.instance.battleController.enemyGroup.AddCharacter(characterInteraction.interactableSr);
                GameController.instance.battleController.board.AddCharacter(characterInteraction.interactableSr);
            }));
        }

        yield return null;

        IEnumerable<Character> characters = PlayerController.instance.GetCharacters();
        Character target = characters.ElementAt(Random.Range(0, characters.Count()));
        if (taunted != null)
        {
            target = taunted;
        }
        // On an area turn every player character is hit once, and the chosen target is then hit
        // again below.
        if (aoeHit)
        {
            foreach (Character c in characters)
            {
                c.GetHit(GetDamage(attackDamage));
            }
            aoeHit = false;
        }
        target.GetHit(GetDamage(attackDamage));


        yield return null;
    }

    public override IEnumerator StartTurn()
    {
        statusChangeEvent.Invoke();
        yield return null;
    }

    public override IEnumerator EndTurn()
    {
        if (!stunned)
        {
            // aoeTurn and effectTurn drive the area attack on the same reset-or-count cycle as the
            // summon counter below, but without a clamp.
            if (aoeTurn >= effectTurn && !aoeHit)
            {
                aoeTurn = 0;
            }
            else
            {
                aoeTurn++;
            }
            if (aoeTurn >= effectTurn)
            {
                aoeHit = true;
            }

            // StartBattle sets cardCounter to summonTurn with summon set, so turn one summons and
            // the counter resets when that turn ends. With summonTurn 2, the next summon is armed
            // at the end of turn three and happens on turn four.
            if (cardCounter >= summonTurn && !summon)
            {
                cardCounter = 0;
            }
            else
            {
                cardCounter++;
                // Clamped at summonTurn, so while the cap blocks summoning the counter holds and
                // summon stays set.
                if (cardCounter >= summonTurn)
                {
                    cardCounter = summonTurn;
                }
            }
            if (cardCounter >= summonTurn)
            {
                summon = true;
            }
        }
        yield return StartCoroutine(UpdateEffects());
    }

    public override void StartBattle()
    {
        aoeHit = false;
        aoeTurn = 0;
        cardCounter = summonTurn;
        summon = true;
        availablePositions = new Dictionary<Vector3, bool>();
        foreach (Vector3 v in summonPositions)
        {
            availablePositions[v] = true;
        }

        statusChangeEvent.Invoke();
    }
}
