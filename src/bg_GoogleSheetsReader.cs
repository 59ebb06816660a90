using System.Collections;
using UnityEngine;

/// <summary>
/// Sends stats as key and value rows to the stats sheet at m_URL.
/// </summary>
public class bg_GoogleSheetsReader : MonoBehaviour
{
	private static bg_GoogleSheetsReader m_Instance = null;
	public static bg_GoogleSheetsReader Instance
	{
		get
		{
			return m_Instance;
		}
	}

	public string m_URL = "http://localhost/bg/stats";

	private void Awake()
	{
		m_Instance = this;
	}

	public void SaveStats(string _key, string _value)
	{
		StartCoroutine(saveStats(_key, _value));
	}

	private IEnumerator saveStats(string _key, string _value)
	{
		var www = new WWW(m_URL + "?key=" + WWW.EscapeURL(_key) + "&value=" + WWW.EscapeURL(_value));
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("SaveStats error " + www.error);
		}
	}
}
