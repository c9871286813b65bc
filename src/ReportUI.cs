/*
 * Shows the strings in ShowScorllT.nInstace.nList in a scroll view, building text cells only for
 * entries in view. Init must run first to find the list0 ScrollRect and hook its scroll event.
 * Show then measures every entry, sizes the content and draws. Each scroll redraws by hiding all
 * pooled cells and reactivating just enough of them at precomputed positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReportUI : MonoBehaviour
{
    private Text titleText;
    [SerializeField]
    private Text desText;
    private ScrollRect scroview;
    private RectTransform _scroviewRect;
    private RectTransform _contentRect;
    private float totalHeight;
    private int spaceY = 25;
    [SerializeField] private Text celltextPrefab;
    private RectTransform celltextPrefabRect;

    /// <summary>
    /// Top y of each entry, index-aligned with the report list.
    /// </summary>
    private List<float> posyList = new List<float>();
    private List<Text> cellList = new List<Text>();

    public void Init()
    {
        this.scroview = this.transform.Find("list0").GetComponent<ScrollRect>();
        this.scroview.onValueChanged.AddListener(this.OnScrollRectValueChange);
        this._scroviewRect = this.scroview.GetComponent<RectTransform>();
        this._contentRect = this.scroview.content.GetComponent<RectTransform>();

        this.celltextPrefabRect = this.celltextPrefab.GetComponent<RectTransform>();
    }

    private void OnScrollRectValueChange(Vector2 vect)
    {
        var anchoredPos = this._contentRect.anchoredPosition;
        var y = anchoredPos.y;
        this.UpdateScroView(y);
    }

    public void Show()
    {
        // Positions are measured before drawing. normalizedPosition (0,0) is the bottom of the
        // vertical range, and the draw for that offset is then called directly.
        this.InintData();
        this.scroview.normalizedPosition = new Vector2(0, 0);
        this.OnScrollRectValueChange(Vector2.zero);
        this.transform.gameObject.SetActive(true);
        this.transform.SetAsLastSibling();
    }

    //隐藏所有的单元格
    private void HideAllCell()
    {
        for (int i = 0; i < this.cellList.Count; i++)
        {
            this.cellList[i].gameObject.SetActive(false);
        }
    }

    //获取一个隐藏了的单元格对象
    private Text Getcell(string str)
    {
        // Reuses the first inactive cell as it is. Only when every cell is active does it clone
        // the prefab, so the pool grows to the most cells shown at once.
        Text dic_cell = null;
        for (int i = 0; i < this.cellList.Count; i++)
        {
            if (!this.cellList[i].gameObject.activeSelf)
            {
                dic_cell = this.cellList[i];
                return dic_cell;
            }
        }

        dic_cell = GameObject.Instantiate(this.celltextPrefab);
        dic_cell.text = str;
        dic_cell.transform.SetParent(this.scroview.content.transform);
        dic_cell.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        this.cellList.Add(dic_cell);
        dic_cell.gameObject.SetActive(true);
        return dic_cell;
    }

    //初始化列表数据
    int InintData()
    {
        var reportList = ShowScorllT.nInstace.nList;
        this.posyList.Clear();

        int size = reportList.Count;
        Debug.Log("reportList size = " + size);

        this.totalHeight = 0;
        int count = reportList.Count;
        float posy = 0;
        for (int i = 0; i < count; i++)
        {
            // The prefab itself serves as a measuring probe: setting its text and rebuilding
            // layout makes preferredHeight reflect that entry's wrapped height.
            this.celltextPrefab.text = reportList[i];
            LayoutRebuilder.ForceRebuildLayoutImmediate(this.celltextPrefabRect);
            float height = this.celltextPrefab.preferredHeight;

            // Entries stack downward from -10 with a 25 gap. Heights 30 and 50 give tops of -10
            // and -65 and end at -140, so totalHeight becomes 140.
            if (i == 0)
            {
                float posy2 = -10;
                this.posyList.Add(posy2);
                posy = (posy2 - height - this.spaceY);
            }
            else
            {
                this.posyList.Add(posy);
                posy = (posy - height - this.spaceY);
            }
        }

        this.totalHeight = -posy;
        //最小为listview的高度
        this.totalHeight = Mathf.Max(this.totalHeight, this._scroviewRect.rect.height);
        this._contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.totalHeight);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this._contentRect);

        return size;
    }


    public void UpdateScroView(float y)
    {
        this.HideAllCell();

        // Content y grows as the list scrolls down, so its negation is the visible top in content
        // space, and the bottom lies one view height lower.
        float curTopy = -y;
        float curListHeight = this._scroviewRect.rect.height;
        float bottomy = curTopy - curListHeight;

        var reportList = ShowScorllT.nInstace.nList;

        int count = reportList.Count;
        int minindex = 0;
        for (int i = 0; i < count; i++)
        {
            float splitY = this.posyList[i];
            // Finds the first entry whose top is at or below the view top and keeps the one before
            // it, which may still hang into view. If none matches, drawing starts at 0.
            if (curTopy >= splitY)
            {
                minindex = i - 1;
                break;
            }
        }

        minindex = Mathf.Min(minindex, count - 1);
        minindex = Mathf.Max(minindex, 0);

        float posx = 10f;
        for (int i = minindex; i < count; i++)
        {
            float posy = this.posyList[i];
            // Drawing stops at the first entry that starts below the view bottom.
            if (posy < bottomy)
            {
                break;
            }

            var cell =this.Getcell(reportList[i]);
            cell.text = reportList[i];
            var _cellRect = cell.GetComponent<RectTransform>();
            LayoutRebuilder.ForceRebuildLayoutImmediate(_cellRect);
            cell.gameObject.SetActive(true);
            _cellRect.anchoredPosition = new Vector2(posx, posy);
        }
    }

    public void Hide()
    {
        transform.gameObject.SetActive(false);
    }

    public void BackClick()
    {
        this.Hide();
    }
}
