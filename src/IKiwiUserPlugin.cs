/// <summary>
/// Native user profile calls, as KiwiManager uses them.
/// </summary>
public interface IKiwiUserPlugin
{
	void FetchProfile();

	string GetGoogleAccountEmail();
}
