/// <summary>
/// Five event kinds, OnClick (0) through OnExit (4); OnClick is the default value.
/// </summary>
public enum P_EventType
{
	OnClick,
	OnDown,
	OnUp,
	OnEnter,
	OnExit
}
