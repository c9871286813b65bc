/*
 * Version dialog: each show rewrites both labels from CallServer's current and newest versions,
 * and the button opens the update URL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ServerSDK
{
    public class VersionControy : MonoBehaviour
    {
        public Text vT1;

        public Text vT2;

        public void ShowOBJ()
        {
            gameObject.SetActive(true);

            // Text is rebuilt on every show, so versions fetched after the first show still
            // appear.
            transform.Find("vTxt1").GetComponent<Text>().text = "当前版本:" + ServerSDK.CallServer.Instance.VerNow;
            transform.Find("vTxt2").GetComponent<Text>().text = "最新版本:" + ServerSDK.CallServer.Instance.VerNew;
        }

        public void downBtn()
        {
            Application.OpenURL(ServerSDK.CallServer.Instance.UpdUrl);
        }

        public void CloseOBJ()
        {
            gameObject.SetActive(false);
        }
    }
}
