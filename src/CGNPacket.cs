/*
 * Defines the shared vocabulary of the game's network protocol as constants and enums nested in
 * one class. These are byte codes for server-to-client and client-to-server messages, integer keys
 * naming each parameter slot in a message, and the result, error and info codes carried in those
 * messages. Nothing here sends or parses data; other code builds and reads messages with these
 * values, so a number changed here must still match the peer. Client-to-server codes (20-37),
 * server-to-client codes (39-58) and in-room codes (100-129) sit in separate ranges. Parameter
 * keys run without gaps from 11 to 105 across EPacketParam and EField.
 */
using UnityEngine;

//-----------------------------------------
#region PACKET - CLIENT TO SERVER
//-----------------------------------------
public class CGNPacket
{
    // minimum client version
    // this has to be changed once protocol has changed
    public const int c_MinClientVersion = 16777219;   

    // if there is raw packet between server, this is the minimum version that support raw packet
    public const int c_RawMinClientVersion = 3;

    /// <summary>
    /// Holds no per-instance state: every member is const, static or a nested enum, so an instance
    /// carries nothing of its own.
    /// </summary>
    public CGNPacket()
	{
    }


    //------------------------------------------
    // PACKET - property name define
    //------------------------------------------
    public static object s_RoomPropertyLevel = "Level";
    /// <summary>
    /// Each of these static fields holds, typed as object, the string that names a room property,
    /// following the "Level" field just above.
    /// </summary>
    public static object s_RoomPropertyGameCounter = "GameCounter";
    public static object s_RoomPropertyLeague = "League";


    //------------------------------------------
    // CONTROL CODE define
    //------------------------------------------
    public enum ES2CPacket : byte
    {
        /// <summary>
        /// Server-to-client codes run 39 through 58 with no gaps, so they never overlap the
        /// client-to-server range in EC2SPacket; appending new codes after 58 keeps the two apart.
        /// </summary>
        PACKET_MSG_INFO         = 39,
        PACKET_MSG_ERROR        = 40,   
        PACKET_USERDATA         = 41,   
        PACKET_MYITEMLIST       = 42,   
        PACKET_RESEND           = 43,  
        
        PACKET_GAMESETUP        = 44,   
        PACKET_PROCEEDROUND     = 45,   
        PACKET_ROUNDRESULT      = 46,   
        PACKET_ROUNDSTART       = 47,
        PACKET_DEFENCE          = 48,
        
        PACKET_ONETIMEITEM_USED = 49,
        PACKET_TOTALRESULT      = 50,
        PACKET_STAGEINFO        = 51,
        PACKET_MOBDATA          = 52,

        PACKET_RECOMPUTE        = 53,
        PACKET_RIDICULE         = 54,
        PACKET_REMATCHSENT      = 55,
        PACKET_REMATCHSTART     = 56,

        PACKET_SUBGAMEGOLD      = 57,
        /// <summary>
        /// The same name has value 36 in EC2SPacket and 129 in EPakcetType, so the byte written
        /// depends on which enum the value is taken from.
        /// </summary>
        PACKET_EMOTICON         = 58,
    }

    /// <summary>
    /// Declared as byte, so every value must fit in 0-255; the compiler rejects a larger constant.
    /// </summary>
    public enum EC2SPacket : byte
    {
        PACKET_ROUNDRESULT      = 20,       // round result
        PACKET_KICKSETUP        = 21,
        PACKET_DEFENCESETUP     = 22,       // defence setup

        PACKET_REQUEST_MYDATA   = 23,       // request my data to update(higher, coin)
                
        PACKET_BUYITEM          = 24,
        PACKET_CHANGEMYEQUIPS   = 25,
        PACKET_APPLYUPGRADE     = 26,

        PACKET_USEONETIMEITEM   = 27,
        
        PACKET_INITSETTING      = 28,
        PACKET_RESET_UPGRADE    = 29,
        PACKET_CHANGE_BACKNUMBER = 30,
        PACKET_RESET_SEX        = 31,

        PACKET_ABONDON          = 32,

        PACKET_MOBPLAY          = 33,
        PACKET_SENDRIDICULE     = 34,
        PACKET_REMATCH          = 35,
        PACKET_EMOTICON         = 36,
      
        PACKET_RIDICULE_COMPLAINT = 37,     // C -> S : ridicule complaint
        /// <summary>
        /// _END has no explicit value and takes 38, one past PACKET_RIDICULE_COMPLAINT; inserting a
        /// code above it raises it by one.
        /// </summary>
        _END
    };

    //-----------------------------------------
    // PACKET PARAMETER 
    //-----------------------------------------
    public enum EPacketParam : int
    {
        /// <summary>
        /// Keys are consecutive integers grouped by type: ints 13-52 (40 slots), bools 53-57,
        /// floats 58-67, strings 68-87, int arrays 88-97, string arrays 98-102 and date-times
        /// 103-104. Adding a slot inside a group shifts every key after it, so both ends of the
        /// connection would disagree.
        /// </summary>
        PARAM_USERSTART         = 11,

        PARAM_RETCODE           = 12,   

        PARAM_INT1              = 13,
        PARAM_INT2              = 14,
        PARAM_INT3              = 15,
        PARAM_INT4              = 16,
        PARAM_INT5              = 17,
        PARAM_INT6              = 18,
        PARAM_INT7              = 19,
        PARAM_INT8              = 20,
        PARAM_INT9              = 21,
        PARAM_INT10             = 22,
        PARAM_INT11             = 23,
        PARAM_INT12             = 24,
        PARAM_INT13             = 25,
        PARAM_INT14             = 26,
        PARAM_INT15             = 27,
        PARAM_INT16             = 28,
        PARAM_INT17             = 29,
        PARAM_INT18             = 30,
        PARAM_INT19             = 31,
        PARAM_INT20             = 32,
        PARAM_INT21             = 33,
        PARAM_INT22             = 34,
        PARAM_INT23             = 35,
        PARAM_INT24             = 36,
        PARAM_INT25             = 37,
        PARAM_INT26             = 38,
        PARAM_INT27             = 39,
        PARAM_INT28             = 40,
        PARAM_INT29             = 41,
        PARAM_INT30             = 42,
        PARAM_INT31             = 43,
        PARAM_INT32             = 44,
        PARAM_INT33             = 45,
        PARAM_INT34             = 46,
        PARAM_INT35             = 47,
        PARAM_INT36             = 48,
        PARAM_INT37             = 49,
        PARAM_INT38             = 50,
        PARAM_INT39             = 51,
        PARAM_INT40             = 52,

        PARAM_BOOL1             = 53,
        PARAM_BOOL2             = 54,
        PARAM_BOOL3             = 55,
        PARAM_BOOL4             = 56,
        PARAM_BOOL5             = 57,

        PARAM_FLOAT1            = 58,
        PARAM_FLOAT2            = 59,
        PARAM_FLOAT3            = 60,
        PARAM_FLOAT4            = 61,
        PARAM_FLOAT5            = 62,
        PARAM_FLOAT6            = 63,
        PARAM_FLOAT7            = 64,
        PARAM_FLOAT8            = 65,
        PARAM_FLOAT9            = 66,
        PARAM_FLOAT10           = 67,

        PARAM_STR1              = 68,
        PARAM_STR2              = 69,
        PARAM_STR3              = 70,
        PARAM_STR4              = 71,
        PARAM_STR5              = 72,
        PARAM_STR6              = 73,
        PARAM_STR7              = 74,
        PARAM_STR8              = 75,
        PARAM_STR9              = 76,
        PARAM_STR10             = 77,
        PARAM_STR11             = 78,
        PARAM_STR12             = 79,
        PARAM_STR13             = 80,
        PARAM_STR14             = 81,
        PARAM_STR15             = 82,
        PARAM_STR16             = 83,
        PARAM_STR17             = 84,
        PARAM_STR18             = 85,
        PARAM_STR19             = 86,
        PARAM_STR20             = 87,

        PARAM_INTARRAY1         = 88,
        PARAM_INTARRAY2         = 89,
        PARAM_INTARRAY3         = 90,
        PARAM_INTARRAY4         = 91,
        PARAM_INTARRAY5         = 92,
        PARAM_INTARRAY6         = 93,
        PARAM_INTARRAY7         = 94,
        PARAM_INTARRAY8         = 95,
        PARAM_INTARRAY9         = 96,
        PARAM_INTARRAY10        = 97,

        PARAM_STRARRAY1         = 98,
        PARAM_STRARRAY2         = 99,
        PARAM_STRARRAY3         = 100,
        PARAM_STRARRAY4         = 101,
        PARAM_STRARRAY5         = 102,

        PARAM_DATETIME1         = 103,
        /// <summary>
        /// EField.TARGET_ACCOUNT_UID already takes 105, the next number after this one, so a key
        /// appended here would collide with it.
        /// </summary>
        PARAM_DATETIME2         = 104,
    }


    //-------------------------------------
    // ERROR CODE
    //-------------------------------------
    public enum EReturnCode : int
    {

        /// <summary>
        /// Zero is the default of any enum field, so a freshly created EReturnCode reads as RET_OK
        /// until something assigns it.
        /// </summary>
        RET_OK = 0,
        /// <summary>
        /// SUCCESS is an alias of RET_OK, both 0; a switch cannot list both as separate cases, and
        /// Enum.ToString on 0 may print either name.
        /// </summary>
        SUCCESS = RET_OK,
        RET_DB_DISCONNECTED = 1,
        RET_RESEND = 2,
        RET_INVALID_ITEM = 3,

        RET_ITEM_ALREADY_HAVE = 4,

        RET_INVALID_DURATIONTYPE = 5,
        RET_LACK_OF_MONEY = 6,

        RET_BUYITEM_FAILED = 7,

        RET_NOMORE_ONETIME = 8,
        RET_INVALID_EQUIP = 9,
        RET_LACK_OF_POINT = 10,
        RET_APPLYUPGRADE_FAILED = 11,

        RET_NONUSABLE_ITEM = 12,
        RET_INVALID_ROUND = 13,
        RET_NOT_OWNED = 14,
        RET_NOTSETUP = 15,
        RET_NO_DUPLICATED_BUFF = 16,

        RET_NO_MORE_ITEMUSE = 17,

        RET_INITSETTING_FAILED = 18,
        RET_RESETUPGRADE_FAILED = 19,

        RET_CHANGEBACKNUMBER_FAILED = 20,
        RET_INVALID_SESSION = 21,

        RET_INVALID_VERSION = 22,
        RET_IN_CHECK = 23,
        RET_LACK_OF_EMBLEM = 24,
        RET_USER_NOT_FOUND = 25,
        RET_SAUDI_UNSUBSCRIBED = 26,
        RET_SAUDI_ALREADYSUBSCRIBED = 27,
        RET_ALREADY_PROCESSED = 28,     // the request (e.g. a mail reward) was handled before

    }

    // error message type
    public enum EErrMsgType : int
    {
        /// <summary>
        /// ERR_OK at 0 is the no-error value and, being zero, the default of an unassigned
        /// EErrMsgType.
        /// </summary>
        ERR_OK = 0,
        ERR_ENEMY_DISCONNECTED = 1,     // disconnected or quit.
        ERR_INVALID_RESULT = 2,         // invalid round result
        ERR_INVALID_CURRENTINFO = 3,    // invalid current info
        ERR_INVALID_SCOREBOARD = 4,     // invalid score board
        ERR_INVALID_ROUNDANDINDEX = 5,  // invalid round and index
        ERR_INVALID_RESULT_MISMATCH = 6,// unable to compare round result
        ERR_INVALIDROUND_RESULT = 7,    // received result which is not matching round and result
        ERR_PEER_NO_INROUNDINDEX = 8,   // peer'a index is not same with inroundindex
        ERR_INVALID_KICKSETUP = 9,      // invalid kick setup
        ERR_INVALID_DEFENCESETUP = 10,  // invalid defence setup
        ERR_INTERNAL_ERROR = 11,
    }

    // information message type
    public enum EInfoMsgType : int
    {
        /// <summary>
        /// INFO_NONE at 0 is what an unassigned EInfoMsgType field holds, since enum fields default
        /// to zero.
        /// </summary>
        INFO_NONE = 0,
        INFO_2USERISJOINED = 1,         // 2 people is joined
    };

    // 방 안의 패킷 type: operation codes between the clients and the room (game) server
    public enum EPakcetType : byte
    {
        /// <summary>
        /// Only the first member has an explicit number; each later one counts up by one, so
        /// PACKET_USERINFO is 101, PACKET_GAMEBEGIN 109, PACKET_KICKSETUP 117 and PACKET_EMOTICON
        /// 129. Inserting or reordering a member renumbers everything after it.
        /// </summary>
        PACKET_USERDATA = 100, PACKET_USERINFO, PACKET_MYDATA, PACKET_MYITEMS, PACKET_BUYITEM, PACKET_SENDMYEQUIPMENTS,
        PACKET_SENDMYSTATUS, PACKET_FINDNEW, PACKET_ID_CHANGE, PACKET_GAMEBEGIN, PACKET_ERROR, PACKET_RESULT, PACKET_ABANDON,
        PACKET_STAGE_START, PACKET_STAGE_CHANGETEAM, PACKET_STAGE_END, PACKET_STAGE_TOTALRESULT, PACKET_KICKSETUP,
        PACKET_KICKRELEASED, PACKET_DEFENCESETUP, PACKET_COMPUTE_KICKSTAGE, PACKET_COMPUTE_DEFENCESTAGE, PACKET_ONETIMEITEM_USE,
        PACKET_ONETIMEITEM_USED, PACKET_GAMEGOLD_EXTRACT, PACKET_UNITDATA, PACKET_RIDICULE_MESSAGE, PACKET_REQUEST_REMATCH,
        PACKET_CONFIRM_REMATCH, PACKET_EMOTICON,
    }

    // parameter keys beyond EPacketParam's last slot
    public enum EField : byte
    {
        /// <summary>
        /// Typed as byte while EPacketParam is int, so combining this key with those needs an
        /// explicit cast; 105 follows PARAM_DATETIME2 at 104.
        /// </summary>
        TARGET_ACCOUNT_UID = 105,
    }
}
#endregion PACKET
