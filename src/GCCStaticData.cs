/*
 * Holds the shared state for a remote configuration request: the timeout, a run-once flag, a
 * cached version check, error text, provider names and endpoint domains. parse_app_config reads
 * app_config.json from StreamingAssets and fills listProvider, options_acs and both domains,
 * storing "error" when a domain is missing. GetMod maps the build type to "live" or "test".
 * GetUniqueID creates a GUID once and keeps it in PlayerPrefs. UpdateVersionApp compares the saved
 * app version with the current one once per run and caches the answer as a string.
 */
using System.IO;
using UnityEngine;
using System;
using AMUtils;

public static class GCCStaticData
{
	/// <summary>
	/// Seconds GetConfigs waits for its request before giving up.
	/// </summary>
	public static float url_timeOut = 10f;
	/// <summary>
	/// Set to true at the end of the first complete GCCConfigs run, so later calls do nothing.
	/// </summary>
	public static bool one_call = false;
	/// <summary>
	/// Empty until UpdateVersionApp first runs, then "true" or "false", so PlayerPrefs is read only
	/// once per process.
	/// </summary>
	public static string update_version = string.Empty;

	public static string error_auth = string.Empty;
	public static string error_code_auth = string.Empty;
	public static string version_app = Application.version;
	/// <summary>
	/// Provider names in config order; parse_app_config appends to it without clearing it first.
	/// </summary>
	public static System.Collections.ArrayList listProvider = new System.Collections.ArrayList();
	public static string options_acs = string.Empty;
	public static string main_acs_domain = string.Empty;
	public static string reserve_acs_domain = string.Empty;

	/// <summary>
	/// Appended to main_acs_domain to form the request URL.
	/// </summary>
	public static string url_acs = "/api/v1/get-config";

	public static string GetMod()
	{
		string mode;
		// Any build type other than exactly "release", including null, gives "test".
		string build_type = AMConfigsParser.AMBuildParamsInside.build_type;
		if (build_type == "release")
			mode = "live"; //release
		else
			mode = "test"; //test

		return mode;
	}

	public static string GetUniqueID()
	{
		string idgetFields = "uniqueID";
		string id;

		// The GUID is made only on first use and saved at once, so the same id survives restarts.
		if (PlayerPrefs.HasKey(idgetFields))
		{
			id = PlayerPrefs.GetString(idgetFields);
		}
		else
		{
			id = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(idgetFields, id);

			PlayerPrefs.Save();
		}

		return id;

	}

	public static bool UpdateVersionApp()
	{

		string getFields = "vers_app";
		bool vers_bool;


		// Example: saved "1.0" and current "1.1" overwrite the key with "1.1" and give true, and
		// the next launch sees a match and gives false; a first install with no key also gives
		// true.
		if (update_version == string.Empty)
		{
			if (PlayerPrefs.HasKey(getFields))
			{
				string vers = PlayerPrefs.GetString(getFields);
				if (vers == version_app)
					update_version = "false";
				else
				{
					PlayerPrefs.SetString(getFields, version_app);
					PlayerPrefs.Save();
					update_version = "true";
				}
			}
			else
			{
				PlayerPrefs.SetString(getFields, version_app);
				PlayerPrefs.Save();
				update_version = "true";
			}
		}

		vers_bool = Convert.ToBoolean(update_version);

		return vers_bool;

	}



	// парсинг файла с StreamingAssets
	public static void parse_app_config()
	{
		string appConfigText = string.Empty;
		string path = Path.Combine(Application.streamingAssetsPath, "app_config.json");
		// When streamingAssetsPath is a URL, File cannot read it, so WWW is polled in a loop that
		// blocks the calling thread until the download ends.
		if (path.Contains("://"))
		{
			WWW www = new WWW(path);
			while (!www.isDone) { }
			appConfigText = www.text;
		}
		else
			using (StreamReader sr = File.OpenText(path))
				appConfigText = sr.ReadToEnd();


		var appConfig = JSON.Parse(appConfigText);


		// запихиваю провайдеров из файла в ArrayList
		int getOptionsAcsCount = appConfig["acs"]["options"].Count;
		for (int i = 0; i < getOptionsAcsCount; i++)
		{
			string provider = (string)appConfig["acs"]["options"][i]["provider"];
			GCCStaticData.listProvider.Add(provider);
		}

		// запихиваю опции из файла в options_acs
		string options_acs_STRING = appConfig["acs"]["options"].ToString();

		if (options_acs_STRING == null)
		{
			options_acs_STRING = "error";
			Debug.LogError("Провайдеры не найдены");
			GCCStaticData.options_acs = options_acs_STRING;
		}
		else
			GCCStaticData.options_acs = options_acs_STRING;




		// запихиваю reserve_acs_domain из файла в reserve_acs_domain
		string reserve_acs_domain_STRING = (string)appConfig["acs"]["reserve_acs_domain"];
		// A missing domain is logged and stored as the literal "error" rather than thrown.
		if (reserve_acs_domain_STRING == null)
		{
			reserve_acs_domain_STRING = "error";
			Debug.LogError("reserve_acs_domain не найден");
			GCCStaticData.reserve_acs_domain = reserve_acs_domain_STRING;
		}
		else
			GCCStaticData.reserve_acs_domain = reserve_acs_domain_STRING;



		// запихиваю main_acs_domain из файла в main_acs_domain
		string main_acs_domain_STRING = (string)appConfig["acs"]["main_acs_domain"];

		if (main_acs_domain_STRING == null)
		{
			main_acs_domain_STRING = "error";
			Debug.LogError("main_acs_domain не найден");
			GCCStaticData.main_acs_domain = main_acs_domain_STRING;
		}
		else
			GCCStaticData.main_acs_domain = main_acs_domain_STRING;
	}







}
