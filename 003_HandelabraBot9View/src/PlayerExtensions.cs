/*
 * Extension methods that read and write Photon player custom properties. The team is stored under
 * "tt" as the enum name, so GetTeamType can parse back what SetTeamType wrote. Typed reads return
 * default(T) when the key is missing or holds another type, and a string property can be read as
 * comma-separated entries.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public static class PlayerExtensions
    {
        public static TeamType? GetTeamType(this Player player)
        {
            TeamType? teamType = null;
            string teamTypeString = player.GetCustomProperty<string>("tt");
            if (!string.IsNullOrEmpty(teamTypeString))
            {
                // Enum.Parse throws when the string is not a TeamType name; values written by
                // SetTeamType always parse.
                teamType = (TeamType)Enum.Parse(typeof(TeamType), teamTypeString);
            }
            return teamType;
        }

        public static void SetTeamType(this Player player, TeamType teamType)
        {
            var props = new ExitGames.Client.Photon.Hashtable();
            props["tt"] = teamType.ToString();
            player.SetCustomProperties(props);
        }

        /// <summary>
        /// Needs an exact type match through "is T": a stored float read as int gives 0, not a
        /// converted value.
        /// </summary>
        public static T GetCustomProperty<T>(this Player player, string key)
        {
            T result = default(T);

            var props = player.CustomProperties;
            if (props.ContainsKey(key))
            {
                object value = props[key];
                if (value is T)
                {
                    result = (T)value;
                }
            }

            return result;
        }

        /// <summary>
        /// A null or empty string gives an empty array; empty entries between commas are kept.
        /// </summary>
        public static IEnumerable<string> GetCommaSeparatedProperty(this Player player, string key)
        {
            string s = player.GetCustomProperty<string>(key);
            if (!string.IsNullOrEmpty(s))
            {
                string[] splitArray = s.Split(new char[] { ',' });
                return splitArray;
            }

            return new string[0];
        }
    }
}
