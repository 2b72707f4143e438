/*
 * Sends server commands one at a time through Unity coroutines and decodes their JSON replies.
 * send wraps a command in an HttpRequest and queues it, and starts it only when the queue was
 * empty. Process runs the head request with retries, parses the Result<T> envelope and its data,
 * and calls the callback and then ContinueRequestActions. ContinueRequestActions removes the
 * finished head and starts the next request, or raises AllRequestActionOver when none is left.
 * Init must run before send, because Init creates the queue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using Newtonsoft.Json;

using UnityEngine;


public delegate void CommandCallback<T>(int errcode, int errtype, T data) where T : class;
public delegate void CommandRetryCallback<T>(ServerCommand c,int errcode, int errtype, T data) where T : class;

public class HttpRequest
{
    public System.Action action;
    public ServerCommand cmd;
    /// <summary>
    /// Counts retries after the first attempt, so 2 allows up to three attempts.
    /// </summary>
    public int retryTime;
    public HttpRequest(ServerCommand c, System.Action a)
    {
        action = a;
        cmd = c;
        retryTime = 2;
    }
}

public class HttpManager : MonoSingleton<HttpManager>{

	public string sid = "";
    Queue<HttpRequest> request_actions;

    public override void Init()
    {
        request_actions = new Queue<HttpRequest>();
    }


	public void send<T>(ServerCommand c, CommandCallback<T> callback) where T : class
	{
		HttpRequest req = new HttpRequest ( c,  () => 
			StartCoroutine(Process<T>(c,callback))  
		);

		request_actions.Enqueue (req);

		// A count of 1 means nothing else is running; otherwise the request waits until
		// ContinueRequestActions reaches it.
		if(request_actions.Count == 1)
			request_actions.Peek ().action ();
	}

    public IEnumerator Process<T>(ServerCommand c, CommandCallback<T> callback) where T : class
    {
        HttpRequest request = request_actions.Peek();
        WWW www;
        // With retryTime 2, a failed first try leaves 1 and a second leaves 0. A third failure
        // fails the check, so three requests go out before TimeOut is reported.
        do
        {
            // POST sends the parameters as a UTF-8 body. GET appends them to url, which ends in
            // "?" whenever it is not empty.
            www = c.sendType == ServerCommand.SendType.Post
                ? new WWW(c.url, Encoding.UTF8.GetBytes(c.param))
                : new WWW(c.url + c.param);
            yield return www;
        } while (www.error != null && request.retryTime-- > 0);

        if (www.error != null)
        {
            callback(Server_Error_Code.TimeOut, 0, null);
        }
        else
        {
            string json_str = www.text;
            Result<T> result = null;
            T data = null;
            try
            {
                result = JsonConvert.DeserializeObject<Result<T>>(json_str);
                // When gzip is 1 the result field is a base64 string of gzipped JSON for T;
                // otherwise the result field is T itself.
                data = result.gzip == 1
                    ? JsonConvert.DeserializeObject<T>(JsonConvert.DeserializeObject<ResultString>(json_str).result.Base64AndGZipDecompress())
                    : JsonConvert.DeserializeObject<ResultSingle<T>>(json_str).result;
            }
            catch (Exception)
            {
                // Data that fails to parse also clears the envelope, so the caller never receives
                // an errcode together with broken data.
                result = null;
            }
            // A reply that is not JSON (an error page, an empty body) is answered as a data error.
            if (result == null)
            {
                callback(Server_Error_Code.DataError, 0, null);
            }
            else
            {
                LogResponce(c, json_str);
                callback(result.errcode, result.errtype, data);
            }
        }
        ContinueRequestActions();
    }


	void ContinueRequestActions()
	{
        if (request_actions.Count > 0)
        {
            // The head is removed only now, so send sees a count above 1 while a request is in
            // flight and does not start a second one.
            request_actions.Dequeue();
            if (request_actions.Count > 0)
            {
                request_actions.Peek().action();
            }else
            {
                EventDispatcher.TriggerEvent(UIEventKey.AllRequestActionOver);
            }
                
        }
	}
    


	private void LogResponce(ServerCommand c, string json_str)
	{
		Util.Log ("responce: " + json_str);
        if (Util.DebugMode())
        {
            // When Util.DebugMode() is true, the formatted reply is written to
            // "<command>_HttpLog.json" in the temporary cache folder.
            string responce_log = c.command.ToString() + "_HttpLog.json";
            string foramtStr = Util.FormatJsonString(json_str);
            FileTool.SaveFile(Encoding.Default.GetBytes(foramtStr), Application.temporaryCachePath + "/" + responce_log);
        }
    }
}


public class IPManager
{
    /// <summary>
    /// Walks every unicast address of every interface and keeps the last one of the requested
    /// family; with no match the result is "".
    /// </summary>
    public static string GetIP(ADDRESSFAM Addfam)
    {

        //Return null if ADDRESSFAM is Ipv6 but Os does not support it
        if (Addfam == ADDRESSFAM.IPv6 && !System.Net.Sockets.Socket.OSSupportsIPv6)
        {
            return null;
        }

        string output = "";

        foreach (System.Net.NetworkInformation.NetworkInterface item in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
           
            System.Net.NetworkInformation.IPInterfaceProperties adapterProperties = item.GetIPProperties();

            foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
            {
                if (Addfam == ADDRESSFAM.IPv4)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        output = ip.Address.ToString();
                    }
                }
                else if (Addfam == ADDRESSFAM.IPv6)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        output = ip.Address.ToString();
                    }
                }
            }
        }
        return output;
    }
}
