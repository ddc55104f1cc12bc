using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The starts and taps the test classes share.
/// </summary>
public static class TestGame
{
	static readonly string root = Path.Combine(Path.GetTempPath(), "gametests-" + Environment.ProcessId);

	/// <summary>The device folder of the last boot.</summary>
	public static string dataPath;

	/// <summary>
	/// A new device folder. Tests run one at a time, so the folders of the earlier ones go.
	/// </summary>
	public static string NewDevice()
	{
		if (Directory.Exists(root))
		{
			Directory.Delete(root, true);
		}
		return Path.Combine(root, Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// The real boot on a device (a new one unless given), with the scenes of the given builders.
	/// </summary>
	public static void Boot(string path, params Action[] scenes)
	{
		dataPath = path ?? NewDevice();
		EngineHost.Reset(dataPath);
		foreach (Action register in scenes)
		{
			register();
		}
		Assert.True(BootScene.Boot());
	}

	/// <summary>
	/// The game started on its menu's main pane, the loader gone and, unless kept, the offer popup
	/// of the session closed. Passing the last dataPath starts it again on the same saves.
	/// </summary>
	public static MenuControl StartMenu(string path = null, bool keepOffer = false)
	{
		Boot(path, MenuScene.Register);
		if (!keepOffer)
		{
			ClosePopups();
		}
		EngineHost.Step();
		return MenuControl.instance;
	}

	public static void ClosePopups()
	{
		foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
		{
			popup.Close();
		}
		EngineHost.Step();
	}

	public static Pane Pane(PaneType type)
	{
		return Array.Find(MenuControl.instance.panes, p => p.type == type);
	}

	/// <summary>A tap on the button under root that calls method, and one frame.</summary>
	public static void Press(Component root, string method)
	{
		MenuScene.Press(MenuScene.Button(root, method));
		EngineHost.Step();
	}

	/// <summary>A tap, then a second for the panes to move.</summary>
	public static void Open(Component root, string method)
	{
		MenuScene.Press(MenuScene.Button(root, method));
		EngineHost.StepSeconds(1f);
	}

	public static void Escape()
	{
		EngineHost.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.Escape, false);
	}

	/// <summary>
	/// Escape, times panes back, each given a second to move.
	/// </summary>
	public static void Back(int panes = 1)
	{
		for (int i = 0; i < panes; i++)
		{
			Escape();
			EngineHost.StepSeconds(1f);
		}
	}
}
