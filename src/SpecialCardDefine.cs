/// <summary>
/// Outcomes of a dissolve-room vote, as sent with kRRemoveRoomResult.
/// </summary>
public class SpecialCardDefine
{
	public const int ERemoveRoomOpt_Agree = 0;
	public const int ERemoveRoomOpt_System = 1;
	public const int ERemoveRoomOpt_Creater = 2;
	public const int ERemoveRoomOpt_Remove = 3;
}
