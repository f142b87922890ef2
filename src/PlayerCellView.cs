/*
 * Shows one PlayerData entry in a scroller cell: SetData stores the entry and refreshes at once,
 * copying its picture name, position index, texture, selection flag and clip flag into the child
 * UI elements.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
public class PlayerCellView: EnhancedScrollerCellView
{
    private PlayerData _data;
    //小房间编号在cellview里可视化呈现，用于测试
    public Text picnameindex;
    public RawImage rawimg;
    public Image imagechoice;
    public Text textposindex;
    public Image imgclip;
    public void SetData(PlayerData data)
    {
        _data = data;
        RefreshCellView();
    }

    /// <summary>
    /// Reads _data without a null check, so SetData must have assigned an entry first.
    /// </summary>
    public override void RefreshCellView()
    {
        picnameindex.text = _data.picname.ToString();
        textposindex.text = _data.posindex.ToString();
        rawimg.texture = _data.texSst;
        imagechoice.gameObject.SetActive(_data.selected);
        if (_data.isclip)
        {
            imgclip.gameObject.SetActive(true);
        }
        else
        {
            imgclip.gameObject.SetActive(false);
        }
    }
}
