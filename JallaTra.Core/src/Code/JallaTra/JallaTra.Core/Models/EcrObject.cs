/*
 * Holds a rank, average, position and tier, all kept as plain strings.
 */
namespace JallaTra.Core.Models {
	public class EcrObject {
		public string rank { get; set; }
		public string average { get; set; }
		public string position { get; set; }
		public string tier { get; set; }
	}
}
