/*
 * Holds per-channel game configuration in a lazily created singleton and opens the server panel UI
 * that reads it. AsyncLoad first parses a bundled "info" text asset, then fetches the same JSON
 * shape from a URL in a coroutine. Each parse fills only the fields whose keys are present, so
 * remote values override bundled ones key by key. The capability and version properties are
 * recomputed from those fields on every read. InitUI must run before the Show methods, which
 * forward to the GameServerPanel component on the root object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace ServerSDK
{
    public class CallServer
    {
        // 根节点
        private const string _root_name = "ServerPanel";

        /// <summary>
        /// Set on the first read of Instance; the constructor is private, so Instance is the only
        /// way to obtain an object.
        /// </summary>
        private static CallServer _instance = null;
        // 根节点
        private GameObject _root_obj;

        // 结束回调
        private UnityAction _end_call;

        // 渠道ID
        private int _chnl_id;
        // 支付开关
        private int _pay_flag;
        // 广告开关
        private int _ads_flag;
        // 分享开关
        private int _shr_flag;


        // 最低版本
        private String _ver_min;
        // 最高版本
        private String _ver_max;
        // 当前版本
        private String _ver_now;

        // 更新地址
        private String _upd_url;
        // 官网地址
        private String _frm_url;
        // 存档地址
        private String _save_url;
        // 排名地址
        private String _rank_url;
        // 群号
        private String _qq_group;
        // 公众号
        private String _wx_public;
        // 抖音号
        private String _dy_number;

        // 推广表
        private List<RecomData> _rcm_list;

        /// <summary>
        /// The first call runs the constructor, so the defaults, including the current application
        /// version, are captured at that moment.
        /// </summary>
        public static CallServer Instance {
            get {
                if (_instance == null) {
                    _instance = new CallServer();
                }
                return _instance;
            }
        }

        // 支付开关
        public bool CanPay {
            get { return _pay_flag > 0; }
        }

        // 广告开关
        public bool CanAds {
            get { return _ads_flag > 0; }
        }

        // 分享开关
        public bool CanShr {
            // Unlike CanPay and CanAds, any nonzero value enables sharing, negatives included;
            // shrflag -1 gives true while payflag -1 gives false.
            get { return _shr_flag != 0; }
        }

        // 推广开关
        public bool CanRcm {
            get { return _rcm_list.Count > 0; }
        }

        // 更新开关
        public bool CanUpd {
            // An empty update URL means no update is offered, and NeedUpd and ForceUpd then also
            // return false.
            get { return _upd_url != string.Empty; }
        }

        // 官网开关
        public bool CanFrm {
            get { return _frm_url != string.Empty; }
        }

        // 存档开关
        public bool CanSave {
            get { return _save_url != string.Empty; }
        }

        // 排名开关
        public bool CanRank {
            get { return _rank_url != string.Empty; }
        }

        // 最新版本
        public String VerNew {
            get { return _ver_max; }
        }

        // 当前版本
        public String VerNow {
            get { return _ver_now; }
        }

        // 更新地址
        public String UpdUrl {
            get { return _upd_url; }
        }

        // 官网地址
        public String FrmUrl {
            get { return _frm_url; }
        }

        // 存档地址
        public String SaveUrl {
            get { return _save_url; }
        }

        // 排名地址
        public String RankUrl {
            get { return _rank_url; }
        }

        // 群号
        public String QqGroup {
            get { return _qq_group; }
        }

        // 公众号
        public String WxPublic {
            get { return _wx_public; }
        }

        // 抖音号
        public String DyNumber {
            get { return _dy_number; }
        }

        // 推广表
        public List<RecomData> RcmList {
            get { return _rcm_list; }
        }


        // 是否需要更新
        public bool NeedUpd {
            // Compares the first three dot-separated parts of the newest and current versions as
            // integers, major first. For example, "1.2.10" against "1.2.9" is true because 10 > 9
            // numerically, and any part after the third is ignored.
            get {
                if (!CanUpd) return false;
                String[] max = _ver_max.Split('.');
                String[] now = _ver_now.Split('.');
                // A version with fewer than three parts never reports an update.
                if (max.Length < 3) return false;
                if (now.Length < 3) return false;

                if (int.Parse(max[0]) > int.Parse(now[0])) return true; ;
                if (int.Parse(max[0]) == int.Parse(now[0]) && int.Parse(max[1]) > int.Parse(now[1])) return true; ;
                if (int.Parse(max[0]) == int.Parse(now[0]) && int.Parse(max[1]) == int.Parse(now[1]) && int.Parse(max[2]) > int.Parse(now[2])) return true; ;
                return false;
            }
        }

        // 是否强行更新
        public bool ForceUpd {
            // Uses the same comparison as NeedUpd, but against the minimum version: it is true
            // when the current version is below it. For example, minimum "2.0.0" against current
            // "1.9.9" decides at the first part.
            get {
                if (!CanUpd) return false;
                String[] min = _ver_min.Split('.');
                String[] now = _ver_now.Split('.');
                if (min.Length < 3) return false;
                if (now.Length < 3) return false;

                if (int.Parse(min[0]) > int.Parse(now[0])) return true; ;
                if (int.Parse(min[0]) == int.Parse(now[0]) && int.Parse(min[1]) > int.Parse(now[1])) return true; ;
                if (int.Parse(min[0]) == int.Parse(now[0]) && int.Parse(min[1]) == int.Parse(now[1]) && int.Parse(min[2]) > int.Parse(now[2])) return true; ;
                return false;
            }
        }


        /// <summary>
        /// Setting min, max and current all to Application.version keeps NeedUpd and ForceUpd false
        /// until a config supplies minver or maxver. Flags start at 0, so pay, ads and share are
        /// off.
        /// </summary>
        private CallServer()
        {
            _root_obj = null;
            _end_call = null;
            _chnl_id = 0;
            _pay_flag = 0;
            _ads_flag = 0;
            _shr_flag = 0;

            _frm_url = "";
            _upd_url = "";
            _save_url = "";
            _rank_url = "";
            _qq_group = "";

            _ver_now = UnityEngine.Application.version;
            _ver_min = _ver_now;
            _ver_max = _ver_now;

            _rcm_list = new List<RecomData>();
        }

        public void InitUI()
        {
            // Reuses a panel already in the scene; otherwise it loads a prefab of the same name
            // from Resources.
            _root_obj = GameObject.Find(_root_name);
            if (null == _root_obj) {
                GameObject prefab  = UnityEngine.Resources.Load(_root_name) as GameObject;
                _root_obj = GameObject.Instantiate(prefab);
                // Instantiate names the copy with a "(Clone)" suffix. Renaming it lets a later
                // GameObject.Find by _root_name find this object instead of creating another.
                _root_obj.name = _root_name;
            }
        }

        public void AsyncLoad(MonoBehaviour mb, String url, int chnl, UnityAction end)
        {
            // The channel must be stored before ParseData runs, since it selects which top-level
            // section of the JSON is read.
            _chnl_id = chnl;
            _end_call = end;

            // Bundled defaults are applied synchronously, so the properties can be used before the
            // network request returns.
            TextAsset dataStr = Resources.Load<TextAsset>("info");
            ParseData(dataStr.text);

            // The coroutine runs on the caller's MonoBehaviour; if that object is destroyed or
            // deactivated first, it stops and the end callback never fires.
            mb.StartCoroutine(AsyncGet(url));
        }


        public void ShowGameList()
        {
            // Requires InitUI to have run first; otherwise the call only logs an error.
            if (null == _root_obj)
            {
                Debug.LogError("GameServer Not Init");
                return;
            }
            _root_obj.transform.GetComponent<GameServerPanel>().ShowGameList();

        }

        public void ShowVersion()
        {
            if (null == _root_obj)
            {
                Debug.LogError("GameServer Not Init");
                return;
            }
            _root_obj.transform.GetComponent<GameServerPanel>().ShowVersion();
        }
        public void ShowForceUpd()
        {
            if (null == _root_obj)
            {
                Debug.LogError("GameServer Not Init");
                return;
            }
            _root_obj.transform.GetComponent<GameServerPanel>().ShowForceUpd();
        }

        /// <summary>
        /// Downloads the config with a 30-second timeout and parses it only on a transport success
        /// with HTTP 200. Every other outcome is logged, and the earlier values stay in place.
        /// </summary>
        private IEnumerator AsyncGet(string url)
        {

            using UnityWebRequest request = UnityWebRequest.Get(url);
            request.timeout = 30;
            yield return request.SendWebRequest();
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("Server Data Load " + request.error);
            }
            else if (request.responseCode == 200)
            {
                this.ParseData(request.downloadHandler.text);
            }
            else
            {
                Debug.Log("Server Data Load " + request.responseCode);
            }

            // Fires once per AsyncLoad whatever the outcome, then is cleared so it is not invoked
            // again.
            if (_end_call != null)
            {
                _end_call.Invoke();
                _end_call = null;
            }
        }


        /// <summary>
        /// Expects a JSON object keyed by channel id as text; channel 3, for example, reads the
        /// section under key "3". A missing section returns false with nothing changed, and a
        /// document that doesn't decode to an object throws into the catch.
        /// </summary>
        private bool ParseData(String data)
        {
            try
            {
                String chnl = _chnl_id.ToString();
                Hashtable dataTable = MiniJSON.jsonDecode(data) as Hashtable;
                if (!dataTable.ContainsKey(chnl))
                    return false;
                dataTable = dataTable[chnl] as Hashtable;
                if (dataTable == null) return false;

                // Each key is optional, so an absent key keeps the field's current value. Numeric
                // flags go through ToString, so both JSON numbers and numeric strings parse.
                if (dataTable.ContainsKey("payflag"))
                {
                    _pay_flag = int.Parse(dataTable["payflag"].ToString());
                }
                if (dataTable.ContainsKey("adsflag"))
                {
                    _ads_flag = int.Parse(dataTable["adsflag"].ToString());
                }
                if (dataTable.ContainsKey("shrflag"))
                {
                    _shr_flag = int.Parse(dataTable["shrflag"].ToString());
                }
                if (dataTable.ContainsKey("minver"))
                {
                    _ver_min = dataTable["minver"].ToString();
                }
                if (dataTable.ContainsKey("maxver"))
                {
                    _ver_max = dataTable["maxver"].ToString();
                }
                if (dataTable.ContainsKey("qqgroup"))
                {
                    _qq_group = dataTable["qqgroup"].ToString();
                }
                if (dataTable.ContainsKey("wxpublic"))
                {
                    _wx_public = dataTable["wxpublic"].ToString();
                }
                if (dataTable.ContainsKey("dynumber"))
                {
                    _dy_number = dataTable["dynumber"].ToString();
                }
                if (dataTable.ContainsKey("updurl"))
                {
                    _upd_url = dataTable["updurl"].ToString();
                }
                if (dataTable.ContainsKey("frmurl"))
                {
                    _frm_url = dataTable["frmurl"].ToString();
                }
                if (dataTable.ContainsKey("saveurl"))
                {
                    _save_url = dataTable["saveurl"].ToString();
                }
                if (dataTable.ContainsKey("rankurl"))
                {
                    _rank_url = dataTable["rankurl"].ToString();
                }
                if (dataTable.ContainsKey("rcmlist"))
                {
                    RecomData tmpData;
                    ArrayList rcmArray = dataTable["rcmlist"] as ArrayList;
                    // The list is replaced only when rcmlist is an array. Entries that
                    // RecomData.Parse rejects are skipped.
                    if (rcmArray != null) {
                        _rcm_list.Clear();
                        foreach (System.Object single in rcmArray) {
                            tmpData = RecomData.Parse(single as Hashtable);
                            if (tmpData != null) {
                                _rcm_list.Add(tmpData);
                            }
                        }
                        // Comparing y to x sorts by Wij, highest first; List.Sort is not stable,
                        // so entries with equal weights have no guaranteed order.
                        _rcm_list.Sort((x, y) => y.Wij.CompareTo(x.Wij));
                    }
                }
                return true;
            }
            catch (Exception err)
            {
                // Fields assigned before the exception keep their new values; only the stack trace
                // is logged, and the method returns false.
                Debug.LogError(err.StackTrace);
                return false;
            }
        }
    }
}
