/*
 * Sends asynchronous HTTP GET requests and hands each result to one delegate that the caller sets.
 * A plain request passes the response body as text, or an empty string if the request fails. A
 * download writes the body to a file and passes that file's path, and nothing is passed if the
 * request fails. The delegate and the download path are fields shared by every request made on an
 * instance.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

public class HttpManager{

    public delegate void HttpHandler(string json);
    public HttpHandler m_pHttpHandler = null;
    /// <summary>
    /// Set by each CreateDownloadHttpResponse call and read only when a download finishes, so one
    /// path is held at a time.
    /// </summary>
    private string m_sPath = string.Empty;

    public HttpManager()
    {

    }

    /// <summary>
    /// Replaces any earlier handler, and the one handler serves both plain requests and downloads.
    /// </summary>
    public void Set(HttpHandler pHttpHandler)
    {
        m_pHttpHandler = pHttpHandler;
    }

    public void CreateGetHttpResponse(string url)
    {
        HttpWebRequest request = null;
        request = (HttpWebRequest)WebRequest.Create(url);

        // Timeout is in milliseconds, here 10 seconds.
        request.Timeout = 10000;

        // Retrieve the response headers 
        request.BeginGetResponse(new AsyncCallback(ReadCallback), request);
    }

    private void ReadCallback(IAsyncResult asynchronousResult)
    {
        HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
        HttpWebResponse resp = null;
        try
        {
            resp = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
        }
        catch (WebException)
        {
            // An error status or a failed connection: the handler gets no data.
            if (m_pHttpHandler != null)
            {
                m_pHttpHandler(string.Empty);
            }
            return;
        }

        using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
        {
             string data = sr.ReadToEnd();

            if (m_pHttpHandler != null)
            {
                m_pHttpHandler(data);
            }
        }
    }

    /// <summary>
    /// Returns null on null or empty input, which covers the empty string ReadCallback sends after
    /// a failure. The jsonObjects argument is overwritten, never read.
    /// </summary>
    public static Hashtable ParseJson(Hashtable jsonObjects, string jsonData)
    {
        if(string.IsNullOrEmpty(jsonData))
        {
            Debug.LogError("Json is null or empty");
            return null;
        }

        jsonObjects = MiniJsonExtensions.hashtableFromJson(jsonData);
        return jsonObjects;
    }

    public void CreateDownloadHttpResponse(string url, string path)
    {
        m_sPath = path;
        HttpWebRequest request = null;
        request = (HttpWebRequest)WebRequest.Create(url);

        request.Timeout = 10000;

        // Retrieve the response headers 
        request.BeginGetResponse(new AsyncCallback(DownloadCallback), request);
    }

    private void DownloadCallback(IAsyncResult asynchronousResult)
    {
        HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
        HttpWebResponse resp = null;
        try
        {
            resp = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
        }
        catch (WebException)
        {
            // Nothing was saved, so the handler, which takes the saved file, is not called.
            return;
        }

        Stream rs = resp.GetResponseStream();
        Stream fs = new FileStream(m_sPath, FileMode.Create);
        byte[] buffer = new byte[1024];
        // Reads 1024-byte chunks until Read returns 0 at end of stream. Writing only len bytes
        // keeps a short last chunk from adding stale buffer bytes.
        int len = rs.Read(buffer, 0, buffer.Length);
        while (len>0)
        {
            fs.Write(buffer, 0, len);
            len = rs.Read(buffer, 0,buffer.Length);
        }

        fs.Close();
        rs.Close();

        if (m_pHttpHandler != null)
        {
            m_pHttpHandler(m_sPath);
        }
    }
}
