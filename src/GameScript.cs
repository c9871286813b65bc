using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 面板动画脚本
/// </summary>
public static class UIAnima
{
    /// <summary>
    /// 动画参数
    /// </summary>
    public static float AnimaTime = 0.5f;
    /// <summary>
    /// Full size that panels grow to when shown.
    /// </summary>
    public static Vector3 maxVextor = new Vector3(1,1,1);
    /// <summary>
    /// Starting and ending scale, so panels pop from 30% size to full and shrink back to it.
    /// </summary>
    public static Vector3 minVextor = new Vector3(0.3f,0.3f,0.3f);

   public delegate void CallFunc();

    /// <summary>
    /// Only one pending close callback is kept, so showing a second panel replaces the first
    /// panel's callback; it runs once, on the next hide.
    /// </summary>
    public static CallFunc dicCallFunc;
    /// <summary>
    /// 显示面板动画
    /// </summary>
    public static void ShowPanelAnima(Transform nPanel, CallFunc callFunc = null)
    {
        // The callback given on show runs when the panel is later hidden, not when the show
        // animation ends.
        dicCallFunc = callFunc;
        // A hide still running on this panel is stopped, so it does not close the panel again.
        DOTween.Kill(nPanel);
        nPanel.localScale = minVextor;
        nPanel.gameObject.SetActive(true);
        nPanel.DOScale(maxVextor, AnimaTime);
    }
    /// <summary>
    /// 隐藏面板动画
    /// </summary>
    public static void HidPanelAnima(Transform nPanel)
    {
        // The object is deactivated only after the shrink finishes, so the animation stays
        // visible.
        nPanel.DOScale(minVextor, AnimaTime).onComplete = () =>
        {
            nPanel.gameObject.SetActive(false);
            // The callback is cleared before it runs, so a later hide does not call it again and a
            // show from inside it keeps its own.
            if(dicCallFunc != null)
            {
                CallFunc call = dicCallFunc;
                dicCallFunc = null;
                call();
            }
        };
    }


}
/// <summary>
/// 按钮点击脚本
/// </summary>
public class itemBtn : MonoBehaviour
{
    public delegate void ClickEvents(itemBtn nItemBtn);
    public event ClickEvents clickEvents;
    public object nData;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="nClickEvents"></param>
    public void InitBtn(ClickEvents nClickEvents ,object idData = null)
    {
        // Assignment replaces any handler added before with +=, so each button has at most the one
        // given here.
        clickEvents = nClickEvents;
        nData = idData;
    }
    /// <summary>
    /// 物体点击方法,通过物体组件进行点击调用
    /// </summary>
    public void btnClick()
    {
        if(clickEvents != null)
        {
            clickEvents(this);
        }
    }
}
/// <summary>
/// 游戏脚本
/// </summary>
public class GameScript
{
    /// <summary>
    /// 从Resources中加载图片并复制一份
    /// </summary>
    public static Sprite GetImg(string path)
    {
        // Returns null when no Sprite exists at the path under a Resources folder.
        var nImg = Resources.Load(path, typeof(Sprite)) as Sprite;
        Sprite nSprite = null;
        try
        {
            // Clones the sprite, so each caller gets its own copy, and a missing sprite is logged
            // by the catch and returns null.
            nSprite = GameObject.Instantiate(nImg);
        }
        catch(System.Exception e)
        {
            Debug.LogError(path + "路径加载出错:" + e);
        }
        return nSprite;
    }
    /// <summary>
    /// 获得随机数 1 为AtoB范围内 2 为表中随机 3 表中获数
    /// </summary>
    public static int GetRandom(int nType ,ArrayList nList)
    {
        int nNumber = 0;
        if(nType == 1)
        {
            nNumber = UnityEngine.Random.Range(int.Parse(nList[0].ToString()), int.Parse(nList[1].ToString()));
        }else if(nType == 2)
        {
            var nIndex = UnityEngine.Random.Range(0, nList.Count);
            nNumber = int.Parse(nList[nIndex].ToString());
        }
        else if(nType == 3)
        {
            nNumber = int.Parse(nList[0].ToString());
        }
        return nNumber;
    }
}
