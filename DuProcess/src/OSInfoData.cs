/*
 * Holds operating system and machine facts as plain strings, one property for each.
 */
namespace DuProcess {
	public class OSInfoData {
		public string Manufacturer { get; set; }
		public string OS { get; set; }
		public string MarketingName { get; set; }
		public string SP { get; set; }
		public string Architecture { get; set; }
		public string Board { get; set; }
		public string SKU { get; set; }
	}
}
