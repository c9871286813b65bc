/*
 * Gathers small network helpers: a local address lookup and HTTP GET and POST requests run as
 * coroutines that report through a ToolEvent<string> callback. The public Async methods only start
 * the matching private coroutine on the MonoBehaviour passed in, so each request runs as one of
 * that component's coroutines. Each coroutine waits up to 30 seconds, then calls the handler once.
 * It passes true and the body text for a 200 reply, or false with either the error text or the
 * body of another reply.
 */
using System.Collections;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 网络工具
/// </summary>
public class NetworkTool
{
    /// <summary>
    /// 获取内网IPv4地址
    /// </summary>
    public static string GetIPv4()
    {
        return GetIPAddr(AddressFamily.InterNetwork);
    }

    /// <summary>
    /// 获取内网IPv6地址
    /// </summary>
    public static string GetIPv6()
    {
        return GetIPAddr(AddressFamily.InterNetworkV6);
    }

    /// <summary>
    /// 获取本机内网IP地址
    /// </summary>
    private static string GetIPAddr(AddressFamily family)
    {
        // Returns the first matching unicast address on an interface that is up and not loopback,
        // in the order the system lists interfaces; the empty string means none was found.
        string ret = string.Empty;
        NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface networkIf in interfaces)
        {
            if (OperationalStatus.Up != networkIf.OperationalStatus || NetworkInterfaceType.Loopback == networkIf.NetworkInterfaceType)
            {
                continue;
            }
            IPInterfaceProperties properties = networkIf.GetIPProperties();
            foreach (UnicastIPAddressInformation info in properties.UnicastAddresses)
            {
                // Link-local IPv6 addresses are passed over; this check is always false for IPv4
                // addresses.
                if (info.Address.AddressFamily == family && !info.Address.IsIPv6LinkLocal)
                {
                    ret = info.Address.ToString();
                    break;
                }
            }
            // The inner break only leaves the address loop; this check ends the interface loop
            // once an address has been taken.
            if (ret != string.Empty)
            {
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// 转义文字
    /// </summary>
    public static string UrlEncode(string info)
    {
        // Escapes characters that cannot appear as they are in a URL, using Unity's URL escaping.
        return UnityWebRequest.EscapeURL(info);
    }

    /// <summary>
    /// 网页异步GET
    /// </summary>
    public static void AsyncGet(MonoBehaviour behaviour, string url, ToolEvent<string> handler)
    {
        behaviour.StartCoroutine(AsyncGet(url, handler));
    }

    /// <summary>
    /// 网页异步Post
    /// </summary>
    public static void AsyncPost(MonoBehaviour behaviour, string url, string data, ToolEvent<string> handler)
    {
        behaviour.StartCoroutine(AsyncPost(url, data, handler));
    }

    /// <summary>
    /// 网页异步Post
    /// </summary>
    public static void AsyncPost(MonoBehaviour behaviour, string url, WWWForm form, ToolEvent<string> handler)
    {
        behaviour.StartCoroutine(AsyncPost(url, form, handler));
    }

    private static IEnumerator AsyncGet(string url, ToolEvent<string> handler)
    {
        using UnityWebRequest request = UnityWebRequest.Get(url);
        // Timeout is in seconds; when it elapses the result is not Success and the handler
        // receives the error text.
        request.timeout = 30;
        yield return request.SendWebRequest();

        // Any non-Success result lands here, including HTTP error statuses such as 404, which
        // Unity reports as ProtocolError; the non-200 branch below only sees other success codes
        // such as 204.
        if (UnityWebRequest.Result.Success != request.result)
        {
            Debug.Log(request.error);
            if (null != handler)
            {
                handler(false, request.error);
            }
        }
        else
        {
            if (200 == request.responseCode)
            {
                if (null != handler)
                {
                    handler(true, request.downloadHandler.text);
                }
            }
            else
            {
                // Only the GET path logs the status code of a non-200 success.
                Debug.Log(request.responseCode);
                if (null != handler)
                {
                    handler(false, request.downloadHandler.text);
                }
            }
        }
    }

    private static IEnumerator AsyncPost(string url, string data, ToolEvent<string> handler)
    {
        using UnityWebRequest request = UnityWebRequest.Post(url, data);
        request.timeout = 30;
        yield return request.SendWebRequest();

        if (UnityWebRequest.Result.Success != request.result)
        {
            Debug.Log(request.error);
            if (null != handler)
            {
                handler(false, request.error);
            }
        }
        else
        {
            if (200 == request.responseCode)
            {
                if (null != handler)
                {
                    handler(true, request.downloadHandler.text);
                }
            }
            else
            {
                if (null != handler)
                {
                    handler(false, request.downloadHandler.text);
                }
            }
        }
    }

    private static IEnumerator AsyncPost(string url, WWWForm form, ToolEvent<string> handler)
    {
        using UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.timeout = 30;
        yield return request.SendWebRequest();

        if (UnityWebRequest.Result.Success != request.result)
        {
            Debug.Log(request.error);
            if (null != handler)
            {
                handler(false, request.error);
            }
        }
        else
        {
            if (200 == request.responseCode)
            {
                if (null != handler)
                {
                    handler(true, request.downloadHandler.text);
                }
            }
            else
            {
                if (null != handler)
                {
                    handler(false, request.downloadHandler.text);
                }
            }
        }
    }
}
