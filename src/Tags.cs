/// <summary>
/// Message tags; each goes out as its position from 0, so order fixes both ends.
/// </summary>
public enum Tags : ushort
{
	GameStartDataRequest,
	GameStartDataResponse,
	GamePackageServer,
	GamePackageClient,
	GameReturnLobby,
	GameDisconnected
}
