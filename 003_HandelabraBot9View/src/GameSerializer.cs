using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Boomlagoon.JSON;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Save/load serialize a game to the file system, returning it for validation later.
    /// </summary>
    public class GameSerializer
    {
        #region Static Properties
        /// <summary>
        /// The exception that was thrown the last time we tried to load a game, or null if none was thrown/we haven't tried.
        /// </summary>
        public static Exception LastLoadGameException = null;
        #endregion
        #region ViewData Keys
        /// <summary>
        /// The key of the string category of sounds that are being used to create the umpire...
        /// </summary>
        const string ViewDataUmpireKey = "u";
        /// <summary>
        /// The key of the feedback save index we're at...
        /// </summary>
        const string ViewDataFeedbackSaveIndexKey = "s";
        #endregion
        #region Static Variables
        /// <summary>
        /// Count of the number of save operations that have occured for feedback purposes. Non-zero if a player sends feedback.
        /// </summary>
        static int FeedbackSaveIndex = 0;
        #endregion
        /// <summary>
        /// The persistent data path were we're saving...
        /// </summary>
        private static string PersistentDataPath = Application.persistentDataPath;

        #region Static Methods
        /// <summary>
        /// Whether the device we're on is able to use steam cloud.
        /// </summary>
        static bool UseSteamCloud { get { return false; } }

        /// <summary>
        /// Returns true if there is a serialized game being continued...
        /// </summary>
        /// <returns></returns>
        public static bool HasContinue()
        {
            return GetContinueFileName() != null;
        }

        /// <summary>
        /// Removes the continue file from the list of files on return to main menu...
        /// </summary>
        public static void RemoveContinue(bool forceMultiplayer = false, bool keepFeedbackFiles = false)
        {
            // Which files count depends on the room state unless forceMultiplayer is set. A file
            // that fails to delete is logged and the loop goes on to the rest.
            Debug.Log("RemoveContinue");

            string[] files = Directory.GetFiles(PersistentDataPath);
            foreach (string fullFilePath in files)
            {
                string fileName = Path.GetFileName(fullFilePath);
                if (IsSaveFile(fileName, forceMultiplayer, keepFeedbackFiles))
                {
                    try
                    {
                        Debug.Log("Deleting continue file: " + fullFilePath);
                        System.IO.File.Delete(fullFilePath);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Failed to delete continue file. Reason: " + ex);
                    }
                }
            }

            // The log path uses the current room state only, not forceMultiplayer.
            string logFilePath = GetLogFilePath();
            if (System.IO.File.Exists(logFilePath))
            {
                try
                {
                    System.IO.File.Delete(logFilePath);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Failed to delete log file. Reason: " + ex);
                }
            }
        }

        /// <summary>
        /// Determines if a given file name represents a save file.
        /// Ignores the multiplayer prefix in determining this.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="forceMultiplayer">If true, ignores prefix</param>
        /// <param name="ignoreFeedback">If true, ignores feedback save files</param>
        static bool IsSaveFile(string filename, bool forceMultiplayer = false, bool ignoreFeedback = false)
        {
            bool isSaveFile = false;

            // Remove prefix, depending on game mode
            string prefix = GetFilePrefix(forceMultiplayer);
            // The prefix is removed only when present, so outside multiplayer a
            // "multiplayer-save-x.dat" file does not start with "save-" and is not matched. In
            // multiplayer, "multiplayer-save-x.dat" becomes "save-x.dat" and matches, and so does
            // an unprefixed "save-x.dat".
            if (!string.IsNullOrEmpty(prefix) && filename.StartsWith(prefix))
                filename = filename.Replace(prefix, string.Empty);

            isSaveFile = filename.StartsWith(GameConstants.SaveGameFilenamePrefix) && filename.EndsWith(GameConstants.SaveGameSuffix);

            // "save-Feedback3.dat" is a save file unless ignoreFeedback is set, in which case it
            // is kept.
            if (ignoreFeedback && filename.Contains(GameConstants.FeedbackFilenamePrefix))
                isSaveFile = false;

            return isSaveFile;
        }

        #region View Data Serialization
        /// <summary>
        /// Gets the game data for the view serialized...
        /// </summary>
        /// <returns></returns>
        static string GetViewData()
        {
            // The keys here must match the ones ProcessViewData reads. A typical result is
            // {"u":"<category>","s":0}.
            string viewData = (new JSONObject() {
                            {
                                ViewDataUmpireKey, EffectsHelper.UmpireCategory
                            },
                            {
                                ViewDataFeedbackSaveIndexKey, FeedbackSaveIndex
                            }
            }).ToString();

            return viewData;
        }

        /// <summary>
        /// Reads the view data from the engine and applies it to relevant static view state how it's defined... Useful for entering specific scenarios.
        /// </summary>
        /// <param name="data">Data.</param>
        static void ProcessViewData(string data)
        {
            // Bad or empty data is only logged as a warning, never thrown, so a load still
            // succeeds without view data.
            if (!string.IsNullOrEmpty(data))
            {
                try {

                    JSONObject jsonObject = JSONObject.Parse(data);
                    if (jsonObject != null)
                    {

                        // A key missing from the data leaves the current static value as it was,
                        // not reset.
                        if (jsonObject.ContainsKey(ViewDataUmpireKey))
                        {
                            EffectsHelper.UmpireCategory = jsonObject.GetString(ViewDataUmpireKey);
                        }

                        if (jsonObject.ContainsKey(ViewDataFeedbackSaveIndexKey))
                        {
                            // JSON numbers come back as double, and the cast truncates them toward
                            // zero.
                            FeedbackSaveIndex = (int)jsonObject.GetNumber(ViewDataFeedbackSaveIndexKey);
                        }

                    }
                    else
                    {
                        Debug.LogWarning("ProcessViewData: view data is not the right type.");
                    }
                } catch (Exception ex) {
                    Debug.LogWarningFormat("ProcessViewData: Failed to load view data: {0}. Data = {1}", ex, data);
                }
            } else {
                Debug.LogWarning("ProcessViewData: view data is empty.");
            }
        }
        #endregion
        #endregion
        #region Saving
        /// <summary>
        /// Saves the given game to disk at the given path.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="path">Path.</param>
        static bool SaveGameToPath(Game game, string path, bool quiet, bool allowCloudSave=true)
        {
            // This runs before the formatter is built on every save and load. It sets a
            // process-wide variable.
            SetEnvironmentVariables();

            bool saveSuccess = false;


            // The current view state is stamped into the game before every save, so a later load
            // restores the umpire category and feedback index.
            game.ViewData = GetViewData();

            Stream stream = null;
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The simple assembly style writes assembly names without version, so saves from
                // other builds can still resolve their types. OnAssemblyResolve covers the names
                // that still fail.
                binaryFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                // Without this selector, System.Random inside the game cannot be serialized on
                // .NET.
                binaryFormatter.SurrogateSelector = new RandomSurrogateSelector();

                // FileMode.Create replaces any existing file of the same name. No other handle may
                // open it while it is being written.
                stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);

                binaryFormatter.Serialize(stream, game);
                saveSuccess = true;
                if (!quiet)
                {
                    // Length is read here because the stream is still open.
                    Debug.Log("Serialized game is " + stream.Length + " bytes");

                    if (saveSuccess)
                        Debug.Log("Successfully saved game to " + path);
                }
            }
            catch (SerializationException ex)
            {
                Debug.LogError("Failed to serialize. Reason: " + ex);
            }
            catch (IOException ex)
            {
                Debug.LogError("Failed to create file. Reason: " + ex);
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to save for some other reason: " + ex);
            }
            finally
            {
                // The stream is closed on every path, including failures. The method reports
                // failure only through its false return value.
                if (stream != null)
                    stream.Close();
            }

            return saveSuccess;
        }

        /// <summary>
        /// Saves the given game to disk using the name.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="name">Name.</param>
        public static bool SaveGame(Game game, string name, bool quiet)
        {
            // For example, " Game1 " saves to "<folder>/save-Game1.dat", or with "multiplayer-" in
            // front while in a room.
            string path = GetSaveFilePath(name);

            return SaveGameToPath(game, path, quiet);
        }

        /// <summary>
        /// Saves the game for continue, so it can be continued later in the game.
        /// </summary>
        /// <param name="game">Game.</param>
        public static bool SaveForContinue(Game game)
        {
            string path = GetSaveFilePath(GameConstants.ContinueFilename);

            // This is quiet, so the repeated continue saves do not log.
            bool saveSuccess = SaveGameToPath(game, path, true);
            return saveSuccess;
        }


        /// <summary>
        /// Saves a game after it has ended, for the future statistics plans...
        /// </summary>
        /// <param name="game">Game.</param>
        public static bool SaveForFutureStatistics(Game game)
        {
            // The name is "EndGame-", then the room prefix, then the binary time value, then
            // ".dat". It lacks "save-", so GetSaveFilePath, and with it LoadGame and
            // DeleteSaveFilename, never addresses these files.
            string path = GetSaveFolder() + GameConstants.EndGameFilenamePrefix + GetFilePrefix() + DateTime.Now.ToBinary() + GameConstants.SaveGameSuffix;
            return SaveGameToPath(game, path, false, false);
        }

        /// <summary>
        /// Determine if there are any past games
        /// </summary>
        public static bool HasPastGames()
        {
            string path = GetSaveFolder();
            // This counts every ".dat" file in the folder in either mode, including the continue
            // file and named saves.
            string[] files = System.IO.Directory.GetFiles(path, "*" + GameConstants.SaveGameSuffix);
            return files.Length > 0;
        }

        #endregion
        #region Loading
        /// <summary>
        /// Loads the last saved game from the save game folder.
        /// </summary>
        /// <returns>The continue.</returns>
        public static Game LoadContinue()
        {
            Game game = null;

            // With no continue file the name is null. LoadGame then fails inside its try, returns
            // null and records the exception.
            string name = GetContinueFileName();
            game = LoadGame(name);
            return game;
        }

        /// <summary>
        /// Loads a game format from the given file identifier.
        /// </summary>
        public static Game LoadGame(string name)
        {
            // This is cleared first, so after the call it describes only this load.
            LastLoadGameException = null;
            SetEnvironmentVariables();

            Stream stream = null;
            Game game = null;

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                formatter.SurrogateSelector = new RandomSurrogateSelector();
                string path = null;
                
                path = GetSaveFilePath(name);
                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);

                // The handler is attached only for the deserialize call and removed in finally.
                // Removing it when it was never added does nothing.
                AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
                // Data that deserializes to another type becomes null without an exception, so
                // LastLoadGameException can stay null while the result is null.
                game = formatter.Deserialize(stream) as Game;

                Debug.Log("Successfully loaded game from " + name + " (" + path + ")");
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to load game. Reason: " + ex);
                LastLoadGameException = ex;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
                if (stream != null)
                    stream.Close();
            }

            if (game != null)
            {
                // This runs only after a successful load, and it overwrites the static umpire
                // category and FeedbackSaveIndex.
                ProcessViewData(game.ViewData);
            }

            return game;
        }

        /// <summary>
        /// Read the raw game data from disk...
        /// </summary>
        /// <returns>The game data.</returns>
        /// <param name="name">Name.</param>
        public static byte[] ReadGameData(string name)
        {
            // Null is returned when the file is missing or cannot be read. The error is only
            // logged.
            byte[] data = null;

            try
            {
                string path = GetSaveFilePath(name);

                data = File.ReadAllBytes(path);

            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to read game data. Reason: " + ex);
            }

            return data;
        }

        /// <summary>
        /// Writes the game data to disk...
        /// </summary>
        /// <returns><c>true</c>, if game data was written, <c>false</c> otherwise.</returns>
        /// <param name="name">Name.</param>
        /// <param name="bytes">Bytes.</param>
        public static bool WriteGameData(string name, byte[] bytes, bool expandName = true)
        {
            bool success = false;

            try
            {
                // Some feedback files don't have this...
                string path = expandName ? GetSaveFilePath(name) : GetSaveFolder() + GetFilePrefix() + name;

                // An existing file with this path is overwritten.
                File.WriteAllBytes(path, bytes);

                success = true;
            }
            catch (IOException ex)
            {
                Debug.LogError("Failed to create file. Reason: " + ex);
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to save for some other reason: " + ex);
            }

            return success;
        }
        #endregion
        #region File IO Functions

        /// <summary>
        /// The name of the folder where they are saved...
        /// </summary>
        /// <returns>The save folder.</returns>
        public static string GetSaveFolder()
        {
            // The trailing separator lets every other path be built by plain concatenation.
            return PersistentDataPath + System.IO.Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Gets the save filename.
        /// </summary>
        /// <returns>The save filename.</returns>
        /// <param name="name">Name.</param>
        public static string GetSaveFileFullName(string name)
        {
            // A null name throws here, because Trim is called on it. Callers that allow null must
            // check first, as DoesSaveFilenameExist does.
            return GameConstants.SaveGameFilenamePrefix + name.Trim() + GameConstants.SaveGameSuffix;
        }

        /// <summary>
        /// Returns the file name to use for steam cloud...
        /// </summary>
        /// <returns>The save filename.</returns>
        /// <param name="name">Name.</param>
        public static string GetSaveFileSteamCloudName(string name)
        {
            // This is the same name GetSaveFilePath uses, without the folder.
            return GetFilePrefix() + GetSaveFileFullName(name);
        }

        /// <summary>
        /// Gets the full path to save the file.
        /// </summary>
        /// <returns>The save file path.</returns>
        /// <param name="name">Name.</param>
        public static string GetSaveFilePath(string name)
        {
            return GetSaveFolder() + GetFilePrefix() + GetSaveFileFullName(name);
        }

        /// <summary>
        /// Gets the log file path, where the log file is in this platform...
        /// </summary>
        /// <returns>The file path.</returns>
        public static string GetLogFilePath()
        {
            return GetSaveFolder() + GetFilePrefix() + GameConstants.LogFilename;
        }

        /// <summary>
        /// Gets the log copy file path, where the log file is in this platform...
        /// </summary>
        /// <returns>The file path.</returns>
        public static string GetLogCopyFilePath()
        {
            return GetSaveFolder() + GetFilePrefix() + GameConstants.LogCopyFilename;
        }

        /// <summary>
        /// If this is multiplayer it adds "multiplayer-" to the save-game file name...
        /// </summary>
        /// <returns>The file prefix.</returns>
        public static string GetFilePrefix(bool forceMultiplayer = false)
        {
            string prefix = string.Empty;
            // The prefix follows the room state at the time of the call. A game saved in a room is
            // found again only while in a room, or with forceMultiplayer.
            if (forceMultiplayer || MultiplayerManager.IsInRoom)
                prefix += "multiplayer-";
            return prefix;
        }

        /// <summary>
        /// Copies the log file to a place the player can be aware of it.
        /// </summary>
        public static void CopyLogFile()
        {
            try
            {
                string path = GetLogFilePath();
                // A missing log is skipped. An existing copy is overwritten.
                if (File.Exists(path))
                    File.Copy(path, GetLogCopyFilePath(), true);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Returns whether a file with the given name exists in the save-game folder...
        /// </summary>
        /// <returns><c>true</c>, if the save file exists, <c>false</c> otherwise.</returns>
        /// <param name="name">Name.</param>
        public static bool DoesSaveFilenameExist(string name)
        {
            bool exists = false;

            // A null or empty name returns false without touching the disk.
            if (!string.IsNullOrEmpty(name))
            {
                string path = GetSaveFilePath(name);
                exists = System.IO.File.Exists(path);
            }

            return exists;
        }

        /// <summary>
        /// Deletes the save filename, if it exists...
        /// </summary>
        /// <param name="name">Name.</param>
        public static void DeleteSaveFilename(string name)
        {
            string path = GetSaveFilePath(name);
            try
            {
                // File.Delete does not throw when the file is absent, so deleting a missing save
                // is not an error.
                System.IO.File.Delete(path);
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to delete save file. Reason: " + ex);
            }
        }

        /// <summary>
        /// Gets the name of the continue save file if  it exists, or null if it doesn't.
        /// </summary>
        public static string GetContinueFileName()
        {
            // This returns the bare name for LoadGame, not a path. It is null when no continue
            // file exists for the current mode.
            string name = GameConstants.ContinueFilename;

            bool exists = DoesSaveFilenameExist(name);
            if (!exists)
                name = null;

            return name;
        }

        /// <summary>
        /// Gets the name of a save from the filename... removing the prefix and suffix...
        /// </summary>
        /// <returns>The save name from file name.</returns>
        /// <param name="fileName">File name.</param>
        static string GetSaveNameFromFileName(string fileName)
        {
            string name = fileName;
            string prefix = GetFilePrefix();

            if (!string.IsNullOrEmpty(prefix))
                name = name.Replace(prefix, string.Empty);

            // For example, "multiplayer-save-Game1.dat" inside a room becomes "Game1". A null
            // replacement removes the suffix.
            name = name.Replace(GameConstants.SaveGameFilenamePrefix, string.Empty).Replace(GameConstants.SaveGameSuffix, null);

            return name;
        }
        #endregion
        #region Environment Hacking
        /// <summary>
        /// Forces Mono to use the .NET serialization. This kills performance.
        /// </summary>
        static void SetEnvironmentVariables()
        {
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        /// <summary>
        /// Called when we can't find an assembly during deserialization...
        /// </summary>
        /// <returns>The assembly resolve.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="reArgs">Reargs.</param>
        static Assembly OnAssemblyResolve(object sender, ResolveEventArgs reArgs)
        {
            // This returns the first loaded assembly whose simple name begins the requested full
            // name, so the version and culture in the request are ignored. Null lets the
            // resolution fail.
            foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName assName = ass.GetName();
                if (reArgs.Name.StartsWith(assName.Name))
                    return ass;
            }
            return null;
        }

        /// <summary>
        /// System.Random (the game's and dice's RNG) was serializable on Mono but is not on .NET, so its
        /// fields, and those of the types nested in it, are saved and restored as they are.
        /// </summary>
        class RandomSurrogateSelector : SurrogateSelector, ISerializationSurrogate
        {
            const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
            {
                selector = this;
                // Random and the types declared inside it use this surrogate. Every other type
                // goes to the base selector.
                return type == typeof(System.Random) || type.DeclaringType == typeof(System.Random) ? this : base.GetSurrogate(type, context, out selector);
            }

            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                // Fields are stored under their own names with their declared types. Only fields
                // declared on the runtime type itself are included.
                foreach (FieldInfo field in obj.GetType().GetFields(Fields))
                    info.AddValue(field.Name, field.GetValue(obj), field.FieldType);
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                // This fills the instance the formatter created with the stored values. A field
                // name missing from the data makes GetValue throw, which fails the load.
                foreach (FieldInfo field in obj.GetType().GetFields(Fields))
                    field.SetValue(obj, info.GetValue(field.Name, field.FieldType));
                // Returning the same object tells the formatter to keep the instance it passed in.
                return obj;
            }
        }
        #endregion
    }
}
