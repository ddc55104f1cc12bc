/*
 * Garage pane that creates one car display per car record, adds each to a horizontal scroll list,
 * and refreshes every display each time the pane is about to show.
 */
using UnityEngine;

public class GaragePane : Pane
{
    private CarDataManager carDatas;
    public GarageCarDisplay[] carDisplays;
    public HorizontalScrollList scrollList;

    public override void Init()
    {
        scrollList.Init();
        carDatas = DataManager.Instance.carDataManager;
        // The array is sized to the car count, replacing whatever was assigned before.
        carDisplays = new GarageCarDisplay[carDatas.Count];

        for (int i = 0; i < carDatas.Count; i++)
        {
            carDisplays[i] = GarageCarDisplay.Create();
            carDisplays[i].Load(carDatas[i], scrollList);
            scrollList.AddElement(carDisplays[i].transform);
        }

        base.Init();
        // Bounds are fitted only after every car has been added, so the list length covers all of
        // them.
        scrollList.FitBoundsToLength();
    }

    protected override void WillShow()
    {
        base.WillShow();
        // Refreshing here makes the displays show current car data on each appearance.
        Refresh();
    }

    public override void Refresh()
    {
        for (int i = 0; i < carDisplays.Length; ++i)
        {
            carDisplays[i].Refresh();
        }
    }
}
