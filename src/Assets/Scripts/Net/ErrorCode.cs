/// <summary>
/// Status codes: zero for success, negative values for connect and timeout failures.
/// </summary>
internal enum ErrorCode
{
	Success = 0,
	ConnectError = -1,
	TimeOutError = -2,
}
