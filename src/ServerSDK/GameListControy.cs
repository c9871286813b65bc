/*
 * Shows the recommended-games panel and fills its rows from CallServer.Instance.RcmList on the
 * first show only, so later list changes do not reach the rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ServerSDK
{
    public class GameListControy : MonoBehaviour{

        public Text tsTxt;

        public Transform listParent;

        private bool _init = false;

        public void CloseBtn()
        {
            gameObject.SetActive(false);
        }

        public void ShowOBJ()
        {
            gameObject.SetActive(true);
            if (!_init)
            {
                InitList();
                _init = true;
            }
        }

        void InitList()
        {
            int i = 0;
            foreach (ServerSDK.RecomData data in ServerSDK.CallServer.Instance.RcmList)
            {

                // Row i takes entry i, so listParent needs at least as many children as the list
                // has entries; extra rows keep their prefab state.
                listParent.GetChild(i).GetComponent<ItemBtnControy>().InitUI(data.Name, data.Desc1, data.Desc2, data.Icon, data.Url);
                i++;
            }
        }
    }
}
