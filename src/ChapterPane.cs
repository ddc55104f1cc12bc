/*
 * Menu pane that sets up one chapter display per chapter record from the shared data manager and
 * passes a tapped chapter to the menu controller.
 */
using UnityEngine;

public class ChapterPane : Pane
{
    public ChapterDataManager chapterDatas;

    public HorizontalScrollList scrollList;

    public ChapterDisplay[] chapterDisplays;

    public string paneTitle = "Tap to Choose Your Chapter";

    public override void Init()
    {
        scrollList.Init();
        chapterDatas = DataManager.Instance.chapterDataManager;

        // Loops to the record count, so chapterDisplays must be assigned outside this code with at
        // least that many entries.
        for (int i = 0; i < chapterDatas.Count; i++)
        {
            chapterDisplays[i].Init(this, chapterDatas[i], scrollList);
        }

        base.Init();
    }

    public override void Refresh()
    {
        // Uses the record count too, so any extra display entries are never refreshed.
        for (int i = 0; i < chapterDatas.Count; i++)
        {
            chapterDisplays[i].Refresh();
        }
    }

    public void ChooseChapter(ChapterData chapterData)
    {
        MenuControl.instance.ChapterPicked(chapterData);
    }

    public void BackAction()
    {
        Back();
    }
}
