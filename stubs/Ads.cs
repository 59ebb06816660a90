// Stand-in for the ad service the game talks to by message (SetAdType, FullScreenAd, CacheAd): it
// records what it was told and shows no ad.
using System.Collections.Generic;
using UnityEngine;

public class AdStandIn : MonoBehaviour
{
	public List<string> m_Calls = new List<string>();

	void SetAdType(string _type) { m_Calls.Add("SetAdType " + _type); }
	void FullScreenAd(bool _show) { m_Calls.Add("FullScreenAd " + _show); }
	void CacheAd(bool _cache) { m_Calls.Add("CacheAd " + _cache); }
}
