/*
 * A button loads the Game scene, and Awake can first wipe all PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public bool isDeletAll;
    public Text nTxt;

    public void BtnClick()
    {
        Application.LoadLevel("Game");
    }

    void Awake()
    {
        if (isDeletAll)
        {
            PlayerPrefs.DeleteAll();
        }
    }

}
