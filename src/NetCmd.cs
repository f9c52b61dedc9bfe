/// <summary>
/// Holds one public integer constant, 4, for other code to read.
/// </summary>
public class NetCmd
{
	public const int kPerDeskMostPlayer = 4;
}
