// Stand-in for Syncfusion.Licensing: the licence check of the Syncfusion controls. The check stays
// in force: this stand-in knows no valid key, so no key that is registered licenses the controls.
namespace Syncfusion.Licensing
{
	public static class SyncfusionLicenseProvider
	{
		/// <summary>Takes the key; no key is valid, so the controls stay unlicensed.</summary>
		public static void RegisterLicense(string licenseKey)
		{
		}
	}
}
