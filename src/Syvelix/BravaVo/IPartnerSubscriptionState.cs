namespace Syvelix.BravaVo
{
	/// <summary>
	/// One step (phone input, pin input, ...) of a partner subscription flow of type T; the flow
	/// calls OnEnter and OnExit when it changes state and OnSubmit with the text the user sent.
	/// </summary>
	public interface IPartnerSubscriptionState<T>
	{
		void OnEnter(T manager);

		void OnSubmit(T manager, string input);

		void OnExit(T manager);
	}
}
