/*
 * Sound entries read from XML, each with a directory, a primary file name and optional
 * comma-separated alternates. FindSoundById fetches an entry from the static Instance.
 * GetSoundPath builds a relative path and picks a random alternate with probability
 * alternateChance.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("soundConfig")]
public class SoundConfig
{
	public static SoundConfig Instance { get; set; }

	#region Typed XML Elements

	[XmlArray("sounds")]
	[XmlArrayItem("sound")]
	public Sound[] sounds;

	public class Sound
	{
		[XmlAttribute("id")]
		public string id;

		[XmlElement("dir")]
		public string dir;

		[XmlElement("primary")]
		public string primary;

		[XmlIgnore]
		public string[] alternates;

		[XmlElement("alternates")]
		public string alternatesSource {
			get {
				return string.Join(",", alternates);
			}
			set {
				// Split keeps the spaces, so "a, b" yields "a" and " b".
				alternates = value.Split(',');
			}
		}

		[XmlElement("alternateChance")]
		public float alternateChance;

		[XmlElement("volumeModifier")]
		public float volumeMod;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Searches the static Instance, not this object; it logs a warning and returns null when no id
	/// matches.
	/// </summary>
	public Sound FindSoundById( string id )
	{
		SoundConfig instance = SoundConfig.Instance;

		foreach ( Sound sound in instance.sounds )
		{
			if ( sound.id == id )
			{
				return sound;
			}
		}

		DebugUtils.LogWarning( string.Format( "[SoundConfig] Could not find sound with id: {0}", id ) );
		return null; //couldn't find this id
	}

	public string GetSoundPath( Sound source, bool allowAlternates = true )
	{
		// An empty dir gives "./" as the prefix; for example, dir "sfx" with primary "hit" gives
		// "sfx/hit".
		string result = source.dir + ( source.dir.Equals( string.Empty ) ? "./" : "/" );

		if ( source.alternates != null && source.alternates.Length > 0 && allowAlternates )
		{
			float randVal = Random.Range( 0.0f, 1.0f );

			// Float Range includes both ends, so an alternateChance of 0.25 picks an alternate
			// about a quarter of the time and 1 picks one every time.
			if ( randVal <= source.alternateChance )
			{
				//use an alternate
				int altIndex = Random.Range( 0, source.alternates.Length );
				result += source.alternates[altIndex];
			}
			else
			{
				//use the primary
				result += source.primary;
			}
		}
		else
		{
			//there are no alternates, use the primary
			result += source.primary;
		}

		return result;
	}

	#endregion
}
