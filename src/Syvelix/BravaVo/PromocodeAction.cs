/*
 * Redeems the promo code given as the second parameter once the world scene is active; CanExecute
 * always allows this.
 */
using System.Collections;

namespace Syvelix.BravaVo
{
	public class PromocodeAction : UrlSchemeAction
	{
		public PromocodeAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
		{
			_type = ActionType.Playground;
		}

		public override bool CanExecute()
		{
            return true;
        }

		public override IEnumerator Execute()
        {
            // With fewer than two parameters the iterator ends without yielding, so nothing is
            // redeemed.
            if (_parameters.Length > 1)
            {
                // promocode should be processed in world scene
                yield return UrlSchemeManager.Instance.StartCoroutine(WaitIfIsNotWorldScene());

                PromocodeUtils.RedeemCode(_parameters[1]);
            }
		}

        protected override void AppIndexing()
        {
        }
	}
}
