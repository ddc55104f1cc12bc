/*
 * Builds one reward group per map of a game mode in a vertical scroll list, passing each group's
 * height as it is added. The list is finalised once, with RefreshEnd, after all groups are in.
 * Refresh walks the groups, so Load must run first.
 */
using UnityEngine;

public class MapRewardsPane : Pane
{
  public VerticalScrollList scrollList;
  private MapRewardGroupDisplay[] groupDisplays;

  public override void Init()
  {
    base.Init();
    scrollList.Init();
  }

  public void Load(GameModeData modeData)
  {
    ClearDisplays();

    // MapCount sets the group count and maps is indexed up to it, so MapCount must not exceed
    // maps.Length.
    groupDisplays = new MapRewardGroupDisplay[modeData.MapCount];
    var maps = modeData.maps;
    for (int i = 0; i < groupDisplays.Length; i++)
    {
      groupDisplays[i] = MapRewardGroupDisplay.Create(maps[i]);
      scrollList.AddElement(groupDisplays[i].transform, groupDisplays[i].GetHeight());
    }

    scrollList.RefreshEnd();
  }

  public override void Refresh()
  {
    foreach (var groupDisplay in groupDisplays)
    {
      groupDisplay.Refresh();
    }
  }

  private void ClearDisplays()
  {
    scrollList.Clear();
  }

  protected override void WillShow()
  {
    base.WillShow();
  }

  private void CloseAction()
  {
    MenuControl.instance.GoBack();
  }
}
