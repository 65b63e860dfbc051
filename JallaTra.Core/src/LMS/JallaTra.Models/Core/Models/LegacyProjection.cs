/*
 * Holds one player's projection for one game as read from JSON, with per-site dictionaries (fpts,
 * ownership, ecr) keyed by the site id written as a string, plus nested player and schedule
 * objects. The get* methods read one site's value. When that site's key is missing, most of them
 * return a fallback value (0, -1, 999 or null) rather than throw. loadStats builds the
 * last_two_seasons display list from the stats and vegas dictionaries, and AddEcr sets or appends
 * a CVR entry in that same list. Salary-based results (points per salary and the value score) take
 * the salary from the schedule's GetSalaryFloatForSlate.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

#endregion


namespace JallaTra.Core.Models
{
    public class LegacyProjection : ModelObject, ILegacyProjection
    {
        /// <summary>
        /// Minimal constructor. It sets only player_id, from id (the id property keeps its
        /// default), and leaves last_two_seasons and allStats null, so loadStats and AddEcr need
        /// those lists assigned before they run.
        /// </summary>
        public LegacyProjection(long id)
        {
            player_id = id.ToString();
        }

        /// <summary>
        /// Newtonsoft calls this constructor and matches its parameters to JSON properties by name.
        /// showdownid starts equal to id, and the members that are not parameters get defaults
        /// here: a liking range of 0 to 100, a cvr of 9999 and empty stat lists.
        /// </summary>
        [JsonConstructor]
        public LegacyProjection(long id, string schedule_id, string player_id, string deviation, ProjectionOppPitcher pitcher, LegacyProjectionPlayer player,
            LegacyProjectionSchedule schedule, Dictionary<string, Dictionary<string, object>> stats,
            Dictionary<string, double> fpts, Dictionary<string, EcrObject> ecr, Dictionary<string, object> vegas, Weather weather)
        {
            this.id = id;
            showdownid = id;
            this.schedule_id = schedule_id;
            this.player_id = player_id;
            this.deviation = deviation;
            this.player = player;
            this.schedule = schedule;
            this.stats = stats;
            this.fpts = fpts;
            this.vegas = vegas;
            this.pitcher = pitcher;
            this.ecr = ecr;
            this.weather = weather;
            minLiked = 0;
            maxLiked = 100;
            hasChangedMax = false;
            percentExposure = 0;
            cvr = 9999;
            last_two_seasons = new List<Stat>();
            allStats = new List<Stat>();
        }

        public long id { get; set; }
        public long showdownid { get; set; }
        public bool isShowdown { get; set; }
        public bool isShowdownStar { get; set; }
        public bool isShowdownPro { get; set; }
        public string showdownType { get; set; }
        public string schedule_id { get; set; }
        public string player_id { get; set; }
        public string deviation { get; set; }
        public ProjectionOppPitcher pitcher { get; set; }
        public LegacyProjectionSchedule schedule { get; set; }
        public LegacyProjectionPlayer player { get; set; }
        public ProjectionBattingOrder batting_order { get; set; }
        public Dictionary<string, Dictionary<string, object>> stats { get; set; }
        public Dictionary<string, double> fpts { get; set; }
        public Dictionary<string, string> ownership { get; set; }
        public Dictionary<string, EcrObject> ecr { get; set; }
        public Dictionary<string, object> vegas { get; set; }
        /// <summary>
        /// Name/value display list filled by loadStats and AddEcr. Besides the "last-two" stats it
        /// also receives the four Vegas entries and the CVR entry.
        /// </summary>
        public IList<Stat> last_two_seasons { get; set; }

        public IList<Stat> allStats { get; set; }
        public int minLiked { get; set; }
        public int maxLiked { get; set; }
        public bool hasChangedMax { get; set; }
        public int percentExposure { get; set; }
        public int lineupCount { get; set; }
        public double cvr { get; set; }
        public Weather weather { get; set; }
        public Nullable<double> floor { get; set; }
        public Nullable<double> ceiling { get; set; }

        /// <summary>
        /// Appends to last_two_seasons and never clears it, so every call adds the same entries
        /// again. First come the string values under stats["last-two"], then exactly four Vegas
        /// entries named O/U, LINE, TOTAL and DELTA, in that order.
        /// </summary>
        public void loadStats()
        {
            var firstTwo = new Dictionary<string, object>();
            // TryGetValue sets firstTwo to null when the key is missing, which replaces the empty
            // dictionary made above, so the null check is what skips that case. stats itself must
            // not be null.
            stats.TryGetValue("last-two", out firstTwo);
            if (null != firstTwo)
            {
                var keys = firstTwo.Keys.ToList();
                for (var idx = 0; idx < keys.Count; idx++)
                {
                    var st = new Stat();
                    st.name = keys[idx].ToUpper();
                    object value = "0";
                    firstTwo.TryGetValue(keys[idx], out value);

                    // Only string values are kept here. Numbers or nested objects under "last-two"
                    // are skipped.
                    if (value is string)
                    {
                        st.value = (string)value;
                        last_two_seasons.Add(st);
                    }
                }
            }

            // Vegas values are mapped only when there are at least four keys. Otherwise the else
            // branch adds four zero entries, so the list always ends with the same four names.
            if (null != vegas && vegas.Keys.Count >= 4)
            {
                var keys = vegas.Keys.ToList();
                // Fixed slots that put the Vegas entries in the order O/U, LINE, TOTAL, DELTA,
                // whatever order the dictionary keys come in.
                var vegasStats = new Stat[4];
                for (var idx = 0; idx < keys.Count; idx++)
                {
                    var st = new Stat();
                    st.name = keys[idx].ToUpper();
                    object value = "0";
                    vegas.TryGetValue(keys[idx], out value);

                    // Newtonsoft stores untyped JSON numbers as double or long. For example, 210.5
                    // becomes "210.50", 7 becomes "7", and any other type becomes "0".
                    if (value is double)
                    {
                        st.value = ((double)value).ToString("0.00");
                    }
                    else if (value is long)
                    {
                        st.value = ((long)value).ToString("0");
                    }
                    else if (value is string)
                    {
                        st.value = (string)value;
                    }
                    else
                    {
                        st.value = "0";
                    }
                    
                    // Names are compared after upper-casing, so "o/u" matches. Keys other than
                    // these five are dropped, and MOVEMENT is stored under the name DELTA.
                    if (st.name.Equals("O/U"))
                    {
                        vegasStats[0] = st;
                    }
                    else if (st.name.Equals("LINE"))
                    {
                        vegasStats[1] = st;
                    }
                    else if (st.name.Equals("TOTAL"))
                    {
                        vegasStats[2] = st;
                    }
                    else if (st.name.Equals("MOVEMENT") || st.name.Equals("DELTA"))
                    {
                        st.name = "DELTA";
                        vegasStats[3] = st;
                    }
                }
                // Appends all four slots. A slot whose key never appeared stays null and is added
                // as null; AddEcr skips null entries.
                for (var idx = 0; idx < vegasStats.Count(); idx++)
                {
                    var st = vegasStats[idx];
                    last_two_seasons.Add(st);
                }
            }
            else
            {
                // Placeholder entries with value "0", used when vegas is null or has fewer than
                // four keys.
                var stat_ou = new Stat();
                var stat_line = new Stat();
                var stat_total = new Stat();
                var stat_delta = new Stat();
                stat_ou.name = "O/U";
                stat_ou.value = "0";
                stat_line.name = "LINE";
                stat_line.value = "0";
                stat_total.name = "TOTAL";
                stat_total.value = "0";
                stat_delta.name = "DELTA";
                stat_delta.value = "0";
                last_two_seasons.Add(stat_ou);
                last_two_seasons.Add(stat_line);
                last_two_seasons.Add(stat_total);
                last_two_seasons.Add(stat_delta);
            }
        }

        /// <summary>
        /// Tries tiers 1 to 3 and keeps the smallest positive result, with 999 meaning none was
        /// found. getEcr returns a value only for the tier stored for the site, so at most one tier
        /// can succeed. For example, a stored tier of 2 with average "4.5" gives 4.5.
        /// </summary>
        public float getBestEcr(long site_id)
        {
            var bestEcr = 999f;
            for (var j = 1; j <= 3; j++)
            {
                var ecr = getEcr(j, site_id);
                if (ecr > 0.0f && ecr < bestEcr)
                {
                    bestEcr = ecr;
                }
            }
            return bestEcr;
        }

        /// <summary>
        /// Finds the first entry named CVR and overwrites its value, or appends a new CVR entry if
        /// there is none. The value is the best ECR formatted "0.00", or "N/A" when ecr is null or
        /// the best ECR is not between 0 and 100.
        /// </summary>
        public void AddEcr(long site_id)
        {
            var foundKey = false;
            for (var idx = 0; idx < last_two_seasons.Count; idx++)
            {
                var stat = last_two_seasons[idx];
                if (null != stat && null != stat.name && stat.name.Equals("CVR"))
                {
                    foundKey = true;
                    if (null != ecr)
                    {
                        var ecrResultValue = getBestEcr(site_id);

                        // The 999 "not found" result from getBestEcr fails this range check and
                        // shows as "N/A". A result of 12.5 is shown as "12.50".
                        if (ecrResultValue > 0.0f && ecrResultValue < 100)
                        {
                            stat.value = ecrResultValue.ToString("0.00");
                        }
                        else
                        {
                            stat.value = "N/A";
                        }
                    }
                    else
                    {
                        stat.value = "N/A";
                    }
                    // Only the first CVR entry is updated; any later duplicates are left
                    // unchanged.
                    break;
                }
            }

            if (!foundKey)
            {
                if (null != ecr)
                {
                    var newCvrStat = new Stat();
                    newCvrStat.name = "CVR";
                    var ecrResultValue = getBestEcr(site_id);

                    if (ecrResultValue > 0.0f && ecrResultValue < 100)
                    {
                        newCvrStat.value = ecrResultValue.ToString("0.00");
                    }
                    else
                    {
                        newCvrStat.value = "N/A";
                    }
                    last_two_seasons.Add(newCvrStat);
                }
                else
                {
                    var newCvrStat = new Stat();
                    newCvrStat.name = "CVR";
                    newCvrStat.value = "N/A";
                    last_two_seasons.Add(newCvrStat);
                }
            }
        }

        /// <summary>
        /// Returns the hashtag of the player's own team, or an empty string for sport ids "5" and
        /// "6". player, schedule and both teams must be non-null.
        /// </summary>
        public string getTeamHashTag()
        {
            if (player.sport_id.Equals("5") || player.sport_id.Equals("6"))
            {
                return "";
            }
            // For sport id "10" the team is picked by whether the home hashtag contains the
            // player's last name, and the schedule id digits are stripped from the result.
            if (player.sport_id.Equals("10"))
            {
                if (schedule.team_home.hashtag.Contains(player.last_name))
                {
                    return schedule.team_home.hashtag.Replace(schedule.id + "", "");
                }
                else
                {
                    return schedule.team_away.hashtag.Replace(schedule.id + "", "");
                }
            }
            // Otherwise team_id must parse as a number and team_home.id must have a value, or this
            // line throws. Any id that differs from the home id counts as the away team.
            if ((Convert.ToInt64(player.team_id) == schedule.team_home.id.Value))
            {
                return schedule.team_home.hashtag;
            }
            else
            {
                return schedule.team_away.hashtag;
            }
        }

        public string getOpponentHashTag()
        {
            // Mirror of getTeamHashTag that returns the other team's hashtag. Unlike it, this also
            // returns an empty string for sport id "116".
            if (player.sport_id.Equals("5") || player.sport_id.Equals("6") ||  player.sport_id.Equals("116"))
            {
                return "";
            }
            if (player.sport_id.Equals("10"))
            {
                if (schedule.team_home.hashtag.Contains(player.last_name))
                {
                    return schedule.team_away.hashtag.Replace(schedule.id + "", "");
                }
                else
                {
                    return schedule.team_home.hashtag.Replace(schedule.id + "", "");
                }
            }
            if ((Convert.ToInt64(player.team_id) == schedule.team_home.id.Value))
            {
                return schedule.team_away.hashtag;
            }
            else
            {
                return schedule.team_home.hashtag;
            }
        }

        public float ptsPerSalary { get; set; }

        /// <summary>
        /// Projection divided by salary in thousands. For example, 30 points at a salary of 6000
        /// gives 30 / 6 = 5.0. The salary is taken for the given slate when one is passed.
        /// </summary>
        public float getPtsPerSalary(long site_id, string slate = null)
        {
            try
            {
                double proj = 0.0;
                // A missing site key leaves proj at 0.
                fpts.TryGetValue(site_id + "", out proj);

                var salaryResult = schedule.GetSalaryFloatForSlate(site_id, slate);

                // For site 50 the salary is used as is, without dividing by 1000.
                if (site_id == 50L)
                {
                    // golf
                    return (float)(proj / salaryResult);
                }

                return (float)(proj / (salaryResult / 1000.0f));
            }
            catch (Exception e)
            {
                // Any exception, such as a null fpts or schedule or a salary string that
                // float.Parse rejects, gives 0.
                return 0.0f;
            }
        }

        public float projection { get; set; }

        /// <summary>
        /// Returns fpts for the site, or 0 when the key is missing, because TryGetValue then sets
        /// proj to 0. It returns 0.010 only when an exception is thrown, for example when fpts is
        /// null.
        /// </summary>
        public float getProjection(long site_id)
        {
            try
            {
                double proj = 0.0;
                fpts.TryGetValue(site_id + "", out proj);

                return (float)proj;
            }
            catch (Exception e)
            {
                return 0.010f;
            }
        }


        /// <summary>
        /// Value score: projection minus an expected score that the site and sport derive from
        /// salary. For sport 1 and site 2, a projection of 40 at a salary of 8000 gives 40 - (8 ×
        /// 1.5 + 2.75) = 25.25. Site 50 under sport 1 divides the salary by 2 instead of 1000 and
        /// adds 1.55.
        /// </summary>
        public float getRGValue(long site_id, long sport_id, string slate = null)
        {
            if (sport_id == 1)
            { //nba
                if (site_id == 2)
                {
                    // fd
                    return
                        (float)(getProjection(site_id) - (((schedule.GetSalaryFloatForSlate(site_id, slate) / 1000.0f) * 1.50) + 2.75));
                }
                else if (site_id == 20)
                {
                    // draft kings
                    return (float)(getProjection(site_id) - (((schedule.GetSalaryFloatForSlate(site_id, slate) / 1000.0f) * 2.00) + 2.75));
                }
                else if (site_id == 43)
                {
                    // yahoo
                    return (float)(getProjection(site_id) - (((schedule.GetSalaryFloatForSlate(site_id, slate) / 1000.0f) * 1.00) + 2.75));
                }
                else if (site_id == 50L)
                {
                    // golf
                    return (float)(getProjection(site_id) - (((schedule.GetSalaryFloatForSlate(site_id, slate) / 2.0f) * 1.00) + 1.55));
                }
            }
            else if (sport_id == 3)
            {
                // Same shape for sport 3, with larger multipliers and constants per site.
                if (site_id == 2)
                {
                    // fd
                    return
                        (float)(getProjection(site_id) - (((schedule.GetSalaryFloatForSlate(site_id, slate) / 1000.0f) * 4.25) + 5.00));
                }
                else if (site_id == 20)
                {
                    // draft kings
                    return (float)(getProjection(site_id) - ((4.00 * schedule.GetSalaryFloatForSlate(site_id, slate) / 1000.0) + 7.5));
                }
                else if (site_id == 43)
                {
                    // yahoo
                    return (float)(getProjection(site_id) - (((schedule.GetSalaryFloatForSlate(site_id, slate) / 1000.0f) * 2.00) + 8.75));
                }
            }
            // Sentinel for any sport and site pair without a formula.
            return -9999.00f;
        }


        ////////////////////////////////
        // Ownership


        public float getOwnership(long site_id)
        {
            // own starts as "0.0", but TryGetValue overwrites it with null when the key is
            // missing, so the null branch puts "0.0" back. "%" is removed before parsing, so
            // "12.5%" becomes 12.5. Text that float.Parse cannot read still throws.
            var own = "0.0";
            if (null != ownership)
            {
                ownership.TryGetValue(site_id + "", out own);
            }
            if (null != own)
            {
                own = own.Replace("%", "");
            }
            else
            {
                own = "0.0";
            }

            if (own.Equals(""))
            {
                own = "0.0";
            }
            return float.Parse(own);
        }


        ////////////////////////////////
        // ECR


        public float getEcr(long tier, long site_id)
        {
            // Returns the site's ECR average only if its stored tier equals the requested tier. It
            // returns -1 when ecr, the site entry or the average is null, or when the tier
            // differs.
            if (null == ecr)
            {
                return -1;
            }
            EcrObject ecrObj;
            ecr.TryGetValue(site_id + "", out ecrObj);

            if (null == ecrObj)
            {
                return -1;
            }
            if (null == ecrObj.tier)
            {
                // Writes into the stored EcrObject, so after this call a missing tier stays "1".
                ecrObj.tier = "1";
            }
            // The tier text must parse as a long, or this throws.
            if (long.Parse(ecrObj.tier) != tier)
            {
                return -1;
            }
            if (null == ecrObj.average)
            {
                return -1;
            }
            return float.Parse(ecrObj.average);
        }


        ////////////////////////////////
        // Deviation



        public float? deviationFloat { get; set; }

        /// <summary>
        /// Deviation is a multiplier on the site's projection: a projection of 20 with deviation
        /// "0.15" gives 3.0. It returns null when deviation is null or zero. "0.05" contains "0.0"
        /// but parses as non-zero, so it still passes.
        /// </summary>
        public float? getDeviationFloat(long site_id)
        {
            if (null != deviation && (!deviation.Contains("0.0") || float.Parse(deviation) != 0.0f))
            {
                double proj = 0.0;
                fpts.TryGetValue(site_id + "", out proj);
                return ((float)(proj * float.Parse(deviation)));
            }
            return null;
        }


        ////////////////////////////////
        // Floor and Ceiling


        public Nullable<double> getFloor(long site_id)
        {
            // floor is a fraction of the projection: a floor of 0.6 on a projection of 20 gives
            // 12. It returns null when floor is unset.
            var proj = getProjection(site_id);
            if (floor.HasValue)
            {
                return floor * proj;
            }
            return null;
        }


        /// <summary>
        /// ceiling is extra on top of the projection: a ceiling of 0.25 on a projection of 20 gives
        /// 20 × 0.25 + 20 = 25. It returns null when ceiling is unset.
        /// </summary>
        public Nullable<double> getCeiling(long site_id)
        {
            var proj = getProjection(site_id);
            if (ceiling.HasValue)
            {
                return (ceiling * proj) + proj;
            }
            return null;
        }

        public string getProfileSlug()
        {
            return ProfileSlug;
        }

        /// <summary>
        /// Builds "first-last", runs it through ToSlug, appends player_id and runs ToSlug again.
        /// player must be non-null.
        /// </summary>
        public string ProfileSlug {
            get {

                var nameSlug = string.Format("{0}-{1}", player.first_name, player.last_name).ToSlug();
                return string.Format("{0}-{1}", nameSlug, player_id).ToSlug();
            }
        }
    }
}
