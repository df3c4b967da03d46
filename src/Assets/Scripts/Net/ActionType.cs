/// <summary>
/// Numeric action codes from 1000 upward for ranking, registration, login and creation.
/// </summary>
public enum ActionType
{
	RankAdd = 1000,
	RankSelect = 1001,
	Regist = 1002,
	Login = 1004,
	CreateRote = 1005,
}
