/// <summary>
/// Parses string or byte data into a PackageHead plus body, and builds heartbeat bytes.
/// </summary>
public interface IHeadFormater
{
	bool TryParse (string data, NetworkType type, out PackageHead head, out object body);

	bool TryParse (byte[] data, out PackageHead head, out byte[] bodyBytes);

	byte[] BuildHearbeatPackage ();
}
