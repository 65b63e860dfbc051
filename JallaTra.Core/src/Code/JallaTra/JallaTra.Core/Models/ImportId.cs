/*
 * ImportId carries one slate-specific salary, player id, position, points and type entry;
 * ImportObject wraps a list of them under import_id.
 */
using System.Collections.Generic;
namespace JallaTra.Core.Models {
	public class ImportId {
		public int slate_id { get; set; }
		public string salary { get; set; }
		public string player_id { get; set; }
		public string position { get; set; }
		public string fpts { get; set; }
		public string type { get; set; }
	}

	public class ImportObject {
		public List<ImportId> import_id { get; set; }
	}
}
