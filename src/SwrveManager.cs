/*
 * Starts the Swrve SDK, forwards analytics events to it, and fetches remote game data files that
 * carry a version. Init spawns the SDK prefab and attaches the push and button listeners.
 * DownloadNewContent waits for the SDK resources and reads the content URL, version and key. It
 * then downloads each listed file in order and, only if every file arrived, stores the key in
 * PlayerPrefs and writes each file DES-encrypted under persistentDataPath/Content/<version>.
 * Later, GetBestVersion picks which version to load, LoadFileContents decrypts a file with that
 * version's stored key, and PurgeAllOtherVersions deletes the rest. The error field is shared:
 * each failing step writes it, and EverythingOK stops the steps after it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Swrve;
using System.IO;
using MIVEFEN.LitJson;

public class SwrveManager : MonoBehaviour {
    private static SwrveManager instance;

    /// <summary>
    /// Empty or null means no step has failed; otherwise it holds the first failure message
    /// written.
    /// </summary>
    public string error;

    /// <summary>
    /// Guards Init so the SDK prefab and its listeners are set up only once per manager.
    /// </summary>
    private bool swrveInstanceCreated = false;

	/// <summary>
	/// Downloaded in this order, each from ContentURL with the name appended, and the first failure
	/// stops the rest.
	/// </summary>
	public string[] fileNames = new string[] {
		"cars_upgrades.tsv",
		"steering.tsv",
		"fuel.tsv",

		"tier1.tsv",
		"tier2.tsv",
		"tier3.tsv",
		"tier4.tsv",

		"achievements.tsv",
        "promo_packs.tsv",
		"shop.tsv",
		"iap.tsv",
		"sku.tsv",
		"prices.tsv",
	};

	/// <summary>
	/// Both timeouts are in real seconds, so they are not affected by time scale; a fileTimeout of
	/// 0 or less turns the per-file limit off.
	/// </summary>
	public float versionCheckTimeout = 2;
	public float fileTimeout = 1;

    public static SwrveManager Instance {
        get {
            if (!instance) {
                Create();
            }
            return instance;
        }
    }

    /// <summary>
    /// Reports whether the singleton exists, without creating it the way Instance does.
    /// </summary>
    public static bool HasInstance {
        get {
            return instance;
        }
    }

    public int FileCount {
        get {
			return fileNames.Length;
        }
    }

    public bool EverythingOK {
        get {
            return String.IsNullOrEmpty(error);
        }
    }

    public static void Create() {
        if (!instance) {
            instance = CreationHelper.SpawnScriptInstance<SwrveManager>(PersistentAnchor.Get());
        }
    }

	public List<ContentFile> contentFiles = new List<ContentFile>();

    public IEnumerator Init() {
        // Setting error in the editor makes EverythingOK false, so DownloadNewContent skips
        // everything else.
        if (Application.isEditor) {
            error = "Swrve disabled in editor, shits out errors left and right";
            yield break;
        }
        if (!swrveInstanceCreated) {
            CreationHelper.SpawnLocal("SwrvePrefab", PersistentAnchor.Get());
            SwrveComponent.Instance.SDK.PushNotificationListener = new SwrvePushNotifListener();
			SwrveComponent.Instance.SDK.GlobalCustomButtonListener = new SwrveButtonEventListener();
            swrveInstanceCreated = true;
            yield return null;
        }
    }
	
	public IEnumerator DownloadNewContent() {
		// Runs Init only when no error exists and the SDK has not been spawned yet. Error is
		// checked again afterwards because Init can set it.
		if(EverythingOK && !swrveInstanceCreated) {
			yield return StartCoroutine(Init());
		} 

		if(EverythingOK) {
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				float timeToWait = versionCheckTimeout;
				float lastRealtime = Time.realtimeSinceStartup;
				// Checks once per frame and subtracts the real time that has passed, giving up
				// once more than versionCheckTimeout seconds have gone by without the resources
				// being ready.
				while (!AreSwrveResourcesInitialized() && timeToWait >= 0) {
					timeToWait -= Time.realtimeSinceStartup - lastRealtime;
					lastRealtime = Time.realtimeSinceStartup;
					yield return null;
				}

				if(timeToWait >= 0) {
					Swrve.ResourceManager.SwrveResource resource = SwrveComponent.Instance.SDK.ResourceManager.GetResource("ALL2");
					
					if(resource != null)
					{
						string url = resource.GetAttribute<string>("ContentURL", String.Empty);
						string versionString = resource.GetAttribute<string>("ContentVersion", "0.0.0");
						string key = resource.GetAttribute<string>("ContentKey", String.Empty);

						// The key is checked before downloading because it is needed both to
						// encrypt the saved files and to decrypt them later.
						if(String.IsNullOrEmpty(key)) {
							error = "Encryption key cannot be null or empty";
						} else {
							Version version;
							if(Version.TryParse(versionString, out version)) {
								// Downloads only when the remote version is better than
								// DataManager's MainVersion, as decided by IsVersionBetter.
								if(IsVersionBetter(DataManager.Instance.MainVersion, version)) {
									yield return StartCoroutine(DownloadFiles(versionString, url));
									if(EverythingOK) {
										// Nothing is written to disk unless every file downloaded,
										// because DownloadFiles sets error on the first failure.
										SetKey(versionString, key);
										SaveVersion(versionString, key, contentFiles);
									}
								} else {
									error = "Main version [" + DataManager.Instance.MainVersion + "] is better than [" + versionString + "]";
								}
							} else {
								error = "Invalid version [" + versionString + "]";
							}
						}
					} else
					{
						error = "Undefined resource";
					}
				} else {
					error = "Timed out while waiting for resources";
				}
			} else {
				error = "No internet";
			}
		}

		yield break;
	}

	private IEnumerator DownloadFiles(string version, string url) {
		for(int i = 0; i < fileNames.Length; i++) {
			ContentFile contentFile = new ContentFile();
			contentFile.name = fileNames[i];
			// The name is appended directly, so ContentURL has to end with a path separator; for
			// example, ".../content/" plus "fuel.tsv".
			contentFile.url = url + contentFile.name;

			yield return StartCoroutine(DownloadFile(contentFile));

			if(contentFile.Valid) {
				contentFiles.Add(contentFile);
			} else {
				error = "File download error: [" + contentFile.name + "] " + contentFile.error;
				break;
			}
		}
	}

	private IEnumerator DownloadFile(ContentFile file) {
		bool handleTimeout = fileTimeout > 0.0;
		float timeout = fileTimeout;
		float lastRealtime = Time.realtimeSinceStartup;
		WWW www = new WWW(file.url);

		// Copies progress into the file each frame and stops when the request finishes or, if the
		// timeout is on, when it runs out.
		while(!www.isDone && (!handleTimeout || timeout >  0)) {
			file.progress = www.progress;

			timeout -= Time.realtimeSinceStartup - lastRealtime;
			lastRealtime = Time.realtimeSinceStartup;
			yield return null;
		}

		// A timeout is recorded before any WWW error is checked; only when neither occurred is the
		// text stored, which leaves Valid true.
		if(handleTimeout && timeout < 0) {
			file.error = "Timed out";
		} else if(!String.IsNullOrEmpty(www.error)) {
			file.error = www.error;
		} else {
			file.data = www.text;
		}

		www.Dispose();
		www = null;
	}

	private static void SetKey(string version, string key) {
		// The key is stored per version; version "1.2.3" is saved under the PlayerPrefs key
		// "Key1.2.3".
		PlayerPrefs.SetString("Key" + version, key);
	}

	private static string GetKey(string version) {
		return PlayerPrefs.GetString("Key" + version);
	}

	private static void RemoveKey(string version) {
		PlayerPrefs.DeleteKey("Key" + version);
	}
	
	/// <summary>
	/// Creates the version folder if it is missing and overwrites each file with its encrypted
	/// text.
	/// </summary>
	private void SaveVersion(string version, string key, List<ContentFile> files) {
		DirectoryInfo dirInfo = new DirectoryInfo(GetContentDirPath(version));
		if(!dirInfo.Exists) {
			dirInfo.Create();
		}

		for(int i = 0; i < files.Count; i++) {
			ContentFile file = files[i];
			string filePath = GetContentFilePath(version, file.name);
			string encryptedData = DESEncryption.Encrypt(file.data, key);
			File.WriteAllText(filePath, encryptedData);
		}

	}

	/// <summary>
	/// Deletes the version folder with everything in it, then deletes its stored key.
	/// </summary>
	public void RemoveVersion(string version) {
		DirectoryInfo dirInfo = new DirectoryInfo(GetContentDirPath(version));
		if(dirInfo.Exists) {
			dirInfo.Delete(true);
		}
		RemoveKey(version);
	}

	private string GetMainContentDirPath() {
		return Path.Combine(Application.persistentDataPath, "Content");
	}

	private string GetContentDirPath(string version) {
		return Path.Combine(GetMainContentDirPath(), version);
	}

	private string GetContentFilePath(string version, string name) {
		return Path.Combine(GetContentDirPath(version), name);
	}

	/// <summary>
	/// Only subfolder names that parse as a Version are counted, and other folders are ignored. The
	/// base version is added when withBase is true, and the list is sorted by the Version type's
	/// own ordering.
	/// </summary>
	public List<Version> GetAllAvailableVersions(bool withBase = true) {
		List<Version> versions = new List<Version>();

		DirectoryInfo dirInfo = new DirectoryInfo(GetMainContentDirPath());
		if(dirInfo.Exists) {
			DirectoryInfo[] subDirs = dirInfo.GetDirectories();
			for(int i = 0; i < subDirs.Length; i++) {
				Version version;
				if(Version.TryParse(subDirs[i].Name, out version)) {
					versions.Add(version);
				}
			}
		}

		if(withBase) {
			Version baseVersion = DataManager.Instance.baseVersion;
			versions.Add(baseVersion);
		}

		versions.Sort();

		return versions;
	}

	/// <summary>
	/// With no downloaded versions, the base version wins. Otherwise the remote version is left out
	/// when there is more than one version, and the last one after sorting is chosen if it is
	/// better than base; if not, base is used.
	/// </summary>
	public Version GetBestVersion() {
		List<Version> versions = Instance.GetAllAvailableVersions(false);

		bool hasVersions = versions.Count > 0;
		bool hasMoreVersions = versions.Count > 1;
		
		Version baseVersion = DataManager.Instance.baseVersion;
		Version bestVersion;
		
		if(!hasVersions) {
			bestVersion = baseVersion;
		} else {
			if(hasMoreVersions) {
				versions.Remove(DataManager.Instance.remoteVersion); //skip remote version
			}
			
			Version lastVersion = versions[versions.Count - 1];
			if(baseVersion.IsEqualTo(lastVersion)) {
				bestVersion = baseVersion;
			} else if(IsVersionBetter(baseVersion, lastVersion)) {
				bestVersion = lastVersion;
			} else {
				bestVersion = baseVersion;
			}
		}

		return bestVersion;
	}

	/// <summary>
	/// Deletes every downloaded version except versionToKeep; the base version is not on disk, so
	/// it is never touched here.
	/// </summary>
	public void PurgeAllOtherVersions(Version versionToKeep) {
		List<Version> versions = GetAllAvailableVersions(false);

		foreach(Version version in versions) {
			if(!versionToKeep.IsEqualTo(version)) {
				RemoveVersion(version.ToString());
			}
		}
	}

	/// <summary>
	/// Adds ".tsv" when it is missing, so "fuel" reads "fuel.tsv". A missing file returns null, and
	/// a file that cannot be decrypted throws.
	/// </summary>
	public string LoadFileContents(string version, string name) {
		string path = GetContentFilePath(version, name);

		if(!path.EndsWith(".tsv")) {
			path = path + ".tsv";
		}

		string fileContent = null;
		string decryptedContent = null;

		if(File.Exists(path)) {
			fileContent = File.ReadAllText(path);
			if(!DESEncryption.TryDecrypt(fileContent, GetKey(version), out decryptedContent)) {
				throw new Exception("Couldnt decrypt: " + version + " " + name);
			}
		}

		return decryptedContent;
	}

	/// <summary>
	/// Both the SDK's initialised flag and a non-null set of user resources are required before the
	/// content resource can be read.
	/// </summary>
	private bool AreSwrveResourcesInitialized() {
		return SwrveComponent.Instance.SDK.Initialised && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null;
	}

	/// <summary>
	/// This and the other Report methods do nothing in the editor, matching Init, which never
	/// starts the SDK there.
	/// </summary>
	public void ReportEvent(string name, Dictionary<string, string> payload = null) {
		if(!Application.isEditor) {
			SwrveComponent.Instance.SDK.NamedEvent(name, payload);
		}
	}

	public void ReportEconomyEvent(string name, string currencyName, int currencyAmount, int quantity = 1) {
		if(!Application.isEditor) {
			SwrveComponent.Instance.SDK.Purchase(name, currencyName, currencyAmount, quantity);
		}
	}

	public void ReportCurrencyGiven(string currencyName, int currencyAmount) {
		if(!Application.isEditor) {
			SwrveComponent.Instance.SDK.CurrencyGiven(currencyName, currencyAmount);
		}
	}

	/// <summary>
	/// The receipt is parsed as JSON with "json" and "signature" fields. If parsing fails, both
	/// stay null and the event is still sent.
	/// </summary>
	public void ReportIAPEvent(string id, string currencyName, double price, IapRewards rewards, string receipt, string appleTransactionId) {
		if(!Application.isEditor) {
			string json = null;
			string signature = null;
			try {
				JsonData jsonData = JsonMapper.ToObject(receipt);
				json = jsonData["json"].GetString();
				signature = jsonData["signature"].GetString();
			} catch(Exception) {
			}

			SwrveComponent.Instance.SDK.IapGooglePlay(id, price, currencyName, rewards, json, signature);
		}
	}

	public void ReportUserEvent(Dictionary<string, string> payload) {
		if(!Application.isEditor) {
			SwrveComponent.Instance.SDK.UserUpdate(payload);
		}
	}

	/// <summary>
	/// The coroutine runs on this manager, so the call is lost if the manager's object is destroyed
	/// before the delay ends.
	/// </summary>
	public void CallDelayed(System.Action action, float delay) {
		StartCoroutine(CallDelayedCoro(action, delay));
	}

	private IEnumerator CallDelayedCoro(System.Action action, float delay) {
		yield return new WaitForSeconds(delay);
		if(action != null) {
			action.Invoke();
		}
	}


	/// <summary>
	/// Compares milestone first, then content. When both are equal, any difference in variation
	/// counts as better, so 1/2/0 beats 1/2/3 just as 1/2/3 beats 1/2/0.
	/// </summary>
	private bool IsVersionBetter(Version oldVersion, Version newVersion) {
		return newVersion.milestone > oldVersion.milestone || (newVersion.milestone == oldVersion.milestone && (newVersion.content > oldVersion.content || (newVersion.content == oldVersion.content && newVersion.variation != oldVersion.variation)));
	}

	private static string PrintDictionary(Dictionary<string, string> dictionary) {
		string result = string.Empty;
		if(dictionary != null) {
			foreach(KeyValuePair<string, string> pair in dictionary) {
				result += pair.Key + " => " + (pair.Value == null ? string.Empty : pair.Value.ToString()) + "\n";
			}
		}
		return result;
	}

	private string GetTag() {
		return "[SwrveManager] ";
	}

	/* NESTED CLASSES */

	public class ContentFile {
		public string url;
		public string name;
		public string data;
		public float progress;
		public string error;

		/// <summary>
		/// Means only that no error was recorded; the downloaded text itself is not checked.
		/// </summary>
		public bool Valid {
			get {
				return String.IsNullOrEmpty(error);
			}
		}
	}
}
