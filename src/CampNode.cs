/*
 * Camp map node that rolls a gold reward when generated and, when entered, pays it out, revives
 * the party's dead characters and fills one camp panel per party character. GenerateEvent caches
 * the panel, text and button references and registers the settings listener, so it must run before
 * Event uses them. Start loads the mystery or camp sprite set depending on the mystery flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CampNode : Node
{
    public List<CharacterPanelCamp> panels;

    public Text goldsText;
    public int nbGold;

    public Button leaveNode;
    public AdaptativeText leaveText;

    public AdaptativeText nodeText;

    void Start()
    {
        if (mystery)
        {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 3));
        }
        else
        {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Camp", 0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Camp", 1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Camp", 2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Camp", 3));
        }
        spriteRenderer.sprite = sprites[0];
    }

    public override IEnumerator GenerateEvent(bool mystery)
    {
        panels = new List<CharacterPanelCamp>();
        this.mystery = mystery;

        panel = GameObject.Find("Canvas").transform.Find("CampPanel").gameObject;
        goldsText = panel.transform.Find("Gold").gameObject.GetComponent<Text>();
        // Passing true includes inactive children, which matters because Event hides every panel
        // and only reactivates the ones it fills.
        panels.AddRange(panel.GetComponentsInChildren<CharacterPanelCamp>(true));
        leaveNode = panel.transform.Find("LeaveNodeButton").gameObject.GetComponent<Button>();
        leaveText = leaveNode.gameObject.GetComponent<AdaptativeText>();
        nodeText = panel.transform.Find("Text").gameObject.GetComponent<AdaptativeText>();

        // Integer Random.Range excludes its upper bound, so the reward is 8 to 26 gold, fixed once
        // at generation time.
        nbGold = UnityEngine.Random.Range(8, 27);

        // Registers a listener that reloads the texts when the settings change; it is removed when
        // the node is destroyed.
        settingsListener = () =>
        {
            leaveText.ReloadText();
            nodeText.ReloadText();
        };
        SettingsController.instance.settingsChanged.AddListener(settingsListener);

        yield return null;
    }

    public override IEnumerator Event()
    {
        LoadingController.instance.LoadCamp();

        // Every panel is hidden first so that panels beyond the party size stay hidden.
        foreach (CharacterPanelCamp panelCamp in panels)
        {
            panelCamp.gameObject.SetActive(false);
        }

        goldsText.text = nbGold.ToString();
        GameController.instance.gameState.AddGolds(nbGold);
        PlayerController.instance.ReviveDeadCharacters();

        yield return new WaitForSeconds(0.2f);

        int i = 0;
        // Panels are filled by position, so the scene needs at least as many camp panels as the
        // player has characters; with three characters, panels 0 to 2 are shown.
        foreach (PlayerCharacter character in PlayerController.instance.characters)
        {
            panels[i].gameObject.SetActive(true);
            panels[i].SetUp(character);
            i++;
        }

        LoadingController.instance.StopCampLoad();
        yield return null;
    }
}
