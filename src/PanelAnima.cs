/*
 * Runs two text effects. A caption is sized to its text and floated up by Anima.ShowAnima1. A
 * typewriter panel reveals a string one character per typingTime and then runs the caller's
 * callback. The static nInstace points at the last awakened instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelAnima : MonoBehaviour
{

    public static PanelAnima nInstace;


    public List<string> ventStr = new List<string>();

    public float typingTime = 0.1f;
    public delegate void BackEvents();

    public Transform animaPanel;
    public Text animaText;

    private Vector3 starPosition;

    public GameObject typingPanel;
    public Text nTxt;

    string bodyT;
    char[] dicTxt;

    string dicShowT = "";
    int showIndex=0;
    // Start is called before the first frame update

    void Awake()
    {
        nInstace = this;
        starPosition = animaPanel.transform.position;
        typingPanel.SetActive(false);
    }
    void Start()
    {

    }

    public void ShowText1(string nTxt)
    {
        animaText.text = nTxt;
        animaPanel.transform.position = starPosition;
        animaPanel.gameObject.SetActive(true);

        int wzScale = 40;
        int jcSize = 200;

        // Width grows by 40 per character plus 200, so a five-character text gives a 400 by 88
        // box.
        int txtScale = wzScale * nTxt.Length + jcSize;
        animaPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(txtScale, 88);

        animaPanel.transform.localScale = new Vector3(1, 1, 1);

        Anima.ShowAnima1(animaPanel, "text1");
    }



    public event BackEvents backEvents;
    public void TypingAnima(string nBody, BackEvents back)
    {    
        SoundControl.nInstace.PlaySoundEffect("keyboard");
        backEvents = back;
        showIndex = 0;
        dicShowT = "";

        bodyT = nBody;
        dicTxt = nBody.ToCharArray();

        typingPanel.SetActive(true);

        StarTyping();
    }

    void StarTyping()
    {
        if (dicShowT == bodyT)
        {
            backEvents();
            typingPanel.SetActive(false);
            return;
        }

        // The next step is scheduled before appending. For "ab", the third call finds the text
        // complete, runs backEvents and hides the panel. An empty body calls back at once.
        Invoke("StarTyping", typingTime);

        dicShowT += dicTxt[showIndex];
        nTxt.text = dicShowT;
        showIndex++;
    }

}
