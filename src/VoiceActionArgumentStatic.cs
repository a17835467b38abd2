/// <summary>
/// Returns the fixed string set in arg every time an argument is fetched.
/// </summary>
public class VoiceActionArgumentStatic : VoiceActionArgumentFetcher
{
	public string arg = string.Empty;
	
	public override string fetchArgument()
	{
		return arg;
	}
}
