/*
 * Enlarges the listed transforms when the screen is proportionally taller than the CanvasScaler
 * reference, with gdHeight taken off both heights. With a 1080x1920 reference, gdHeight 0 and a
 * 1080x2400 screen, x and y scale by 1.25. Factors of 1 or less change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScaling : MonoBehaviour
{
    public Transform[] tfms;
    public float gdHeight;

    void Awake()
    {
        Vector2 referSize = transform.GetComponent<CanvasScaler>().referenceResolution;
        float rfHeight = referSize.y - gdHeight;
        float rfRation = rfHeight / referSize.x;

        float width = Screen.width;
        float nowHeight = (Screen.height - gdHeight) / width / rfRation;
        if (nowHeight > 1.0f)
            for (int i = 0; i < tfms.Length; i++)
            {
                Vector3 scales = tfms[i].GetComponent<RectTransform>().localScale;
                tfms[i].GetComponent<RectTransform>().localScale = new Vector3(scales.x * nowHeight, scales.y * nowHeight, scales.z);
            }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
