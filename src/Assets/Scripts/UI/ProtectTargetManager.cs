/// <summary>
/// None is zero, which is the default for an unset field.
/// </summary>
public enum ProtectTraderState
{
	None,//正常状态
	IsProtecting,//正在保护
	Success,//保护成功
	Defeat,//保护失败
}
