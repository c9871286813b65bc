using DG.Tweening;
using UnityEngine;

public class Anima : MonoBehaviour
{

    const float UpNumber = 200;

    const float animaTime = 2;
    public static float AnimaTime = .5f;

    public static Vector3 maxVextor = new Vector3(1, 1, 1);

    public static Vector3 minVextor = new Vector3(.3f, .3f, .3f);
    public delegate void CallFunc();

    public static CallFunc dicCallFunc;

    /// <summary>
    /// Killing the id first makes a repeated call restart the move instead of stacking tweens. The
    /// panel is moved to local Y 200, not by 200.
    /// </summary>
    public static void ShowAnima1(Transform nPanel, string id)
    {
        DOTween.Kill(id);
        Tweener dicTween = nPanel.DOLocalMoveY(UpNumber, animaTime);
        dicTween.SetId(id);
        dicTween.onComplete = () =>
        {
            nPanel.gameObject.SetActive(false);
        };
    }



    public static void ShowPanelAnima(Transform nPanel, CallFunc callFunc = null)
    {
        // Only one callback is held; the next hide runs it once. A hide still running on this panel
        // is stopped, so it does not close the panel again.
        dicCallFunc = callFunc;
        DOTween.Kill(nPanel);
        nPanel.localScale = minVextor;
        nPanel.gameObject.SetActive(true);
        nPanel.DOScale(maxVextor, AnimaTime);
    }

    public static void HidPanelAnima(Transform nPanel)
    {
        // The panel is deactivated before the callback runs.
        nPanel.DOScale(minVextor, AnimaTime).onComplete = () =>
        {
            nPanel.gameObject.SetActive(false);

            if (dicCallFunc != null)
            {
                CallFunc call = dicCallFunc;
                dicCallFunc = null;
                call();
            }
        };
    }
}
