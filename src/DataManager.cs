/*
 * Keeps one DataManager spawned from a prefab under the persistent anchor, carrying the car,
 * chapter, achievement, promo pack and shop data managers along with version information. Instance
 * and Create spawn it lazily and reload the saved remote version, and Init also initializes the
 * sub-managers once until Recreate clears the static flag. Content reloads through a DataLoader
 * only when the chosen version is newer than baseVersion, and fileVersions tracks a version per
 * file name.
 */
using System.Collections.Generic;
using UnityEngine;

//Initial setup of things that need to run between scenes.
public class DataManager : MonoBehaviour
{
	private const string prefabPath = "Prefabs/DataManager";

	private const string RemoteVersionPrefsKey = "remoteVersion";

	public CarDataManager carDataManager;
	public ChapterDataManager chapterDataManager;
	public AchievementManager achievementManager;
	public PromoPackManager promoPackManager;
	public ShopDataManager shopDataManager;

	public Version baseVersion;
	public Version remoteVersion;
	public List<FileVersion> fileVersions = new List<FileVersion>();

	private static bool initialized = false;

	private static DataManager instance = null;
	public static DataManager Instance
	{
		get
		{
			if (!instance)
			{
				Create();
			}
			return instance;
		}
	}

	public static bool HasInstance
	{
		get
		{
			// Uses Unity's object-to-bool conversion, so a destroyed instance also reads as false,
			// and unlike Instance it never creates one.
			return instance;
		}
	}

	public Version MainVersion
	{
		get
		{
			// Picks whichever of remote and base is greater by IsGreaterThan; a tie returns
			// baseVersion.
			return remoteVersion.IsGreaterThan(baseVersion) ? remoteVersion : baseVersion;
		}
	}

	public static void Init()
	{
		if (!initialized)
		{
			Create();
			instance.carDataManager.Init();
			instance.chapterDataManager.Init();
			instance.achievementManager.Init();
			instance.promoPackManager.Init();
			initialized = true;
		}
	}

	public static void Create()
	{
		if (!instance)
		{
			instance = CreationHelper.SpawnLocal<DataManager>(prefabPath, PersistentAnchor.Get(), Vector3.zero);
			instance.LoadRemoteVersion();
		}
	}

	public static void Recreate()
	{
		// Only an initialized instance is destroyed; afterwards Init will run the sub-manager
		// initialization again.
		if (initialized)
		{
			Destroy(instance.gameObject);
			instance = null;
			initialized = false;
		}
		Create();
	}

	public static void SetRemoteVersion(Version version)
	{
		// The version is saved to PlayerPrefs even when there is no instance, so the next Create
		// picks it up through LoadRemoteVersion.
		PlayerPrefs.SetString(RemoteVersionPrefsKey, version.ToString());

		if (HasInstance)
		{
			Instance.remoteVersion = version;
		}
	}

	private void LoadRemoteVersion()
	{
		string versionString = PlayerPrefs.GetString(RemoteVersionPrefsKey);
		Version version;
		// On a missing or unparsable saved string, remoteVersion keeps its current value.
		if (Version.TryParse(versionString, out version))
		{
			instance.remoteVersion = version;
		}
	}

	public void LoadContent()
	{
		LoadContent(MainVersion);
	}

	public void LoadContent(Version version)
	{
		DataLoader loader = instance.GetComponent<DataLoader>();
		if (loader && version.IsGreaterThan(baseVersion))
		{
			loader.SetContentVersion(version);
			loader.LoadEverything();
		}
	}

	public void SetFileVersion(string fileName, string versionString)
	{
		Version version;
		// The TryParse result is ignored, so whatever it wrote to version is stored.
		Version.TryParse(versionString, out version);
		SetFileVersion(fileName, version);
	}

	public void SetFileVersion(string fileName, Version version)
	{
		// Updates the entry whose file name matches, or appends a new one, so names added through
		// here appear only once.
		FileVersion fileVersion = fileVersions.Find(fv => fv.fileName == fileName);
		if (fileVersion != null)
		{
			fileVersion.version = version;
		}
		else
		{
			fileVersion = new FileVersion();
			fileVersion.fileName = fileName;
			fileVersion.version = version;
			fileVersions.Add(fileVersion);
		}
	}
}
