using UnityEngine;
using UnityEngine.Networking;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// The Trello classes are plain holders whose lowercase property names match the fields of the
    /// JSON replies.
    /// </summary>
    public class FeedbackSender
    {
        public FeedbackSender()
        {
        }
    }

    public class TrelloMember
    {
        public TrelloMember()
        {
        }

        public string id { get; set; }
        public string fullName { get; set; }
        public string username { get; set; }
    }

    public class TrelloCard
    {
        public TrelloCard()
        {
        }

        public string id { get; set; }
        public string url { get; set; }
    }

    public class TrelloLabel
    {
        public TrelloLabel()
        {
        }

        public string id { get; set; }
        public string name { get; set; }
    }

    public class TrelloAttachment
    {
        public TrelloAttachment()
        {
        }

        public string id { get; set; }
        public string name { get; set; }
        public string url { get; set; }
    }
}
