/*
 * Shows its object only while showType equals the current language, and registers itself so that
 * UpdateShowTxt re-checks it.
 */
using UnityEngine;

public class TryControy : MonoBehaviour
{

   public LanguageControy.LanguageType showType = LanguageControy.LanguageType.中文;//默认是中文类型

    private void Awake()
    {
        LanguageControy.tryControyList.Add(this);
        InitShow();
    }

    public void InitShow()
    {
        if(showType == LanguageControy.needType)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }

    }
}
