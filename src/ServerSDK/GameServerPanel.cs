/*
 * Routes CallServer's show requests to child panels. The game list and version panels are found by
 * child name, while the force-update panel comes from the forceUpdate field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ServerSDK
{
    public class GameServerPanel : MonoBehaviour {
        public Transform gameListPanel;
        public Transform versionPanel;
        public Transform forceUpdate;

        public void ShowGameList () {
            transform.Find("GameListPanel").GetComponent<ServerSDK.GameListControy>().ShowOBJ();
        }

        public void ShowVersion()
        {
            transform.Find("VersionPanel").GetComponent<ServerSDK.VersionControy>().ShowOBJ();
        }

        /**
        *  强制更新
        */
        public void ShowForceUpd()
        {
            forceUpdate.gameObject.SetActive(true);
        }

        public void ForceDown()
        {
            // Reads the URL at click time, so it reflects the latest parsed config.
            Application.OpenURL(CallServer.Instance.UpdUrl);
        }

        public void CloseForceUpdate()
        {
            forceUpdate.gameObject.SetActive(false);
        }
        
    }
}
