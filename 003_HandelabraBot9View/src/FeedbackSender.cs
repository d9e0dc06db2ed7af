using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Sends a feedback report as a card to the Trello board, through the Trello web API at
    /// GameConstants.TrelloApiURL. Send is a coroutine; when it has ended, Card holds the new card, or
    /// Error says why there is none.
    ///
    /// The Trello classes are plain holders whose lowercase property names match the fields of the
    /// JSON replies.
    /// </summary>
    public class FeedbackSender
    {
        public FeedbackSender()
        {
        }

        public TrelloCard Card { get; private set; }
        public string Error { get; private set; }

        /// <summary>
        /// Looks up the Trello member (when a name is given) and the board's Bug or Feature label, files a
        /// card on the feedback list with the subject as its name and the details as its description, then
        /// attaches the screenshot (when a path is given).
        /// </summary>
        public IEnumerator Send(string trelloName, string subject, string details, bool isBug, string screenshotPath)
        {
            Card = null;
            Error = null;

            TrelloMember member = null;
            if(!string.IsNullOrEmpty(trelloName))
            {
                using(UnityWebRequest request = UnityWebRequest.Get(GetURL("members/" + Uri.EscapeDataString(trelloName))))
                {
                    yield return request.SendWebRequest();
                    string reply = ReadReply(request, "There is no Trello user named " + trelloName + ".");
                    if(reply == null)
                    {
                        yield break;
                    }
                    JSONObject json = JSONObject.Parse(reply);
                    member = new TrelloMember { id = json.GetString("id"), fullName = json.GetString("fullName"), username = json.GetString("username") };
                }
            }

            // A board without the label still gets the card, unlabelled.
            TrelloLabel label = null;
            string labelName = (isBug ? "Bug" : "Feature");
            using(UnityWebRequest request = UnityWebRequest.Get(GetURL("boards/" + GameConstants.TrelloBoardID + "/labels")))
            {
                yield return request.SendWebRequest();
                string reply = ReadReply(request, null);
                if(reply == null)
                {
                    yield break;
                }
                foreach(JSONValue value in JSONArray.Parse(reply))
                {
                    if(value.Obj.GetString("name") == labelName)
                    {
                        label = new TrelloLabel { id = value.Obj.GetString("id"), name = labelName };
                    }
                }
            }

            TrelloCard card;
            var cardForm = new List<IMultipartFormSection>
            {
                new MultipartFormDataSection("name", subject),
                new MultipartFormDataSection("desc", details),
                new MultipartFormDataSection("idList", GameConstants.TrelloListID),
            };
            if(member != null)
            {
                cardForm.Add(new MultipartFormDataSection("idMembers", member.id));
            }
            if(label != null)
            {
                cardForm.Add(new MultipartFormDataSection("idLabels", label.id));
            }
            using(UnityWebRequest request = UnityWebRequest.Post(GetURL("cards"), cardForm))
            {
                yield return request.SendWebRequest();
                string reply = ReadReply(request, null);
                if(reply == null)
                {
                    yield break;
                }
                JSONObject json = JSONObject.Parse(reply);
                card = new TrelloCard { id = json.GetString("id"), url = json.GetString("url") };
            }

            if(!string.IsNullOrEmpty(screenshotPath))
            {
                var fileForm = new List<IMultipartFormSection>
                {
                    new MultipartFormFileSection("file", File.ReadAllBytes(screenshotPath), Path.GetFileName(screenshotPath), "image/png"),
                };
                using(UnityWebRequest request = UnityWebRequest.Post(GetURL("cards/" + card.id + "/attachments"), fileForm))
                {
                    yield return request.SendWebRequest();
                    string reply = ReadReply(request, null);
                    if(reply == null)
                    {
                        yield break;
                    }
                    JSONObject json = JSONObject.Parse(reply);
                    TrelloAttachment attachment = new TrelloAttachment { id = json.GetString("id"), name = json.GetString("name"), url = json.GetString("url") };
                    Debug.Log("Attached " + attachment.name + " to " + card.url);
                }
            }
            Card = card;
        }

        private static string GetURL(string path)
        {
            return GameConstants.TrelloApiURL + path + "?key=" + GameConstants.TrelloKey + "&token=" + GameConstants.TrelloToken;
        }

        /// <summary>
        /// The text of a successful reply; otherwise null, with Error set to notFound for a 404 (when given)
        /// or to the request's own error.
        /// </summary>
        private string ReadReply(UnityWebRequest request, string notFound)
        {
            if(!request.isNetworkError && !request.isHttpError)
            {
                return request.downloadHandler.text;
            }
            Error = ((request.responseCode == 404 && notFound != null) ? notFound : "Could not send to Trello: " + request.error);
            return null;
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
