using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Tutorial overlay that lifts each step's objects above a dark background by giving them their own
/// sorting Canvas.
/// </summary>
public class GuideControl : MonoBehaviour
{
    /// <summary>
    /// 引导的集合
    /// </summary>
   public static GuideControl Instance;
    void Awake()
    {
        Instance = this;
        // The highlight image is moved onto buttons and must not block their clicks.
        AnimaImg.GetComponent<Image>().raycastTarget = false;//闪烁图片不需要点击，只需要显示就行
    }
    public GameObject BgImg;//背景
    public Transform AnimaImg;//动画图片
    public enum objType
    {
        普通 = 1,
        所有子节点 = 2
    }

    [System.Serializable]
    public class objList//物体集合，为了遍历效果
    {
        public GameObject[] Objs;
        public GameObject[] images;
    }
    [System.Serializable]
    public class GuideItem {
     public objList[] objs;
       public  string Key = "";
    }
    /// <summary>
    /// 一个引导集合，可以包含多个步骤
    /// </summary>
    public GuideItem[] Items;
    private int guide_step;
    private GuideItem guide_item;
    private UnityAction over_call;
    private string save_key = "Guide_";
    /// <summary>
    /// Sorting order keeps climbing over the whole session, so each newly lifted object draws above
    /// everything lifted before it.
    /// </summary>
    private int obj_layer = 100;
    /// <summary>
    /// The click listener the guide put on each lifted button, so that only it is taken off again.
    /// </summary>
    private Dictionary<GameObject, UnityAction> guide_calls = new Dictionary<GameObject, UnityAction>();
    /// <summary>
    /// Objects whose Canvas the guide added; a Canvas an object had before is kept.
    /// </summary>
    private List<GameObject> guide_canvas = new List<GameObject>();
    /// <summary>
    /// 判断引导类型是否已经引导过了
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsFinish(string key)
    {
        // A guide counts as done only after its last step writes 1 under "Guide_" plus its key.
        if (PlayerPrefs.GetInt(save_key + key) == 1)
            return true;
        else
            return false;
    }
    /// <summary>
    /// 开启引导
    /// </summary>
    /// <param name="key">引导的key</param>
    /// <param name="call">回调方法</param>
    public void StartGuide(string key, UnityAction call)
    {
        over_call = call;
        guide_item = null;
        for (int i = 0; i < Items.Length; i++)
        {
            if (key == Items[i].Key)
            {
                guide_item = Items[i];
                break;
            }
        }
        if (guide_item == null)
        {
            Debug.LogError("没有找到对应的引导。请检查!" + key);
            // An unknown key still fires the callback, so callers continue as if the guide had
            // finished.
            DoOverCall();
            return;
        }
        BgImg.SetActive(true);//开启背景
        AnimaImg.gameObject.SetActive(true);//开启动画图片
        SetLayer(BgImg);
        guide_step = 0;
        //显示第一步
       var baseObjList = guide_item.objs[guide_step];
        var baseLayerIndex = 0;
        
        foreach (var item in baseObjList.Objs)
        {
            // Passing the index places images[i] onto Objs[i], so each step's images array must be
            // at least as long as its Objs.
            SetLayer(item, baseLayerIndex);
            baseLayerIndex++;
        }
    }
    /// <summary>
    /// 执行回调
    /// </summary>
    void DoOverCall()
    {
        if (over_call != null)
            over_call();
    }
    /// <summary>
    /// 通过Button组件的点击事件调用，通知下一步
    /// </summary>
    public void NextObj(GameObject btnObj)
    {
        OnBtnClick(btnObj);
    }
    /// <summary>
    /// 物体点击方法
    /// </summary>
    void OnBtnClick(GameObject btnObj)
    {
        //先把模板上的所有按钮都去除监听
        var btnArray = guide_item.objs[guide_step].Objs;
        var deleteIndex = 0;
        foreach (var temp in btnArray)
        {
            // Removes only the guide's own listener; the scene's listeners stay, and objects
            // without a Button have none.
            if (temp.GetComponent<Button>() != null)
                temp.GetComponent<Button>().onClick.RemoveListener(guide_calls[temp]);
            guide_item.objs[guide_step].images[deleteIndex].SetActive(false);
            // The raycaster goes before the Canvas because Unity will not remove a Canvas while a
            // GraphicRaycaster still depends on it.
            if (guide_canvas.Remove(temp))
            {
                Destroy(temp.GetComponent<GraphicRaycaster>());
                Destroy(temp.GetComponent<Canvas>());//删除其他的Canvas组件
            }
            temp.SetActive(true);
            deleteIndex += 1;
        }

        // After the last step the background and AnimaImg are hidden, the guide is marked finished
        // and the callback runs.
        if (guide_step >= guide_item.objs.Length - 1)
        {
            BgImg.SetActive(false);
            AnimaImg.gameObject.SetActive(false);
            PlayerPrefs.SetInt(save_key + guide_item.Key, 1);
            PlayerPrefs.Save();
            DoOverCall();
        }
        else
        {
            guide_step += 1;//步数加1

            this.lastBtn = btnObj;

            //取出当期步数的集合
            var baseObjList = guide_item.objs[guide_step];

            var baseLayerIndex = 0;
            foreach (var item in baseObjList.Objs)
            {
                SetLayer(item , baseLayerIndex);
                baseLayerIndex++;
            }
        }
    }
    /// <summary>
    /// 设置不同的动画层级
    /// </summary>
    /// <param name="obj"></param>
    void SetLayer(GameObject obj , int nIndex = -1)
    {
        var curCanvas = obj.GetComponent<Canvas>();
        if(curCanvas == null) //没有则需要添加
        {
            curCanvas = obj.AddComponent<Canvas>();//不存在Canvas 则添加重写排序
            obj.AddComponent<GraphicRaycaster>();
            curCanvas.overrideSorting = true;//设置为重写排序
            guide_canvas.Add(obj);
        }
         // Objects that already had a Canvas are also given override sorting values here.
         curCanvas.sortingOrder = obj_layer;
        obj_layer += 1;
        if (obj.GetComponent<Button>() != null)
        {
            //将动画图片放置到按钮上
            if(nIndex != -1)
            {
                
                var itemTransform = guide_item.objs[guide_step].images[nIndex].transform;
                var itemRect = itemTransform.GetComponent<RectTransform>();
                itemTransform.SetParent(obj.transform);
                itemRect.localPosition = new Vector3(0f, 0f, 0f);
            }
            // The listener is removed in OnBtnClick, which runs when any button of this step is
            // clicked.
            guide_calls[obj] = delegate { OnBtnClick(obj); };
            obj.GetComponent<Button>().onClick.AddListener(guide_calls[obj]);
        }
    }
    /// <summary>
    /// 代表当前引导的按钮对象
    /// </summary>
    public GameObject lastBtn;
}
