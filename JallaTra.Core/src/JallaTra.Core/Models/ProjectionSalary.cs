/*
 * One site's salary, position and import data; import_id is typed Object, and ProjectionSchedule
 * handles it as either a JArray or a List<ImportId>.
 */
using System;

namespace JallaTra.Core.Models {
	public class ProjectionSalary : ModelObject, IProjectionSalary, IModelObject, IEquatable<IModelObject> {
		public long site_id { get; set; }
		public string position { get; set; }
		public string salary { get; set; }
		public Object import_id { get; set; }
		public string player_id { get; set; }
		public double multiplier { get; set; }

	}
}
