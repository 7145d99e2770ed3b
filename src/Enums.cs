/// <summary>
/// Shared networking setting enums: cloud region, connection state, authentication type, join type,
/// matchmaking mode, which rigidbody or transform data to serialize, log level, message targets and
/// view synchronization. CustomAuthenticationType is stored as a byte, with Custom at 0 and None at
/// 255.
/// </summary>
public enum CloudServerRegion : int
{
	EU,
	US,
	Asia,
	Japan
}

public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication,
}

public enum CustomAuthenticationType : byte
{
	Custom = 0,
	None = byte.MaxValue,
}

internal enum JoinType
{
	CreateGame,
	JoinGame,
	JoinRandomGame
}

public enum MatchmakingMode : byte
{
	FillRoom,
	SerialMatching,
	RandomMatching
}

public enum OnSerializeRigidBody
{
	OnlyVelocity,
	OnlyAngularVelocity,
	All
}

public enum OnSerializeTransform
{
	OnlyPosition,
	OnlyRotation,
	OnlyScale,
	PositionAndRotation,
	All
}

public enum PhotonLogLevel
{
	ErrorsOnly,
	Informational,
	Full
}

public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered
}

public enum ViewSynchronization
{
	Off,
	ReliableDeltaCompressed,
	Unreliable
}
