/// <summary>
/// Set types of a seat in the kRReJoinRoom packet. They are the OptTypeEnum codes of the claims
/// named alike: the concealed bar (暗杠, kOPT_Bar2) and the bar added onto a peng (补杠, kOPT_Repair),
/// under which the exposed bar on a discard (kOPT_Bar1) comes too, drawn the same way.
/// </summary>
public class OptTypeSpecialCardDefine
{
	public const int EPlayerOpt_Eaten = (int)OptTypeEnum.kOPT_Eat;
	public const int EPlayerOpt_Peng = (int)OptTypeEnum.kOPT_Touch;
	public const int EPlayerOpt_DarkBar = (int)OptTypeEnum.kOPT_Bar2;
	public const int EPlayerOpt_SmallBar = (int)OptTypeEnum.kOPT_Repair;
}
