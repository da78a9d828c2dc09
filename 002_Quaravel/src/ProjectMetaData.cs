namespace Quaravel
{		
	using UnityEngine;
	using EVDAFEN.JSON;

	/// <summary>
	/// Loads Unity PlayerSettings and caches information related to the project that was exported.
	/// </summary>
	public class ProjectMetaData
	{
		/// <summary>
		/// The path to our settings file loaded into Unity.
		/// </summary>	
		private const string ApplicationConfigurationFilename = "Assets/Resources/SoldeNoSettings.json";
		
		/// <summary>
		/// The bundle identifier of the project we were built into.
		/// </summary>
		private string _bundleIdentifier = null;
		
		/// <summary>
		/// The bundle version of the project we were built into.
		/// </summary>
		private string _bundleVersion = null;
		
		/// <summary>
		/// The product's name.
		/// </summary>
		private string _productName = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectMetaData"/> class.
        /// </summary>
        public ProjectMetaData()
		{
			// The settings file is read once, at construction; later edits are not picked up by
			// this instance.
			Initialize();
		}
		
		/// <summary>
		/// Gets the bundle's version.
		/// </summary>
		public string BundleVersion 
		{ 
			get 
			{ 
				return this._bundleVersion; 
			}
		}

		/// <summary>
		/// Initializes only the important bootstrap values for this instance.
		/// </summary>
		private void Initialize()
		{
			JValue settingsJsonData = GetJsonConfig();
			
			// If the key is missing, the ?? fallback supplies an empty string instead of null.
			this._bundleIdentifier = settingsJsonData["BundleIdentifier"].StringValue ?? string.Empty;
			// A missing version falls back to "0.1", so BundleVersion is never null after
			// Initialize.
			this._bundleVersion = settingsJsonData["BundleVersion"].StringValue ?? "0.1";
			this._productName = settingsJsonData["ProductName"].StringValue ?? string.Empty;
		}

		private static JValue GetJsonConfig()
		{
			JValue settings = JValue.CreateObject();
			// Resources.Load takes the name without folder or extension, which is why this differs
			// from the full path in the constant.
			TextAsset configFile = (TextAsset)Resources.Load("SoldeNoSettings", typeof(TextAsset));
			
			if (configFile == null)
			{
				Debug.LogWarning("Could not find critical file \"/" + ApplicationConfigurationFilename + "\". Please update and save"
					+ "your settings in \"Menu->Quaravel->Settings...\".");
				// A missing file gives an empty JValue, and the lookups then fall back to their
				// defaults.
				return new JValue();
			}
			
			// The earlier empty object is replaced here and is used only as a starting value.
			settings = JValue.Parse(configFile.text);
			
			if (settings == null)
			{
				// Invalid JSON is logged and, like a missing file, gives an empty JValue, so the
				// lookups fall back to their defaults.
				Debug.LogError("\"/" + ApplicationConfigurationFilename + "\" is not valid JSON. Please update and save"
					+ "your settings in \"Menu->Quaravel->Settings...\".");
				return new JValue();
			}
			
			return settings;
		}
	}
}
