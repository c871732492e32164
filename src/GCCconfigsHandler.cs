/*
 * Fetches provider configurations once per run and offers typed lookups into them. GCCConfigs runs
 * only while GCCStaticData.one_call is false. It first deletes the saved configs after an app
 * version change, then calls GetConfigs, which reads app_config.json and POSTs mode, uid and
 * provider options to the main domain, blocking until a reply or the timeout. The chosen config
 * text is saved to PlayerPrefs and parsed into jsonNode, and each provider's version is sent to
 * AnalytiAll. It comes from the fresh reply, else the saved copy, else StreamingAssets
 * default_storage_config.json. Most Get* methods read jsonNode, so GCCConfigs must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using AMUtils;
using System;
using System.IO;
using AnalytiAll;

public class GCCconfigsHandler : MonoBehaviour
{
	/// <summary>
	/// Static initializers run once for the type, so mode and uid are fixed at its first use, and
	/// GetUniqueID may create and save the id at that moment.
	/// </summary>
	static string mod = GCCStaticData.GetMod();
	static string UID = GCCStaticData.GetUniqueID();
	public static JSONNode jsonNode;
	public static string default_storage_configs_load = string.Empty;
	/// <summary>
	/// Raw reply text of the last completed request, set even when it carried an error.
	/// </summary>
	public static string postRequestResult = string.Empty;
	/// <summary>
	/// Set to "error" when the fetch fails and never reset in this class.
	/// </summary>
	public static string balancer_config = string.Empty;

	public static string GetConfigs()
	{


		GCCStaticData.parse_app_config();

		// Deadline in unscaled real time; with a 10 s timeout starting at 3.2 s, the wait gives up
		// after 13.2 s.
		float time_out_info = Time.realtimeSinceStartup + GCCStaticData.url_timeOut;

		// Produces {"mode": "test","uid": "<guid>", "configs":[...]}; options_acs is inserted as
		// raw text, so it must already be JSON.
		string json = "{\"mode\": " + "\"" + mod + "\"" + "," + "\"uid\": " + "\"" + UID + "\"" + ", " + "\"configs\":" + GCCStaticData.options_acs + "}";

		Dictionary<string, string> headers = new Dictionary<string, string>();
		string key = "Content-Type";
		string value = "application/json";
		headers.Add(key, value);

		byte[] body = System.Text.Encoding.ASCII.GetBytes(json.ToCharArray());

		string url = GCCStaticData.main_acs_domain + GCCStaticData.url_acs;
		WWW w = new WWW(url, body, headers);

		// Busy-waits on the calling thread; besides completion, the only way out is the deadline,
		// which disposes the request and returns "error".
		while (!w.isDone)
		{
			if (Time.realtimeSinceStartup > time_out_info)
			{

				Debug.Log("timeOut превышен");
				w.Dispose();



				return "error";
			}
		}

		postRequestResult = w.text;

		// Success means WWW reports no error; callers can tell a failure only by the literal
		// "error" return.
		if (string.IsNullOrEmpty(w.error))
		{
			GCCStaticData.error_auth = string.Empty;
			w.Dispose();
			return postRequestResult;
		}
		else
		{
			GCCStaticData.error_auth = w.error;
			GCCStaticData.error_code_auth = w.error;
			w.Dispose();
			return "error";
		}


	}



	// конфиги и инициализация провайдеров
	public static void GCCConfigs()
	{
		// вызывается один раз при старте игры, если метод вызван снова то этот метод выходит
		if (GCCStaticData.one_call == false)
		{

			// проверка update_config, стирает сохраненные данные
			if (GCCStaticData.UpdateVersionApp() == true)
				PlayerPrefs.DeleteKey("default_storage_configs");


			string getFields = "default_storage_configs";
			string default_storage_configs_string;
			var gccParams = new Dictionary<string, string>();

			// запрос конфигов на клиент
			default_storage_configs_load = GetConfigs();

			// если запрос ошибка,
			if (default_storage_configs_load == "error")
			{
				// то установить false, в переменной balancer_config
				balancer_config = "error";
			}

			// если ранее сохранили дефолт конфиги то будут взяты данные с них
			if (PlayerPrefs.HasKey(getFields))
			{
				// A successful fetch wins; the saved copy is used only after a failed one, and
				// since an app update deletes the key earlier, a failed fetch right after an
				// update falls through to StreamingAssets.
				if (balancer_config == "error")
					default_storage_configs_string = PlayerPrefs.GetString(getFields);

				else
					// иначе взяты данные с запрошенного конфига(при каждом 
					// обнавлении игры удоляется дефолт конфиги) 
					default_storage_configs_string = default_storage_configs_load;
			}
			// иначе если в playerPrefs нету конфигов то будут загружены данные с конфига
			// который находится в StreamingAssets
			else if (balancer_config == "error")
			{
				string getStreamingAssetsConfigs = string.Empty;
				string getPathFileInStreamingAssets = Path.Combine(Application.streamingAssetsPath, "default_storage_config.json");
				if (getPathFileInStreamingAssets.Contains("://"))
				{
					WWW www = new WWW(getPathFileInStreamingAssets);
					while (!www.isDone) { }
					getStreamingAssetsConfigs = www.text;
					www.Dispose();
				}
				else
					using (StreamReader sr = File.OpenText(getPathFileInStreamingAssets))
						getStreamingAssetsConfigs = sr.ReadToEnd();

				default_storage_configs_string = getStreamingAssetsConfigs;
			}
			else
				default_storage_configs_string = default_storage_configs_load;


			// Whichever source was chosen is written back, so a successful fetch replaces the
			// fallback for the next run.
			PlayerPrefs.SetString(getFields, default_storage_configs_string);
			PlayerPrefs.Save();


			// спарсил данные (не важно с какого конфига, Prefs или StreamingAssets)
			jsonNode = JSON.Parse(PlayerPrefs.GetString("default_storage_configs"));

			// Indexed by position below, while the lookups index jsonNode by provider name.
			JSONNode stringToJSonNode = JSON.Parse(default_storage_configs_string);


			// версия провайдеров которые были запрошены
			for (int i = 0; i < GCCStaticData.listProvider.Count; i++)
			{

				// Pairs the reply's i-th entry with the i-th provider name; providers [a, b] give
				// {a: version of entry 0, b: version of entry 1}, and Add throws on a repeated
				// name.
				string version = (string)stringToJSonNode[i]["version"];

				gccParams.Add(GCCStaticData.listProvider[i].ToString(), version);
			}

			AnalytiAll.EventManager.LogEvent("init balancer", gccParams);
			AnalytiAll.EventManager.SetCustomData(gccParams);


			// Set only after every step above, so an exception earlier leaves it false and a later
			// call repeats the whole sequence.
			GCCStaticData.one_call = true;
		}


	}

	/// <summary>
	/// A value whose cast yields null is logged and returned as "error".
	/// </summary>
	public static string GetParamToString(string provider, string param)
	{
		string param_out = (string)jsonNode[provider]["config"][param];
		if (param_out == null)
		{
			param_out = "error";
			Debug.LogError("Ненайдет " + "\"" + param + "\"" + " параметр");
			return param_out;
		}
		else
		{
			return param_out;
		}
	}

	public static int GetParamToInt(string provider, string param)
	{
		// Unlike the other lookups, this one parses the saved PlayerPrefs string again on each
		// call instead of using jsonNode.
		JSONNode jsonNode2 = JSON.Parse(PlayerPrefs.GetString("default_storage_configs"));


		int param_out;

		// A missing parameter is logged and gives a default: 0 here, false, "error", an empty string
		// or an empty array in the other lookups.
		if (jsonNode2[provider]["config"][param] != null)
		{
			param_out = jsonNode2[provider]["config"][param].AsInt;
		}
		else
		{
			Debug.LogError("Не Найден " + "\"" + param + "\"" + " параметр");
			param_out = 0;
		}

		return param_out;
	}

	public static float GetParamFloat(string provider, string param)
	{
		float param_out;

		if (jsonNode[provider]["config"][param] != null)
		{
			param_out = jsonNode[provider]["config"][param].AsFloat;
		}
		else
		{
			Debug.LogError("Не Найден " + "\"" + param + "\"" + " параметр");
			param_out = 0;
		}

		return param_out;
	}

	public static bool GetParamBool(string provider, string param)
	{
		bool param_out;

		if (jsonNode[provider]["config"][param] != null)
		{
			param_out = jsonNode[provider]["config"][param].AsBool;
		}
		else
		{
			Debug.LogError("Не Найден " + "\"" + param + "\"" + " параметр");
			param_out = false;
		}

		return param_out;
	}

	public static object GetParamObject(string provider, string param)
	{

		object param_out;
		// A missing key gives string.Empty rather than null, so callers always receive an object.
		if (jsonNode[provider]["config"][param] != null)
		{
			param_out = jsonNode[provider]["config"][param].AsObject;
		}
		else
		{
			Debug.LogError("Не Найден " + "\"" + param + "\"" + " параметр");
			param_out = string.Empty;
		}

		return param_out;
	}

	public static JSONArray GetParamJSONArray(string provider, string param)
	{
		JSONArray jSONarray;
		if (jsonNode[provider]["config"][param] != null)
		{
			jSONarray = jsonNode[provider]["config"][param].AsArray;
		}
		else
		{
			Debug.LogError("Не Найден " + "\"" + param + "\"" + " параметр");
			// A missing key gives a new empty array, so callers can iterate without a null check.
			jSONarray = new JSONArray();
		}

		return jSONarray;
	}

}
