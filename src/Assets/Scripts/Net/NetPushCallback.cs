/// <summary>
/// Handler signature taking one SocketPackage and returning nothing.
/// </summary>
public delegate void NetPushCallback (SocketPackage package);
