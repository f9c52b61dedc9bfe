/// <summary>
/// Set types of a seat in the kRReJoinRoom packet. They are the OptTypeEnum codes of the claims
/// that made the sets, so a rejoined table draws each set as playerOpt drew it: the exposed bar
/// (kOPT_Bar1) reaches the AddBar1 case and the concealed bar (kOPT_Bar2) the AddBar2 case.
/// </summary>
public class OptTypeSpecialCardDefine
{
	public const int EPlayerOpt_Eaten = (int)OptTypeEnum.kOPT_Eat;
	public const int EPlayerOpt_Peng = (int)OptTypeEnum.kOPT_Touch;
	public const int EPlayerOpt_DarkBar = (int)OptTypeEnum.kOPT_Bar1;
	public const int EPlayerOpt_SmallBar = (int)OptTypeEnum.kOPT_Bar2;
}
