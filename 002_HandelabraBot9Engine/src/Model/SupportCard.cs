/*
 * Support card that builds its optional home and away influence abilities from its definition at
 * construction and records the distinct teams it influences. InfluencesHomeTeam and
 * InfluencesAwayTeam check the TeamType of the recorded teams, so both stay false until
 * AddInfluencedTeam is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
	/// <summary>
	/// Concrete card for Support cards.
	///  Does not Override any Card methods yet.
	/// </summary>
	[Serializable]
	public class SupportCard : Card<SupportCardDefinition>
	{
		private List<Team> _influencedTeams = new List<Team>();

		public SupportCard(SupportCardDefinition definition) : base(definition)
		{
			// An influence missing from the definition leaves the matching Ability null, so
			// callers must check before using it.
			if(CardDefinition != null) {
				if(SupportCardDefinition.HomeInfluenceDefinition != null) {
					HomeInfluence = new Ability(this, SupportCardDefinition.HomeInfluenceDefinition);
				}
				if(SupportCardDefinition.AwayInfluenceDefinition != null) {
					AwayInfluence = new Ability(this, SupportCardDefinition.AwayInfluenceDefinition);
				}
			}
		}

		public bool HomeInEffect {
			get;
			private set;
		}

		public bool AwayInEffect {
			get;
			private set;
		}

		public Ability HomeInfluence {
			get;
			private set;
		}

		public Ability AwayInfluence {
			get;
			private set;
		}

		public bool InfluencesHomeTeam {
			get {
				return InfluencedTeams.Any(t => t.TeamType == TeamType.Home);
			}
		}

		public bool InfluencesAwayTeam {
			get {
				return InfluencedTeams.Any(t => t.TeamType == TeamType.Away);
			}
		}

		public SupportCardDefinition SupportCardDefinition
		{
			get {
				return CardDefinition as SupportCardDefinition;
			}
		}

		public IEnumerable<Team> InfluencedTeams {
			get {
				return _influencedTeams;
			}
		}

		public void AddInfluencedTeam(Team team) {
			// Duplicates are ignored, so each team is recorded at most once.
			if(!_influencedTeams.Contains(team)) {
				_influencedTeams.Add(team);
			}
		}
	}
}
