/*
 * A scroll-list entry for one chapter. Init stores the chapter and its pane, wires the buttons
 * through the scroll list, and fills in the name, completion percent and picture. Locked chapters
 * get a grayscale picture, and ClickedAction passes the chapter to the pane's ChooseChapter.
 */
using UnityEngine;

public class ChapterDisplay : ScrollListItem
{
    private ChapterData chapterData;
    private ChapterPane pane;

    public SpriteRenderer picRenderer;
    public TextMesh chapterNameDisplay;
    public TextMesh completionDisplay;

    public void Init(ChapterPane pane, ChapterData chapterData, HorizontalScrollList scrollList)
    {
        this.chapterData = chapterData;
        this.pane = pane;
        InitButtons(scrollList);

        Refresh();
    }

    public void Refresh()
    {
        chapterNameDisplay.text = chapterData.displayName;
        completionDisplay.text = chapterData.percentComplete + "%";

        TogglePicGrayscale(!chapterData.isUnlocked);
    }

    private void TogglePicGrayscale(bool enable)
    {
        picRenderer.material.SetFloat("_GrayscaleFactor", enable ? 1f : 0f);
    }

    private void ClickedAction()
    {
        pane.ChooseChapter(chapterData);
    }
}
