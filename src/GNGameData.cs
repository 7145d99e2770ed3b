/*
 * Defines the shop catalogue data (buyable entries, cosmetic and one-time items, services and
 * emoticons) and the character skill bonuses, and persists the catalogue through a TALDELOR
 * serializer. Each serializable type has a single _Serialize_DontCall_ that both reads and writes
 * depending on ser.m_IsLoading, so the order of its Add calls is the file layout.
 * CGNShopItemManager owns every catalogue object. Its constructor allocates the fixed slots, the
 * Setup methods fill them with built-in values, and Load and Save move everything through one file
 * with the SHOP header. Lookups map IDs below 30000 to the item list and IDs from 30000 up to the
 * one-time item array. Skills share a static bonus table that is built the first time any skill is
 * constructed.
 */
using System;
using System.Collections.Generic;
using TALDELOR;

// ---------------------- 상점 강결제 ----------------------
public class CGNShopBuyable : ILHSSerializable
{
	public string              m_Title;
	public string              m_Detail;
	public string              m_IconAtlasName;
	public string              m_IconSpriteName;
	public int                 m_Tier;
	public bool                m_IsEvent;
	/// <summary>
	/// Attribute bits such as EAttr.ATTR_UNBUYABLE; they are serialized as a single uint taken from
	/// GetWholeAttr.
	/// </summary>
	public CLHSAttr            m_Attr = new CLHSAttr();

	// 메달, 골드 총 두 종류
	public int[]               m_aEmblems = new int[5];
	/// <summary>
	/// Five price slots per currency, all written in index order; Set fills only slots 0, 1 and 4,
	/// leaving 2 and 3 at whatever they already held.
	/// </summary>
	public int[]               m_aGolds = new int[5];

	/// <summary>
	/// Duration choices numbered from 0; NUM_DURS counts them and is not itself a duration that
	/// GetDurationDays recognises.
	/// </summary>
	public enum EDuration
	{
		DUR_7DAYS = 0,
		DUR_1MONTH,
		DUR_3MONTH,
		DUR_1YEAR,
		DUR_INFINITE,
		NUM_DURS
	};
	/// <summary>
	/// Ten prefix strings, so the valid indexes are 0 to 9.
	/// </summary>
	public static string[] s_aPrefixs = {
		"prefix_1",
		"prefix_2",
		"prefix_3",
		"prefix_4",
		"prefix_5",
		"prefix_6",
		"prefix_7",
		"prefix_8",
		"prefix_9",
		"prefix_10",
	};

	/// <summary>
	/// Maps a duration to 7, 30, 90 or 365 days, with -1 for DUR_INFINITE; any other value,
	/// including NUM_DURS, falls through the switch to -100, which keeps an unknown duration
	/// distinct from an unlimited one.
	/// </summary>
	public static short GetDurationDays(EDuration durationtype)
	{
		switch (durationtype) {
		case EDuration.DUR_7DAYS:		return 7;
		case EDuration.DUR_1MONTH:		return 30;
		case EDuration.DUR_3MONTH:		return 90;
		case EDuration.DUR_1YEAR:		return 365;
		case EDuration.DUR_INFINITE:	return -1;
		}
		return -100;
	}

	/// <summary>
	/// Flag values for m_Attr; bit 0 marks an entry as not buyable.
	/// </summary>
	public enum EAttr
	{
		ATTR_UNBUYABLE = (1<<0)
	}

	/// <summary>
	/// Returns an empty name, whereas the manager names SHOP/list.shp; entries travel inside the
	/// manager's stream rather than in files of their own.
	/// </summary>
	public string GetFullFileName(string name) { return string.Empty; }
	/// <summary>
	/// Reads or writes the shared fields in this fixed order: title, detail, tier, atlas, sprite,
	/// attribute bits, five emblem prices, five gold prices. Derived classes call this first and
	/// append their own fields. Inserting a field here therefore shifts every later field for all
	/// subclasses and makes existing files read wrongly. It always returns true.
	/// </summary>
	public virtual bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
	{
		ser.Add(ref m_Title)
			.Add(ref m_Detail);

		ser.Add(ref m_Tier);

		ser.Add(ref m_IconAtlasName)
			.Add(ref m_IconSpriteName);

		// The attribute goes through a local uint so one Add serves both directions: saving writes
		// the current bits, and loading receives the stored bits, which SetAttr then applies.
		uint attr = m_Attr.GetWholeAttr();
		ser.Add(ref attr);
		m_Attr.SetAttr(attr);

		// The count is fixed at five with no length prefix, so both arrays must keep at least five
		// entries.
		for (int i = 0; i < 5; ++i)
			ser.Add(ref m_aEmblems[i]);
		for (int i = 0; i < 5; ++i)
			ser.Add(ref m_aGolds[i]);

		return true;
	}

	/// <summary>
	/// Fills the display fields and derives prices: slot 0 gets the base, slot 1 twice the base and
	/// slot 4 the base again. For example, gold 100 gives golds 100, 200, -, -, 100, with slots 2
	/// and 3 untouched. Tier, attributes and m_IsEvent are not changed.
	/// </summary>
	public void Set(string title, string detail, string atlasname, string sprname, int emblems, int gold)
	{
		m_Title = title;
		m_Detail = detail;
		m_IconAtlasName = atlasname;
		m_IconSpriteName = sprname;
		m_aEmblems[0] = emblems;
		m_aEmblems[1] = emblems * 2;
		m_aEmblems[4] = emblems * 1;
		m_aGolds[0] = gold;
		m_aGolds[1] = gold * 2;
		m_aGolds[4] = gold * 1;
	}
};

/// <summary>
/// A buyable entry tagged with the service it provides; the manager keeps one instance for each
/// EService value.
/// </summary>
public class CGNShopService : CGNShopBuyable
{
	public enum EService
	{
		SERVICE_EXPBOOSTER = 0,
		SERVICE_RANKBOOSTER,
		SERVICE_HOT7,
		SERVICE_CHANGEBACKNUMBER
	};
	/// <summary>
	/// Evaluates to 4 by taking the last member plus one, so a service appended after
	/// SERVICE_CHANGEBACKNUMBER is not counted unless this expression is changed too.
	/// </summary>
	public const int	c_NumServices = (int)EService.SERVICE_CHANGEBACKNUMBER + 1;

	public EService		m_ServiceType;

	/// <summary>
	/// Appends the service type as an int after the base fields, using the same local-copy step so
	/// the value loads back into the enum.
	/// </summary>
	public override bool _Serialize_DontCall_(CLHSSerializerBase ser)
	{
		if (false == base._Serialize_DontCall_(ser)) return false;

		int type = (int)m_ServiceType;
		ser.Add(ref type);
		m_ServiceType = (EService)type;

		return true;
	}
};

/// <summary>
/// A service sold in tiers, each tier with its own stack size and price, plus a per-day purchase
/// limit; the manager uses it for the EXP and rank boosters.
/// </summary>
public class CGNShopCountableService : CGNShopService
{
	/// <summary>
	/// One purchase tier: how many stacks one purchase adds, a value stored as a double, and the
	/// emblem and gold price.
	/// </summary>
	public class COneData : ILHSSerializable
	{
		public int			m_NumStackPerBuy = 10;
		public double		m_Data = 1;
		public int			m_Emblem;
		public int			m_Gold;
		public bool			m_IsEvent;

		public string GetFullFileName(string name) { return string.Empty; }
		/// <summary>
		/// Serializes stack count, value, emblem and gold in that order.
		/// </summary>
		public bool _Serialize_DontCall_(CLHSSerializerBase ser)
		{
			ser.Add(ref m_NumStackPerBuy)
				.Add(ref m_Data)
				.Add(ref m_Emblem)
				.Add(ref m_Gold);

			return true;
		}
	};

	/// <summary>
	/// Defaults to one; SetupServices also sets it explicitly for both boosters.
	/// </summary>
	public int					m_BuyablePerDay = 1;

	public List<COneData>		m_aDatas = new List<COneData>();

	/// <summary>
	/// After the base and service fields, writes the daily limit, then a tier count followed by
	/// each tier. Loading clears the list first, so loading into a populated object replaces its
	/// tiers rather than appending to them, and a count of zero leaves the list empty. Any tier
	/// that fails to serialize makes the whole call return false.
	/// </summary>
	public override bool _Serialize_DontCall_(CLHSSerializerBase ser)
	{
		if (false == base._Serialize_DontCall_(ser)) return false;

		ser.Add(ref m_BuyablePerDay);

		if (ser.m_IsLoading) {
			m_aDatas.Clear();

			int numdatas = 0;
			ser.Add(ref numdatas);
			for (int i = 0; i < numdatas; ++i) {
				COneData item = new COneData();
				if (false == ser.Serialize(ref item)) return false;
				m_aDatas.Add(item);
			}
		}
		else {
			int numdatas = m_aDatas.Count;
			ser.Add(ref numdatas);
			for (int i = 0; i < numdatas; ++i) {
				COneData item = m_aDatas[i];
				if (false == ser.Serialize(ref item)) return false;
			}
		}

		return true;
	}
	/// <summary>
	/// Appends a tier with m_IsEvent left false; the order of calls becomes the order of tiers.
	/// </summary>
	public void AddOneData(int numperbuy, double data, int emblem, int gold)
	{
		COneData item = new COneData();
		item.m_NumStackPerBuy = numperbuy;
		item.m_Data = data;
		item.m_Emblem = emblem;
		item.m_Gold = gold;
		m_aDatas.Add(item);
	}

	/// <summary>
	/// Only the two boosters can be bought here; every other service type returns false. The EXP
	/// booster needs a level below 39, a boost counter of zero and no purchase earlier on the same
	/// day. The rank booster has the same checks minus the level. For example, a level 38 player
	/// with counter 0 who last bought on an earlier day may buy the EXP booster, but cannot buy it
	/// again that day.
	/// </summary>
	public bool IsBuyable(CGNSaveData savedata)
	{
		switch (m_ServiceType) {
		case EService.SERVICE_EXPBOOSTER:
			return (int)savedata.m_Level < 39 &&
					(int)savedata.m_EXPBoostCounter == 0 &&
					false == CLHSUtilFuncs.IsSameDay(CLHSTime.GetCurrentDateTime(), savedata.m_EXPBoostBuyTime);
		case EService.SERVICE_RANKBOOSTER:
			return (int)savedata.m_RankBoostCounter == 0 &&
					false == CLHSUtilFuncs.IsSameDay(CLHSTime.GetCurrentDateTime(), savedata.m_RankBoostBuyTime);
		}
		return false;
	}
}

public class CGNShopItem : CGNShopBuyable, ILHSIDObject
{
	/// <summary>
	/// Read-only ID fixed by the constructor; it is also the item's index in the manager's list,
	/// and values from 30000 up mark one-time items.
	/// </summary>
	public ushort                          m_ID
	{
		get { return _ID; }
	}

	public string                          m_CategoryName;	// 참조용.. 아이디 바뀌는 방지
	public EType                           m_Type;
	public CGNSaveData.ESex                m_Sex;
	public EPart                           m_Part;
	public int                             m_Prefix;	// 접두어
	public int                             m_MinLevel;
	public int                             m_MinPower;
	public int                             m_MinAgility;
	public bool                            m_UsableInKick;
	public bool                            m_UsableInDefence;
	public UIAtlas                         m_UIAtlas;
	public bool                            m_Owned;
	public int                             m_ItemPrice;	// 정렬용 가격과 그 화폐("gold", "emblem")
	public string                          m_ItemPriceType;
	public enum EAttribute { ATTR_DELETED = 1 }	// m_Attr 비트: 삭제된 아이템은 목록과 구매에서 빠진다

	/// <summary>
	/// An option type and value pair; Set casts a raw int straight to EOption.
	/// </summary>
	public struct StrOption
	{
		public EOption                     m_Type;
		public int                         m_Value;

		public void Set(int type, int val) { m_Type = (EOption)type; m_Value = val; }
	};
	/// <summary>
	/// Always holds c_MaxOptions entries; slots never set keep the struct defaults, OPTION_NONE
	/// with value 0.
	/// </summary>
	public StrOption[]                     m_aOptions = new StrOption[c_MaxOptions];

	public string[]                        m_aPartTemplateNames = new string[(int)EPart.NUM_PARTS];
	/// <summary>
	/// One texture-name list per part index, created in the constructor so that SerializeList
	/// always has a list to fill or write.
	/// </summary>
	public List<string>[]                  m_aaPartTextureVariations = new List<string>[(int)EPart.NUM_PARTS];

	/// <summary>
	/// Appends the item fields after the base ones: category, type, sex, part, prefix, five option
	/// pairs, the three minimum stats, two usability flags, then the per-part template names and
	/// texture lists. The ID is not written here; the manager writes it just before calling this.
	/// It returns false only when a texture list fails.
	/// </summary>
	public override bool _Serialize_DontCall_(CLHSSerializerBase ser)
	{
		if (false == base._Serialize_DontCall_(ser)) return false;

		ser.Add(ref m_CategoryName);

		int itemType = (int)m_Type;
		ser.Add(ref itemType);
		m_Type = (EType)itemType;

		int sex = (int)m_Sex;
		ser.Add(ref sex);
		m_Sex = (CGNSaveData.ESex)sex;

		int part = (int)m_Part;
		ser.Add(ref part);
		m_Part = (EPart)part;

		ser.Add(ref m_Prefix);

		for (int i = 0; i < c_MaxOptions; ++i) {
			int optype = (int)m_aOptions[i].m_Type;
			ser.Add(ref optype);
			m_aOptions[i].m_Type = (EOption)optype;
			ser.Add(ref m_aOptions[i].m_Value);
		}

		ser.Add(ref m_MinLevel)
			.Add(ref m_MinPower)
			.Add(ref m_MinAgility);
		ser.Add(ref m_UsableInKick)
			.Add(ref m_UsableInDefence);

		for (int i = 0; i < (int)EPart.NUM_PARTS; ++i)
			ser.Add(ref m_aPartTemplateNames[i]);

		for (int i = 0; i < (int)EPart.NUM_PARTS; ++i) {
			if (false == ser.SerializeList(m_aaPartTextureVariations[i])) return false;
		}

		return true;
	}

	/// <summary>
	/// Sets the ID, which has no setter, and allocates the per-part lists.
	/// </summary>
	public CGNShopItem(ushort id)
	{
		_ID = id;
		for (int i = 0; i < (int)EPart.NUM_PARTS; ++i)
			m_aaPartTextureVariations[i] = new List<string>();
	}

	/// ------------------------------------------------------------
	public enum EType
	{
		ITEM_NONE = 0,
		ITEM_COSTUME,
		ITEM_ONETIME,
	};

	/// ------------------------------------------------------------
	public enum EPart
	{
		PART_NONE = 0,
		PART_BODY,
		PART_HEAD,
		PART_HAIR,
		PART_GLOVES,
		PART_SHOES,
		NUM_PARTS = 5
	};

	/// ------------------------------------------------------------
	public static int EncodePartEquip(short itemid, short variation) { return (itemid << 16) + variation; }
	/// <summary>
	/// Reverses EncodePartEquip, which puts the item ID in the high 16 bits and the variation in
	/// the low 16. For item 3 with variation 2, the packed value is (3 &lt;&lt; 16) + 2 = 196610;
	/// here 196610 &gt;&gt; 16 gives 3 and 196610 &amp; 0xFFFF gives 2. The round trip holds for
	/// non-negative variations.
	/// </summary>
	public static void DecodePartEquip(out short itemid, out short variation, int data)
	{
		itemid = (short)(data >> 16);
		variation = (short)(data & 0xFFFF);
	}

	/// @{ [일회성 아이템]
	public enum EOneTime
	{
		POTION_KICKBOOSTER = 0,
		POTION_REGULATOR,
		POTION_HAWKEYE,
		POTION_MAGICHAND,
	};
	public const int c_BasicItemID		= 1;
	/// <summary>
	/// One-time items use IDs 30000 to 30003, one per EOneTime value in order; GetShopItem and
	/// IsEquipable both branch on this threshold.
	/// </summary>
	public const short c_OneTimeStartID = 30000;
	public const int c_NumOneTimeItemTypes = 4;
	/// <summary>
	/// Maps one-time IDs 30000 to 30003 to their buffs in EOneTime order; any other ID, including
	/// every ordinary item ID, returns BUFF_NONE.
	/// </summary>
	public static CGNBuffBase.EType GetOneTimeItemBuffType(short itemindex)
	{
		switch (itemindex) {
		case 30000: return CGNBuffBase.EType.BUFF_KICKBOOST;
		case 30001: return CGNBuffBase.EType.BUFF_REGULATOR;
		case 30002: return CGNBuffBase.EType.BUFF_HAWKEYE;
		case 30003: return CGNBuffBase.EType.BUFF_MAGICHAND;
		}
		return CGNBuffBase.EType.BUFF_NONE;
	}
	/// @} [일회성 아이템]

	public const int c_MaxOptions = 5;
	public enum EOption
	{
		OPTION_NONE = 0,
		OPTION_POWER,
		OPTION_AGILITY,
		OPTION_KICKSPEED,
		OPTION_KICKACCURACY,
		OPTION_KEEPERSCALE,
		OPTION_KEEPERSPEED,
	};
	public const int c_MaxOptionValue = 30;

	/// ------------------------------------------------------------
	public uint                       GetID()		{ return _ID; }
	public void                       SetUsable(bool kick, bool defence)
	{
		m_UsableInKick = kick;
		m_UsableInDefence = defence;
	}

	/// @{ [캐릭터 인벤토리]
	public bool IsSexEquipable(CGNSaveData.ESex sex)
	{
		// SEX_NONE marks an item that either sex can wear.
		if (m_Sex == CGNSaveData.ESex.SEX_NONE) return true;
		else return m_Sex == sex;
	}
	/// <summary>
	/// One-time items are never equipable, whatever the stats. Otherwise power, agility and level
	/// must each reach their minimum. For example, with minimums of power 10, agility 5 and level
	/// 3, a level 3 character with power 10 and agility 4 fails on agility. Sex is checked
	/// separately by IsSexEquipable.
	/// </summary>
	public bool IsEquipable(int level, int power, int agility)
	{
		if (m_ID >= c_OneTimeStartID) return false;

		if (power < m_MinPower || agility < m_MinAgility) return false;
		if (level < m_MinLevel) return false;

		return true;
	}

	ushort	_ID;
}

/// <summary>
/// Drives a UI sprite that alternates between an emoticon's two frames.
/// </summary>
public class CGNEmoticonSprite
{
	public CGNEmoticon                    m_Emoticon;
	public UISprite                       m_EmoticonSprite;
	public float                          m_Time;

	/// <summary>
	/// Runs SetEmoticon with the still-null m_Emoticon, so the sprite keeps its current name until
	/// an emoticon is set.
	/// </summary>
	public CGNEmoticonSprite(UISprite sprite)
	{
		m_EmoticonSprite = sprite;
		SetEmoticon(m_Emoticon);
	}
	public void                           SetEmoticon(CGNEmoticon emoticon)
	{
		m_Emoticon = emoticon;
		if (m_Emoticon != null &&
			m_EmoticonSprite != null)
			m_EmoticonSprite.spriteName = emoticon.m_Sprite1Name;
	}

	public void Start()
	{
		m_Time = 0;
	}
	/// <summary>
	/// Shows Sprite2 during the second half of each 1.4-second cycle and Sprite1 otherwise; m_Time
	/// 2.0 gives 2.0 % 1.4 = 0.6, so Sprite1 is shown. Time advances only after the frame is
	/// chosen, so the first call after Start shows Sprite1. The name is assigned only when it
	/// differs from the current one. Without an emoticon or a sprite, nothing happens and time does
	/// not advance.
	/// </summary>
	public void Update()
	{
		if (m_Emoticon == null ||
			m_EmoticonSprite == null) return;

		string sprname;
		if (m_Time % 1.4f >= 0.7f) {
			sprname = m_Emoticon.m_Sprite2Name;
		} else {
			sprname = m_Emoticon.m_Sprite1Name;
		}

		if (m_EmoticonSprite.spriteName != sprname) {
			m_EmoticonSprite.spriteName = sprname;
		}

		m_Time += CLHSTime.s_DeltaTime;
	}
};

/// <summary>
/// Static description of one emoticon: its category, message code, two frames, unlock requirement
/// and sound path.
/// </summary>
public class CGNEmoticon : ILHSSerializable
{
	/// <summary>
	/// Eleven emoticons; the manager allocates this many, SetupEmoticon fills indexes 0 to 10, and
	/// callers address them with codes 1 to 11.
	/// </summary>
	public const int                      c_NumEmoticons = 11;
	public enum EType
	{
		EMOTICON_COMMON = 0,
		EMOTICON_KICK,
		EMOTICON_DEFENCE,
	};
	public EType                          m_Type;
	public string                         m_MessageCode;	// 참조용.. 아이디 바뀌는 방지
	public string                         m_AtlasName;
	public string                         m_Sprite1Name;
	public string                         m_Sprite2Name;
	public int                            m_ReqCardSkillUnlock;
	public string                         m_SoundName;

	public string GetFullFileName(string name) { return string.Empty; }
	/// <summary>
	/// Field order is type, message code, atlas, both frames, unlock requirement, then sound; the
	/// stored sound is the full path built by Set.
	/// </summary>
	public bool _Serialize_DontCall_(CLHSSerializerBase ser)
	{
		int type = (int)m_Type;
		ser.Add(ref type);
		m_Type = (EType)type;
		ser.Add(ref m_MessageCode);
		ser.Add(ref m_AtlasName)
			.Add(ref m_Sprite1Name)
			.Add(ref m_Sprite2Name);
		ser.Add(ref m_ReqCardSkillUnlock);
		ser.Add(ref m_SoundName);

		return true;
	}

	/// <summary>
	/// Stores the values as given, except the sound, which becomes sound/emoticon/ followed by
	/// soundname; a name passed in with that prefix already would end up prefixed twice.
	/// </summary>
	public void Set(EType type, string msgcode, string atlasname, string spritename1, string spritename2, int requnlock, string soundname)
	{
		m_Type = type;
		m_MessageCode = msgcode;
		m_AtlasName = atlasname;
		m_Sprite1Name = spritename1;
		m_Sprite2Name = spritename2;
		m_ReqCardSkillUnlock = requnlock;

		m_SoundName = string.Format("sound/emoticon/{0}", soundname);
	}
}

/// <summary>
/// Sells emoticons in quantity tiers under a single shop entry.
/// </summary>
public class CGNEmoticonSet : CGNShopBuyable
{
	public class COneData : ILHSSerializable
	{
		/// <summary>
		/// Defaults to three per purchase; AddOneData never changes this field, so every tier added
		/// through it keeps 3.
		/// </summary>
		public int          m_NumPerBuy = 3;
		public int          m_Data = 1;
		public int          m_Emblem;
		public int          m_Gold;

		public string GetFullFileName(string name) { return string.Empty; }
		public bool _Serialize_DontCall_(CLHSSerializerBase ser)
		{
			ser.Add(ref m_NumPerBuy)
				.Add(ref m_Data)
				.Add(ref m_Emblem)
				.Add(ref m_Gold);
			return true;
		}
	};

	public List<COneData>		m_aDatas = new List<COneData>();

	/// <summary>
	/// Uses the same tier layout as the countable service but without a daily limit or service
	/// type: base fields, tier count, then the tiers. Loading clears existing tiers first.
	/// </summary>
	public override bool _Serialize_DontCall_(CLHSSerializerBase ser)
	{
		if (false == base._Serialize_DontCall_(ser)) return false;

		if (ser.m_IsLoading) {
			m_aDatas.Clear();

			int numdatas = 0;
			ser.Add(ref numdatas);
			for (int i = 0; i < numdatas; ++i) {
				COneData item = new COneData();
				if (false == ser.Serialize(ref item)) return false;
				m_aDatas.Add(item);
			}
		}
		else {
			int numdatas = m_aDatas.Count;
			ser.Add(ref numdatas);
			for (int i = 0; i < numdatas; ++i) {
				COneData item = m_aDatas[i];
				if (false == ser.Serialize(ref item)) return false;
			}
		}

		return true;
	}

	/// <summary>
	/// SetupEmoticon passes data values 3, 10 and 35 priced at 1, 3 and 10 emblems.
	/// </summary>
	public void AddOneData(int data, int emblem, int gold)
	{
		COneData item = new COneData();
		item.m_Data = data;
		item.m_Emblem = emblem;
		item.m_Gold = gold;
		m_aDatas.Add(item);
	}
};

// @{ [아이템]
public class CGNShopItemManager : IDisposable, ILHSSerializable
{
	/// <summary>
	/// Set from the constructor, so the most recently constructed manager is the registered one;
	/// Dispose resets it.
	/// </summary>
	public static CLHSSingleton<CGNShopItemManager> s_Singleton = new CLHSSingleton<CGNShopItemManager>();

	/// <summary>
	/// Allocates every fixed slot: four one-time items with IDs 30000 to 30003, four services with
	/// countable ones for the two boosters, and eleven blank emoticons. The Setup methods and
	/// serialization dereference these slots, so the slots must exist before either runs.
	/// </summary>
	public CGNShopItemManager()
	{
		s_Singleton.Set(this);

		for (int i = 0; i < CGNShopItem.c_NumOneTimeItemTypes; ++i)
			m_aOneTimeItems[i] = new CGNShopItem((ushort)(CGNShopItem.c_OneTimeStartID + i));

		m_aServices[(int)CGNShopService.EService.SERVICE_EXPBOOSTER] = new CGNShopCountableService();
		m_aServices[(int)CGNShopService.EService.SERVICE_RANKBOOSTER] = new CGNShopCountableService();
		m_aServices[(int)CGNShopService.EService.SERVICE_HOT7] = new CGNShopService();
		m_aServices[(int)CGNShopService.EService.SERVICE_CHANGEBACKNUMBER] = new CGNShopService();

		for (int i = 0; i < m_aEmoticons.Length; ++i)
			m_aEmoticons[i] = new CGNEmoticon();
	}

	// -------------------------------------
	public string GetFullFileName(string name) { return "SHOP/list.shp"; }
	/// <summary>
	/// On load, reads the highest ID and builds a list of that many plus one null slots. It then
	/// reads each item's ID and body and stores the item at the index equal to its ID; an ID above
	/// the stated maximum throws. On save, scans for the highest ID and the count of non-null items
	/// and writes both before the items. Example: items 1 and 7 give maxindex 7 and count 2, and
	/// loading rebuilds an eight-slot list with only slots 1 and 7 filled. The fixed sections
	/// follow in order: one-time items, services, emoticon set, emoticons.
	/// </summary>
	public bool _Serialize_DontCall_(CLHSSerializerBase ser)
	{
		if (ser.m_IsLoading) {
			m_ShopItems.Clear();

			int maxindex = 0;
			ser.Add(ref maxindex);
			// Capacity becomes maxindex + 1 and the loop adds one null per slot; an empty
			// catalogue saves maxindex 0 and loads back as a single null slot.
			m_ShopItems.Capacity = maxindex + 1;
			for (int i = 0; i < m_ShopItems.Capacity; ++i)
				m_ShopItems.Add(null);

			int numitems = 0;
			ser.Add(ref numitems);
			for (int i = 0; i < numitems; ++i) {
				uint itemid = 0;
				ser.Add(ref itemid);
				CGNShopItem item = new CGNShopItem((ushort)itemid);
				if (false == item._Serialize_DontCall_(ser)) return false;
				if (itemid > maxindex)
					throw new CLHSThrowCommon(string.Format("ShopItem MaxIndex is {0}. but {1} is loaded.", maxindex, itemid));
				m_ShopItems[(int)itemid] = item;
			}
		}
		else {
			int maxindex = 0;
			int numitems = 0;
			for (int i = 0; i < m_ShopItems.Count; ++i) {
				if (m_ShopItems[i] == null) continue;

				if (maxindex < m_ShopItems[i].m_ID)
					maxindex = m_ShopItems[i].m_ID;
				++numitems;
			}

			ser.Add(ref maxindex);
			ser.Add(ref numitems);
			for (int i = 0; i < m_ShopItems.Count; ++i) {
				CGNShopItem item = m_ShopItems[i];
				if (item == null) continue;
				uint itemid = item.m_ID;
				ser.Add(ref itemid);
				if (false == item._Serialize_DontCall_(ser)) return false;
			}
		}

		// 일회용 아이템
		for (int i = 0; i < CGNShopItem.c_NumOneTimeItemTypes; ++i)
			ser.Serialize(ref m_aOneTimeItems[i]);

		// 서비스
		for (int i = 0; i < CGNShopService.c_NumServices; ++i)
			ser.Serialize(ref m_aServices[i]);

		// 이모티콘셋
		ser.Serialize(ref m_EmoticonSet);

		// 이모티콘
		for (int i = 0; i < m_aEmoticons.Length; ++i)
			ser.Serialize(ref m_aEmoticons[i]);

		return true;
	}

	static byte[] s_FileHeader = new byte[] { (byte)'S', (byte)'H', (byte)'O', (byte)'P' };
	/// <summary>
	/// Builds a fresh manager, which registers itself as the singleton, and fills it from the file
	/// with the SHOP header; on failure, Dispose clears the singleton and null is returned.
	/// </summary>
	public static CGNShopItemManager Load()
	{
		CGNShopItemManager itemmn = new CGNShopItemManager();
		if (false == CLHSLoadProcessor.Load(s_FileHeader, string.Empty, itemmn)) {
			itemmn.Dispose();
			return null;
		}
		return itemmn;
	}
	public bool Save()
	{
		return CLHSSaveProcessor.Save(s_FileHeader, 1, string.Empty, this);
	}

	// -------------------------------------
	public void Dispose() { s_Singleton.Reset(); }

	/// <summary>
	/// Returns Count - 1, which is -1 for an empty list; slots up to this index may still be null.
	/// </summary>
	public int                         GetMaxIndex()						{ return m_ShopItems.Count - 1; }
	/// <summary>
	/// IDs below 30000 index the item list and give null for negative, out-of-range or empty slots.
	/// IDs from 30000 select a one-time item, so 30002 returns slot 2, the hawkeye entry, while
	/// 30004 or more returns null.
	/// </summary>
	public CGNShopItem                 GetShopItem(int id)
	{
		if (id < (int)CGNShopItem.c_OneTimeStartID) {
			if (id < 0 || id >= m_ShopItems.Count) return null;
			return m_ShopItems[id];
		}
		else {
			int index = id - (int)CGNShopItem.c_OneTimeStartID;
			if (index >= CGNShopItem.c_NumOneTimeItemTypes) return null;
			return m_aOneTimeItems[index];
		}
	}
	public CGNShopService              GetShopService(int index)
	{
		if (index < 0 || index >= CGNShopService.c_NumServices) return null;
		return m_aServices[index];
	}

	CGNShopItem[]                      m_aOneTimeItems = new CGNShopItem[CGNShopItem.c_NumOneTimeItemTypes];
	/// <summary>
	/// Marks all four one-time slots as ITEM_ONETIME and prices each at gold 100 with no emblems,
	/// so their gold slots become 100, 200 and 100. The kick booster and regulator are usable only
	/// in kicks, and hawkeye and magichand only in defence.
	/// </summary>
	public void                        SetupOneTimeItems()
	{
		for (int i = 0; i < CGNShopItem.c_NumOneTimeItemTypes; ++i)
			m_aOneTimeItems[i].m_Type = CGNShopItem.EType.ITEM_ONETIME;

		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_KICKBOOSTER].Set("kickbooster", "detail_kickbooster", "GUI/CharUIAtlas", "kick_booster", 0, 100);
		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_HAWKEYE].Set("hawkeye", "detail_hawkeye", "GUI/CharUIAtlas", "catch_booster", 0, 100);
		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_REGULATOR].Set("regulator", "detail_regulator", "GUI/CharUIAtlas", "kick_accuracy", 0, 100);
		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_MAGICHAND].Set("magichand", "detail_magichand", "GUI/CharUIAtlas", "catch_bighand", 0, 100);

		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_KICKBOOSTER].SetUsable(true, false);
		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_HAWKEYE].SetUsable(false, true);
		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_REGULATOR].SetUsable(true, false);
		m_aOneTimeItems[(int)CGNShopItem.EOneTime.POTION_MAGICHAND].SetUsable(false, true);
	}

	CGNShopService[]                   m_aServices = new CGNShopService[CGNShopService.c_NumServices];
	/// <summary>
	/// Tags each slot with its own enum value, then sets display data and prices. The two booster
	/// slots are cast with as, so they rely on the constructor having made them countable. Each
	/// gets a daily limit of one and three tiers of 10 stacks with values 2, 3 and 5 costing 1, 2
	/// and 5 emblems. Calling this twice appends three more tiers to each booster.
	/// </summary>
	public void                        SetupServices()
	{
		for (int i = 0; i < CGNShopService.c_NumServices; ++i)
			m_aServices[i].m_ServiceType = (CGNShopService.EService)i;

		m_aServices[(int)CGNShopService.EService.SERVICE_EXPBOOSTER].Set("exp_booster", "detail_exp_booster", "GUI/CharUIAtlas", "icon_expboost_01", 0, 0);
		m_aServices[(int)CGNShopService.EService.SERVICE_RANKBOOSTER].Set("rank_booster", "detail_rank_booster", "GUI/CharUIAtlas", "icon_rankboost_01", 0, 0);
		m_aServices[(int)CGNShopService.EService.SERVICE_HOT7].Set("hot7", "detail_hot7", "GUI/CharUIAtlas", "icon_hot7", 0, 1000);
		m_aServices[(int)CGNShopService.EService.SERVICE_CHANGEBACKNUMBER].Set("change_backnumber", "detail_change_backnumber", "GUI/CharUIAtlas", "icon_nbreset", 0, 30000);

		CGNShopCountableService counteditem = m_aServices[(int)CGNShopService.EService.SERVICE_EXPBOOSTER] as CGNShopCountableService;
		counteditem.m_BuyablePerDay = 1;
		counteditem.AddOneData(10, 2, 1, 0);
		counteditem.AddOneData(10, 3, 2, 0);
		counteditem.AddOneData(10, 5, 5, 0);

		counteditem = m_aServices[(int)CGNShopService.EService.SERVICE_RANKBOOSTER] as CGNShopCountableService;
		counteditem.m_BuyablePerDay = 1;
		counteditem.AddOneData(10, 2, 1, 0);
		counteditem.AddOneData(10, 3, 2, 0);
		counteditem.AddOneData(10, 5, 5, 0);
	}

	public CGNEmoticonSet              m_EmoticonSet = new CGNEmoticonSet();
	public CGNEmoticon[]               m_aEmoticons = new CGNEmoticon[CGNEmoticon.c_NumEmoticons];
	/// <summary>
	/// Gives the set three tiers and fills all eleven emoticons. The sixth argument is the unlock
	/// requirement: 0 for the first two, 1 for the next three and 2 for the rest. Repeated calls
	/// add further set tiers.
	/// </summary>
	public void                        SetupEmoticon()
	{
		m_EmoticonSet.Set("emoticonset", "detail_emoticonset", "GUI/CharUIAtlas", "icon_emoticonset", 0, 0);
		m_EmoticonSet.AddOneData(3, 1, 0);
		m_EmoticonSet.AddOneData(10, 3, 0);
		m_EmoticonSet.AddOneData(35, 10, 0);

		m_aEmoticons[0].Set(CGNEmoticon.EType.EMOTICON_COMMON, "emoticon_01", "GUI/EmotionArabAtlas", "icon_emoticon01_01", "icon_emoticon01_02", 0, "01bbuingbbuing");
		m_aEmoticons[1].Set(CGNEmoticon.EType.EMOTICON_COMMON, "emoticon_02", "GUI/EmotionArabAtlas", "icon_emoticon02_01", "icon_emoticon02_02", 0, "02mistake");
		m_aEmoticons[2].Set(CGNEmoticon.EType.EMOTICON_COMMON, "emoticon_03", "GUI/EmotionArabAtlas", "icon_emoticon03_01", "icon_emoticon03_02", 1, "03softly");
		m_aEmoticons[3].Set(CGNEmoticon.EType.EMOTICON_KICK, "emoticon_04", "GUI/EmotionArabAtlas", "icon_emoticon04_01", "icon_emoticon04_02", 1, "04niceshot");
		m_aEmoticons[4].Set(CGNEmoticon.EType.EMOTICON_DEFENCE, "emoticon_05", "GUI/EmotionArabAtlas", "icon_emoticon05_01", "icon_emoticon05_02", 1, "05nicesave");
		m_aEmoticons[5].Set(CGNEmoticon.EType.EMOTICON_COMMON, "emoticon_06", "GUI/EmotionArabAtlas", "icon_emoticon06_01", "icon_emoticon06_02", 2, "06ohmygod");
		m_aEmoticons[6].Set(CGNEmoticon.EType.EMOTICON_COMMON, "emoticon_07", "GUI/EmotionArabAtlas", "icon_emoticon07_01", "icon_emoticon07_02", 2, "07ignore");
		m_aEmoticons[7].Set(CGNEmoticon.EType.EMOTICON_KICK, "emoticon_08", "GUI/EmotionArabAtlas", "icon_emoticon08_01", "icon_emoticon08_02", 2, "08deceive");
		m_aEmoticons[8].Set(CGNEmoticon.EType.EMOTICON_KICK, "emoticon_09", "GUI/EmotionArabAtlas", "icon_emoticon09_01", "icon_emoticon09_02", 2, "09hahaha");
		m_aEmoticons[9].Set(CGNEmoticon.EType.EMOTICON_DEFENCE, "emoticon_10", "GUI/EmotionArabAtlas", "icon_emoticon10_01", "icon_emoticon10_02", 2, "10nodeceived");
		m_aEmoticons[10].Set(CGNEmoticon.EType.EMOTICON_DEFENCE, "emoticon_11", "GUI/EmotionArabAtlas", "icon_emoticon11_01", "icon_emoticon11_02", 2, "11comeon");
	}
	/// <summary>
	/// Emoticon codes start at 1: code 1 returns slot 0 and code 11 returns slot 10, while 0 and
	/// anything above 11 return null.
	/// </summary>
	public CGNEmoticon GetEmoticon(int code)
	{
		if (code == (int)EEmoticon.EMOTICON_NONE) return null;
		if (code > m_aEmoticons.Length) return null;
		return m_aEmoticons[code - 1];
	}

	// -------------------------------------
	public List<CGNShopItem>           m_ShopItems = new List<CGNShopItem>();

	/// <summary>
	/// Grows the list with null slots until the item's ID is a valid index, then stores the item
	/// there, replacing any item with the same ID. Adding ID 5 to an empty list creates six slots,
	/// five of them null.
	/// </summary>
	public void AddShopItem(CGNShopItem item)
	{
		if (m_ShopItems.Count <= item.m_ID) {
			int start = m_ShopItems.Count;
			m_ShopItems.Capacity = item.m_ID + 1;
			for (int i = start; i < m_ShopItems.Capacity; ++i)
				m_ShopItems.Add(null);
		}
		m_ShopItems[item.m_ID] = item;
	}
	/// <summary>
	/// Leaves the one-time items, services and emoticons untouched.
	/// </summary>
	public void ClearShopItems() { m_ShopItems.Clear(); }
};
// @} [아이템]

// ---------------------- 캐릭터 스킬 ----------------------
public abstract class CGNSkillBase
{
	/// <summary>
	/// Skill levels run from 1 to 12, and a current level of 0 means the skill is not held.
	/// </summary>
	public const int	c_MaxSkillLevel = 12;

	public enum ESkillType
	{
		SKILL_NONE = 0,
		SKILL_EXPUP,
		SKILL_RANKUP,
		SKILL_ITEMUP,
		NUM_SKILLS = 3
	};
	public ESkillType	m_Type { get; private set; }

	public string		m_Title;
	public string		m_Brief;
	public string		m_SpriteName;
	public string		m_UnlockMessage;
	public string		m_DetailMessage;
	public string       m_UnlockDisabledMessage;
	/// <summary>
	/// Unlock costs and the current level are kept as encrypted ints, and Encrypt calls
	/// RandomEncrypt on all three.
	/// </summary>
	public StrTALDELOREncryptedInt     m_UnlockEmblem = 0;
	public StrTALDELOREncryptedInt     m_UnlockGold = 0;
	public StrTALDELOREncryptedInt     m_CurrentSkillLevel = 0;	// 0일 경우 스킬 없음
	
	/// <summary>
	/// The first skill constructed builds the shared static bonus table, and GetCommonSkillBonus
	/// needs that to have happened. Each entry is table/100 plus 1/1000 in units of s_One. So level
	/// 1 gives 113/100 + 0.001 = 1.131 and level 12 gives 300/100 + 0.001 = 3.001, within
	/// fixed-point rounding.
	/// </summary>
	public CGNSkillBase(ESkillType skilltype)
	{
		m_Type = skilltype;
		if (s_aCommonSkillBonusTable == null) {
			int[] table = { 113, 127, 141, 156, 171, 187, 204, 221, 240, 259, 279, 300 };
			s_aCommonSkillBonusTable = new StrTALDELORFixedPoint[c_MaxSkillLevel];
			for (int i = 0; i < s_aCommonSkillBonusTable.Length; ++i) {
				s_aCommonSkillBonusTable[i] = (StrTALDELORFixedPoint.s_One / 100 * table[i]) + (StrTALDELORFixedPoint.s_One / 100 / 10);
			}
		}
	}

	public static string                     s_MasterLevelString = "★";
	protected static StrTALDELORFixedPoint[]      s_aCommonSkillBonusTable;
	/// <summary>
	/// Levels below 1 return s_One, and levels above 12 clamp to the last entry; otherwise the
	/// table is indexed from level 1.
	/// </summary>
	public static StrTALDELORFixedPoint           GetCommonSkillBonus(int level)
	{
		if (level < 1) return StrTALDELORFixedPoint.s_One;
		if (level > s_aCommonSkillBonusTable.Length) return s_aCommonSkillBonusTable[s_aCommonSkillBonusTable.Length - 1];
		return s_aCommonSkillBonusTable[level - 1];
	}
	
	/// <summary>
	/// Copies only the current level; costs and texts stay as they are.
	/// </summary>
	public void CopyDataFrom(CGNSkillBase otherskill)
	{
		m_CurrentSkillLevel = otherskill.m_CurrentSkillLevel;
	}

	/// <summary>
	/// Reads the level from element 0; ExportSkill writes it back at data[offset], so each skill
	/// takes one int.
	/// </summary>
	public void SetSkillWithIntArray(int[] skilldata)
	{
		m_CurrentSkillLevel = skilldata[0];
	}
	public void ExportSkill(int[] data, int offset)
	{
		data[0 + offset] = m_CurrentSkillLevel;
	}

	// -------------
	public void Encrypt()
	{
		m_UnlockEmblem.RandomEncrypt();
		m_UnlockGold.RandomEncrypt();
		m_CurrentSkillLevel.RandomEncrypt();
	}

	/// <summary>
	/// Returns 0 for a disabled skill whatever level is stored, so GetMySkillBonus then asks for
	/// the bonus at level 0.
	/// </summary>
	public int	GetSkillLevel(CGNSaveData savedata)
	{
		if (false == IsEnabled(savedata)) return 0;
		return m_CurrentSkillLevel;
	}
	public StrTALDELORFixedPoint                   GetMySkillBonus(CGNSaveData savedata) { return GetSkillBonus(GetSkillLevel(savedata)); }
	public StrTALDELORFixedPoint                   GetMaxSkillBonus() { return GetSkillBonus(c_MaxSkillLevel); }

	public abstract bool IsEnabled(CGNSaveData savedata);
	public abstract bool IsUnlockable(CGNSaveData savedata);	// 스킬은 활성화 됐는데 카드마스터나 재화 부족
	public abstract StrTALDELORFixedPoint GetSkillBonus(int level);
	public abstract void UnlockSkill(CGNSaveData savedata);

	/// <summary>
	/// Adds one and clamps at 12, so calling it at the maximum leaves the level at 12.
	/// </summary>
	public void IncreaseSkillLevel()
	{
		m_CurrentSkillLevel = m_CurrentSkillLevel + 1;
		if (m_CurrentSkillLevel > c_MaxSkillLevel) {
			m_CurrentSkillLevel = c_MaxSkillLevel;
		}
	}
};

/// <summary>
/// Always enabled and unlockable, free to unlock, with an UnlockSkill that does nothing and a bonus
/// taken straight from the common table.
/// </summary>
public class CGNSkillEXPUp : CGNSkillBase
{
	public CGNSkillEXPUp() : base(ESkillType.SKILL_EXPUP)
	{
		m_Title = "skillname_expup";
		m_Brief = "cardskill_expup";
		m_SpriteName = "icon_skillLV_02";
		m_UnlockMessage = "skill_unlock_expup";
		m_DetailMessage = "skilldetail_expup";
		m_UnlockDisabledMessage = string.Empty;

		m_UnlockEmblem = m_UnlockGold = 0;
	}
	public override bool IsEnabled(CGNSaveData savedata)
	{
		return true;
	}
	public override bool IsUnlockable(CGNSaveData savedata)
	{
		return true;
	}
	public override StrTALDELORFixedPoint GetSkillBonus(int level)
	{
		return GetCommonSkillBonus(level);
	}
	public override void UnlockSkill(CGNSaveData savedata)
	{
	}
}

// 이모티콘 코드: 0은 없음, 1부터 CGNShopItemManager.m_aEmoticons
public enum EEmoticon { EMOTICON_NONE }

// 메인 게임 아이템: the achievement reward slot whose count is shown
public class CGNMainGameItem
{
	public enum EType { DISCOUNT_ITEM }
}
