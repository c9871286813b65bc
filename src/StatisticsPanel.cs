/*
 * Shows the player's lifetime battle statistics as localized labels read from SelfData. It also
 * closes the panel, or, after confirmation, ends the current game through BattlePanel's fail
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗统计
/// </summary>
public class StatisticsPanel : MonoBehaviour
{
    public void InitUI()
    {
        // Each label is the localized caption followed directly by the value, with no separator.
        transform.Find("numberT").GetComponent<Text>().text = LanguageControy.GetTxt("1081")+SelfData.nInstace.playNumber.ToString();
        transform.Find("maxTimeT").GetComponent<Text>().text = LanguageControy.GetTxt("1082")+SelfData.nInstace.maxTime.ToString();
        transform.Find("maxAttT").GetComponent<Text>().text = LanguageControy.GetTxt("1109")+ SelfData.nInstace.clearance.ToString();
        transform.Find("maxKingT").GetComponent<Text>().text = LanguageControy.GetTxt("1083")+SelfData.nInstace.maxClearanceAtt.ToString();
        transform.Find("maxCoinT").GetComponent<Text>().text = LanguageControy.GetTxt("1108")+ SelfData.nInstace.maxClearanceCoin.ToString();
    }



    public void CloseBtn()
    {
        PanelManager.nInstace.ShowStatistics(false);
    }


    public void fGameBtn()
    {
        TipsPanel.nInstace.ShowTwoPanel(LanguageControy.GetTxt(""), LanguageControy.GetTxt("1106"), (itemBtn nBtn) =>
         {
             // The fail panel receives the current attack total from MonsterData.
             long nowAtt = MonsterData.nInstace.GetAtt();
             BattlePanel.nInstace.ShowFailPanel(nowAtt);
         },null);
    }
}
