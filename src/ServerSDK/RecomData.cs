/*
 * Immutable recommendation entry built from one decoded JSON table; CallServer keeps these in
 * RcmList sorted by Wij, and the list rows read their fields.
 */
using Umeng;
using System;
using System.Collections;
using UnityEngine;

namespace ServerSDK
{
    /**
	 * 推广数据
	 */
    public class RecomData
    {
        private int _id;
        private string _name;
        private string _icon;
        private string _desc1;
        private string _desc2;
        private string _url;
        private int _wij;

        // ID
        public int ID {
            get { return _id; }
        }

        // 游戏名
        public string Name {
            get { return _name; }
        }

        // 游戏图标
        public string Icon {
            get { return _icon; }
        }

        // 说明1
        public string Desc1 {
            get { return _desc1; }
        }

        // 说明2
        public string Desc2 {
            get { return _desc2; }
        }

        // 跳转链接
        public string Url {
            get { return _url; }
        }

        // 权重
        public int Wij {
            get { return _wij; }
        }

        public RecomData(int id,string name, string icon, string desc1, string desc2, string url, int wij)
        {
            _id = id;
            _name = name;
            _icon = icon;
            _desc1 = desc1;
            _desc2 = desc2;
            _url = url;
            _wij = wij;
        }


        /// <summary>
        /// Returns null for a null table or when any of id, name, icon, desc1, desc2 or url is
        /// missing, and CallServer skips such entries. wij is optional and defaults to 0, so an
        /// entry without it sorts after all positive weights.
        /// </summary>
        public static RecomData Parse(Hashtable table)
        {
            // table为空
            if (table == null) return null;


            try {
                
                int wij = 0;
                // id为空
                if (!table.ContainsKey("id")) return null;
                // name为空
                if (!table.ContainsKey("name")) return null;
                // icon为空
                if (!table.ContainsKey("icon")) return null;
                // desc1为空
                if (!table.ContainsKey("desc1")) return null;
                // desc2为空
                if (!table.ContainsKey("desc2")) return null;
                // url为空
                if (!table.ContainsKey("url")) return null;

                // Values go through ToString before int.Parse, so id 5 and id "5" both parse,
                // while 5.5 throws into the catch, which logs and returns null.
                int id = int.Parse(table["id"].ToString());
                string name = table["name"].ToString();
                string icon = table["icon"].ToString();
                string desc1 = table["desc1"].ToString();
                string desc2 = table["desc2"].ToString();
                string url = table["url"].ToString();
                if(table.ContainsKey("wij"))wij = int.Parse(table["wij"].ToString());
                return new RecomData(id, name,icon,desc1,desc2,url,wij);
            } catch (Exception exception) {
                Debug.LogError(exception.StackTrace);
                return null;
            }
        }
    }
}
