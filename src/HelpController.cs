/*
 * Shows a help overlay whose sections depend on which MenuController panel is currently active.
 * ClickHelp toggles showing: closing delegates to CloseHelp, while opening closes the menu, hides
 * the sub-panels, shrinks the hand and picks sections by checking named panels in priority order
 * End, Camp, Chest, Shop or UpgradeShop, then Battle or Boss. ClickInterface and ClickCard open
 * sub-panels inside the open overlay, and HideAll only hides those sub-panels. Each panel name
 * looked up with First() must exist in MenuController's panels, or the lookup throws.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HelpController : MonoBehaviour
{
    public static HelpController instance;

    public GameObject helpPanel;
    public GameObject battleHelp;
    public GameObject levelHelp;
    public GameObject cardHelp;
    public GameObject rewardHelp;
    public GameObject interfaceHelp;
    public GameObject levelInterfaceHelp;
    public GameObject battleInterfaceHelp;
    public GameObject cardHelpPanel;
    public GameObject battleHelpPanel;
    public GameObject nodeHelpPanel;
    public GameObject rewardHelpPanel;
    public GameObject endHelpPanel;
    public GameObject campHelpPanel;
    public GameObject shopHelpPanel;
    public GameObject chestHelpPanel;

    public CardUIVisual cardExampleVisual;


    /// <summary>
    /// Tracks whether the overlay is open, so each ClickHelp call alternates between opening and
    /// closing.
    /// </summary>
    public bool showing = false;
    void Awake()
    {
        instance = this;
    }

    public void ClickHelp()
    {
        showing = !showing;
        if (!showing)
        {
            CloseHelp();
        }
        else
        {
            MenuController.instance.CloseMenu();
            HideAll();
            HandController.instance.ScaleDown();
            // When no menu panel is active, the level and interface sections are shown instead of
            // context help.
            if (MenuController.instance.panels.Any(x => x.activeSelf == true))
            {
                // The first matching panel wins: End, then Camp, then Chest, then either shop
                // panel; each shows its own dedicated help panel.
                if (MenuController.instance.panels.Where(x => x.name == "EndPanel").First().activeSelf)
                {
                    levelHelp.SetActive(false);
                    cardHelp.SetActive(false);
                    battleHelp.SetActive(false);
                    interfaceHelp.SetActive(false);
                    rewardHelp.SetActive(false);
                    endHelpPanel.SetActive(true);
                    helpPanel.SetActive(true);
                }
                else if (MenuController.instance.panels.Where(x => x.name == "CampPanel").First().activeSelf)
                {
                    levelHelp.SetActive(false);
                    cardHelp.SetActive(false);
                    battleHelp.SetActive(false);
                    interfaceHelp.SetActive(false);
                    rewardHelp.SetActive(false);
                    campHelpPanel.SetActive(true);
                    helpPanel.SetActive(true);
                }
                else if (MenuController.instance.panels.Where(x => x.name == "ChestPanel").First().activeSelf)
                {
                    levelHelp.SetActive(false);
                    cardHelp.SetActive(false);
                    battleHelp.SetActive(false);
                    interfaceHelp.SetActive(false);
                    rewardHelp.SetActive(false);
                    chestHelpPanel.SetActive(true);
                    helpPanel.SetActive(true);
                }
                else if (MenuController.instance.panels.Where(x => x.name == "ShopPanel").First().activeSelf 
                    || MenuController.instance.panels.Where(x => x.name == "UpgradeShopPanel").First().activeSelf)
                {
                    levelHelp.SetActive(false);
                    cardHelp.SetActive(false);
                    battleHelp.SetActive(false);
                    interfaceHelp.SetActive(false);
                    rewardHelp.SetActive(false);
                    shopHelpPanel.SetActive(true);
                    helpPanel.SetActive(true);
                }
                else
                {
                    // For any other active panel, the battle, card and reward sections appear only
                    // when the Battle or Boss panel is active; interface help always appears.
                    levelHelp.SetActive(false);
                    battleHelp.SetActive(MenuController.instance.panels.Where(x => x.name == "BattlePanel").First().activeSelf 
                        || MenuController.instance.panels.Where(x => x.name == "BossPanel").First().activeSelf);
                    cardHelp.SetActive(MenuController.instance.panels.Where(x => x.name == "BattlePanel").First().activeSelf 
                        || MenuController.instance.panels.Where(x => x.name == "BossPanel").First().activeSelf);
                    rewardHelp.SetActive(MenuController.instance.panels.Where(x => x.name == "BattlePanel").First().activeSelf 
                        || MenuController.instance.panels.Where(x => x.name == "BossPanel").First().activeSelf);
                    interfaceHelp.SetActive(true);
                    helpPanel.SetActive(true);
                }
            }
            else
            {
                interfaceHelp.SetActive(true);
                levelHelp.SetActive(true);
                cardHelp.SetActive(false);
                rewardHelp.SetActive(false);
                battleHelp.SetActive(false);
                helpPanel.SetActive(true);

            }
        }
    }

    public void CloseHelp()
    {
        // Clearing the flag here means the next ClickHelp opens the overlay even when it was
        // closed through this method.
        showing = false;
        HideAll();
        helpPanel.SetActive(false);
    }

    public void ClickInterface()
    {
        HideAll();
        // With a menu panel active, battle interface help is shown only for the Battle or Boss
        // panel; other panels get neither interface sub-panel.
        if (MenuController.instance.panels.Any(x => x.activeSelf == true))
        {
            battleInterfaceHelp.SetActive(MenuController.instance.panels.Where(x => x.name == "BattlePanel").First().activeSelf 
                || MenuController.instance.panels.Where(x => x.name == "BossPanel").First().activeSelf);
        }
        else
        {
            levelInterfaceHelp.SetActive(true);
        }
    }

    public void HideAll()
    {
        // Hides the sub-panels only; the section toggles such as levelHelp and the helpPanel
        // itself keep their state.
        levelInterfaceHelp.SetActive(false);
        battleInterfaceHelp.SetActive(false);
        cardHelpPanel.SetActive(false);
        battleHelpPanel.SetActive(false);
        nodeHelpPanel.SetActive(false);
        rewardHelpPanel.SetActive(false);
        campHelpPanel.SetActive(false);
        endHelpPanel.SetActive(false);
        shopHelpPanel.SetActive(false);
        chestHelpPanel.SetActive(false);
    }

    public void ClickCard()
    {
        // The example card visual is prepared before its help panel becomes visible.
        cardExampleVisual.VisualHelp();
        cardHelpPanel.SetActive(true);
    }
}
