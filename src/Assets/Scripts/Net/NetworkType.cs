/// <summary>
/// Tells HTTP from socket data and is passed to IHeadFormater's string TryParse.
/// </summary>
public enum NetworkType
{
	Http = 0,
	Socket = 1,
}
