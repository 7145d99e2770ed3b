// 장비 슬롯 상수: parts per character and the "not to equip" item (index and texture variations as a new save data has them).
public static class CGNDefinitions
{
	public static int s_MaxNumItemParts = 5;
	public static int s_NotToEquipItemIndex = 0;
	public static int s_NotToEquipItemDefaultHeadVariation = 1;
	public static int s_NotToEquipItemDefaultNonHeadVariation = 0;
}
