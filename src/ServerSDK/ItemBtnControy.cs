/*
 * One row of the recommendation list: InitUI fills three child labels by name, keeps the link for
 * the click handler and downloads the icon into this object's Image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ServerSDK
{
    public class ItemBtnControy : MonoBehaviour
    {
        public string _down_url = "";

        public void InitUI(string name, string desc1, string desc2, string image, string url)
        {
            // Activating first matters, because StartCoroutine below fails on an inactive
            // GameObject.
            gameObject.SetActive(true);
            _down_url = url;
            transform.Find("NameT").GetComponent<Text>().text = name;
            transform.Find("descT1").GetComponent<Text>().text = desc1;
            transform.Find("descT2").GetComponent<Text>().text = desc2;

            StartCoroutine(LoadImg(image));
        }

        public void ClickDown()
        {
            Application.OpenURL(_down_url);
        }

        IEnumerator LoadImg(string image)
        {
            using WWW www = new WWW(image);
            yield return www;
            // On a download error the texture stays null and the current sprite is kept; otherwise
            // the new sprite spans the whole texture with a centered pivot.
            Texture2D texture = null == www.error ? www.texture : null;
            if (null != texture)
            {
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                transform.GetComponent<Image>().sprite = sp;
            }
        }
    }
}
