/*
 * Runs the end-of-floor screen. GenerateEvent binds the shared EndPanel, its character panels and
 * the leave button, whose only handler moves on to the next level. Event revives dead characters
 * and grants an extra max action point at depth 2. After half a second it shows one panel per
 * character.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class EndNode : Node {

    public Button button;

    public AdaptativeText leaveText;
    public AdaptativeText nodeText;

    public Text actionPoint;

    public List<CharacterPanelCamp> panels;

    private void Start() {
        sprites.Add(NodeGenerator.instance.GetNodeSprite("End", 0));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("End", 1));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("End", 2));
        sprites.Add(NodeGenerator.instance.GetNodeSprite("End", 3));
        spriteRenderer.sprite = sprites[0];

        panels = new List<CharacterPanelCamp>();
    }

    public override IEnumerator GenerateEvent(bool mystery) {
        panel = GameObject.Find("Canvas").transform.Find("EndPanel").gameObject;

        button = panel.transform.Find("LeaveNodeButton").gameObject.GetComponent<Button>();
        // Passing true includes inactive panels, which Event hides and reveals itself.
        panels.AddRange(panel.GetComponentsInChildren<CharacterPanelCamp>(true));

        actionPoint = panel.transform.Find("ActionPoints").gameObject.GetComponentInChildren<Text>(true);

        leaveText = button.gameObject.GetComponent<AdaptativeText>();
        nodeText = panel.transform.Find("Text").gameObject.GetComponent<AdaptativeText>();

        settingsListener = () => {
            leaveText.ReloadText();
            nodeText.ReloadText();
        };
        SettingsController.instance.settingsChanged.AddListener(settingsListener);
        // The leave button is shared by every floor's end node, so the last floor's handler is
        // dropped first.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => Result());

        yield return null;
    }

    public override IEnumerator Event() {
        LoadingController.instance.LoadEnd();
        // Everything is hidden first so panels beyond the character count stay hidden.
        foreach (CharacterPanelCamp panel in panels){
            panel.gameObject.SetActive(false);
        }

        // Only at depth 2 is maxActionPoints raised by one, and the action point row is shown only
        // in that case.
        if(GameController.instance.gameState.gameDepth == 2) {
            GameController.instance.gameState.maxActionPoints++;
            actionPoint.text = GameController.instance.gameState.maxActionPoints.ToString();
        }
        actionPoint.gameObject.transform.parent.gameObject.SetActive(GameController.instance.gameState.gameDepth == 2);
        
        PlayerController.instance.ReviveDeadCharacters();

        yield return new WaitForSeconds(0.5f);
        int i = 0;
        // Panels are matched to characters by position, so there must be at least as many panels
        // as characters or the index goes out of range.
        foreach (PlayerCharacter character in PlayerController.instance.characters) {
            panels[i].gameObject.SetActive(true);
            panels[i].SetUp(character);
            i++;
        }
        LoadingController.instance.StopEndLoad();
        yield return null;
    }

    void Result() {
        GameController.instance.NextLevel();
    }
}
