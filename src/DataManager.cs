/*
 * Stores a player profile and level layouts as UTF-8 XML using XmlSerializer. On Awake the
 * singleton loads the profile from the persistent data path, first writing a default one if no
 * file exists, and keeps it in PlayerProfile for later SaveProfile calls. LoadLevel reads a level
 * from a Resources text asset into the shared Level field. SaveLevelData builds a fresh LevelData
 * from the current GameManager and GUIManager state and writes it into the project's Resources
 * folder.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;

public class DataManager : Singleton<DataManager>
{
	#region Profile class definition

	[XmlRoot("Profile")]
	public class Profile
	{
        /// <summary>
        /// Sized by MAIN.LEVELS_COUNT as a default; on load, XmlSerializer replaces it with an
        /// array of whatever length the file holds.
        /// </summary>
        public int[] LevelMap = new int[MAIN.LEVELS_COUNT];

		/// <summary>
		/// XmlSerializer needs this parameterless constructor, and it sets no flags, so Tutor and
		/// Done stay false unless the XML sets them.
		/// </summary>
		public Profile()
		{        
		}

		/// <summary>
		/// A new profile starts with the tutorial on and Done off.
		/// </summary>
		public Profile(int lev, bool sfx)
		{
			Level 	= lev;
			Sfx		= sfx;
			Tutor 	= true;
			Done	= false;
		}
	
		public int Level { get; set; }
        public bool Sfx { get; set; }
		public bool Tutor { get; set; }
		public bool Done { get; set; }

		public void Save(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Profile));
			
			// Passing false overwrites any existing file instead of appending to it.
			using (StreamWriter stream = new System.IO.StreamWriter(path, false, System.Text.Encoding.UTF8))
			{
				serializer.Serialize(stream, this);
			}
		}

		public static Profile Load(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Profile));
			
			using (StreamReader stream = new System.IO.StreamReader(path, System.Text.Encoding.UTF8))
			{
				// The "as" cast yields null rather than throwing if the root is not a Profile.
				return serializer.Deserialize(stream) as Profile;
			}
		}
	}

	#endregion Profile class definition

	#region LevelData class definition

	[XmlRoot("LevelData")]
	public class LevelData
	{
        public List<Vector3> ShootPosList = new List<Vector3>();
        public List<BrickData> BrickList = new List<BrickData>();
        public List<BallData> BallList = new List<BallData>();
        public List<TargetData> TargetList = new List<TargetData>();

        public LevelData()
		{
            IgnoreTargMove = false;
            IgnoreBallMove = false;
        }

        public int Hammers { get; set; }
        public int BrickVal { get; set; }
        public int BkgVal { get; set; }
        public bool IgnoreTargMove { get; set; }
        public bool IgnoreBallMove { get; set; }

        public void Save(int levelNo)
		{
			// Writes under Application.dataPath/Resources, the folder Resources.Load reads from.
			// For example, levelNo 3 becomes Level3.xml, which Load(3) later finds as "Level3"
			// with no extension.
			string localPath = Application.dataPath + "/Resources/" + "Level" + levelNo.ToString() + ".xml";

			XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
			StreamWriter writer = new StreamWriter(localPath, false, System.Text.Encoding.UTF8);
			serializer.Serialize(writer, this);
			writer.Close();
		}

		public static LevelData Load(int levelNo)
		{
			TextAsset xmlText = Resources.Load<TextAsset>("Level" + levelNo.ToString());
			// A missing asset makes xmlText null, so Load returns null instead of throwing.
			if (xmlText)
			{
				XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
				StringReader textReader = new StringReader(xmlText.text);
				XmlTextReader reader = new XmlTextReader(textReader);
				// With no resolver, external DTDs and entities are not fetched while parsing.
				reader.XmlResolver = null;
				return serializer.Deserialize(reader) as LevelData;
			}
			else
				return null;
		}
	}

	public class BrickData
	{
		public BrickData()
		{
        }

		/// <summary>
		/// Position and rotation are world values, but scale is localScale.
		/// </summary>
		public BrickData(GameObject go)
		{
			Pos = go.transform.position;
			Rot = go.transform.rotation;
			Scl = go.transform.localScale;
        }
	
		public Vector3 Pos { get; set; }
		public Quaternion Rot { get; set; }
		public Vector3 Scl { get; set; }
	}
    
    public class BallData
    {
        public BallData()
        {
        }

        public BallData(GameObject go)
        {
            Pos = go.transform.position;
            Scl = go.transform.localScale;
        }

        public Vector3 Pos { get; set; }
        public Vector3 Scl { get; set; }
    }

    public class TargetData
    {
        public TargetData()
        {
        }

        public TargetData(Target targ)
        {
            // The enum is stored as its int value, so the XML depends on the enum's numeric order.
            Kind = (int)targ.Kind;
            Foul = targ.IsFoul;
            Pos  = targ.GetPosition();
            Rot  = targ.GetRotation();
        }

        public int Kind { get; set; }
        public bool Foul { get; set; }
        public Vector3 Pos { get; set; }
        public Quaternion Rot { get; set; }
    }

	#endregion LevelData class definition

    public Profile PlayerProfile;
	public LevelData Level;
	/// <summary>
	/// Set only in LoadProfile, so SaveProfile depends on Awake having run first.
	/// </summary>
	string profileLocation;

    // constructor
    public DataManager()
    {
    }

	protected override void Awake()
	{
		base.Awake();
		LoadProfile();
	}
	
	#region Profile methods

	public void LoadProfile()
	{
		profileLocation = Path.Combine(Application.persistentDataPath, "Profile.xml");
	
		// On first run a default profile (level 1, sound on) is written, so the Load below always
		// finds a file.
		if (!File.Exists(profileLocation))
		{
            Singleton<LogManager>.I.Write("Profile does not exists. Creating...");
			PlayerProfile = new Profile(1, true);
			PlayerProfile.Save(profileLocation);
		}
		
		// Reloads even right after creating the file, so PlayerProfile always matches what is on
		// disk.
		PlayerProfile = Profile.Load(profileLocation);
    }
	
	public void SaveProfile()
	{
		if (PlayerProfile != null)
			PlayerProfile.Save(profileLocation);
		else
            Singleton<LogManager>.I.Write("Can't save profile data!");
	}

    #endregion Profile methods

    #region LevelData methods

    public LevelData LoadLevel(int levelNo)
    {
        // When the resource is missing, Level becomes null and callers get null back.
        Level = LevelData.Load(levelNo);
        return Level;
    }

    public LevelData GetLevelData()
    {
        return Level;
    }

    public void SaveLevelData(int levelNo)
    {
        // A new instance each time, so the lists start empty. The shared Level field is left
        // unchanged by saving.
        LevelData levelData = new LevelData();
        levelData.Hammers = Singleton<GameManager>.I.HammersQty;
        levelData.BrickVal = Singleton<GameManager>.I.BrickVal;
        levelData.BkgVal = Singleton<GameManager>.I.BkgVal;
        levelData.IgnoreTargMove = Singleton<GUIManager>.I.IgnoreTarg.isOn;
        levelData.IgnoreBallMove = Singleton<GUIManager>.I.IgnoreBall.isOn;

        // The lists keep GameManager's enumeration order, which is the order Load gives them back.
        foreach (Vector3 vec in Singleton<GameManager>.I.ShootPos)
        {
            levelData.ShootPosList.Add(vec);
        }

        foreach (GameObject go in Singleton<GameManager>.I.Bricks)
        {
            BrickData brickData = new BrickData(go);
            levelData.BrickList.Add(brickData);
        }

        foreach (GameObject go in Singleton<GameManager>.I.Balls)
        {
            BallData ballData = new BallData(go);
            levelData.BallList.Add(ballData);
        }

        foreach (Target targ in Singleton<GameManager>.I.Targets)
        {
            TargetData targetData = new TargetData(targ);
            levelData.TargetList.Add(targetData);
        }

        // Overwrites any existing file for this level number.
        levelData.Save(levelNo);
    }

    #endregion LevelData methods
}
