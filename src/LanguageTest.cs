/*
 * On start, switches the display language to the one chosen in the Inspector.
 */
using UnityEngine;

public class LanguageTest : MonoBehaviour
{
    public LanguageControy.LanguageType needType;
    void Start()
    {
        LanguageControy.UpdateShowTxt(needType);
    }
}
