/*
 * Represents one player's projection and derives per-site figures from it. The JSON constructor
 * stores the player, schedule, pitcher, stats, vegas, ECR and weather data and creates the empty
 * stat lists and ownership map. loadStats then flattens the "last-two" stats and the vegas values
 * into last_two_seasons as display rows, and AddEcr adds or updates a "CVR" row there from the
 * best ECR. The get methods recompute on every call from fpts, schedule salary and the ownership,
 * smash and ecr maps; only getEcr changes state, filling in a missing tier. Calling loadStats
 * twice appends every row twice.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Services;

namespace JallaTra.Core.Models
{
    /// <summary>Data model for a JallaTra Player Projection</summary>
    public class Projection : ModelObject, IProjection
    {
        #region showdown and deviation

        public object attributes { get; set; }

        public string showdownid { get; set; }
        public bool isShowdown { get; set; }
        public bool isShowdownStar { get; set; }
        public bool isShowdownPro { get; set; }
        public string showdownType { get; set; }
        public double showdownMult { get; set; }

        /// <summary>
        /// Kept as text; getDeviationFloat parses it as a factor applied to fpts.
        /// </summary>
        public string deviation { get; set; }

        #endregion

        #region regularly used objects

        // OPPPITCHER
        public ProjectionOppPitcher pitcher { get; set; }

        // SCHEDULE
        public ProjectionSchedule schedule { get; set; }

        // PLAYER
        public ProjectionPlayer player { get; set; }

        // BATTINGORDER
        public ProjectionBattingOrder batting_order { get; set; }

        // STATS
        public Dictionary<string, Dictionary<string, object>> stats { get; set; }

        // FPTS
        public double fpts { get; set; }

        // OWNERSHIP
        public Dictionary<string, string> ownership { get; set; }

        // ECR
        public Dictionary<string, EcrObject> ecr { get; set; }

        // VEGAS
        public Dictionary<string, object> vegas { get; set; }

        // LAST_TWO_SEASONS
        public IList<Stat> last_two_seasons { get; set; }

        // ALL
        public IList<Stat> allStats { get; set; }

        /// <summary>Slider values that determine how liked by player, if a projection should get into a lineup</summary>
        public int minLiked { get; set; }
        /// <summary>
        /// The JSON constructor sets the liked range to 0 and 100; the empty constructor leaves
        /// both at 0.
        /// </summary>
        public int maxLiked { get; set; }

        /// <summary>
        /// If we changed the maxLiked due to exposues
        /// </summary>
        public bool hasChangedMax { get; set; }

        /// <summary>
        /// How often a player will be used in a generated lineup
        /// </summary>
        public int percentExposure { get; set; }

        /// <summary>
        /// How many total lineups this player has been included in
        /// </summary>
        public int lineupCount { get; set; }

        /// <summary>
        /// Coefferent of Variation for this player
        /// </summary>
        public double cvr { get; set; }

        // WEATHER
        public Weather weather { get; set; }

        /// <summary>
        /// the 'smash values' from the various sites
        /// </summary>
        public Dictionary<string, string> smash_constant { get; set; }

        #endregion

        /// <summary>Empty constructor created for serialization</summary>
        public Projection()
        {
        }

        /// <summary>Creates a new projection object</summary>
        /// <param name="deviation">SD for the projection</param>
        /// <param name="pitcher"></param>
        /// <param name="player"></param>
        /// <param name="schedule"></param>
        /// <param name="stats"></param>
        /// <param name="fpts"></param>
        /// <param name="ecr"></param>
        /// <param name="vegas"></param>
        /// <param name="weather"></param>
        [JsonConstructor]
        public Projection(string deviation, ProjectionOppPitcher pitcher, ProjectionPlayer player, ProjectionSchedule schedule,
            Dictionary<string, Dictionary<string, object>> stats, double fpts, Dictionary<string, EcrObject> ecr, Dictionary<string, object> vegas, Weather weather)
        {
            // Builds the prefix as player id plus a dash, e.g. "123" becomes "123-"; player is
            // dereferenced here, so a null player throws before anything else is set.
            this.showdownid = player.id + "-";

            this.deviation = deviation;
            this.player = player;
            this.schedule = schedule;
            this.stats = stats;
            this.fpts = fpts;
            this.vegas = vegas;
            this.pitcher = pitcher;
            this.ecr = ecr;
            this.weather = weather;

            // Exposure Stuff
            this.minLiked = 0;
            this.maxLiked = 100;
            this.hasChangedMax = false;
            this.percentExposure = 0;

            // CVR
            this.cvr = 9999;

            // Only this constructor creates these collections; after the empty constructor they
            // remain null, and loadStats and AddEcr would then throw on their first Add or Count.
            this.last_two_seasons = new List<Stat>();
            this.allStats = new List<Stat>();
            this.ownership = new Dictionary<string, string>();
        }

        /// <summary>
        /// Sets up the different stat values into Stat objects
        /// </summary>
        public void loadStats()
        {
            // The placeholder is overwritten by TryGetValue, which sets null when "last-two" is
            // absent, so the block below is skipped; a null stats map throws here.
            Dictionary<string, Object> statDict = new Dictionary<string, Object>();
			stats.TryGetValue("last-two", out statDict);
            if (statDict != null)
            {
                var firstTwoKeys = statDict.Keys.ToList();
                for (int i = 0; i < firstTwoKeys.Count; i++)
                {
                    var s = new Stat();
                    // Names are upper-cased, e.g. "avg" becomes "AVG".
                    s.name = firstTwoKeys[i].ToUpper();
                    var statValueObj = (Object)"0";
                    statDict.TryGetValue(firstTwoKeys[i], out statValueObj);
                    // Only string values become rows; numbers and other types from this map are
                    // dropped, not converted.
                    if (statValueObj is string)
                    {
                        s.value = (string)statValueObj;
                        last_two_seasons.Add(s);
                    }
                }
            }

            // NOTE:
            // both 'movement' and 'delta' keys are stored as 'DELTA'
            if (vegas != null && vegas.Keys.Count >= 4)
            {
                // Four fixed places, in order O/U, LINE, TOTAL, DELTA. The guard above only counts
                // keys, so any four keys pass even if none matches. Other keys are read but
                // discarded, a later MOVEMENT or DELTA replaces an earlier one, and a place whose
                // key never appears stays null yet is still appended below, which is why AddEcr
                // skips null rows.
                var fixedKeys = new Stat[4];
                var vsKeys = vegas.Keys.ToList();
                for (int i = 0; i < vsKeys.Count; i++)
                {
                    var s = new Stat();
                    s.name = vsKeys[i].ToUpper();
                    var statValueObj = (Object) "0";
                    vegas.TryGetValue(vsKeys[i], out statValueObj);
                    // Doubles become two decimals, e.g. 8.5 gives "8.50"; longs print whole, e.g.
                    // 210 gives "210"; strings pass unchanged; anything else, including int and
                    // null, becomes "0".
                    if (statValueObj is double)
                    {
                        s.value = ((double)statValueObj).ToString("0.00");
                    }
                    else if (statValueObj is long)
                    {
                        s.value = ((long)statValueObj).ToString("0");
                    }
                    else if (statValueObj is string)
                    {
                        s.value = (string) statValueObj;
                    }
                    else
                    {
                        s.value = "0";
                    }

                    // The name is already upper-case, so a source key of "o/u" or "line" still
                    // matches.
                    if (s.name.Equals("O/U"))
                    {
                        fixedKeys[0] = s;
                    }
                    else if (s.name.Equals("LINE"))
                    {
                        fixedKeys[1] = s;
                    }
                    else if (s.name.Equals("TOTAL"))
                    {
                        fixedKeys[2] = s;
                    }
                    else if (s.name.Equals("MOVEMENT") || s.name.Equals("DELTA"))
                    {
                        s.name = "DELTA";
                        fixedKeys[3] = s;
                    }
                }

                // add them to all
                for (int i = 0; i < fixedKeys.Count(); i++)
                {
                    var s = fixedKeys[i];
                    last_two_seasons.Add(s);
                }
            }
            else
            {
                // With a null map or fewer than four keys, four zero rows are added instead, so
                // either branch appends exactly four entries in the same order.
                Stat ou = new Stat();
                Stat line = new Stat();
                Stat total = new Stat();
                Stat delta = new Stat();
                ou.name = "O/U";
                ou.value = "0";
                line.name = "LINE";
                line.value = "0";
                total.name = "TOTAL";
                total.value = "0";
                delta.name = "DELTA";
                delta.value = "0";

                last_two_seasons.Add(ou);
                last_two_seasons.Add(line);
                last_two_seasons.Add(total);
                last_two_seasons.Add(delta);
            }
        }

        /// <summary>
        /// Tries tiers 1 to 3 and keeps the smallest positive result, starting from 999. getEcr
        /// only answers for the tier stored for the site, so at most one tier contributes: stored
        /// tier "2" with average "14.5" gives -1, 14.5, -1 and a result of 14.5. With no match the
        /// result stays 999.
        /// </summary>
        public float getBestEcr(long site_id)
        {
            float bestEcr = 999f;

            // three different tiers
            for (int i = 1; i <= 3; i++)
            {
                float currEcr = getEcr(i, site_id);
                if (currEcr > 0 && currEcr < bestEcr)
                {
                    bestEcr = currEcr;
                }
            }

            return bestEcr;
        }

        /// <summary>
        /// Rewrites the first row named CVR or appends one when none exists, so repeated calls do
        /// not add duplicates. The value is the best ECR with two decimals when it lies strictly
        /// between 0 and 100, e.g. 14.5 gives "14.50"; the 999 fallback, or a null ecr map, gives
        /// "N/A".
        /// </summary>
        public void AddEcr(long site_id)
        {
            // check to see if its there
            // since we want ALL ECRs, cycle thourgh all of them
            bool isItThere = false;


            for (int i = 0; i < last_two_seasons.Count(); i++)
            {
                var s = last_two_seasons[i];
                // Null rows can come from vegas places left empty by loadStats.
                if (s != null)
                {
                    if (s.name != null)
                    {
                        if (s.name.Equals("CVR"))
                        {
                            isItThere = true;

                            // found the cvr one
                            // set its value now
                            if (ecr != null)
                            {
                                var bestEcrVal = getBestEcr(site_id);
                                if (bestEcrVal > 0 && bestEcrVal < 100)
                                {
                                    s.value = bestEcrVal.ToString("0.00");
                                    break;
                                }
                                s.value = "N/A";
                                break;
                            }
                            s.value = "N/A";
                            break;
                        }
                    }
                }
            }

            // if its not there, add it
            if (!isItThere)
            {
                if (ecr != null)
                {
                    var cvr = new Stat();
                    cvr.name = "CVR";

                    var bestEcrVal = getBestEcr(site_id);
                    if (bestEcrVal > 0 && bestEcrVal < 100)
                    {
                        cvr.value = bestEcrVal.ToString("0.00");
                    }
                    else
                    {
                        cvr.value = "N/A";
                    }

                    last_two_seasons.Add(cvr);
                }
                else
                {
                    var cvr = new Stat();
                    cvr.name = "CVR";
                    cvr.value = "N/A";
                    last_two_seasons.Add(cvr);
                }
            }
        }

        /// <summary>
        /// With a team_id set, it must parse as a number and schedule.team_home.id must have a
        /// value, or this throws; a match with the home id returns the home hashtag and anything
        /// else the away hashtag, both unchanged.
        /// </summary>
        public string getTeamHashTag()
        {
            if (!string.IsNullOrEmpty(player?.team_id))
            {
                if (Convert.ToInt64(player.team_id) == schedule.team_home.id.Value)
                {
                    return schedule.team_home.hashtag;
                }
                else
                {
                    return schedule.team_away.hashtag;
                }
            }
            else
            {
                // Without a team_id, the player's last_name is searched in the home hashtag, then
                // the away one; the first containing it is returned with the schedule id text
                // removed, e.g. schedule id 77 turns "Smith77" into "Smith". Either hashtag empty,
                // or no match, gives an empty string.
                if (!string.IsNullOrEmpty(schedule?.team_home?.hashtag))
                {
                    if (!string.IsNullOrEmpty(schedule?.team_away?.hashtag))
                    {
                        if (schedule.team_home.hashtag.Contains(player.last_name))
                        {
                            return schedule.team_home.hashtag.Replace(schedule.id.ToString(), "");
                        }
                        if (schedule.team_away.hashtag.Contains(player.last_name))
                        {
                            return schedule.team_away.hashtag.Replace(schedule.id.ToString(), "");
                        }

                        return "";
                    }
                    else
                    {
                        return "";
                    }
                }

                return "";
            }
        }

        /// <summary>
        /// Mirrors getTeamHashTag but returns the other team's hashtag, and strips the schedule id
        /// text in the team_id branch as well.
        /// </summary>
        public string getOpponentHashTag()
        {
            if (!string.IsNullOrEmpty(player?.team_id))
            {
                if (Convert.ToInt64(player.team_id) == schedule.team_home.id.Value)
                {
                    return schedule.team_away.hashtag.Replace(schedule.id.ToString(), "");
                }
                else
                {
                    return schedule.team_home.hashtag.Replace(schedule.id.ToString(), "");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(schedule?.team_home?.hashtag))
                {
                    if (!string.IsNullOrEmpty(schedule?.team_away?.hashtag))
                    {
                        if (schedule.team_home.hashtag.Contains(player.last_name))
                        {
                            return schedule.team_away.hashtag.Replace(schedule.id.ToString(), "");
                        }
                        if (schedule.team_away.hashtag.Contains(player.last_name))
                        {
                            return schedule.team_home.hashtag.Replace(schedule.id.ToString(), "");
                        }

                        return "";
                    }
                    else
                    {
                        return "";
                    }
                }

                return "";
            }
        }

        /// <summary>
        /// Returns float of points per 1000 or $1
        /// </summary>
        /// <param name="site_id"></param>
        /// <param name="slate"></param>
        /// <returns></returns>
        public float getPtsPerSalary(long site_id, string slate = null)
        {
            // convert to float
            try
            {
                // Any exception from the salary lookup, such as a null schedule, yields 0. Site 50
                // divides fpts by the salary itself; other sites divide by salary in thousands,
                // e.g. fpts 30 with salary 6000 gives 30 / 6 = 5.
                var salary = schedule.GetSalaryFloatForSlate(site_id, slate);

                if (site_id == 50)
                {
                    return (float)(this.fpts / salary);
                }
                else
                {
                    return (float)(this.fpts / (salary / 1000f));
                }
            }
            catch (Exception)
            {
                return 0f;
            }
        }

        /// <summary>
        /// Returns the projected fantasy points
        /// </summary>
        /// <param name="site_id"></param>
        /// <returns></returns>
        public float getProjection(long site_id)
        {
            try
            {
                // Returns fpts narrowed to float; getRGValue, getFloor and getCeiling build on
                // this value.
                return (float)this.fpts;
            }
            catch (Exception)
            {
                return 0.01f;
            }
        }

        /// <summary>
        ///  Returns the RG VAL (fpts - salary based baseline)
        /// </summary>
        /// <param name="site_id"></param>
        /// <param name="sport_id"></param>
        /// <param name="slate"></param>
        /// <returns></returns>
        public float getRGValue(long site_id, long sport_id, string slate = null)
        {
            // Subtracts a salary-based baseline from the projection; each sport_id and site_id
            // pair has its own slope and offset. For sport 1, site 2, salary 4000 and fpts 10: 10
            // - (4000 / 1000 * 1.5 + 2.75) = 10 - 8.75 = 1.25. For sport 3, site 2, salary 9000
            // the baseline is 4.25 * 9 + 5 = 43.25.
            if (sport_id == 1)
            {
                if (site_id == 2)
                {
                    // FanDuel MLB
                    return (float)(this.getProjection(site_id) - ((schedule.GetSalaryFloatForSlate(site_id, slate) / 1000 * 1.5) + 2.75));
                }
                else if (site_id == 20)
                {
                    // Yahoo MLB
                    return (float)(this.getProjection(site_id) - ((schedule.GetSalaryFloatForSlate(site_id, slate) / 1000 * 2) + 2.75));
                }
                else if (site_id == 50)
                {
                    // Draft Kings MLB
                    return (float)(this.getProjection(site_id) - ((schedule.GetSalaryFloatForSlate(site_id, slate) / 2) + 1.55));
                }
            }
            else if (sport_id == 3)
            {
                if (site_id == 2)
                {
                    // FanDuel NASCAR
                    return (float)(this.getProjection(site_id) - (4.25 * (schedule.GetSalaryFloatForSlate(site_id, slate) / 1000) + 5.00));
                }
                else if (site_id == 20)
                {
                    // Yahoo NASCAR
                    return (float)(this.getProjection(site_id) - (4.00 * schedule.GetSalaryFloatForSlate(site_id, slate) / 1000 + 7.50));
                }
                else if (site_id == 50)
                {
                    // Draft Kings NASCAR
                    return (float)(this.getProjection(site_id) - (schedule.GetSalaryFloatForSlate(site_id, slate) + 10.00));
                }
            }

            // Any sport and site pair not listed above lands here, giving -9999.
            return -9999;
        }

        /// <summary>
        /// Obtains the smash val for the slider control
        /// </summary>
        /// <param name="site_id"></param>
        /// <returns></returns>
        public float getSmash(long site_id)
        {
            // The "0%" default is replaced by TryGetValue, which sets null for a missing site key;
            // null and empty strings fall back to "0.0". After removing "%", "12.5%" parses to
            // 12.5, and text that fails to parse leaves 0.
            string smash_value_str = "0%";
            if (smash_constant != null)
            {
                smash_constant.TryGetValue(site_id.ToString(), out smash_value_str);
            }

            // Replaces % sign in the value and casts it to a float
            if (smash_value_str != null)
            {
                smash_value_str = smash_value_str.Replace("%", "");
            }
            else
            {
                smash_value_str = "0.0";
            }
            if (smash_value_str.Equals(""))
            {
                smash_value_str = "0.0";
            }
            float smash_value = 0;
            float.TryParse(smash_value_str, out smash_value);
            return smash_value;
        }

        /// <summary>
        /// Obtains the ownership val for the given site
        /// </summary>
        /// <param name="site_id"></param>
        /// <returns></returns>
        public float getOwnership(long site_id)
        {
            // Same pipeline as getSmash on the ownership map: a missing key, null or empty text
            // gives 0, and "8%" gives 8.
            string ownership_value_str = "0.0";
            if (ownership != null)
            {
                ownership.TryGetValue(site_id.ToString(), out ownership_value_str);
            }

            // Replaces % sign in the value and casts it to a float
            if (ownership_value_str != null)
            {
                ownership_value_str = ownership_value_str.Replace("%", "");
            }
            else
            {
                ownership_value_str = "0.0";
            }
            if (ownership_value_str.Equals(""))
            {
                ownership_value_str = "0.0";
            }
            float ownership_value = 0;
            float.TryParse(ownership_value_str, out ownership_value);
            return ownership_value;
        }

        /// <summary>
        /// Obtains the ECR for the given site, and tier
        /// </summary>
        /// <returns></returns>
        public float getEcr(long tier, long site_id)
        {
            // Returns the site's average only when its stored tier equals the requested tier; a
            // missing tier is written back as "1" before comparing. Tier mismatch, missing site
            // entry, null map or null average all give -1. Non-numeric tier or average text throws
            // from Parse.
            if (ecr != null)
            {
                EcrObject ecrObj;
                ecr.TryGetValue(site_id.ToString(), out ecrObj);
                if (ecrObj != null)
                {
                    if (ecrObj.tier == null)
                    {
                        ecrObj.tier = "1";
                    }
                    if (long.Parse(ecrObj.tier) == tier)
                    {
                        if (ecrObj.average != null)
                        {
                            return float.Parse(ecrObj.average);
                        }
                    }
                    else
                    {
                        return -1f;
                    }
                }
                else
                {
                    return -1f;
                }
            }
            return -1f;
        }

        /// <summary>
        /// Plain stored values; getProjection, getPtsPerSalary and getDeviationFloat compute their
        /// results fresh and neither read nor write these.
        /// </summary>
        public float projection { get; set; }

        public float ptsPerSalary { get; set; }

        public float? deviationFloat { get; set; }

        public float? getDeviationFloat(long site_id)
        {
            // When the text contains "0.0" it is parsed and a zero value returns null; text
            // without "0.0" skips that check. With fpts 20, "0.15" gives 3, "0.05" gives 1, "0.0"
            // gives null, and "0" passes the check and gives 0. A non-numeric deviation throws
            // from float.Parse.
            if (this.deviation != null && (!this.deviation.Contains("0.0") || float.Parse(deviation) != 0.0f))
            {
                return (float)((double)fpts * float.Parse(deviation));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Multipliers of the projection, applied by getFloor and getCeiling; null propagates to
        /// their results.
        /// </summary>
        public double? floor { get; set; }
        public double? ceiling { get; set; }

        public string ProfileSlug
        {
            get
            {
                // Slugs first and last name, then appends the id and slugs again; player must be
                // non-null.
                var name = string.Format("{0}-{1}", player.first_name, player.last_name).ToSlug();
                return string.Format("{0}-{1}", name, player.id).ToSlug();
            }
        }

        public double? getFloor(long site_id)
        {
            var proj = getProjection(site_id);
            // floor times projection, e.g. 0.8 and 20 give 16.
            return this.floor * proj;
        }
        public double? getCeiling(long site_id)
        {
            var proj = getProjection(site_id);
            // The field is overwritten and then restored, so the result is proj * ceiling + proj,
            // i.e. proj * (1 + ceiling), while ceiling ends unchanged; e.g. 0.5 and 20 give 30.
            var origVal = this.ceiling;
            this.ceiling = this.ceiling * proj;
            var returnVal = this.ceiling + proj;
            this.ceiling = origVal;
            return returnVal;
        }

        public string getProfileSlug()
        {
            return this.ProfileSlug;
        }
    }
}
