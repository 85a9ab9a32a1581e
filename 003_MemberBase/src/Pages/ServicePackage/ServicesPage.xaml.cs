/*
 * Lists the kinds of services that can be chosen, with None as the zero default.
 */
namespace Member.Base.Pages.ServicePackage
{
	public enum ServicesType {
		None,
		ServicePackages,
		Subscriptions,
		Packages,
		Bundles,
		TopUps
	}
}
