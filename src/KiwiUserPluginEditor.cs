/// <summary>
/// IKiwiUserPlugin implementation whose fetch calls do nothing and whose email query returns a
/// fixed string, with no Java plugin involved.
/// </summary>
public class KiwiUserPluginEditor : IKiwiUserPlugin
{
	public KiwiUserPluginEditor()
	{
	}

	public void FetchProfile()
	{
	}

	public void FetchUserPrivateSettings()
	{
	}

	public string GetGoogleAccountEmail()
	{
		return "editor.user@mail.example";
	}
}
