/*
 * Holds a static graph of menu screens and the moves between them, and searches it for a route
 * from one screen to another. Init fills the shared node and connection lists and has to run
 * before FindPath, which otherwise finds no nodes and returns null. Each node carries a predicate
 * telling whether it is the screen now shown, read from MenuControl's current pane and chosen game
 * mode; each connection says how to make one move, by opening a pane, going back, or running
 * actions. FindPath returns node ids from origin to destination, found depth first in the order
 * the connections were added.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MenuNaviHelper : MonoBehaviour {
	/// <summary>
	/// Filled by Init and never cleared; ids are matched by exact string comparison in FindPath.
	/// </summary>
	private static readonly List<NaviNode> nodes = new List<NaviNode>();
	/// <summary>
	/// Order matters: FindPath tries connections in this insertion order and keeps the first route
	/// it finds.
	/// </summary>
	private static readonly List<NaviConnection> connections = new List<NaviConnection>();

	public static void Init () {
		NaviNode nMain = new NaviNode();
		nMain.id = "main";
		nMain.isCurrent = () => IsCurrentPane(PaneType.Main);
		nodes.Add(nMain);

		NaviNode nAchievs = new NaviNode();
		nAchievs.id = "achievs";
		nAchievs.isCurrent = () => IsCurrentPane(PaneType.Achievements);
		nodes.Add(nAchievs);

		NaviNode nOptions = new NaviNode();
		nOptions.id = "options";
		nOptions.isCurrent = () => IsCurrentPane(PaneType.Options);
		nodes.Add(nOptions);

		NaviNode nTiers = new NaviNode();
		nTiers.id = "tiers";
		nTiers.isCurrent = () => IsCurrentPane(PaneType.ChooseMode);
		nodes.Add(nTiers);

		NaviNode nTierBeginner = new NaviNode();
		nTierBeginner.id = "tier_beginner";
		// The four tier nodes share the ChooseMap pane and differ only by the chosen game mode, so
		// at most one of them is current at a time.
		nTierBeginner.isCurrent = () => IsCurrentPane(PaneType.ChooseMap) && IsCurrentMode(GameMode.Beginner);
		nodes.Add(nTierBeginner);

		NaviNode nTierStandard = new NaviNode();
		nTierStandard.id = "tier_standard";
		nTierStandard.isCurrent = () => IsCurrentPane(PaneType.ChooseMap) && IsCurrentMode(GameMode.Standard);
		nodes.Add(nTierStandard);

		NaviNode nTierExpert = new NaviNode();
		nTierExpert.id = "tier_expert";
		nTierExpert.isCurrent = () => IsCurrentPane(PaneType.ChooseMap) && IsCurrentMode(GameMode.Expert);
		nodes.Add(nTierExpert);

		NaviNode nTierMaster = new NaviNode();
		nTierMaster.id = "tier_master";
		nTierMaster.isCurrent = () => IsCurrentPane(PaneType.ChooseMap) && IsCurrentMode(GameMode.Master);
		nodes.Add(nTierMaster);

		NaviNode nRewards = new NaviNode();
		nRewards.id = "rewards";
		nRewards.isCurrent = () => IsCurrentPane(PaneType.Rewards);
		nodes.Add(nRewards);

		NaviNode nShop = new NaviNode();
		nShop.id = "shop";
		nShop.isCurrent = () => IsCurrentPane(PaneType.Shop);
		nodes.Add(nShop);

		NaviNode nResults = new NaviNode();
		nResults.id = "results";
		nResults.isCurrent = () => IsCurrentPane(PaneType.Results);
		// No connection here names results or car_details, so FindPath can link them only through
		// the wildcard shop edges below.
		nResults.navigationDisabled = true;
		nodes.Add(nResults);

		NaviNode nCarDetails = new NaviNode();
		nCarDetails.id = "car_details";
		nCarDetails.isCurrent = () => IsCurrentPane(PaneType.CarDetails);
		nodes.Add(nCarDetails);

		NaviConnection cMain2Achievs = new NaviConnection();
		cMain2Achievs.originId = "main";
		cMain2Achievs.destinationId = "achievs";
		cMain2Achievs.paneTo = PaneType.Achievements;
		connections.Add(cMain2Achievs);

		NaviConnection cAchievs2Main = new NaviConnection();
		cAchievs2Main.originId = "achievs";
		cAchievs2Main.destinationId = "main";
		// Back-only edges carry no paneTo; the move is a back step rather than opening a pane.
		cAchievs2Main.backOnly = true;
		connections.Add(cAchievs2Main);

		NaviConnection cMain2Options = new NaviConnection();
		cMain2Options.originId = "main";
		cMain2Options.destinationId = "options";
		cMain2Options.paneTo = PaneType.Options;
		connections.Add(cMain2Options);

		NaviConnection cOptions2Main = new NaviConnection();
		cOptions2Main.originId = "options";
		cOptions2Main.destinationId = "main";
		cOptions2Main.backOnly = true;
		connections.Add(cOptions2Main);

		NaviConnection cMain2Tiers = new NaviConnection();
		cMain2Tiers.originId = "main";
		cMain2Tiers.destinationId = "tiers";
		cMain2Tiers.paneTo = PaneType.ChooseMode;
		connections.Add(cMain2Tiers);

		NaviConnection cTiers2Main = new NaviConnection();
		cTiers2Main.originId = "tiers";
		cTiers2Main.destinationId = "main";
		cTiers2Main.backOnly = true;
		connections.Add(cTiers2Main);

		NaviConnection cTiers2Beginner = new NaviConnection();
		cTiers2Beginner.originId = "tiers";
		cTiers2Beginner.destinationId = "tier_beginner";
		// Tier-selection edges leave paneTo null and backOnly false, so picking the default
		// chapter's mode data in extraActionPre is the only action they carry.
		cTiers2Beginner.extraActionPre = () => MenuControl.instance.GameModePicked(DataManager.Instance.chapterDataManager.Default.GetGameMode(GameMode.Beginner));
		connections.Add(cTiers2Beginner);

		NaviConnection cTiers2Standard = new NaviConnection();
		cTiers2Standard.originId = "tiers";
		cTiers2Standard.destinationId = "tier_standard";
		cTiers2Standard.extraActionPre = () => MenuControl.instance.GameModePicked(DataManager.Instance.chapterDataManager.Default.GetGameMode(GameMode.Standard));
		connections.Add(cTiers2Standard);

		NaviConnection cTiers2Expert = new NaviConnection();
		cTiers2Expert.originId = "tiers";
		cTiers2Expert.destinationId = "tier_expert";
		cTiers2Expert.extraActionPre = () => MenuControl.instance.GameModePicked(DataManager.Instance.chapterDataManager.Default.GetGameMode(GameMode.Expert));
		connections.Add(cTiers2Expert);

		NaviConnection cTiers2Master = new NaviConnection();
		cTiers2Master.originId = "tiers";
		cTiers2Master.destinationId = "tier_master";
		cTiers2Master.extraActionPre = () => MenuControl.instance.GameModePicked(DataManager.Instance.chapterDataManager.Default.GetGameMode(GameMode.Master));
		connections.Add(cTiers2Master);

		NaviConnection cTierBeginner2Tiers = new NaviConnection();
		cTierBeginner2Tiers.originId = "tier_beginner";
		cTierBeginner2Tiers.destinationId = "tiers";
		cTierBeginner2Tiers.paneTo = PaneType.ChooseMode;
		connections.Add(cTierBeginner2Tiers);

		NaviConnection cTierStandard2Tiers = new NaviConnection();
		cTierStandard2Tiers.originId = "tier_standard";
		cTierStandard2Tiers.destinationId = "tiers";
		cTierStandard2Tiers.paneTo = PaneType.ChooseMode;
		connections.Add(cTierStandard2Tiers);

		NaviConnection cTierExpert2Tiers = new NaviConnection();
		cTierExpert2Tiers.originId = "tier_expert";
		cTierExpert2Tiers.destinationId = "tiers";
		cTierExpert2Tiers.paneTo = PaneType.ChooseMode;
		connections.Add(cTierExpert2Tiers);

		NaviConnection cTierMaster2Tiers = new NaviConnection();
		cTierMaster2Tiers.originId = "tier_master";
		cTierMaster2Tiers.destinationId = "tiers";
		cTierMaster2Tiers.paneTo = PaneType.ChooseMode;
		connections.Add(cTierMaster2Tiers);

		NaviConnection cRewards2Beginner = new NaviConnection();
		cRewards2Beginner.originId = "rewards";
		cRewards2Beginner.destinationId = "tier_beginner";
		// Rewards has a back edge to each tier, so FindPath can route from rewards to whichever
		// tier id is asked for.
		cRewards2Beginner.backOnly = true;
		connections.Add(cRewards2Beginner);

		NaviConnection cRewards2Standard = new NaviConnection();
		cRewards2Standard.originId = "rewards";
		cRewards2Standard.destinationId = "tier_standard";
		cRewards2Standard.backOnly = true;
		connections.Add(cRewards2Standard);

		NaviConnection cRewards2Expert = new NaviConnection();
		cRewards2Expert.originId = "rewards";
		cRewards2Expert.destinationId = "tier_expert";
		cRewards2Expert.backOnly = true;
		connections.Add(cRewards2Expert);

		NaviConnection cRewards2Master = new NaviConnection();
		cRewards2Master.originId = "rewards";
		cRewards2Master.destinationId = "tier_master";
		cRewards2Master.backOnly = true;
		connections.Add(cRewards2Master);

		NaviConnection cTierBeginner2Rewards = new NaviConnection();
		cTierBeginner2Rewards.originId = "tier_beginner";
		cTierBeginner2Rewards.destinationId = "rewards";
		cTierBeginner2Rewards.paneTo = PaneType.Rewards;
		// PreSetupRewards runs before the Rewards pane opens so the pane is loaded with the
		// currently chosen mode.
		cTierBeginner2Rewards.extraActionPre = () => PreSetupRewards();
		connections.Add(cTierBeginner2Rewards);

		NaviConnection cTierStandard2Rewards = new NaviConnection();
		cTierStandard2Rewards.originId = "tier_standard";
		cTierStandard2Rewards.destinationId = "rewards";
		cTierStandard2Rewards.paneTo = PaneType.Rewards;
		cTierStandard2Rewards.extraActionPre = () => PreSetupRewards();
		connections.Add(cTierStandard2Rewards);

		NaviConnection cTierExpert2Rewards = new NaviConnection();
		cTierExpert2Rewards.originId = "tier_expert";
		cTierExpert2Rewards.destinationId = "rewards";
		cTierExpert2Rewards.paneTo = PaneType.Rewards;
		cTierExpert2Rewards.extraActionPre = () => PreSetupRewards();
		connections.Add(cTierExpert2Rewards);

		NaviConnection cTierMaster2Rewards = new NaviConnection();
		cTierMaster2Rewards.originId = "tier_master";
		cTierMaster2Rewards.destinationId = "rewards";
		cTierMaster2Rewards.paneTo = PaneType.Rewards;
		cTierMaster2Rewards.extraActionPre = () => PreSetupRewards();
		connections.Add(cTierMaster2Rewards);

		NaviConnection cShop2Back = new NaviConnection();
		cShop2Back.originId = "shop";
		// No destinationId: a back step from the shop can end on any node, and FindPath treats it
		// as leading straight to the searched destination.
		cShop2Back.backOnly = true;
		connections.Add(cShop2Back);

		NaviConnection cShopConnection = new NaviConnection();
		// No originId: the shop can be opened from any node, including results and car_details.
		cShopConnection.destinationId = "shop";
		cShopConnection.paneTo = PaneType.Shop;
		connections.Add(cShopConnection);
	}

	/// <summary>
	/// Returns null when either id is not a known node; otherwise the path starts with originId. An
	/// origin equal to the destination also gives null, because every edge into it is filtered out
	/// as already on the path.
	/// </summary>
	public static List<string> FindPath (string originId, string destinationId) {
		NaviNode originNode = nodes.Find(n => n.id == originId);
		NaviNode destinationNode = nodes.Find(n => n.id == destinationId);
		if (originNode == null || destinationNode == null) {
			return null;
		}

		List<string> path = new List<string>{ originId };
		return FindPath(path, originId, destinationId);
	}

	static List<string> FindPath (List<string> currentPath, string originId, string destinationId) {
		// Edges that lead back into a node already on the path are dropped, which keeps the search
		// free of cycles. A wildcard-destination edge leads straight to the destination, so it is
		// dropped only when the destination is already on the path.
		var connectionsFromOrigin = connections.FindAll(c => c.IsOrigin(originId));
		// Example: at origin tiers with path [main, tiers], cTiers2Main is removed because main is
		// on the path, leaving the four tier-selection edges and the wildcard shop edge.
		foreach (string id in currentPath) {
			connectionsFromOrigin.RemoveAll(c => (c.destinationId ?? destinationId) == id);
		}
		foreach (NaviConnection c in connectionsFromOrigin) {
			// Each edge gets its own copy of the path so a failed branch leaves nothing behind for
			// the next one.
			List<string> currentPathClone = new List<string>(currentPath);
			currentPathClone.Add(c.destinationId ?? destinationId);
			// A null destinationId matches here, so a wildcard edge that survives the filter ends
			// the search at once.
			if (c.IsDestination(destinationId)) {
				return currentPathClone;
			}
			// Reaching this call means c.destinationId is not null, since a wildcard edge would
			// have returned above. The search is depth first, so the route returned is the first
			// found in list order, not necessarily the shortest.
			List<string> foundPath = FindPath(currentPathClone, c.destinationId, destinationId);
			// A branch that finds nothing returns null and the loop moves on to the next edge.
			if (foundPath != null && foundPath.Count > 1 && foundPath[foundPath.Count - 1] == destinationId) {
				return foundPath;
			}
		}

		return null;
	}

	static void PreSetupRewards () {
		// Loads the rewards pane for MenuControl's chosen mode data at the moment the edge is
		// taken.
		MenuControl.instance.mapRewardsPane.Load(MenuControl.instance.ChosenGameMode);
	}

	// EVAL Methods

	static bool IsCurrentPane (PaneType paneType) {
		return MenuControl.instance.GetCurrentPaneType() == paneType;
	}
	static bool IsCurrentMode (GameMode mode) {
		GameModeData modeData = MenuControl.instance.ChosenGameMode;
		// False when no mode has been chosen, so no tier node counts as current then.
		return modeData ? modeData.mode == mode : false;
	}

	static string GetTag () {
		return "[MenuNaviHelper] ";
	}

	/// <summary>
	/// A screen in the graph; isCurrent is evaluated live against MenuControl, not stored.
	/// </summary>
	public class NaviNode {
		public string id;
		public Func<bool> isCurrent;
		public bool navigationDisabled = false;

		public override string ToString () {
			return string.Format("[NaviNode: name={0}]", id);
		}
	}

	/// <summary>
	/// A directed edge between node ids. FindPath reads only originId and destinationId; paneTo,
	/// backOnly and the two actions describe how to make the move.
	/// </summary>
	public class NaviConnection {
		// If not specified in any of these, c is valid.
		public string originId;
		public string destinationId;

		// These can be used instead of Action, for navigation.
		public PaneType? paneTo = null;
		public bool backOnly = false;

		// Can be used for extra actions before and after navi c.
		public Action extraActionPre;
		public Action extraActionPost;

		/// <summary>
		/// FindPath uses this to gather every edge that may leave a node, wildcard-origin ones
		/// included.
		/// </summary>
		public bool IsOrigin (string originId) {
			if (string.IsNullOrEmpty(this.originId)) {
				// Can start on any node.
				return true;
			}
			return this.originId == originId;
		}

		/// <summary>
		/// A wildcard destination matches whatever id is searched for, which is how the shop's back
		/// edge can end a route anywhere.
		/// </summary>
		public bool IsDestination (string destinationId) {
			if (string.IsNullOrEmpty(this.destinationId)) {
				// Can end on any node.
				return true;
			}
			return this.destinationId == destinationId;
		}
	}
}
