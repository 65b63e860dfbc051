/*
 * Holds one game's teams and per-site salary entries, and resolves a site's salary, position and
 * external player id, optionally for one slate. A salary entry's import_id may be a raw JArray
 * from JSON, or a List<ImportId> after RemoveExtraImportIds has run. The slate-aware methods turn
 * it into ImportId objects and pick the one whose slate_id matches. KiloFormatter turns salaries
 * into short strings such as "$8.5K".
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace JallaTra.Core.Models
{
    public class LegacyProjectionSchedule : ModelObject, ILegacyProjectionSchedule
    {

        public long id { get; set; }
        public string sport_id { get; set; }
        public string date { get; set; }
        public ProjectionTeam team_away { get; set; }
        public ProjectionTeam team_home { get; set; }
        public IList<ProjectionSalary> salaries { get; set; }

        /// <summary>
        /// Returns the first salary entry for the site, or null if there is none. salaries must be
        /// non-null.
        /// </summary>
        public IProjectionSalary GetSalary(long site_id)
        {
            return salaries.FirstOrDefault(salary => (salary.site_id == site_id));
        }

        /// <summary>
        /// Without a slate, it formats the site's stored salary, or returns "" when that salary is
        /// null. With a slate, or when the site has no entry, it formats the slate-aware salary
        /// instead, so a missing salary shows as "$0".
        /// </summary>
        public string GetSalaryString(long site_id, string slate_id = null)
        {
            if (slate_id == null && GetSalary(site_id) != null)
            {
                float? salary = GetSalary(site_id).salary == null ? (float?)null : float.Parse(GetSalary(site_id).salary);
                if (null == salary)
                {
                    return "";
                }
                // The "K" format sends the value to KiloFormatter, so 8500 gives "$8.5K" and 900
                // gives "$900".
                return string.Format(_KiloFormatter, "${0:K}", salary);
            }
            var newFormat = GetSalaryFloatForSlate(site_id, slate_id);
            return string.Format(_KiloFormatter, "${0:K}", newFormat);
        }

        /// <summary>
        /// Returns the site's salary as a float, or 0 when the entry or its salary is missing. A
        /// salary string that cannot be parsed throws.
        /// </summary>
        public float GetSalaryFloat(long site_id)
        {
            float? salary = GetSalary(site_id)?.salary == null ? (float?)null : float.Parse(GetSalary(site_id).salary);
            if (null == salary)
            {
                return 0;
            }
            return salary.Value;
        }


        /// <summary>
        /// Only sites 20 and 2 with a slate look for a slate-specific salary. Every other case
        /// returns the site's stored salary text, or null if the site has no entry.
        /// </summary>
        public string GetArcadeSalary(long site_id, string slate_id)
        {
            if ((site_id == 20L || site_id == 2L) && slate_id != null)
            {
                var arcadeSalary = "";
                var foundSite = GetSalary(site_id);
                if (null != foundSite?.import_id)
                {
                   
                    foundSite.import_id.GetType();
                    // Only a raw JArray is searched here. Once RemoveExtraImportIds has replaced
                    // import_id with a List<ImportId>, this returns the stored salary.
                    if (null != foundSite.import_id && typeof(JArray) == foundSite.import_id.GetType())
                    {

                        var import = JsonConvert
                                .DeserializeObject<List<ImportId>>(foundSite.import_id.ToString(),
                        DefaultSerializerSettings)
                            .FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
                        if (null != import)
                        {
                            arcadeSalary = import.salary;
                        }
                        else
                        {
                            arcadeSalary = GetSalary(site_id)?.salary;
                        }
                    }
                    else
                    {
                        arcadeSalary = GetSalary(site_id)?.salary;
                    }
                }
                else
                {
                    arcadeSalary = GetSalary(site_id)?.salary;
                }
                return arcadeSalary;
            }
            return GetSalary(site_id)?.salary;
        }

        /// <summary>
        /// Returns the external player id for the slate, or "" when there is no import_id or no
        /// entry for that slate. Both the JArray and the List&lt;ImportId&gt; forms are handled.
        /// </summary>
        public string GetPlayerIdForSiteAndSlate(long site, string slate_id) {
            var playerId = "";
            var foundSite = GetSalary(site);
            if (null != foundSite?.import_id)
            {
                foundSite.import_id.GetType();
                if (null != foundSite.import_id && (typeof(JArray) == foundSite.import_id.GetType() || typeof(List<ImportId>) == foundSite.import_id.GetType()))
                {
                    var importIds = new List<ImportId>();
                    if (typeof(JArray) == foundSite.import_id.GetType()) {
                        importIds = JsonConvert
                                .DeserializeObject<List<ImportId>>(foundSite.import_id.ToString(),
                        DefaultSerializerSettings);
                    } else {
                        importIds = (List<ImportId>)foundSite.import_id;
                    }
                    // slate_id must be numeric whenever import_id is present, or int.Parse throws.
                    var import = importIds.FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
                    if (null != import)
                    {
                        playerId = import.player_id;
                        // Removes every occurrence of "slate-", so for slate "123" the id
                        // "123-456" becomes "456".
                        playerId = playerId.Replace(slate_id + "-", "");
                    }
                }
            }
            return playerId;
        }

        /// <summary>
        /// The same lookup as GetPlayerIdForSiteAndSlate, fixed to site 2.
        /// </summary>
        public string GetFanduelPlayerIdForSlate(string slate_id)
        {
            var playerId = "";
            var foundSite = GetSalary(2);
            if (null != foundSite?.import_id)
            {
                foundSite.import_id.GetType();
                if (null != foundSite.import_id && (typeof(JArray) == foundSite.import_id.GetType() || typeof(List<ImportId>) == foundSite.import_id.GetType()))
                {
                    var importIds = new List<ImportId>();
                    if (typeof(JArray) == foundSite.import_id.GetType()) {
                        importIds = JsonConvert
                                .DeserializeObject<List<ImportId>>(foundSite.import_id.ToString(),
                        DefaultSerializerSettings);
                    } else {
                        importIds = (List<ImportId>)foundSite.import_id;
                    }
                    var import = importIds.FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
                    if (null != import)
                    {
                        playerId = import.player_id;
                        playerId = playerId.Replace(slate_id + "-", "");
                    }
                }
            }
            return playerId;
        }

        /// <summary>
        /// For each salary whose import_id is still a JArray, drops the highest-salary entry from
        /// each group of entries that share a slate_id. It then stores the result back as a
        /// List&lt;ImportId&gt;.
        /// </summary>
        public void RemoveExtraImportIds()
        {
            foreach (ProjectionSalary salary in salaries) 
            {
                if (null != salary.import_id)
                {
                    salary.import_id.GetType();
                    
                    if (null != salary.import_id && typeof(JArray) == salary.import_id.GetType())
                    {
                        var removeExtras = new List<ImportId>();
                        var importList = JsonConvert
                                .DeserializeObject<List<ImportId>>(salary.import_id.ToString(),
                            DefaultSerializerSettings);
                        foreach (var import in importList) {
                            if (null != import) {
                                // Each member of a group with more than one entry queues the
                                // group's top entry, so that entry is queued once per member. With
                                // salaries 5000 and 6000 on one slate, the 6000 entry is queued
                                // twice.
                                var samePlayerSlate = importList.Where(arg => arg.slate_id == import.slate_id).ToList();
                                if (samePlayerSlate.Count > 1) {
                                    // Salaries must parse as long integers here, or this throws.
                                    samePlayerSlate = samePlayerSlate.OrderByDescending(arg => long.Parse(arg.salary)).ToList();
                                    removeExtras.Add(samePlayerSlate[0]);
                                }
                            }
                        }
                        foreach (var salaryToRemove in removeExtras) {
                            // List.Remove deletes at most one matching element per call and
                            // returns false once none is left.
                            importList.Remove(salaryToRemove);
                        }
                        // Changes import_id to a List<ImportId>. Later lookups that accept that
                        // form use it directly without parsing JSON again.
                        salary.import_id = importList;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the salary as a float; sites 20 and 2 may use a slate-specific salary. With a
        /// slate and an import list, an unknown slate gives 0 rather than the stored salary.
        /// Without a slate or import list, the stored salary is used, and a missing salary gives 0.
        /// </summary>
        public float GetSalaryFloatForSlate(long site_id, string slate_id)
        {
            if (site_id == 20L || site_id == 2L)
            {
                var ecrResult = ""; 
                var foundSite = GetSalary(site_id);
                if (null != foundSite)
                {
                    if (null != foundSite.import_id && null != slate_id)
                    {
                        foundSite.import_id.GetType();
                        if (null != foundSite.import_id &&
                            (typeof (JArray) == foundSite.import_id.GetType() ||
                             typeof (List<ImportId>) == foundSite.import_id.GetType()))
                        {
                            var importIds = new List<ImportId>();
                            if (typeof (JArray) == foundSite.import_id.GetType())
                            {
                                importIds = JsonConvert.DeserializeObject<List<ImportId>>(foundSite.import_id.ToString(),DefaultSerializerSettings);
                            }
                            else
                            {
                                importIds = (List<ImportId>) foundSite.import_id;
                            }
                            var classicSalaryObj = importIds.FirstOrDefault(arg => arg.slate_id == int.Parse(slate_id));
                            if (null != classicSalaryObj)
                            {
                                ecrResult = classicSalaryObj.salary;
                            }
                            else
                            {
                                // A slate not found in the import list becomes "0.0", so the
                                // method returns 0.
                                ecrResult = "0.0";
                            }
                        }
                        else
                        {
                            ecrResult = GetSalary(site_id)?.salary;
                        }
                    }
                    else
                    {
                        ecrResult = GetSalary(site_id)?.salary;
                    }
                }
                else
                {
                    ecrResult = GetSalary(site_id)?.salary;
                }

                float? salary = null;
                if (null != ecrResult)
                {
                    salary = float.Parse(ecrResult);
                }
                if (null == salary)
                {
                    return 0;
                }
                return salary.Value;
            }
            else
            {
                // Every other site ignores the slate.
                return GetSalaryFloat(site_id);
            }
        }

        /// <summary>
        /// Throws if the site has no salary entry.
        /// </summary>
        public string GetPositionString(long site_id)
        {
            return GetSalary(site_id).position;
        }

        public List<string> GetPositionArray(long site_id)
        {
            // Throws if the site has no salary entry or its position is null.
            var pos = GetSalary(site_id).position;
            // A comma takes priority over a slash: "PG/SG" gives [PG, SG], and "C" gives [C].
            // Parts are not trimmed.
            if (pos.Contains(","))
            {
                return pos.Split(',').ToList();

            }
            if (pos.Contains("/"))
            {
                return pos.Split('/').ToList();

            }
            var result = new List<string>();
            result.Add(pos);
            return result;
        }

        /// <summary>
        /// Shared formatter, so every salary string uses one decimal place followed by K.
        /// </summary>
        private static readonly KiloFormatter _KiloFormatter = new KiloFormatter("0.0K");

        /// <summary>
        /// Passed to every ImportId deserialisation in this class.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
    }

    /// <summary>
    /// Custom formatter for string.Format. The "K" format shortens values over 1000 to thousands;
    /// other formats fall through to normal formatting.
    /// </summary>
    public class KiloFormatter : ICustomFormatter, IFormatProvider
    {
        private string _Format;

        public KiloFormatter(string format = "0.0K")
        {
            // Wraps the pattern as a composite format, so "0.0K" becomes "{0:0.0K}".
            _Format = "{0:" + format + "}";
        }

        public object GetFormat(Type formatType)
        {
            // Returns itself only when asked for ICustomFormatter, which makes string.Format send
            // each placeholder to Format.
            if (formatType != typeof(ICustomFormatter)) return null;
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Placeholders without a K format are formatted as usual with the same provider.
            if (format == null || !format.Trim().StartsWith("K"))
            {
                if (arg is IFormattable)
                {
                    return ((IFormattable)arg).ToString(format, formatProvider);
                }
                return arg.ToString();
            }

            // Values are compared as decimals: 8500 becomes 8.5 and prints "8.5K", while 1000 or
            // less prints unchanged, so 1000 gives "1000".
            var size = Convert.ToDecimal(arg);
            if (size > 1000)
            {
                return string.Format(_Format, size / 1000);
            }
            return size.ToString();
        }
    }
}
