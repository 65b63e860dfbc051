/*
 * Reads one scheduled game's per-site salary records and derives salaries, display strings,
 * slate-specific player ids and positions from them. Almost every query starts from GetSalary,
 * which picks the lowest-salary record for a site. Slate-specific lookups then search that
 * record's import_id. This may arrive as a JArray or, after RemoveExtraImportIds has run, as a
 * List<ImportId>, so several readers accept both shapes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
namespace JallaTra.Core.Models {
	public class ProjectionSchedule : ModelObject, IProjectionSchedule, IModelObject, IEquatable<IModelObject> {
		/// <summary>
		/// Passed as the format provider for the "${0:K}" salary strings below.
		/// </summary>
		private static readonly KiloFormatter _KiloFormatter = new KiloFormatter("0.0K");
		/// <summary>
		/// Camel-case resolver used whenever an import_id JArray is re-serialized and read back as
		/// a List&lt;ImportId&gt;.
		/// </summary>
		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };

		#region Constructors

		public ProjectionSchedule() {
		}

		#endregion

		#region Properties

		public string id { get; set; }
		public string rg_id { get; set; }
		public string sport_id { get; set; }
		public string date { get; set; }
		public ProjectionTeam team_away { get; set; }
		public ProjectionTeam team_home { get; set; }
		public IList<ProjectionSalary> salaries { get; set; }
		#endregion

		#region Methods

		/// <summary>
		/// Filters to the site and sorts ascending by parsed salary, so records "5000" and "4800"
		/// yield the "4800" one. A null salaries list or a non-numeric salary throws and returns
		/// null.
		/// </summary>
		public IProjectionSalary GetSalary(long site_id) {
			try {
				var sal_list = salaries.Where(arg => arg.site_id == site_id).OrderBy(arg => long.Parse(arg.salary)).ToList();
				if (sal_list != null && sal_list.Count > 0) {
					return sal_list[0];
				}
				return null;
			} catch(Exception) {
				return null;
			}
		}

		/// <summary>
		/// With a slate, or with no salary for the site, formatting goes through
		/// GetSalaryFloatForSlate, which yields 0 when nothing matches.
		/// </summary>
		public string GetSalaryString(long site_id, string slate_id = null) {
			if (slate_id == null && GetSalary(site_id) != null) {
				float? sal = float.Parse(GetSalary(site_id)?.salary);
				if (!sal.HasValue) {
					return "";
				}
				return String.Format(_KiloFormatter, "${0:K}", sal.Value);
			} else {
				float sal = GetSalaryFloatForSlate(site_id, slate_id);
				return String.Format(_KiloFormatter, "${0:K}", sal);
			}
		}

		/// <summary>
		/// No salary record for the site gives 0 rather than an exception.
		/// </summary>
		public float GetSalaryFloat(long site_id) {
			string raw_sal = GetSalary(site_id)?.salary;
			float? sal = raw_sal != null ? float.Parse(raw_sal) : (float?)null;
			if (!sal.HasValue) {
				return 0.0f;
			}
			return sal.Value;
		}

		public string GetArcadeSalary(long site_id, string slate_id) {
			// Slate lookup is done only for sites 20 and 2. Other sites, or a null slate, get the
			// lowest site salary.
			if ((site_id == 20 || site_id == 2) && slate_id != null) {
				string salary = "";
				var temp_salary = GetSalary(site_id);
				if (temp_salary?.import_id != null) {
					var type = temp_salary.import_id.GetType();
					// Only a JArray import_id is searched here. A List<ImportId> falls through to
					// the lowest site salary.
					if (temp_salary.import_id != null && typeof(Newtonsoft.Json.Linq.JArray) == temp_salary.import_id.GetType()) {
						var import = JsonConvert.DeserializeObject<List<ImportId>>(temp_salary.import_id.ToString(), DefaultSerializerSettings).FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
						if (import != null) {
							salary = import.salary;
						} else {
							salary = GetSalary(site_id)?.salary;
						}
					} else {
						salary = GetSalary(site_id)?.salary;
					}
				} else {
					salary = GetSalary(site_id)?.salary;
				}
				return salary;
			}
			return GetSalary(site_id)?.salary;
		}

		/// <summary>
		/// Returns "" when there is no record, no slate match or an import_id of another type. A
		/// slate_id that is not an integer makes int.Parse throw during the search.
		/// </summary>
		public string GetPlayerIdForSiteAndSlate(long site, string slate_id) {
			string player_id = "";
			var raw_player = GetSalary(site);
			if (raw_player?.import_id != null) {
				var type = raw_player.import_id.GetType();
				if (raw_player.import_id != null && (typeof(Newtonsoft.Json.Linq.JArray) == raw_player.import_id.GetType() || typeof(List<ImportId>) == raw_player.import_id.GetType())) {
					List<ImportId> id_list = new List<ImportId>();
					if (typeof(Newtonsoft.Json.Linq.JArray) == raw_player.import_id.GetType()) {
						id_list = JsonConvert.DeserializeObject<List<ImportId>>(raw_player.import_id.ToString(), DefaultSerializerSettings);
					} else {
						id_list = (List<ImportId>)raw_player.import_id;
					}
					var import = id_list.FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
					if (import != null) {
						player_id = import.player_id;
						// Strips the slate prefix, so slate "123" with player_id "123-456" gives
						// "456".
						player_id = player_id.Replace(slate_id + "-", "");
					}
				}
			}
			return player_id;
		}

		/// <summary>
		/// Same lookup as GetPlayerIdForSiteAndSlate, fixed to site 2.
		/// </summary>
		public string GetFanduelPlayerIdForSlate(string slate_id) {
			string player_id = "";
			var raw_player = GetSalary(2L);
			if (raw_player?.import_id != null) {
				var type = raw_player.import_id.GetType();
				if (raw_player.import_id != null && (typeof(Newtonsoft.Json.Linq.JArray) == raw_player.import_id.GetType() || typeof(List<ImportId>) == raw_player.import_id.GetType())) {
					List<ImportId> id_list = new List<ImportId>();
					if (typeof(Newtonsoft.Json.Linq.JArray) == raw_player.import_id.GetType()) {
						id_list = JsonConvert.DeserializeObject<List<ImportId>>(raw_player.import_id.ToString(), DefaultSerializerSettings);
					} else {
						id_list = (List<ImportId>)raw_player.import_id;
					}
					var import = id_list.FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
					if (import != null) {
						player_id = import.player_id;
						player_id = player_id.Replace(slate_id + "-", "");
					}
				}
			}
			return player_id;
		}

		/// <summary>
		/// Throws if salaries is null.
		/// </summary>
		public void RemoveExtraImportIds() {
			foreach (var salary in salaries) {
				if (salary.import_id != null) {
					var type = salary.import_id.GetType();
					if (salary.import_id != null && typeof(Newtonsoft.Json.Linq.JArray) == salary.import_id.GetType()) {
						List<ImportId> ids_to_remove = new List<ImportId>();
						var import_ids = JsonConvert.DeserializeObject<List<ImportId>>(salary.import_id.ToString(), DefaultSerializerSettings);
						foreach (var import in import_ids) {
							if (import != null) {
								// Each entry of a slate that appears more than once adds that
								// slate's highest-salary entry. The same entry can be listed once
								// per duplicate.
								var record_ids = import_ids.Where(arg => arg.slate_id == import.slate_id).ToList();
								if (record_ids.Count > 1) {
									record_ids = record_ids.OrderByDescending(arg => long.Parse(arg.salary)).ToList();
									ids_to_remove.Add(record_ids[0]);
								}
							}
						}
						// Removal waits until enumeration ends, because changing import_ids inside
						// the foreach would throw.
						foreach (var to_remove in ids_to_remove) {
							import_ids.Remove(to_remove);
						}
						// Stores the result as a List<ImportId>, the second shape the slate
						// lookups accept.
						salary.import_id = import_ids;
					}
				}
			}
		}

		/// <summary>
		/// Sites other than 20 and 2 ignore the slate and use GetSalaryFloat.
		/// </summary>
		public float GetSalaryFloatForSlate(long site_id, string slate_id) {
			if (site_id != 20L && site_id != 2L) {
				return GetSalaryFloat(site_id);
			}
			string sal = "";
			var raw_player = GetSalary(site_id);
			if (raw_player != null && raw_player.import_id != null) {
				var type = raw_player.import_id.GetType();
				if (raw_player.import_id != null && slate_id != null && (typeof(Newtonsoft.Json.Linq.JArray) == raw_player.import_id.GetType() || typeof(List<ImportId>) == raw_player.import_id.GetType())) {
					List<ImportId> id_list = new List<ImportId>();
					if (typeof(Newtonsoft.Json.Linq.JArray) == raw_player.import_id.GetType()) {
						id_list = JsonConvert.DeserializeObject<List<ImportId>>(raw_player.import_id.ToString(), DefaultSerializerSettings);
					} else {
						id_list = (List<ImportId>)raw_player.import_id;
					}
					var import = id_list.FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
					if (import != null) {
						sal = import.salary;
					} else {
						// A slate missing from a searchable import_id counts as salary 0. It does
						// not fall back to the site's lowest salary.
						sal = "0.0";
					}
				} else {
					sal = GetSalary(site_id)?.salary;
				}
			} else {
				sal = GetSalary(site_id)?.salary;
			}
			float? final_sal = null;
			if (sal != null) {
				final_sal = float.Parse(sal);
			}
			if (!final_sal.HasValue) {
				return 0.0f;
			}
			return final_sal.Value;
		}

		/// <summary>
		/// Empty when the site has no salary record.
		/// </summary>
		public string GetPositionString(long site_id) {
			return GetSalary(site_id)?.position ?? "";
		}

		/// <summary>
		/// Commas take priority over slashes and parts are not trimmed. "PG/SG" gives ["PG","SG"],
		/// "PG,SG/SF" gives ["PG","SG/SF"], and no record gives [""].
		/// </summary>
		public List<string> GetPositionArray(long site_id) {
			string position = GetSalary(site_id)?.position ?? "";
			if (position.Contains(",")) {
				return position.Split(',').ToList();
			} else if (position.Contains("/")) {
				return position.Split('/').ToList();
			}
			var pos = new List<string>();
			pos.Add(position);
			return pos;
		}
		#endregion
	}
}
