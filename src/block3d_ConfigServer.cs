/*
 * Fetches a remote config in two steps: a request carrying the id returns a URL, and the text at
 * that URL is parsed as XML into BlockGun3DConfig. Parsed values go out as a SetAdType message and
 * are stored in PlayerPrefs under keys named like the fields: per-level kill limits, death ad
 * frequency and inactivity timeout.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
///     gets remotely an xml file which tells which server config to use!
/// </summary>
public class block3d_ConfigServer : MonoBehaviour
{
    public bool testing = false;


    public string m_url = "http://localhost/bg/api/getConfig.php";
    public string m_id = "bg123456";

    private void Start()
    {
        StartCoroutine(getConfig());
    }


    //debug only
    private void createXML()
    {
        // Writes a sample config with these values to bg3d.xml under the persistent data path.
        string localPath = Path.Combine(Application.persistentDataPath, "bg3d.xml");
        Debug.Log(localPath);
        var g = new BlockGun3DConfig()
        {
            Adtype = 1,
            level_0_MpMaxKills = 16,
            level_1_MpMaxKills = 16,
            level_2_MpMaxKills = 16,
            level_3_MpMaxKills = 16,
            level_4_MpMaxKills = 16,
            level_5_MpMaxKills = 16,
            mp_death_ad_frequency = 5,
            mp_inactive_timeout = 30
        };
        g.Save(localPath);
    }

    private IEnumerator getConfig()
    {
        // The id parameter gets a test suffix when testing is true.
        var www = new WWW(m_url + "?id=" + m_id + (testing ? "test" : string.Empty));

        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error " + www.error);
        }
        else

        {
            // The first response body is used as the URL of the XML file itself.
            var wwwxml = new WWW(www.text);
            yield return wwwxml;
            if (!string.IsNullOrEmpty(wwwxml.error))
            {
                // A failure on the second request ends without logging and leaves previously
                // stored PlayerPrefs values untouched.
                yield break;
            }
            var g = BlockGun3DConfig.LoadFromText(wwwxml.text);

            if (g != null)
            {
                Debug.Log(g.level_0_MpMaxKills);

                // SendMessage reaches components on this same GameObject; Adtype is passed as a
                // string.
                SendMessage("SetAdType", g.Adtype.ToString());

                //the server config

                PlayerPrefs.SetInt("level_0_MpMaxKills", g.level_0_MpMaxKills);
                PlayerPrefs.SetInt("level_1_MpMaxKills", g.level_1_MpMaxKills);
                PlayerPrefs.SetInt("level_2_MpMaxKills", g.level_2_MpMaxKills);
                PlayerPrefs.SetInt("level_3_MpMaxKills", g.level_3_MpMaxKills);
                PlayerPrefs.SetInt("level_4_MpMaxKills", g.level_4_MpMaxKills);
                PlayerPrefs.SetInt("level_5_MpMaxKills", g.level_5_MpMaxKills);
                PlayerPrefs.SetInt("mp_death_ad_frequency", g.mp_death_ad_frequency);
                PlayerPrefs.SetInt("mp_inactive_timeout", g.mp_inactive_timeout);

            }



        }
    }

    private void Update()
    {

    }
}
