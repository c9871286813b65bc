/*
 * Holds references to the game's panels and exposes itself through the static nInstace. Each Show
 * method, when asked to show, calls the panel's InitUI first and then activates it; when asked to
 * hide, it only deactivates the panel. The star panel differs: hiding it refreshes the main panel.
 * On Start the star panel opens when SelfData.nInstace.name is empty.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour
{

    public static PanelManager nInstace;
    private void Awake()
    {
        // Each instance that wakes overwrites this, so the last one to wake is used.
        nInstace = this;
    }

    public StreetPanel nStreetPanel;
    public void ShowStreet(bool isShow)
    {
        if (isShow)
        {
            // InitUI runs before SetActive(true), so it runs while the object may still be
            // inactive.
            nStreetPanel.InitUI();
        }
        nStreetPanel.gameObject.SetActive(isShow);
    }

    public SciencePanel nSciencePanel;
    public void ShownScience(bool isShow)
    {
        if (isShow)
        {
            // Only the science panel is given an argument, true, on every show.
            nSciencePanel.InitUI(true);
        }
        nSciencePanel.gameObject.SetActive(isShow);
    }

    public RacePanel nRacePanel;
    /// <summary>
    /// 展示竞技场的面板
    /// </summary>
    /// <param name="isShow"></param>
    public void ShownRace(bool isShow)
    {
        if (isShow)
        {
            nRacePanel.InitUI();
        }
        nRacePanel.gameObject.SetActive(isShow);
    }

    public MazePanel nMazePanel;
    public void ShowMaze(bool isShow)
    {
        if (isShow)
        {
            nMazePanel.InitUI();
        }
        nMazePanel.gameObject.SetActive(isShow);
    }

    public KnapsackPanel nKnapsackPanel;
    public void ShowKnapsack(bool isShow)
    {
        if(isShow)
        {
            nKnapsackPanel.InitUI();
        }
        nKnapsackPanel.gameObject.SetActive(isShow);
    }

    public StatisticsPanel nStatisticsPanel;
    public void ShowStatistics(bool isShow)
    {
        if(isShow)
        {
            nStatisticsPanel.InitUI();
        }
        nStatisticsPanel.gameObject.SetActive(isShow);
    }

    public ShopPanel nShopPanel;
    public void ShowShop(bool isShow)
    {
        if (isShow)
        {
            nShopPanel.InitUI();
        }
        nShopPanel.gameObject.SetActive(isShow);
    }

    public KingPanel nKingPanel;
    public void ShowKing(bool isShow)
    {
        if (isShow)
        {
            nKingPanel.InitUI();
        }
        nKingPanel.gameObject.SetActive(isShow);
    }

    public StarPanel nStarPanel;
    public void ShowStar(bool isShow)
    {
        if(isShow)
        {
            nStarPanel.InitUI();
        }
        else
        {
            // Hiding the star panel refreshes the main panel through its static instance.
            MainPanel.nInstace.InitUI();
        }
        nStarPanel.gameObject.SetActive(isShow);

    }

    private void Start()
    {
        // Start runs after the Awake of every object active at scene load, which is what lets
        // SelfData.nInstace be read here.
        if(SelfData.nInstace.name == "")
        {
            ShowStar(true);
        }
    }

    public RaceListPanel nRaceList;
    public void ShowRaceList(bool isShow , RaceListPanel.ClickEvents nClickEvents = null,int nIndex = 0 , int showType = 0)
    {
        if(isShow)
        {
            // The click handler, index and type reach the list only when showing; a hide call
            // ignores them.
            nRaceList.InitUI(nClickEvents ,nIndex , showType);
        }
        nRaceList.gameObject.SetActive(isShow);
    }

    public TrainPanel nTrainPanel;//训练面板
    public void ShowTrain(bool isShow)
    {
        if (isShow)
        {
            nTrainPanel.InitUI();
        }
        nTrainPanel.gameObject.SetActive(isShow);
    }

    public KingListPanel nKingList;
    public void ShowKingList(bool isShow, KingListPanel.ClickEvents nClickEvents = null, int nIndex = 0)
    {
        if (isShow)
        {
            // As with the race list, the handler and index are used only when showing.
            nKingList.InitUI(nClickEvents, nIndex);
        }
        nKingList.gameObject.SetActive(isShow);
    }

    //展示装备
    public EquipPanel nEquipPanel;
    public void ShowEquip(bool isShow , EquipPanel.ClickEvents nClickEvents = null, int nIndex = 0)
    {
        if(isShow)
        {
            nEquipPanel.InitUI(nClickEvents ,nIndex);
        }
        nEquipPanel.gameObject.SetActive(isShow);
    }
}
