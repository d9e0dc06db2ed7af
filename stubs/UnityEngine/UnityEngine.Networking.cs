// Stands in for UnityEngine.Networking's UnityWebRequest (the 2017.2 to 2019 API) and its multipart form sections.
// The request really goes out with System.Net.Http, and it has completed when SendWebRequest returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = Encoding.UTF8.GetBytes(data);
        }

        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public string fileName { get { return null; } }
        public string contentType { get { return null; } }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name;
            sectionData = data;
            this.fileName = fileName;
            this.contentType = contentType;
        }

        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public string fileName { get; private set; }
        public string contentType { get; private set; }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly HttpRequestMessage _message;

        private UnityWebRequest(HttpMethod method, string uri, HttpContent content)
        {
            _message = new HttpRequestMessage(method, uri) { Content = content };
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri, null);
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            var content = new MultipartFormDataContent();
            foreach (IMultipartFormSection section in multipartFormSections)
            {
                var part = new ByteArrayContent(section.sectionData);
                if (section.fileName == null)
                {
                    content.Add(part, section.sectionName);
                }
                else
                {
                    // A null contentType reaches MediaTypeHeaderValue, which throws an
                    // ArgumentException; Unity's MultipartFormFileSection uses
                    // application/octet-stream when it is null or empty.
                    part.Headers.ContentType = new MediaTypeHeaderValue(section.contentType);
                    content.Add(part, section.sectionName, section.fileName);
                }
            }
            return new UnityWebRequest(HttpMethod.Post, uri, content);
        }

        /// <summary>
        /// Unity's operation reports isDone and progress while the request runs; this one has
        /// neither, and a coroutine yielding it resumes at the next step.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using (HttpResponseMessage response = Client.Send(_message))
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler.text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                    if (isHttpError)
                    {
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
            _message.Dispose();
        }
    }
}
