/// <summary>
/// Marks a response body as a raw stream (0) or as JSON (1).
/// </summary>
public enum ResponseContentType
{
	Stream = 0,
	Json = 1,
}
