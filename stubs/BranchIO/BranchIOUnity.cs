// Stand-in for Branch SDK for Unity (deep links, referrals): only its namespace, which a script imports and uses nothing from
namespace brainmoxie.BranchIOUnity
{
	// A namespace needs a type to exist.
	internal static class NamespaceHolder { }
}
