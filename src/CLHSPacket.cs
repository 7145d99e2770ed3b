// 게임서버 operation parameter keys: the return code and the extra slots ET0.. (consecutive), as CGNPacket.EPacketParam's.
public class CLHSPacket
{
	public enum EParameterCode : byte
	{
		COMMON_CHECKSESSION_RETURNCODE = (byte)CGNPacket.EPacketParam.PARAM_RETCODE,
		COMMON_EXTRATITLE__ET0 = (byte)CGNPacket.EPacketParam.PARAM_INT1,
		COMMON_EXTRATITLE__ET1,
		COMMON_EXTRATITLE__ET2,
		COMMON_EXTRATITLE__ET3,
		COMMON_EXTRATITLE__ET4,
	}
}
