/// <summary>
/// Whether the connection is up, as ConnectionManager.Connected records it.
/// </summary>
public enum StateServer
{
	CONNECTED,
	DISCONNECTED
}
