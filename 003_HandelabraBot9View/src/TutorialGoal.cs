/*
 * Builds one tutorial goal from a JSON object: its identifier, title, description and the goals it
 * unlocks. It also carries a mutable Accomplished flag that starts false and is set at run time.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.View
{
    public class TutorialGoal
    {
        private List<TutorialDataModel.Goal> _unlocksGoals = new List<TutorialDataModel.Goal>();

        public TutorialGoal(JSONObject jsonObject)
        {
            Identifier = (TutorialDataModel.Goal) Enum.Parse(typeof(TutorialDataModel.Goal), jsonObject.GetString("identifier"));
            Title = jsonObject.GetString("title");
            Description = jsonObject.GetString("description");

            JSONArray children = jsonObject.GetArray("unlocks");
            // Each entry is a goal name. An unknown name makes Enum.Parse throw, which aborts the
            // data model's loading.
            foreach (JSONValue childVal in children)
            {
                TutorialDataModel.Goal identifier = (TutorialDataModel.Goal) Enum.Parse(typeof(TutorialDataModel.Goal), childVal.Str);
                _unlocksGoals.Add(identifier);
            }
        }

        public TutorialDataModel.Goal Identifier { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public IEnumerable<TutorialDataModel.Goal> UnlocksGoals { get { return _unlocksGoals; } }
        public bool Accomplished { get; set; }
    }
}
