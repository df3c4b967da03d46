/// <summary>
/// Implemented by objects that take an HttpPackage through OnHttpRespond.
/// </summary>
public interface IHttpCallback
{
	void OnHttpRespond (HttpPackage package);
}
