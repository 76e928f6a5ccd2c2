// Stands in for the maker's activation service (the UnlockServices web service). It is a licence server,
// so here it refuses every request: no edition, no licence numbers, no key, and the reason.
using LANROTOR.UnlockServices;

namespace Stubs.Services
{
	public class UnlockService
	{
		public string CheckEdition2(string customerNumber, out LANROTOREdition edition, out string liturgyLicenseNumber, out string hymnLicenseNumber)
		{
			edition = LANROTOREdition.Unknown;
			liturgyLicenseNumber = "";
			hymnLicenseNumber = "";
			return "Customer number '" + customerNumber + "' is not activated: this server activates no edition.";
		}

		public string GetProductKey2(string licenseNumber, out string key)
		{
			key = "";
			return "No subscription key for licence number '" + licenseNumber + "': this server gives no keys.";
		}
	}
}
