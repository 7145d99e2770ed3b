// Writes the game data under Assets/StreamingAssets/GAMEDATA with the game's own creators and Save methods.
using System;
using System.IO;
using System.Reflection;
using TALDELOR;
using UnityEngine;
using EPart = CGNShopItem.EPart;
using EOption = CGNShopItem.EOption;

/// <summary>
/// Runs as a one-shot console tool. It finds the repository, wipes GAMEDATA, and points the engine
/// and the serializer at their folders. Then it writes each data file through the game's own
/// creators and Save methods, in a fixed order, and prints a per-folder file count. Check turns any
/// false result into an exception, so the first failed write ends the run.
/// </summary>
public static class Program
{
	/// <summary>
	/// Returns 0 only when every write succeeded. A failure surfaces as an exception thrown out of
	/// Main, not as a nonzero return.
	/// </summary>
	public static int Main()
	{
		// The repository: above the program's folder, or else above the current folder (a build kept elsewhere).
		string root = AppContext.BaseDirectory;
		// Walks upward from the program's base directory until a folder holding Game.slnx is
		// found. The trailing separators are trimmed first so that GetDirectoryName yields the
		// parent rather than the same folder without its slash: "/repo/bin/Debug/" becomes
		// "/repo/bin/Debug", then "/repo/bin", then "/repo". Past the path root, GetDirectoryName
		// gives null and the walk stops.
		while (root != null && !File.Exists(Path.Combine(root, "Game.slnx")))
			root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
		// The current directory is taken only when the first walk ended at null, because ??=
		// leaves a found root untouched. If this second walk also runs out, root stays null and
		// Path.Combine below throws before anything is deleted.
		for (root ??= Directory.GetCurrentDirectory(); root != null && !File.Exists(Path.Combine(root, "Game.slnx")); )
			root = Path.GetDirectoryName(root);
		// Every Save below names its file relative to this folder, for example "SHOP/list.shp",
		// and the summary at the end counts what landed here.
		string gamedata = Path.Combine(root, "Assets", "StreamingAssets", "GAMEDATA");
		// Scratch space under the system temp folder, holding the engine's user folder and the
		// serializer's tool directories. This method never deletes it, so it persists between
		// runs.
		string temp = Path.Combine(Path.GetTempPath(), "MakeData");
		// The whole tree is removed first, so a file an earlier run wrote and this run no longer
		// writes does not survive. As a consequence, a run that fails partway leaves GAMEDATA only
		// partly rebuilt.
		if (Directory.Exists(gamedata))
			Directory.Delete(gamedata, true);
		// The engine is set up before the serializer and before any creator or Save call runs,
		// with the repository root and a user folder inside the temp folder.
		EngineLoop.Setup(root, Path.Combine(temp, "user"));
		// Gives the serializer the temp folder and GAMEDATA as its output root, so every Save call
		// below writes under gamedata.
		CLHSSerializerBase.SetupWinToolDirs(temp, gamedata);

		// ETC/Math20.dat: the fixed-point tables the game builds itself (CGNGame.GameStart sets the shift to 20).
		StrTALDELORFixedPoint.SetShiftValue(20);
		// The shift is set to 20 just before the tables are saved, so the saved tables are built
		// with the same shift that the 20 in the file name states.
		Check(CLHSFixedPointMath.SaveMathTables(), "ETC/Math20.dat");

		// SPRITE, EFFECT, BODY, HEAD, HAIR, GLOVES, SHOES, MOB: the project's creators. The sprite sheets are
		// 256x256 (the stand-in's placeholder textures have no size of their own).
		foreach (object info in (Array)typeof(CGNMakeProtoData).GetField("s_MakeSpriteInfos", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
		{
			// The sprite infos come from a private static array read by reflection. Each entry's
			// m_TextureName is looked up through GetOrLoadTexture, and the texture it returns is
			// the one resized on the next line.
			Texture2D tex = CLHSSpriteTexture.GetOrLoadTexture((string)info.GetType().GetField("m_TextureName").GetValue(info)).m_Texture;
			// Runs before CreateSpriteData below, so anything the creators compute from a sheet's
			// width or height sees 256.
			tex.width = tex.height = 256;
		}
		// Each name is a private static, parameterless method on CGNMakeProtoData that returns
		// bool, and the methods run in the listed order. A misspelled name makes GetMethod return
		// null, so Invoke fails with a NullReferenceException. A false result reaches Check, which
		// names the creator in its message.
		foreach (string creator in new[] { "CreateSpriteData", "CreateMeshEffects", "CreateETCEffects", "CreateBodyTemplates", "CreateHeadTemplates",
			"CreateHairTemplates", "CreateGlovesTemplates", "CreateShoesTemplates", "CreateMobTemplates" })
			Check((bool)typeof(CGNMakeProtoData).GetMethod(creator, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null), creator);

		// SHOP/list.shp
		CGNShopItemManager shop = new CGNShopItemManager();
		// The manager's own one-time items, services and emoticons are set up before any costume
		// is added.
		shop.SetupOneTimeItems();
		shop.SetupServices();
		shop.SetupEmoticon();
		// Each costume row is turned into a shop item by Costume and added in the array's order,
		// ids 1 to 12.
		foreach (object[] c in s_Costumes)
			shop.AddShopItem(Costume(c));
		// Item 1, which the row comments describe as the basic kit every player owns, gets the
		// unbuyable attribute. This happens after all items are added, so the item fetched by id
		// already exists.
		shop.GetShopItem(1).m_Attr.AddAttr((uint)CGNShopBuyable.EAttr.ATTR_UNBUYABLE);
		// The shop list is saved only after the attribute change, so the written file includes it.
		Check(shop.Save(), "SHOP/list.shp");

		// STRTABLE/arabic.stb (the language the game forces) and english.stb, same keys.
		foreach (string lang in new[] { "arabic", "english" })
		{
			// Each language gets its own manager fed the same lines. The two tables therefore hold
			// identical keys and texts, and only the language name and the file name differ.
			CLHSOutStringManager table = new CLHSOutStringManager(lang);
			// The raw literal is split into one line per entry. Blank lines and comment lines are
			// dropped by the test below rather than here.
			foreach (string line in s_Strings.Split('\n'))
			{
				// Only the first '=' separates the key from the text, so a text may itself contain
				// '='.
				int eq = line.IndexOf('=');
				// The condition eq > 0 rejects lines with no '=' (eq is -1) and lines with an
				// empty key (eq is 0). Lines starting with '#' are skipped even when they contain
				// '='. For example, "confirm=OK" registers key "confirm" with text "OK". In every
				// text, a literal backslash followed by n becomes a CRLF line break before
				// registration.
				if (eq > 0 && !line.StartsWith("#"))
					table.RegisterString(line.Substring(0, eq), line.Substring(eq + 1).Replace("\\n", "\r\n"));
			}
			// Writes STRTABLE/arabic.stb and then STRTABLE/english.stb. If the Arabic save fails,
			// Check throws and the English table is never written.
			Check(table.Save(), "STRTABLE/" + lang + ".stb");
		}

		// ETC/Mobstring_ARB.dat: nicknames and taunts of the computer's opponents.
		CGNStageServerCommon.SetMobStrings(
			new[] { "Rocket Rami", "Desert Fox", "Iron Wall Omar", "Lucky Layla", "Captain Karim", "Falcon Fahd" },
			new[] { "Is that all you've got?", "My gloves are hungry.", "Nice try, rookie!", "You will never score from there.", "I saw that one coming." });
		// SetMobStrings fills static state that CLoadSaver then saves under the "ARB" code. The
		// setter must therefore run first, or the saver would write whatever it held before.
		Check(new CGNStageServerCommon.CLoadSaver().Save("ARB"), "ETC/Mobstring_ARB.dat");

		// Lists each top-level folder of GAMEDATA with its file count. The name is left-aligned in
		// nine characters, so "SHOP" prints as "SHOP     1 files". GetFiles counts only the files
		// directly in that folder, not those in nested folders.
		foreach (string dir in Directory.GetDirectories(gamedata))
			Console.WriteLine("{0,-9}{1} files", Path.GetFileName(dir), Directory.GetFiles(dir).Length);
		return 0;
	}

	/// <summary>
	/// Turns the bool that the game's creators and Save methods return into an exception that names
	/// the output. The caller does not need to test each result itself.
	/// </summary>
	static void Check(bool ok, string what)
	{
		if (!ok)
			throw new Exception(what + " was not written.");
	}

	// Costumes: id, title key, part (PART_NONE: the basic item and full sets), tier, min level, prefix (1-based, s_aPrefixs),
	// gold and emblem prices per duration (7 days, 30 days, 90 days, 1 year, unlimited; the lists and the discount offer show
	// the 1-year price for the unlimited buy, so the two are equal), options (type, value, ...), part templates
	// "body;head;hair;gloves;shoes", each "Template=texture variation,...". Item 1 is the basic item every player owns; the
	// web service seed's "prices" repeat these. Items from level 10 also need power 5.
	static readonly int[] s_No = { 0, 0, 0, 0, 0 };
	/// <summary>
	/// Each row is read positionally by Costume. Row 2, for example, is: id 2, key costume_body01,
	/// body part, tier 1, minimum level 1, no prefix, gold 500, 1500, 4000, 12000 and 12000, no
	/// emblem price, Power +1, and a body template Body01 with three textures, with the other four
	/// parts empty. s_No is shared by many rows, which is harmless because Costume copies its
	/// values into each item's own arrays.
	/// </summary>
	static readonly object[][] s_Costumes = {
		new object[] { 1, "costume_basic", EPart.PART_NONE, 0, 1, 0, s_No, s_No, new int[0],
			"Default;Default=MESH/char02_face1_01,MESH/char02_face1_02,MESH/char02_face1_03,MESH/char02_face1_04;Default;Default;Default" },
		new object[] { 2, "costume_body01", EPart.PART_BODY, 1, 1, 0, new[] { 500, 1500, 4000, 12000, 12000 }, s_No,
			new[] { (int)EOption.OPTION_POWER, 1 }, "Body01=MESH/Body/BodySet01_01,MESH/Body/BodySet01_02,MESH/Body/BodySet01_03;;;;" },
		new object[] { 3, "costume_hair01", EPart.PART_HAIR, 1, 1, 0, new[] { 800, 2400, 6000, 18000, 18000 }, s_No,
			new[] { (int)EOption.OPTION_AGILITY, 1 }, ";;Hair01=MESH/Hair/keeper_hair_01_01,MESH/Hair/keeper_hair_01_02,MESH/Hair/keeper_hair_01_03;;" },
		new object[] { 4, "costume_gloves01", EPart.PART_GLOVES, 1, 1, 0, s_No, new[] { 3, 8, 20, 50, 50 },
			new[] { (int)EOption.OPTION_KEEPERSCALE, 2 }, ";;;Gloves01=MESH/Gloves/keeper_gloves_01_01,MESH/Gloves/keeper_gloves_01_02;" },
		new object[] { 5, "costume_shoes01", EPart.PART_SHOES, 1, 1, 0, new[] { 200, 500, 1200, 3000, 3000 }, s_No,
			new[] { (int)EOption.OPTION_KICKSPEED, 1 }, ";;;;Shoes01=MESH/Shoes/keeper_shoes_01_01,MESH/Shoes/keeper_shoes_01_02" },
		new object[] { 6, "costume_head01", EPart.PART_HEAD, 1, 1, 0, new[] { 300, 800, 2000, 6000, 6000 }, s_No, new int[0],
			";Head01=MESH/Head/keeper_face_01_01,MESH/Head/keeper_face_01_02,MESH/Head/keeper_face_01_03,MESH/Head/keeper_face_01_04;;;" },
		new object[] { 7, "costume_kungfu", EPart.PART_BODY, 2, 1, 1, s_No, new[] { 5, 12, 30, 70, 70 },
			new[] { (int)EOption.OPTION_POWER, 3, (int)EOption.OPTION_AGILITY, 3 }, "KungFu=MESH/Body/EventSet01_01,MESH/Body/EventSet01_02;;;;" },
		new object[] { 8, "costume_head02", EPart.PART_HEAD, 2, 1, 0, s_No, new[] { 1, 2, 4, 8, 8 }, new[] { (int)EOption.OPTION_AGILITY, 1 },
			";Head02=MESH/Head/keeper_face_02_01,MESH/Head/keeper_face_02_02,MESH/Head/keeper_face_02_03,MESH/Head/keeper_face_02_04;;;" },
		new object[] { 9, "costume_hair02", EPart.PART_HAIR, 2, 1, 0, s_No, new[] { 2, 5, 12, 30, 30 },
			new[] { (int)EOption.OPTION_KICKACCURACY, 2 }, ";;Hair02=MESH/Hair/keeper_hair_02_01,MESH/Hair/keeper_hair_02_02,MESH/Hair/keeper_hair_02_03;;" },
		new object[] { 10, "costume_gloves02", EPart.PART_GLOVES, 2, 10, 2, new[] { 1000, 2500, 6000, 15000, 15000 }, s_No,
			new[] { (int)EOption.OPTION_KEEPERSCALE, 3, (int)EOption.OPTION_KEEPERSPEED, 2 }, ";;;Gloves02=MESH/Gloves/keeper_gloves_02_01,MESH/Gloves/keeper_gloves_02_02;" },
		new object[] { 11, "costume_shoes02", EPart.PART_SHOES, 2, 1, 0, s_No, new[] { 2, 5, 12, 30, 30 },
			new[] { (int)EOption.OPTION_KICKSPEED, 2 }, ";;;;Shoes02=MESH/Shoes/keeper_shoes_02_01,MESH/Shoes/keeper_shoes_02_02" },
		new object[] { 12, "costume_panda", EPart.PART_NONE, 3, 1, 0, s_No, new[] { 10, 25, 60, 150, 150 },
			new[] { (int)EOption.OPTION_POWER, 2, (int)EOption.OPTION_AGILITY, 2 }, "Panda;;Panda;Panda;Panda" },
	};

	/// <summary>
	/// Builds one shop item from a row laid out as the comment above s_No describes. The casts must
	/// match the row's element types exactly, or an InvalidCastException is thrown.
	/// </summary>
	static CGNShopItem Costume(object[] c)
	{
		// The id is boxed as an int in the row, so it is unboxed to int before narrowing. A direct
		// (ushort) unbox of a boxed int throws.
		CGNShopItem item = new CGNShopItem((ushort)(int)c[0]);
		item.m_Title = (string)c[1];
		// Every costume gets an empty detail text.
		item.m_Detail = string.Empty;
		item.m_Part = (EPart)c[2];
		// Full sets and the basic item have no single part, so id 1 gets category "basic" and
		// every other PART_NONE item gets "set". Any other part drops its first five characters
		// and is lowercased: PART_GLOVES becomes "gloves".
		item.m_CategoryName = item.m_Part == EPart.PART_NONE ? (item.m_ID == 1 ? "basic" : "set") : item.m_Part.ToString().Substring(5).ToLowerInvariant();
		// Every costume from this table has the costume type and no sex restriction, so both sexes
		// can use it.
		item.m_Type = CGNShopItem.EType.ITEM_COSTUME;
		item.m_Sex = CGNSaveData.ESex.SEX_NONE;
		// Tier, minimum level and prefix come straight from the row. Row 7's prefix of 1 and row
		// 10's prefix of 2 are the only nonzero values.
		item.m_Tier = (int)c[3];
		item.m_MinLevel = (int)c[4];
		item.m_Prefix = (int)c[5];
		// Every costume icon comes from the same atlas.
		item.m_IconAtlasName = "GUI/CharUIAtlas";
		// The sprite name follows the title key, so row 12 uses "icon_costume_panda".
		item.m_IconSpriteName = "icon_" + item.m_Title;
		((int[])c[6]).CopyTo(item.m_aGolds, 0);
		((int[])c[7]).CopyTo(item.m_aEmblems, 0);
		// Options come as flat type-and-value pairs placed into consecutive option slots. Row 10's
		// {KEEPERSCALE, 3, KEEPERSPEED, 2} fills slot 0 with KEEPERSCALE 3 and slot 1 with
		// KEEPERSPEED 2. An empty array leaves every slot as constructed.
		int[] options = (int[])c[8];
		// The loop steps by two and reads options[i + 1], so an odd-length array would throw an
		// IndexOutOfRangeException on its last type.
		for (int i = 0; i < options.Length; i += 2)
			item.m_aOptions[i / 2].Set(options[i], options[i + 1]);
		// Items from level 10 also require power 5. Among the rows, only row 10 (minimum level 10)
		// gets it.
		if (item.m_MinLevel >= 10)
			item.m_MinPower = 5;
		// The five ';'-separated fields fill slots 0 to 4 as body, head, hair, gloves and shoes.
		// An empty field sets an empty template name: "Panda;;Panda;Panda;Panda" leaves the head
		// slot empty.
		string[] parts = ((string)c[9]).Split(';');
		for (int i = 0; i < parts.Length; i++)
		{
			// A field without '=', such as "Default" or "Panda", yields one element and so sets
			// only the template name.
			string[] nv = parts[i].Split('=');
			item.m_aPartTemplateNames[i] = nv[0];
			// The comma-separated textures after '=' are appended to that slot's variation list in
			// order. Row 6's head slot gets four textures.
			if (nv.Length > 1)
				item.m_aaPartTextureVariations[i].AddRange(nv[1].Split(','));
		}
		// The item is returned unsaved. The caller adds it to the shop, and the shop's Save writes
		// it.
		return item;
	}

	// The string table: key=text, one a line. Where the code swaps a token in the text (Replace, not string.Format),
	// the text holds that token once: "{}", "{num}", " 0 ", "0", "1", "2", "3", " 10", "100", "100%", "0%", "200%", "1.0".
	const string s_Strings = """
# message box buttons and view labels
confirm=OK
ok=OK
cancel=Cancel
yes=Yes
no=No
unlimited=Unlimited
itemuse_rule=Use up to 2 potions a match; the first 1 is free.
# loading and connection
inloading=Loading
inloadinglevel=Entering the stadium...
inenterstore=Entering the locker room...
backuptoserver=Saving your data to the server...
ingetfriendsinfo=Loading your friends...
connecting=Connecting...
connectfailed=Connection failed.
roomdestroyed=The match room was closed
noconnectableserver=No game server is available right now.
friendplayfailed=The friend match could not be started.
err_invalid_version=A new version is out. Please update the game.
err_in_check=The server is under maintenance. Please try again later.
err_blocked=This account is blocked.
err_unknown=Unknown error
err_connection_timeout=Connection timed out
err_disconnect_by_server=Disconnected by the server
err_server_limit=The server is full
err_invalid_region=Invalid region
err_ccu_limit=Too many players are online
err_security_exception=Security error
err_enemydisconnected=Your opponent left
err_invalid_result=Invalid result
err_invalid_currinfo=Invalid match state
err_invalid_scoreboard=Invalid scoreboard
err_invalid_roundandindex=Invalid round
err_invalid_resultmismatch=The results do not match
err_invalidround_result=Invalid round result
err_no_inroundindex=Round index missing
err_kicksetup=Invalid kick
err_defencesetup=Invalid save
# locker room messages
wantquit=Do you want to quit the game?
raterequest=Enjoying the game? Please rate it!
ratesure=Rate now
ratelater=Later
userdatarecovered=Your data was restored from the server.
subscribereceived=Your VIP emblems have arrived.
fatiguealert1=Your keeper is getting tired. A Hot7 helps.
fatiguealert2=Your keeper is tired and plays weaker.
fatiguealert3=Your keeper is exhausted! Drink a Hot7 before playing.
dailybonus=Daily bonus received!
dailybonusandgold=Daily bonus received, with extra gold!
timebonus=Time bonus received!
serialdays=Day 1
alloneitems=All potions
equipalert=You own a better item than the one you wear. Leave anyway?
admin=Game Admin
today=Today
days_ago=days ago
weeks_ago=weeks ago
months_ago=months ago
years_ago=years ago
hours=hours
days=days
weeks=weeks
month=months
years=years
# shop and equipment
buy=Buy
owned=Owned
equipped=Equipped
noequipoption=No bonus
minpower=Min. power
minagility=Min. agility
minlevel=Min. level
power=Power
agility=Agility
kickspeed=Kick speed
kickaccuracy=Kick accuracy
keeperscale=Keeper reach
keeperspeed=Keeper speed
allstat=All stats
allinone_detail=Full set
prefix_1=Pro
prefix_2=Legendary
invalid_item=This item cannot be bought.
item_already_have=You already own this item.
lack_of_emblem=Not enough emblems.
lack_of_money=Not enough gold.
buy_failed=The purchase failed.
invalid_duration_type=Invalid duration.
wating_for_response=Waiting for the server...
wating_for_buy=Buying...
lackofemblem=Not enough emblems. Buy emblems now?
guest_cannot_billing=Guests cannot buy emblems. Please log in with Facebook.
costume_basic=Basic Kit
costume_body01=Training Jersey
costume_hair01=Short Cut
costume_gloves01=Grip Gloves
costume_shoes01=Turf Boots
costume_head01=Game Face
costume_kungfu=Kung Fu Suit
costume_head02=Champion Face
costume_hair02=Spiky Hair
costume_gloves02=Wall Gloves
costume_shoes02=Rocket Boots
costume_panda=Panda Suit
# special tab: potions and services
kickbooster=Kick Booster
regulator=Regulator
hawkeye=Hawk Eye
magichand=Magic Hand
detail_kickbooster=Your kicks fly faster for one match.
detail_regulator=Your kicks are more accurate for one match.
detail_hawkeye=The ball slows down near your goal for one match.
detail_magichand=Bigger gloves for one match.
exp_booster=EXP Booster
rank_booster=Rank Booster
hot7=Hot7
change_backnumber=Back Number Change
detail_exp_booster=Multiplies the EXP of your next matches.
detail_rank_booster=Multiplies the rank points of your next 10 matches.
detail_hot7=A can of Hot7 takes away fatigue.
detail_change_backnumber=Pick a new back number.
defaultspecialdetail=Pick a potion or a service.
times=x
charge=Charge
special_using= - in use
special_expired=Used up
special_expired_today=Already used today. Come back tomorrow.
expboost_cannot_use_maxlevel=The EXP booster cannot be used at the top level.
buyspecialboostfail=The booster could not be bought.
buyspecialboostfailduetoexpire=The booster expired before the purchase.
# upgrade
defaultupgradedetail=Spend your points on power and agility.
itismaxlevel=This stat is at its maximum.
upgradepointisrequired=You need a stat point.
upgradeconfirmrequired=Press OK to apply the upgrade.
statdetail_kick_speed=Kick speed grows with power.
statdetail_kick_accuracy=Kick accuracy grows with agility.
statdetail_keeper_elasticity=Keeper reach grows with power.
statdetail_keeper_speed=Keeper speed grows with agility.
# skills and the lottery machine
skillname_expup=EXP Up
skillname_rankup=Rank Up
skillname_itemup=Item Up
cardskill_expup=Bonus EXP +0%/+200%
cardskill_rankup=Bonus rank points +0%/+200%
cardskill_itemup=Stronger costumes +0%/+200%
skill_unlock_expup=Unlock for up to 200% more EXP.
skill_unlock_rankup=Unlock for up to 200% more rank points.
skill_unlock_itemup=Unlock for up to 200% stronger costumes.
skill_unlockdisabled_rankup=Reach a higher level to unlock this skill.
skill_unlockdisabled_itemup=Reach a higher level to unlock this skill.
skilldetail_expup=Earn more EXP from every match.
skilldetail_rankup=Earn more rank points from every match.
skilldetail_itemup=Costume bonuses grow stronger.
skillinfo_current=Now: level 0 gives +100%
skillinfo_next=Next: level 0 gives +100%
skillinfo_max=Top: level 0 gives +100%
skilllotteryresult_1=Rank one: the Item Up skill!
skilllotteryresult_2=Rank two: the Rank Up skill!
skilllotteryresult_3=Rank three: the EXP Up skill!
skilllotteryresult_4=Rank four: potions!
skilllotteryresult_5=Rank five: a gold pack!
skilllotteryresult_x=No luck this time.
# loading tooltips
tooltip_freeitems=The first 1 potion in each match is free.
tooltip_maxitems=You can use up to 2 potions in a match.
tooltip_kicktime=Kick before the timer runs out.
tooltip_costume=Costumes raise your stats.
tooltip_itemuse=Tap a potion during a match to use it.
tooltip_kick_defence=Swipe to kick; drag to dive when you keep goal.
tooltip_accuracy=A steady swipe gives a more accurate kick.
tooltip_rankingreset=The ranking starts again every week.
tooltip_singlefriend=Train alone or challenge a friend.
tooltip_lobbingshot=Swipe upward for a lob shot.
tooltip_skilllottery=Win skills at the lottery machine.
tooltip_skilllottery_ratio=The lottery pays more as its prizes run out.
tooltip_hot7=Hot7 takes away fatigue.
tooltip_rankingboost=A rank booster multiplies your rank points.
tooltip_invite=Invite friends to earn gold.
tooltip_gift=Send your friends a gift every day.
# main title
todayevent=Today's event
dailyevent_expup=Double EXP
dailyevent_expupdetail=Every match gives twice the EXP today.
dailyevent_goldup=Double Gold
dailyevent_goldupdetail=Every match gives twice the gold today.
dailyevent_itemup=Item Day
dailyevent_itemupdetail=You may use more potions in a match today.
dailyevent_emblemup=Emblem Day
dailyevent_emblemupdetail=Wins give extra emblems today.
dailyevent_rankup=Rank Boost Day
dailyevent_rankupdetail=Rank boosters last longer today.
dailyevent_lottery=Lottery Day
dailyevent_lotterydetail=The lottery machine pays more today.
dailyevent_cardpowerup=Skill Day
dailyevent_cardpowerupdetail=Skills are stronger today.
dailyevent_hot7=Hot7 Day
dailyevent_hot7detail=Hot7 is on sale today.
onlypracticefirst=Play a training match first.
onlypracticenosocial=Log in with Facebook to play online. Training is open to everyone.
# battle
guide_useitem=Use a potion now?
guide_kicksetup=Swipe the ball to kick!
guide_keepersetup=Drag to dive and save!
item_used=Potion used!
firstitem_is_free=Your first 1 potion is free!
max_itemuse_reached=You have used all 3 potions.
guide_nousableitem=No more potions this match (limit 3).
kicktutorial_kickpower=Swipe faster for a stronger kick.
kicktutorial_lobbing=Swipe upward for a lob.
gameuseditems=Used: 0
gamemaxitems=Limit: 0
gameemblemextracted=100 emblems paid for the match.
gamegoldextracted=100 gold paid for the match.
director_oneblock_win=One more save wins the match!
director_oneblock_lose=If your next kick is saved, you lose!
director_onegoal_win=One more goal wins the match!
director_onegoal_lose=One more goal against you and you lose!
win=You win!
lose=You lose...
draw=Draw
abandonwin=You win! Your opponent left.
win_short=W
lose_short=L
serialwins= wins in a row
serialloses= losses in a row
rematch_request=Rematch?
rematch_sent=Rematch request sent.
rematch_received=Your opponent wants a rematch!
rematch_timeout=No answer to the rematch.
rematch_rejected=The rematch was declined.
rematch_noemblem=Not enough emblems for a rematch.
rematch_nogold=Not enough gold for a rematch.
rematch_maxrematch=No more rematches.
totalresultdropped=The match result could not be sent.
quit=Quit
restart=Restart
abandon=Abandon
abandonquestion=Leaving now counts as a loss. Leave the match?
quitgamequestion=Quit the match?
trainer=Trainer
ridicule_trainer=Show me what you have learned!
defaultridicule=Good game!
ridicule_boss1=Let's see your best shot.
ridicule_boss2=Nobody scores on me!
ridicule_boss3=I am the boss of this goal.
boss=The Boss
brucelee=Dragon Master
coach=Coach
emoticon_01=Yay!
emoticon_02=Oops!
emoticon_03=Easy...
emoticon_04=Nice shot!
emoticon_05=Nice save!
emoticon_06=Oh my god!
emoticon_07=Whatever.
emoticon_08=Fooled you!
emoticon_09=Hahaha!
emoticon_10=Not fooled!
emoticon_11=Come on!
# achievements
multi20=Regular
arch_multi20=Play 20 online matches.
multi100=Veteran
arch_multi100=Play 100 online matches.
randperfgame=Perfect Game
arch_randperfgame=Win a random match without conceding a goal.
randserwin3=Hat Trick
arch_randserwin3=Win 3 random matches in a row.
randserwin10=Unstoppable
arch_randserwin10=Win 10 random matches in a row.
reward=Reward
achievementreached=Done!
postmsg_achievement=I earned an achievement
# emblems, offers, coupon, VIP
purchase_wait=Processing your purchase...
purchase_confirmed=Purchase complete!
invalid_billing=The receipt is not valid.
billing_not_confirmed_yet=The purchase is not confirmed yet. It will be tried again.
purchase_fail=The purchase failed.
purchase_fail_timeout=The store did not answer in time.
have_unconfirmed_billing=A purchase is waiting for confirmation.
paymentbonus=Bonus pack
paymentdiscount=Discount pack
discountclose_equip=Close this costume offer? It will not come back soon.
discountclose_payment=Close this emblem offer? It will not come back soon.
discountclose_potions=Close this potion offer? It will not come back soon.
equipdiscountfailed=The discounted costumes could not be bought.
potiondiscountfailed=The discounted potions could not be bought.
coupon_16_numbers=Enter the sixteen-digit coupon code.
invalid_coupon=This coupon code is not valid.
unusable_coupon=This coupon cannot be used now.
used_coupon=This coupon was already used.
coupon_failed=The coupon could not be used.
postmsg_coupon=I got a coupon reward!
saudi_vc_16_numbers=Enter the verification code from your SMS.
invalid_saudi_vc=The verification code is not valid.
used_saudi_vc=This verification code was already used.
saudi_vc_unsubscribed=Your subscription is being cancelled.
saudi_vc_failed=The verification failed.
saudi_subscribe_success=You are now a VIP!
saudi_unsubscribe_info=Send STOP by SMS to end your VIP subscription.
query_saudi_subscribe=Become a VIP with an SMS subscription?
# profile and settings
profilewin=Wins
profilelose=Losses
profiledraw=Draws
profileabandon=Abandons
customnnguide=Letters, digits, - and _ only.
ridiculeguide=Write the taunt your opponents will see.
cannot_change_ridicule=You cannot change this yet.
setcustomnnsuccess=Nickname changed.
setcustomnnfail=The nickname could not be changed.
setridiculesuccess=Taunt saved.
setridiculefail=The taunt could not be saved.
nickname_invalid=Only letters, digits, - and _ are allowed.
nickname_tooshort=The nickname is too short.
nickname_toolong=The nickname is too long.
ridicule_badname=That word is not allowed.
query_blockmsg=Block messages from friends?
query_unblockmsg=Allow messages from friends?
query_blocksocialprofile=Hide your social profile?
query_allowocialprofile=Share your social profile?
sendinquirysuccess=Your inquiry was sent.
sendinquiryfailed=Your inquiry could not be sent.
# friends and mail
query_gift=Send a gift to {}?
query_invite=Invite {} to the game?
invitetitle=Penalty duel
invitemessage=Come and play penalty duels with me!
friendplaytitle=Friend match
friendplaymessage=I challenge you to a penalty duel!
friendplayguide=Challenge {} to a friend match?
query_multiinvite=Invite {} and {num} other friends?
multiinvitefail=0 invitations failed.
facebookmsgerror_msgfailed=The message could not be sent.
like_page_failed=The page could not be liked.
facebookiniting=Connecting to Facebook...
postmsg_globalmail=A gift from the game
giftmsg=A friend sent you gold.
globalmsg_welcome=Welcome to the league!
globalmsg_versionevent=Thanks for updating to version 1.0!
# betting
bet=Bet
betrewarded=Rewarded
betexpired=Closed
canceled=Canceled
inbetting=Open
""";
}
