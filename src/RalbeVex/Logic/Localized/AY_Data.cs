/*
 * Keeps named categories of JSON key-value data in memory and reads or writes single keys, whole
 * nodes and key lists by category name. Init loads three fixed entries: a config and a default
 * parameter set from Resources, and an updated parameter set from a file. The name "appparams" has
 * no entry of its own: reads try the updated set and then the default, and writes go to the
 * updated set only. Any other unknown name is created on first use as a file-backed entry and
 * kept. Writes persist through AY_File.WriteToFile when saveNow is set and the entry is
 * file-backed.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace RalbeVex.Public
{
    public static class AY_Data
    {
        //Can obtain from Resources
        private const string CATEGORY_APPCFG = "appcfg";

        //Default Resouce Can't be deleted and modified
        private const string CATEGORY_APPPARAMS = "appparams";
        /// <summary>
        /// Key of the Resources entry that appparams reads fall back to when the updated entry
        /// lacks a key or is empty.
        /// </summary>
        private const string CATEGORY_APPPARAMS_DEFAULT = "appparamsDefault";
        /// <summary>
        /// Key of the file-backed entry that receives every appparams write, so any key it holds
        /// overrides the default.
        /// </summary>
        private const string CATEGORY_APPPARAMS_UPDATED = "appparamsUpdated";

        /// <summary>
        /// Turns a category into the file path of a lazily created entry, e.g. "sys" becomes
        /// "/sys.jsn".
        /// </summary>
        private const string PATH_FORMAT = "/{0}.jsn";

        /// <summary>
        /// Category used by the debug commands; Init does not add it, so its first use creates a
        /// file-backed entry at "/sys.jsn".
        /// </summary>
        public static readonly string STR_SYS = "sys";

        /// <summary>
        /// One loaded category: its name, its source and its parsed JSON, which is the live node
        /// that all reads and writes use.
        /// </summary>
        class DataClass
        {
            public string category;
            //1 write_read_Sdcard
            public int dataType;
            /// <summary>
            /// A Resources path for dataType 0 or a file path for 1; writes go back to this path
            /// only for file-backed entries.
            /// </summary>
            public string filePath;
            /// <summary>
            /// Never null once the constructor ends: missing, empty or unparsable content leaves an
            /// empty object.
            /// </summary>
            public JSONNode jsonNode;

            public DataClass(string categoryV, int dataTypeV, string filePathV)
            {
                category = categoryV;
                dataType = dataTypeV;
                filePath = filePathV;

                // 0 loads from Resources and 1 from a file; any other value loads nothing and
                // falls through to the empty object below.
                if (dataType == 0)
                {
                    string json = AY_File.ReadFromResources(filePath);
                    // Missing or empty text is parsed as "{}" so the entry starts as an empty
                    // object.
                    if (string.IsNullOrEmpty(json))
                    {
                        json = "{}";
                    }
                    jsonNode = JSON.Parse(json);
                }
                else if (dataType == 1)
                {
                    string json = AY_File.ReadFromFile(filePath);
                    if (string.IsNullOrEmpty(json))
                    {
                        json = "{}";
                    }
                    jsonNode = JSON.Parse(json);
                }

                // Catches a parse that yields null and dataType values other than 0 and 1.
                if (jsonNode == null)
                {
                    jsonNode = JSON.Parse("{}");
                }
            }
        }

        /// <summary>
        /// Every known category by name, filled by Init, AddResourceCategory and the lazy branches
        /// of the getters and setters; no entry is ever removed.
        /// </summary>
        static Dictionary<string, DataClass> allDatas;

        /// <summary>
        /// Runs once before any member is first used, so the three fixed entries exist whenever the
        /// appparams branches index them.
        /// </summary>
        static AY_Data()
        {
            Init();
        }

        static void Init()
        {
            allDatas = new Dictionary<string, DataClass>();
            // The store target picks the files: for a target T the paths are Data/appcfg_T,
            // Data/appparams_T and /appparams_T.jsn.
            string target = AY_Utils.GetStoreTarget();
            string cfgPath = string.Format("Data/appcfg_{0}", target);
            string paramsPath = string.Format("Data/appparams_{0}", target);
            string readParamsPath = string.Format("/appparams_{0}.jsn", target);
            allDatas.Add(CATEGORY_APPCFG, new DataClass(CATEGORY_APPCFG, 0, cfgPath));
            allDatas.Add(CATEGORY_APPPARAMS_DEFAULT, new DataClass(CATEGORY_APPPARAMS_DEFAULT, 0, paramsPath));
            // Only the updated parameter entry is file-backed (type 1), so only its writes
            // persist; the two Resources entries are read only at load.
            allDatas.Add(CATEGORY_APPPARAMS_UPDATED, new DataClass(CATEGORY_APPPARAMS_UPDATED, 1, readParamsPath));
        }

        ///Add the new resouce category
        public static void AddResourceCategory(string category, string filePath)
        {
            // The first registration wins. A category that already exists, including one made as a
            // file entry by an earlier Get or Set, is kept and this call only logs, so resource
            // categories must be added before they are first read or written.
            if (allDatas.ContainsKey(category))
            {
                AY_Debug.LogError("AddResourceCategory already have category: " + category);
                return;
            }
            allDatas.Add(category, new DataClass(category, 0, filePath));
        }

        /// <summary>
        /// Returns a category's top-level keys. For appparams the updated entry's keys are used
        /// alone whenever it is non-empty: with updated {a} and default {a,b} the result is [a],
        /// not [a,b].
        /// </summary>
        public static string[] GetAllKeys(string category)
        {
            JSONNode temp = null;
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    if (allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.Count > 0)
                    {
                        temp = allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode;
                    }
                    else
                    {
                        temp = allDatas[CATEGORY_APPPARAMS_DEFAULT].jsonNode;
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        temp = allDatas[category].jsonNode;
                    }
                    else
                    {
                        // Unknown category: build a file-backed entry from "/<category>.jsn" and
                        // keep it, so later calls reuse the same node.
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        temp = dataCls.jsonNode;
                    }
                    break;
            }
            return temp.Keys.ToArray<string>();
        }

        /// <summary>
        /// Returns a fresh parse of the category's serialised JSON, so edits to the result do not
        /// reach the store until they are passed to SetJsonNode.
        /// </summary>
        public static JSONNode GetJsonNode(string category)
        {
            string tempStr = GetJsonString(category);
            if (string.IsNullOrEmpty(tempStr))
            {
                tempStr = "{}";
            }
            JSONNode ret = JSON.Parse(tempStr);
            if (ret == null)
            {
                ret = JSON.Parse("{}");
            }
            return ret;
        }

        /// <summary>
        /// Same as above for one key's value; when no text is found the result is an empty object.
        /// </summary>
        public static JSONNode GetJsonNode(string category, string key)
        {
            string tempStr = GetJsonString(category, key);
            if (string.IsNullOrEmpty(tempStr))
            {
                tempStr = "{}";
            }
            JSONNode ret = JSON.Parse(tempStr);
            if (ret == null)
            {
                ret = JSON.Parse("{}");
            }
            return ret;
        }

        /// <summary>
        /// Parses the stored string. A missing key or text that is not a whole number gives
        /// defaultValue, e.g. "42" gives 42 while "4.2" or "abc" gives the default.
        /// </summary>
        public static int GetInt(string category, string key, int defaultValue = 0)
        {
            string str = GetString(category, key, string.Empty);
            int temp;
            if (int.TryParse(str, out temp))
            {
                return temp;
            }
            return defaultValue;
        }

        /// <summary>
        /// Same pattern, with float.TryParse using the current culture.
        /// </summary>
        public static float GetFloat(string category, string key, float defaultValue = 0)
        {
            string str = GetString(category, key, string.Empty);
            float temp;
            if (float.TryParse(str, out temp))
            {
                return temp;
            }
            return defaultValue;
        }

        /// <summary>
        /// bool.TryParse accepts "True" or "false" in any letter case, which matches what SetBool
        /// stores; "1" or "yes" give the default.
        /// </summary>
        public static bool GetBool(string category, string key, bool defaultValue = false)
        {
            string str = GetString(category, key, string.Empty);
            bool temp;
            if (bool.TryParse(str, out temp))
            {
                return temp;
            }
            return defaultValue;
        }

        /// <summary>
        /// For appparams the updated entry is checked first and then the default, so a key in both
        /// returns the updated value. Other categories are read by name or created from their file
        /// first. A key found in no entry returns defaultValue.
        /// </summary>
        public static string GetString(string category, string key, string defaultValue = "")
        {
            string str = null;
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    // A lookup that compares equal to null counts as absent and moves on to the
                    // default entry.
                    if (allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode[key] != null)
                    {
                        str = allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode[key].Value;
                    }
                    else if (allDatas[CATEGORY_APPPARAMS_DEFAULT].jsonNode[key] != null)
                    {
                        str = allDatas[CATEGORY_APPPARAMS_DEFAULT].jsonNode[key].Value;
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        if (allDatas[category].jsonNode[key] != null)
                        {
                            str = allDatas[category].jsonNode[key].Value;
                        }
                    }
                    else
                    {
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        if (dataCls.jsonNode[key] != null)
                        {
                            str = dataCls.jsonNode[key].Value;
                        }
                    }
                    break;
            }
            // null here means no entry held the key.
            if (str == null)
            {
                str = defaultValue;
            }
            return str;
        }

        /// <summary>
        /// Numbers and bools are stored as their ToString text and read back by parsing it.
        /// </summary>
        public static void SetInt(string category, string key, int value, bool saveNow = true)
        {
            SetString(category, key, value.ToString(), saveNow);
        }

        public static void SetFloat(string category, string key, float value, bool saveNow = true)
        {
            SetString(category, key, value.ToString(), saveNow);
        }

        public static void SetBool(string category, string key, bool value, bool saveNow = true)
        {
            SetString(category, key, value.ToString(), saveNow);
        }

        /// <summary>
        /// Writes a key into the live node and, when saveNow is set, writes the whole node to its
        /// file. appparams writes touch only the updated entry. Resource (type 0) categories change
        /// in memory only and are never written to disk here.
        /// </summary>
        public static void SetString(string category, string key, string value, bool saveNow = true)
        {
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode[key] = value;
                    // With saveNow false several edits can share one write: the next saving call
                    // for this entry serialises the whole node, so it stores them all.
                    if (saveNow)
                    {
                        AY_File.WriteToFile(allDatas[CATEGORY_APPPARAMS_UPDATED].filePath, allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.ToString());
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        allDatas[category].jsonNode[key] = value;
                        if (saveNow && allDatas[category].dataType == 1)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    else
                    {
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        // Entries made here are always type 1, so this branch saves without
                        // checking dataType.
                        dataCls.jsonNode[key] = value;
                        if (saveNow)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Replaces a category's whole node with a copy of value, made by serialising and reparsing
        /// it, so later edits to value do not reach the store. A null value is ignored.
        /// </summary>
        public static void SetJsonNode(string category, JSONNode value, bool saveNow = true)
        {
            if (value == null)
            {
                return;
            }
            JSONNode tempValue = JSON.Parse(value.ToString());
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    // This replaces only the updated entry; if value is empty, reads fall back to
                    // the default entry for every key.
                    allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode = tempValue;
                    if (saveNow)
                    {
                        AY_File.WriteToFile(allDatas[CATEGORY_APPPARAMS_UPDATED].filePath, allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.ToString());
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        allDatas[category].jsonNode = tempValue;
                        if (saveNow && allDatas[category].dataType == 1)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    else
                    {
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        dataCls.jsonNode = tempValue;
                        if (saveNow)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The same copy-then-store for a single key, whose value may be an object or an array.
        /// </summary>
        public static void SetJsonNode(string category, string key, JSONNode value, bool saveNow = true)
        {
            if (value == null)
            {
                return;
            }
            JSONNode tempValue = JSON.Parse(value.ToString());
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode[key] = tempValue;
                    if (saveNow)
                    {
                        AY_File.WriteToFile(allDatas[CATEGORY_APPPARAMS_UPDATED].filePath, allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.ToString());
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        allDatas[category].jsonNode[key] = tempValue;
                        if (saveNow && allDatas[category].dataType == 1)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    else
                    {
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        dataCls.jsonNode[key] = tempValue;
                        if (saveNow)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes a key and saves as SetString does. For appparams only the updated entry loses
        /// the key, so a later read returns the default's value if it has one.
        /// </summary>
        public static void DeleteKey(string category, string key, bool saveNow = true)
        {
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.Remove(key);
                    if (saveNow)
                    {
                        AY_File.WriteToFile(allDatas[CATEGORY_APPPARAMS_UPDATED].filePath, allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.ToString());
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        allDatas[category].jsonNode.Remove(key);
                        if (saveNow && allDatas[category].dataType == 1)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    else
                    {
                        // Deleting from an unseen category still creates its entry and, with
                        // saveNow, writes its file.
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        allDatas[category].jsonNode.Remove(key);
                        if (saveNow)
                        {
                            AY_File.WriteToFile(allDatas[category].filePath, allDatas[category].jsonNode.ToString());
                        }
                    }
                    break;
            }
        }



        /// <summary>
        /// Serialises the whole node that reads would use; for appparams it picks the updated entry
        /// when non-empty, otherwise the default, as GetAllKeys does.
        /// </summary>
        static string GetJsonString(string category)
        {
            string str = null;
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    if (allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.Count > 0)
                    {
                        str = allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode.ToString();
                    }
                    else
                    {
                        str = allDatas[CATEGORY_APPPARAMS_DEFAULT].jsonNode.ToString();
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        str = allDatas[category].jsonNode.ToString();
                    }
                    else
                    {
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        str = dataCls.jsonNode.ToString();
                    }
                    break;
            }
            return str;
        }

        /// <summary>
        /// Serialises one key's value; for appparams the result is null when neither entry has the
        /// key, which GetJsonNode turns into an empty object.
        /// </summary>
        static string GetJsonString(string category, string key)
        {
            string str = null;
            switch (category)
            {
                case CATEGORY_APPPARAMS:
                    if (allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode[key] != null)
                    {
                        str = allDatas[CATEGORY_APPPARAMS_UPDATED].jsonNode[key].ToString();
                    }
                    else if (allDatas[CATEGORY_APPPARAMS_DEFAULT].jsonNode[key] != null)
                    {
                        str = allDatas[CATEGORY_APPPARAMS_DEFAULT].jsonNode[key].ToString();
                    }
                    break;
                default:
                    if (allDatas.ContainsKey(category))
                    {
                        str = allDatas[category].jsonNode[key].ToString();
                    }
                    else
                    {
                        string filePath = string.Format(PATH_FORMAT, category);
                        DataClass dataCls = new DataClass(category, 1, filePath);
                        allDatas.Add(dataCls.category, dataCls);
                        str = dataCls.jsonNode[key].ToString();
                    }
                    break;
            }
            return str;
        }
    }
}
