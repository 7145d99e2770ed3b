// 게임서버 상점 operation codes: the numbers of CGNPacket.EC2SPacket's store requests.
public class CGNRuleManager
{
	/// <summary>
	/// Each value is CGNPacket.EC2SPacket's number cast to byte, so the two always match; some
	/// names differ from the packet they map to, as SENDMYEQUIPS does from PACKET_CHANGEMYEQUIPS.
	/// </summary>
	public enum EPacketID : byte
	{
		BUYITEM = (byte)CGNPacket.EC2SPacket.PACKET_BUYITEM,
		SENDMYEQUIPS = (byte)CGNPacket.EC2SPacket.PACKET_CHANGEMYEQUIPS,
		APPLYUPGRADE = (byte)CGNPacket.EC2SPacket.PACKET_APPLYUPGRADE,
		INITSETTING = (byte)CGNPacket.EC2SPacket.PACKET_INITSETTING,
		RESETUPGRADE = (byte)CGNPacket.EC2SPacket.PACKET_RESET_UPGRADE,
		CHANGEBACKNUMBER = (byte)CGNPacket.EC2SPacket.PACKET_CHANGE_BACKNUMBER,
		RESETSEX = (byte)CGNPacket.EC2SPacket.PACKET_RESET_SEX,
	}
}
