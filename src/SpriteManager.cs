/*
 * Holds sprites assigned on a prefab and hands them out through a singleton that is created on
 * first use. The first read of Instance spawns the prefab under the persistent anchor and keeps
 * its component. The getters then map an enum, a resource path or an index to a sprite, and fall
 * back to a default sprite when nothing matches.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour {
    private const string prefabPath = "Prefabs/SpriteManager";

    //STATIC INSTANCE
    private static SpriteManager instance;

    //MENU BUTTONS
    public Sprite menuSquareButtonGreen;
    public Sprite menuSquareButtonGray;

    //MENU-ICONS
    public Sprite menuWrenchLight;
    public Sprite menuPlusLight;
    public Sprite menuStarDark;
    public Sprite menuStarLight;
    public Sprite menuVipDark;
    public Sprite menuVipLight;
    public Sprite menuGoldDark;
    public Sprite menuGoldLight;
    public Sprite menuLightGreen;
    public Sprite menuLightOrange;
    public Sprite menuLightRed;
    public Sprite menuTrophyIconGold;
    public Sprite menuTrophyIconSilver;
    public Sprite menuTrophyIconBronze;
    public Sprite menuTrophyIconNone;
    public Sprite menuIconLockedDark;
    public Sprite menuIconLockedLight;
    public Sprite menuIconPlayLight;
    public Sprite menuButtonLongGreen;
    public Sprite menuButtonLongYellow;
    public Sprite menuButtonLongGray;
    public Sprite menuLightClock;
    public Sprite menuLightBuy;

    // MODE PICS
    public Sprite modePicClassic;
    public Sprite modePicDuel;
    public Sprite modePicDestruction;
    public Sprite modePicCheckpoints;
    public Sprite modePicElimination;
    public Sprite modePicDefault;
    public Sprite[] modePics;

    //MAP PICS
    public Sprite mapPicDebug;

    //default
    public Sprite defaultSprite;

	//OTHERS
	public Sprite[] otherSprites;

    //PUBLIC INSTANCE
    public static SpriteManager Instance
    {
        get
        {
            // Unity's null check covers both a never-set field and a destroyed component, so
            // either case spawns a fresh copy from prefabPath.
            if (instance == null) {
                Init();
            }
            return instance;
        }
    }

    static void Init () {
        instance = CreationHelper.SpawnLocal<SpriteManager>(prefabPath, PersistentAnchor.Get());
    }

	public Sprite GetTrophyIcon(GoalTrophy trophyType) {
		// Starting from the None icon means an enum value outside the four cases below still gets
		// the None icon.
		Sprite result = menuTrophyIconNone;
		switch(trophyType) {
		case GoalTrophy.None:
			result = menuTrophyIconNone;
			break;
			
		case GoalTrophy.Bronze:
			result = menuTrophyIconBronze;
			break;
			
		case GoalTrophy.Silver:
			result = menuTrophyIconSilver;
			break;
			
		case GoalTrophy.Gold:
			result = menuTrophyIconGold;
			break;
		}
		
		return result;
	}

    public Sprite GetLongButton(MenuButtonColor color) {
        switch (color) {
        case MenuButtonColor.Green:
            return menuButtonLongGreen;

        case MenuButtonColor.Yellow:
            return menuButtonLongYellow;

        // Every color other than Green and Yellow ends up here, and the value is read through the
        // singleton rather than this object.
        default:
            return Instance.menuButtonLongGreen; //fake null -> default
        }
    }

	public Sprite GetSpriteByPath(string spritePath)
	{
		Sprite resultSprite = null;
		// A loaded sprite is copied with Instantiate and the loaded asset is then unloaded, so the
		// caller always gets its own copy. A null or empty path, or a path with no sprite, gets a
		// copy of defaultSprite instead.
		if(!string.IsNullOrEmpty(spritePath)) {
			UnityEngine.Object loadedObject = Resources.Load(spritePath, typeof(Sprite));
			if(loadedObject != null) {
				resultSprite = Instantiate(loadedObject) as Sprite;
				Resources.UnloadAsset(loadedObject);
			}
		}

		if(resultSprite == null) {
			resultSprite = GetDefaultSpriteClone();
        }

		return resultSprite;
	}

    /// <summary>
    /// carModel is not read, so every model gets the shared defaultSprite itself and not a copy.
    /// </summary>
    public Sprite GetCarSprite(CarModel carModel) {
        return defaultSprite;
    }

    private Sprite GetDefaultSpriteClone() {
        return Instantiate(defaultSprite) as Sprite;
    }

	public Sprite GetSpriteByID(int id) {
		// An id at or past the end of the array, or an empty slot, gets defaultSprite; for
		// example, with three entries, id 3 returns the default.
		return ( otherSprites.Length > id && otherSprites[id] != null) ? otherSprites[id] : defaultSprite;
	}
}
