/*
 * Shows the translated string for txtID in the Text on the same object and registers the object
 * for refresh when the language changes; an empty txtID blanks the text and skips registering.
 */
using UnityEngine;
using UnityEngine.UI;
public class TextControy : MonoBehaviour
{

    public string txtID = "";
    void Awake()
    {
        myTxt = transform.GetComponent<Text>();
        if(txtID == "")
        {
            myTxt.text = "";
            return;
        }
        InitShow();
        LanguageControy.AddTextControy(this);
    }
    Text myTxt;
    LanguageControy.LanguageType dicType;
    /// <summary>
    /// 进行数据的初始化显示
    /// </summary>
    public void InitShow()
    {
        // dicType starts as the enum's zero value, uninitialized, so the first call always
        // updates; later calls update only after the language has changed.
        if(dicType == LanguageControy.needType && dicType != LanguageControy.LanguageType.未初始化)//如果已经是需要的类型，则不需要更新
        {
            return;
        }
        if (LanguageControy.needType == LanguageControy.LanguageType.未初始化)
        {
            LanguageControy.InitData();//先初始化语言
            dicType = LanguageControy.needType;
        }
        
        myTxt.text = LanguageControy.GetTxt(txtID);
        dicType = LanguageControy.needType;
    }
}
