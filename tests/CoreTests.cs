/*
 * Unit tests for the pieces that boot and the menu rely on: version parsing and ordering,
 * upgradeable data properties and their save strings, DES text encryption, TSV parsing helpers and
 * the session counter. The constructor resets the engine host with no device path, so each test
 * starts from fresh global state. Only the session test boots and restarts the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Utils;
using MIVEFEN.GoogleDriveAccess;
using UnityEngine;
using Xunit;

public class CoreTests
{
	public CoreTests()
	{
		EngineHost.Reset();
	}

	[Fact]
	public void VersionParsesThreeNumbersAndOrdersByMilestoneContentVariation()
	{
		Version version;
		// Surrounding whitespace is trimmed before parsing.
		Assert.True(Version.TryParse(" 1.2.3 ", out version));
		Assert.Equal("1.2.3", version.ToString());

		// A failed parse still leaves the numbers read before the failure in the version.
		Assert.False(Version.TryParse("1.2", out version));
		Assert.Equal(1, version.milestone);
		Assert.Equal(2, version.content);
		Assert.False(Version.TryParse("1.x.3", out version));

		// Sorting compares each part as a number, so 1.9.10 falls after 1.9.9 and before 1.10.0,
		// unlike string order.
		List<Version> versions = new[] { "2.0.0", "1.9.9", "1.10.0", "1.9.10" }.Select(s => { Version v; Version.TryParse(s, out v); return v; }).ToList();
		versions.Sort();
		Assert.Equal(new[] { "1.9.9", "1.9.10", "1.10.0", "2.0.0" }, versions.Select(v => v.ToString()));
		Assert.True(new Version(2, 0, 0).IsGreaterThan(new Version(1, 9, 9)));
		Assert.True(new Version(1, 0, 1).IsEqualTo(new Version(1, 0, 1)));
	}

	/// <summary>
	/// Level 0 has the value 5 at no cost. Level 1 has the value 7 with a 60 s upgrade, and level 2
	/// the value 10 with a 300 s upgrade.
	/// </summary>
	static IntDataProperty ThreeLevels()
	{
		IntDataProperty property = new IntDataProperty();
		property.SetupLevel(0, new Price(), 5, 0, new Price(), 0);
		property.SetupLevel(1, new Price(100, 0), 7, 60, new Price(0, 2), 10);
		property.SetupLevel(2, new Price(0, 8), 10, 300, new Price(0, 5), 15);
		return property;
	}

	[Fact]
	public void DataPropertyTimedUpgradeAndItsSaveString()
	{
		IntDataProperty property = ThreeLevels();
		property.StartUpgrade();
		Assert.True(property.IsUpgrading());
		// The range allows for a second or two passing between the start and the read.
		Assert.InRange(property.UpgradeSecondsLeft, 58, 60);
		Assert.False(property.IsUpgradeFinishPending());
		property.FinishUpgrade();
		Assert.False(property.IsUpgrading());
		Assert.Equal(7, property.CurrentValue);
		// At level 1 of levels 0 to 2, progress is the level divided by the last level, which is
		// 0.5.
		Assert.Equal(0.5f, property.Progress);
		// The save form is the level and the upgrade end in ticks, separated by a bar, with 0 when
		// no upgrade runs.
		Assert.Equal("1|0", property.AppendTo(new StringBuilder()).ToString());

		property.StartUpgrade();
		string saved = property.AppendTo(new StringBuilder()).ToString();
		Assert.StartsWith("1|", saved);
		// The part after the bar is the upgrade's end in ticks, 300 s ahead for level 2.
		Assert.InRange(new DateTime(long.Parse(saved.Substring(2))), DateTime.Now.AddSeconds(299), DateTime.Now.AddSeconds(300));
		IntDataProperty loaded = ThreeLevels();
		loaded.Load(saved);
		Assert.Equal(1, loaded.currLevel);
		Assert.InRange(loaded.UpgradeSecondsLeft, 298, 300);

		// At the last level the next values stay on it.
		loaded.Load("2|0");
		Assert.False(loaded.IsUpgrading());
		Assert.False(loaded.HasNextLevel);
		Assert.Equal(10, loaded.NextValue);

		FloatDataProperty speed = new FloatDataProperty();
		speed.SetupLevel(0, new Price(), 2.5f, 0, new Price(), 0);
		// CurrentValue scales the float by 100, so 2.5 reads as 250.
		Assert.Equal(250, speed.CurrentValue);
		Assert.Equal(2.5f, speed.CurrentFloatValue);
	}

	[Fact]
	public void DesEncryptionRoundTripsOnlyWithTheKey()
	{
		string text = "car_id\tcar_name\nc1\tHatchback ÄÖ";
		string cipher = DESEncryption.Encrypt(text, "key-one");
		Assert.NotEqual(text, cipher);

		string plain;
		Assert.True(DESEncryption.TryDecrypt(cipher, "key-one", out plain));
		Assert.Equal(text, plain);

		// A wrong key fails, or at best gives back something else than the text.
		bool decrypted = DESEncryption.TryDecrypt(cipher, "key-two", out plain);
		Assert.True(!decrypted || plain != text);
		// An empty key is refused outright.
		Assert.False(DESEncryption.TryDecrypt(cipher, "", out plain));
		Assert.False(DESEncryption.TryDecrypt("not base64!", "key-one", out plain));
		// A failed decrypt leaves plain as an empty string, not null.
		Assert.Equal(string.Empty, plain);
	}

	[Fact]
	public void DataLoaderUtilsParsingRules()
	{
		Assert.True("1".ToBool());
		// Only "1" is true; any other text, even "true", reads as false.
		Assert.False("true".ToBool());
		Assert.False("".ToBool());

		Assert.Equal(42, "42".ToInt());
		// Unparsable or empty numbers become 0 instead of throwing.
		Assert.Equal(0, "4x".ToInt());
		Assert.Equal(0, "".ToInt());

		// Both a comma and a dot work as the decimal separator.
		Assert.Equal(0.5f, "0,5".ToFloat());
		Assert.Equal(0.5f, "0.5".ToFloat());
		Assert.Equal(0f, "abc".ToFloat());

		Assert.Equal(RaceType.Duel, "Duel".ToEnum<RaceType>());
		// Enum names are case-sensitive, and a mismatch throws.
		Assert.ThrowsAny<ArgumentException>(() => "duel".ToEnum<RaceType>());

		// With 3, the header and the two rows after it are not data, leaving three data rows.
		TSVData data = TSVData.GetDataFromTSVText("car_id\tlvl\tcontent_ver\ntypes\nnotes\nc2\t0\t1.0.0\nc1\t0\t1.0.0\nc2\t1\t1.0.0\n", 3);
		Assert.Equal(3, data.Count);
		// A missing column reads as 0.
		Assert.Equal(0, data[0].GetInt("missing"));
		Assert.Equal(1, data[2].GetInt("lvl"));

		Dictionary<string, List<TSVData.Row>> groups = data.GetGroupedRows(r => r["car_id"]);
		// Groups keep first-seen order, so c2 comes before c1.
		Assert.Equal(new[] { "c2", "c1" }, groups.Keys);
		Assert.Equal(new[] { "0", "1" }, groups["c2"].Select(r => r["lvl"]));
	}

	[Fact]
	public void SessionIsCountedOncePerRunAndPersisted()
	{
		TestGame.Boot(null);
		Assert.Equal(1, SessionInfo.Session);
		// AddSession in the same run returns the current count without adding to it.
		Assert.Equal(1, SessionInfo.AddSession());

		// A new app run on the same device reads the saved count.
		EngineHost.Quit();
		// Booting with the saved data path reads the stored count and adds one for the new run.
		TestGame.Boot(TestGame.dataPath);
		Assert.Equal(2, SessionInfo.Session);
	}
}
