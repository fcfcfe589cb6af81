/*
 * Keeps one shared set of per-user paths for an application. Initialize stores the name and
 * instance number, builds the settings folder under the user's application data folder, creates a
 * Logs folder inside it and picks the settings file path. Every Initialize overload funnels into
 * the four-argument one, so it must run before the path properties are read; until then they are
 * null.
 */
using System;
using System.IO;

namespace GalvoRo {
	public class ApplicationInfo
	{
        private static ApplicationInfo instance;
        /// <summary>
        /// Built on first read and reused afterwards; the protected constructor leaves subclasses
        /// as the only other way to create one.
        /// </summary>
        public static ApplicationInfo Instance
        {
            get
            {
                if (instance == null)
                    instance = new ApplicationInfo();
                return instance;
            }
        }
        protected ApplicationInfo() {}

		#region Properties
		/// <summary>
		/// Name of the application
		/// Should be set using Initialize()
		/// </summary>
		public string Name {get;set;}
		
		/// <summary>
		/// Gets the application settings folder.
		/// </summary>
		public string SettingsDirectory {get;set;}
		
		/// <summary>
		/// Gets the logs  folder.
		/// </summary>
		public string LogFolder {get;set;}
		
		/// <summary>
		/// Gets the number of the instance.
		/// </summary>
		public int InstanceNumber {get;private set;}
		
		/// <summary>
		/// Gets the application settings file.
		/// </summary>
		public string SettingsFile {get;private set;}
		
		#endregion
	
		public virtual void Initialize(string appName)
		{
			Initialize(appName, 0);
		}
		public virtual void Initialize(string appName, int iInstance=0)
		{
			Initialize(appName, iInstance, string.Empty);
		}
		public virtual void Initialize(string appName, int iInstance=0, string rootFolder="")
		{
			Initialize(appName, iInstance, rootFolder, string.Empty);
		}
		/// <summary>
		/// With name "Foo", instance 0 gives "Foo.cfg" and instance 2 gives "Foo 2.cfg" in the
		/// settings folder; a non-empty fileName replaces that name.
		/// </summary>
		public virtual void Initialize(string appName, int iInstance=0, string rootFolder="", string fileName="")
		{
			InstanceNumber = iInstance;
			// Name is assigned before the folder lookup because GetApplicationSettingsPath throws
			// when it is empty.
			Name = appName;
	
			//get the application settings folder path
			SettingsDirectory = GetApplicationSettingsPath(rootFolder);
			
			//get the logs folder, no backup of logs
			LogFolder = System.IO.Path.Combine(SettingsDirectory, "Logs");
			if ( !System.IO.Directory.Exists(LogFolder))
				System.IO.Directory.CreateDirectory(LogFolder);
			
			//locate the settings file
			if(string.IsNullOrEmpty(fileName))
				SettingsFile = System.IO.Path.Combine(SettingsDirectory, this.Name+(InstanceNumber==0?"":" "+InstanceNumber.ToString())+".cfg");
			else
				SettingsFile = System.IO.Path.Combine(SettingsDirectory, fileName);
		}

		/// <summary>
		/// Joins folder onto root and creates the result if it is absent; an empty root or folder
		/// throws.
		/// </summary>
		private string CreateDirectory(string root, string folder)
		{
			if ( string.IsNullOrEmpty(root))
				throw new Exception("Root folder not set");
			if ( string.IsNullOrEmpty(folder))
				throw new Exception("Application folder not set");
			
			//create/set the user data folder for this application
			string appDir = System.IO.Path.Combine(root, folder);
            try
            { 
			    if ( !System.IO.Directory.Exists(appDir))
				    System.IO.Directory.CreateDirectory(appDir);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
                // A failure to create the folder is written to the debug output and passed on to
                // the caller.
                throw;
            }
			return appDir;
		}
		/// <summary>
		/// Creates if needed and returns the path of the user appplication setting  folder
		/// </summary>
		/// <returns></returns>
		private string GetApplicationSettingsPath(string rootFolder)
		{
			if ( string.IsNullOrEmpty(Name))
				throw new Exception("Application name not set");

			//Get the roaming user folder for settings
			string folder = GetTaltavioApplicationDataFolder();
			// A non-empty rootFolder adds one level between the fixed vendor folder and the
			// application folder.
			if(!string.IsNullOrEmpty(rootFolder))
				folder = CreateDirectory(folder,rootFolder);
			
			//Add the appln folder to the base settings folder
			folder = CreateDirectory(folder,Name);
			
			return folder;
		}
		protected virtual string GetTaltavioApplicationDataFolder()
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// Falls back to the machine-wide folder when the roaming user folder path is empty.
			if ( string.IsNullOrEmpty(folder))
			{
				folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			}			
			return CreateDirectory(folder,"Taltavio Technology");
		}
		

		
	}
}
