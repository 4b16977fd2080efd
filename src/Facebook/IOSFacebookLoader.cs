/*
 * Supplies the compiled loader with an iOS Facebook component obtained through FBComponentFactory.
 */
namespace Facebook
{
	public class IOSFacebookLoader : FB.CompiledFacebookLoader
	{
		public IOSFacebookLoader()
		{
		}

		protected override IFacebook fb
		{
			get
			{
				return FBComponentFactory.GetComponent<IOSFacebook>();
			}
		}
	}
}
