/*
 * Describes a site with display names, games, salary caps and a raw positions JObject. At
 * construction it turns that JObject into slots: for each top-level key, a list of LBSlots, each
 * naming a slot and the positions allowed in it. Only the constructor fills slots, so setting
 * positions later leaves slots unchanged.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTra.Core.Models {

	public class Site : ModelObject, ISite, IModelObject, IEquatable<IModelObject> {
		#region Constructors

		/// <summary>
		/// Each positions property becomes one slots key. An array value makes one slot per string,
		/// e.g. ["QB","RB"] gives QB{QB} and RB{RB}. An object value makes one slot per inner
		/// property, and any other value type leaves the key with an empty list. JObject property
		/// names are unique, so slots.Add never meets a duplicate key.
		/// </summary>
		public Site(string Name = null, string IconName = null, string Lineups = null, string Promotional = null, ICollection<IGame> Games = null, JObject positions = null, Dictionary<string, long> salary_caps = null) {
			this.Name = Name;
			this.IconName = IconName;
			this.Lineups = Lineups;
			this.Promotional = Promotional;
			this.Games = Games;
			this.positions = positions;
			this.salary_caps = salary_caps;
			slots = new Dictionary<string, IList<LBSlots>>();
			if (positions != null) {
				foreach (var position in positions.Properties()) {
					JToken position_obj = position.Value;
					IList<LBSlots> slots_list = new List<LBSlots>();
					if (position_obj.Type == JTokenType.Array) {
						var itemType = typeof(List<string>);
						foreach (var subposition in (IList<string>)JsonConvert.DeserializeObject(position_obj.ToString(), itemType)) {
							var positionOptions = new List<string>();
							positionOptions.Add(subposition);
							var slot = new LBSlots();
							slot.posName  = subposition;
							slot.posOpts = positionOptions;
							slots_list.Add(slot);
						}
					} else if (position_obj.Type == JTokenType.Object) {
						var itemType = typeof(JObject);
						foreach (var subposition in ((JObject)JsonConvert.DeserializeObject(position_obj.ToString(), itemType)).Properties()) {
							var positionOptions = new List<string>();
							var slot = new LBSlots();
							// An array names the slot after the property and uses the array as
							// options, e.g. "FLEX": ["RB","WR"]. A string names the slot after its
							// value, with that value as its only option. Other types leave posName
							// null and options empty.
							if (subposition.Value.Type == JTokenType.Array) {
								var innerItemType = typeof(List<string>);
								positionOptions = (List<string>)JsonConvert.DeserializeObject(subposition.Value.ToString(), innerItemType);
								slot.posName = subposition.Name;
							} else if (subposition.Value.Type == JTokenType.String) {
								slot.posName = subposition.Value.ToString();
								positionOptions.Add(subposition.Value.ToString());
							}
							slot.posOpts = positionOptions;
							slots_list.Add(slot);
						}
					}
					var json = JsonConvert.SerializeObject(slots_list);
					slots.Add(position.Name, slots_list);
				}
			}
		}

		#endregion

		#region Public Properties

		public string Name { get; set; }
		public string IconName { get; set; }
		public string Lineups { get; set; }
		public string Promotional { get; set; }
		public string LHQX { get; set; }
		public ICollection<IGame> Games { get; set; }
		public JObject positions { get; set; }
		public Dictionary<string, IList<LBSlots>> slots { get; set; }
		public Dictionary<string, long> salary_caps { get; set; }
		public Dictionary<string, Dictionary<string, List<string>>> sportPositions { get; set; }
		#endregion

		// the older sportsbook-style initialiser names
		public long id { get => Id; set => Id = value; }
		/// <summary>
		/// Reads and writes the same value as Name, so setting either changes both.
		/// </summary>
		public string sportsbookName { get => Name; set => Name = value; }
		public string longName { get; set; }
		public string attribution { get; set; }

		/// <summary>
		/// The two site ids that ProjectionSchedule resolves per slate are the values 2 and 20
		/// here.
		/// </summary>
		public enum SiteTypes { FanDuel = 2, DraftKings = 20, Yahoo = 50, DraftCity = 71, FantasyDraft = 43 }
	}
}
