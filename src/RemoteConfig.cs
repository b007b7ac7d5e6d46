/*
 * Keeps an ads configuration id fetched from a server, starting from the last value stored in
 * PlayerPrefs. Start begins a polling loop that fetches a string, maps it to an id, stores the
 * string and raises adsConfigChanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class RemoteConfig : MonoBehaviour
{
	public UnityEvent adsConfigChanged;
	
	private SaltedInt adsConfig;

	private void Awake()
	{
		adsConfig = new SaltedInt(0, Random.Range(-500, 500));
		
		if (PlayerPrefs.HasKey("arc"))
		{
			UpdateAdsConfigId(PlayerPrefs.GetString("arc"));
		}
	}

	/// <summary>
	/// Seven known strings map to ids from -1 to 5; any other text gives 5, the same as the last
	/// known string.
	/// </summary>
	void UpdateAdsConfigId(string adsConfigHash)
	{
		if ("4439f14af03c1454a886a3b24101197e".Equals(adsConfigHash))
		{
			adsConfig.Value = -1;
		} else if ("dcfcd07e645d245babe887e5e2daa016".Equals(adsConfigHash))
		{
			adsConfig.Value = 0;
		} else if ("28c8edde3d61a0411511d3b1866f0636".Equals(adsConfigHash))
		{
			adsConfig.Value = 1;
		} else if ("665f644e43731ff9db3d341da5c827e1".Equals(adsConfigHash))
		{
			adsConfig.Value = 2;
		} else if ("1a1f289428bd7ab3beb8a89d4c90b22f".Equals(adsConfigHash))
		{
			adsConfig.Value = 3;
		} else if ("eb4fe264c10eb7a528b047aa983a4829".Equals(adsConfigHash))
		{
			adsConfig.Value = 4;
		} else if ("38026ed22fc1a91d92b5d2ef93540f20".Equals(adsConfigHash))
		{
			adsConfig.Value = 5;
		}
		else
		{
			adsConfig.Value = 5;
		}
	}
	
	void Start ()
	{
		StartCoroutine(LoadConfig());
	}

	/// <summary>
	/// Waits in unscaled time, so a zero time scale does not stall it. Each run ends by starting
	/// the next: 15 seconds after a failed request, 300 seconds after a success.
	/// </summary>
	IEnumerator LoadConfig(float delay = 2f)
	{
		float delayEndTime = Time.unscaledTime + delay;
		while (Time.unscaledTime < delayEndTime)
		{
			yield return null;
		}

		UnityWebRequest adsConfigWww = UnityWebRequest.Get("https://config.example/calvilin/ac.php");
		adsConfigWww.chunkedTransfer = false;
		yield return adsConfigWww.SendWebRequest();

		if (adsConfigWww.isNetworkError || adsConfigWww.isHttpError) {
			StartCoroutine(LoadConfig(15f));
			yield break;
		}

		var newAdsConfigHash = adsConfigWww.downloadHandler.text;
		
		UpdateAdsConfigId(newAdsConfigHash);
			
		PlayerPrefs.SetString("arc", newAdsConfigHash);
		PlayerPrefs.Save();
			
		adsConfigChanged.Invoke();

		StartCoroutine(LoadConfig(300f));
	}

	public int AdsConfigId => adsConfig.Value;
}
