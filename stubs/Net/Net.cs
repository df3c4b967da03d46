// Small replacement of the Scut-style network client: each action is posted over HTTP as a flat JSON object
// (actionId, the parameters, Sid, Pid/Password) and the flat JSON reply comes back as an ActionResult in the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;

public class Net
{
    static Net instance;
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    public static Net Instance
    {
        get { return instance ?? (instance = new Net()); }
    }

    public void Send(int actionId, Action<ActionResult> callback, ActionParam actionParam, bool bShowLoading)
    {
        Dictionary<string, string> body = new Dictionary<string, string>();
        body["actionId"] = actionId + string.Empty;
        if (actionParam != null)
        {
            foreach (KeyValuePair<string, object> kv in actionParam.values)
            {
                body[kv.Key] = Convert.ToString(kv.Value);
            }
        }
        if (NetWriter.sid != null)
        {
            body["Sid"] = NetWriter.sid;
        }
        if (GameSetting.Instance.Pid != null)
        {
            body["Pid"] = GameSetting.Instance.Pid;
            body["Password"] = GameSetting.Instance.Password;
        }
        ActionResult result = new ActionResult();
        try
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, NetWriter.GetUrl());
            request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            HttpResponseMessage response = http.Send(request);
            response.EnsureSuccessStatusCode();
            using (JsonDocument doc = JsonDocument.Parse(response.Content.ReadAsStream()))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    result.values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
            result.values.Clear();
            result.values["actionstatus"] = "404";
        }
        string sid;
        if (result.values.TryGetValue("Sid", out sid))
        {
            NetWriter.sid = sid;
        }
        UnityEngine.Loop.later.Add(() => callback(result));
    }
}

public class NetWriter
{
    public static string initurl;
    internal static string sid;
    static string url;

    public static void SetUrl()
    {
        url = "http://" + initurl + "/";
    }

    public static string GetUrl()
    {
        return url;
    }
}

public class ActionParam
{
    internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public ActionParam()
    {
    }

    public ActionParam(object body)
    {
        foreach (System.Reflection.PropertyInfo p in body.GetType().GetProperties())
        {
            values[p.Name] = p.GetValue(body);
        }
    }

    public object this[string key]
    {
        get { return values[key]; }
        set { values[key] = value; }
    }
}

public class ActionResult
{
    internal readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public T Get<T>(string key)
    {
        string v;
        if (!values.TryGetValue(key, out v))
        {
            return default(T);
        }
        return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }
}

public class GameSetting
{
    static GameSetting instance;

    public static GameSetting Instance
    {
        get { return instance ?? (instance = new GameSetting()); }
    }

    public string Pid { get; set; }
    public string Password { get; set; }
}

public class PackageHead
{
}

public class HttpPackage
{
}

public class SocketPackage
{
}

namespace GameRanking.Pack
{
    public class RankData
    {
        public string UserName { get; set; }
    }
}

namespace MH
{
    class Placeholder
    {
    }
}
