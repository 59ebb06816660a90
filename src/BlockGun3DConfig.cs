/*
 * Holds game tuning values (an ad type, multiplayer kill limits for levels 0 to 5, a death ad
 * frequency and an inactivity timeout) as attributes of one XML root element, and reads or writes
 * them with XmlSerializer. Save writes a file, Load reads one, and LoadFromText parses a string.
 * Both readers set XmlResolver to null so external resources are not resolved.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[XmlRoot( "BlockGun3DConfig" )]
public class BlockGun3DConfig  {

	/// <summary>
	/// Any attribute missing from the XML keeps its field default of zero.
	/// </summary>
	[XmlAttribute("Adtype")]
	public int Adtype = 0;
	[XmlAttribute("level_0_MpMaxKills")]
	public int level_0_MpMaxKills = 0;
	[XmlAttribute("level_1_MpMaxKills")]
	public int level_1_MpMaxKills = 0;
	[XmlAttribute("level_2_MpMaxKills")]
	public int level_2_MpMaxKills = 0;
	[XmlAttribute("level_3_MpMaxKills")]
	public int level_3_MpMaxKills = 0;
	[XmlAttribute("level_4_MpMaxKills")]
	public int level_4_MpMaxKills = 0;
	[XmlAttribute("level_5_MpMaxKills")]
	public int level_5_MpMaxKills = 0;
	[XmlAttribute("mp_death_ad_frequency")]
	public int mp_death_ad_frequency = 0;
	[XmlAttribute("mp_inactive_timeout")]
	public int mp_inactive_timeout = 0;
	
	/// <summary>
	/// XmlSerializer needs this parameterless constructor to create the instance it fills.
	/// </summary>
	public BlockGun3DConfig() {}
	public void Save(string _path) {
		XmlSerializer serializer = new XmlSerializer(typeof(BlockGun3DConfig));
		// FileMode.Create truncates an existing file, so a save replaces its whole contents.
		using(FileStream stream = new FileStream(_path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	
	public static BlockGun3DConfig Load( string _path ) {
		XmlSerializer serializer = new XmlSerializer(typeof(BlockGun3DConfig));
		try {
			using(FileStream stream = new FileStream(_path, FileMode.Open))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.XmlResolver = null;
				return serializer.Deserialize(XmlReader.Create(stream, settings)) as BlockGun3DConfig;
			}
			
		}
		catch (FileNotFoundException _e) {
			Debug.Log( _e.Message );
			return null;
		}
	}
	// Loads the xml directly from the given string. Useful in combination with www.text.
	public static BlockGun3DConfig LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(BlockGun3DConfig));
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.XmlResolver = null;
		return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as BlockGun3DConfig;	
	}
}
