/*
 * Stores a top-ten leaderboard as an indented xml file under Unity's persistent data path and
 * reads it back, and builds scenarios from an English and a Spanish xml text asset in Resources.
 * Both readers load the whole text into an XmlDocument and then walk it forward with an
 * XmlNodeReader, acting as each named start or end node passes by, rather than querying the tree.
 * The small helpers test the current node's kind and name, and GetNodeData consumes a whole child
 * element at once. ParseScenarioXML runs the scenario reader once per language, merges the two by
 * scenario ID, and then hands each pair to ScenarioManager. Scenario parsing binds effects to
 * methods on the GameManager and Tutorial singletons, and it builds buttons through the
 * ScenarioManager singleton, so all three must exist before it runs.
 */
using Containers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads and writes the game's xml data: the leaderboard, which is saved to the game directory,
/// and the scenarios, which are read from the resources.
/// </summary>
public class XML
{
    // for store data that should be saved at end of session i.e. leaderboards
    private static string dataPath = Application.persistentDataPath;
    /// <summary>
    /// Base name only; both the writer and the reader append ".xml" to the same persistent data
    /// folder.
    /// </summary>
    private static string filename = "leaderboard";

    /// <summary>
    /// On a matching start element, XNode.ReadFrom reads the whole element and leaves the reader on
    /// the node after it, so the caller's next check already sees the following sibling. On any
    /// other node the ref argument keeps its earlier value.
    /// </summary>
    private static void GetNodeData(string nodeName, ref XElement element, XmlReader reader)
    {
        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(nodeName))
        {
            element = XNode.ReadFrom(reader) as XElement;
        }
    }

    /// <summary>
    /// Name matching is case-sensitive; an element written as an empty tag produces no end node and
    /// so never matches here.
    /// </summary>
    private static bool AtNodeEndpoint(string nodeName, XmlReader reader)
    {
        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(nodeName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test as in GetNodeData, but nothing is consumed, so the caller can react to a container
    /// element before reading into it.
    /// </summary>
    private static bool AtNodeStartpoint(string nodeName, XmlReader reader)
    {
        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(nodeName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only ranks 1 through 10 that are present as keys are written, in rank order, whatever the
    /// dictionary's own order. For example, keys 1, 3 and 12 give two Entry elements, ranked 1 and
    /// 3. A null dictionary still writes an empty Data root.
    /// </summary>
    public static void WriteToXML(Dictionary<int, LeaderboardEntryData> leaderboardEntries)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        // With CloseOutput set, disposing the writer also closes the underlying file stream.
        settings.CloseOutput = true;
        settings.IndentChars = "\t";

        // FileMode.Create replaces any earlier leaderboard, and FileShare.None blocks other opens
        // of the file until it is closed.
        FileStream filestream = File.Open(dataPath + "/" + filename + ".xml", FileMode.Create, FileAccess.Write, FileShare.None);
        using (XmlWriter writer = XmlWriter.Create(filestream, settings))
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("Data");

            if (leaderboardEntries != null)
            {
                for (int rank = 1; rank <= 10; rank++)
                {
                    if (leaderboardEntries.ContainsKey(rank))
                    {
                        LeaderboardEntryData entry = leaderboardEntries[rank];
                        writer.WriteStartElement("Entry");
                        writer.WriteElementString("Rank", rank.ToString());
                        writer.WriteElementString("Name", entry.name);
                        writer.WriteElementString("Earnings", entry.earnings.ToString());
                        // The enum is written by name, which CreateEntry parses back, ignoring
                        // case.
                        writer.WriteElementString("StarLevel", entry.starLevel.ToString());
                        writer.WriteEndElement();
                    }
                }
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        filestream.Close();
    }

    /// <summary>
    /// Entries come back in document order, each with the rank stored in the file, not its position
    /// in the list. A missing file yields the built-in default list, while any other load or parse
    /// error is passed on to the caller.
    /// </summary>
    public static List<LeaderboardEntryData> ParseXML()
    {
        string xmlPath = Application.persistentDataPath + "/" + filename + ".xml";
        XmlDocument xmlDocument = new XmlDocument();

        try
        {
            // When the leaderboard has never been saved, this throws FileNotFoundException, which
            // leads to the defaults below.
            XmlReader reader = XmlReader.Create(xmlPath);
            try
            {
                // If the load fails, the file reader is closed before the exception is rethrown,
                // so the file handle is not left open.
                xmlDocument.Load(reader);
            }
            catch
            {
                reader.Close();
                throw;
            }

            List<LeaderboardEntryData> leaderboardEntryDatas = new List<LeaderboardEntryData>();
            // The loaded document is walked from memory; the file reader stays open until the
            // close after this block.
            using (XmlReader xmlFileReader = new XmlNodeReader(xmlDocument))
            {
                try
                {
                    // This positions the reader on the root Data element, so the first Read below
                    // moves into its children.
                    xmlFileReader.MoveToContent();
                    while (xmlFileReader.Read())
                    {
                        if (xmlFileReader.NodeType == XmlNodeType.Element)
                        {
                            if (xmlFileReader.Name.Equals("Entry"))
                            {
                                XElement rankElement = null;
                                XElement nameElement = null;
                                XElement earningsElement = null;
                                XElement starLevelElement = null;

                                // This loop does not stop at the end of an Entry; it runs to the
                                // end of the document. Each later Entry is therefore handled here
                                // too, and the four variables are overwritten by that entry's
                                // children.
                                while (xmlFileReader.Read())
                                {
                                    xmlFileReader.MoveToContent();

                                    // getting from ElementString node
                                    GetNodeData("Rank", ref rankElement, xmlFileReader);
                                    GetNodeData("Name", ref nameElement, xmlFileReader);
                                    GetNodeData("Earnings", ref earningsElement, xmlFileReader);
                                    GetNodeData("StarLevel", ref starLevelElement, xmlFileReader);

                                    // CreateEntry needs all four children to have been read, so
                                    // each Entry is expected to contain Rank, Name, Earnings and
                                    // StarLevel.
                                    if (AtNodeEndpoint("Entry", xmlFileReader))
                                    {
                                        // at the end of an entry, add the entry parsed from the above nodes to the list
                                        LeaderboardEntryData data = CreateEntry(rankElement, nameElement, earningsElement, starLevelElement);
                                        leaderboardEntryDatas.Add(data);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Both readers are closed before the exception leaves; the finally block
                    // closes the node reader again on every path.
                    reader.Close();
                    xmlFileReader.Close();

                    throw e;
                }
                finally
                {
                    xmlFileReader.Close();
                }
            }

            reader.Close(); // got to make sure the file is accessible
            return leaderboardEntryDatas;
        }

        catch (FileNotFoundException)
        {
            // With no saved file, six built-in entries ranked 1 to 6 are returned, with earnings
            // falling from 2400 to 0. They are not written to disk here.
            List<LeaderboardEntryData> leaderboardEntryDatas = new List<LeaderboardEntryData>();
            leaderboardEntryDatas.Add(new LeaderboardEntryData(1, "Grace H.", 2400, StarLevel.SILVER));
            leaderboardEntryDatas.Add(new LeaderboardEntryData(2, "A. Turing", 2000, StarLevel.SILVER));
            leaderboardEntryDatas.Add(new LeaderboardEntryData(3, "Ada L.", 1600, StarLevel.SILVER));
            leaderboardEntryDatas.Add(new LeaderboardEntryData(4, "M. Minsky", 1200, StarLevel.BRONZE));
            leaderboardEntryDatas.Add(new LeaderboardEntryData(5, "D. Knuth", 256, StarLevel.BRONZE));
            leaderboardEntryDatas.Add(new LeaderboardEntryData(6, "Zero Cool", 0, StarLevel.NULL));

            return leaderboardEntryDatas;
        }
    }

    private static LeaderboardEntryData CreateEntry(XElement rank, XElement name, 
        XElement earnings, XElement starLevel)
    {
        // XmlConvert reads invariant xml integers and throws FormatException on other text.
        // Enum.Parse ignores case, so "silver" gives StarLevel.SILVER, and it throws on an unknown
        // name.
        int rankInt = XmlConvert.ToInt32(rank.Value);
        string nameStr = name.Value;
        int earningsInt = XmlConvert.ToInt32(earnings.Value);
        StarLevel starLevelEnum = (StarLevel) Enum.Parse(typeof(StarLevel), starLevel.Value, true);

        return new LeaderboardEntryData(rankInt, nameStr, earningsInt, starLevelEnum);
    }

    /// <summary>
    /// Scenario elements are read as a flat stream of events in this order: ID, Title, then Page
    /// elements, then for each Button a ButtonText, an Effects container of Effect elements holding
    /// EffectType and EffectValue, and optional ResponseText and ResponseButtonText. A missing
    /// resource returns without touching data, which leaves that language's fields null.
    /// </summary>
    private static void ReadScenarioXML(Dictionary<int, ScenarioXMLData> data, bool isSpanish)
    {
        string fileName;
        if (isSpanish)
        {
            fileName = "scenariosSpanish";
        }
        else
        {
            fileName = "scenarios";
        }

        TextAsset xmlRawFile = (TextAsset)Resources.Load("Data/" + fileName, typeof(TextAsset));

        if (xmlRawFile == null)
        {
            return;
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(xmlRawFile.text);

        using (XmlReader xmlFileReader = new XmlNodeReader(xmlDocument))
        {
            try
            {
                xmlFileReader.MoveToContent();
                while (xmlFileReader.Read())
                {
                    if (AtNodeStartpoint("Scenario", xmlFileReader))
                    {
                        XElement element_id = null;
                        XElement element_title = null;
                        XElement element_page = null;
                        XElement element_effectType = null;
                        XElement element_effectValue = null;
                        XElement element_buttonText = null;
                        XElement element_responseText = null;
                        XElement element_responseButtonText = null;
                        
                        List<string> entries = new List<string>(); // the text pages of the scenario

                        Dictionary<string, Dictionary<Action<int>, int>> effectsByButtonText = new Dictionary<string, Dictionary<Action<int>, int>>();
                        ScenarioButtonResponse buttonResponse;

                        Dictionary<string, ScenarioButtonResponse> responsesByButtonText = null;

                        // Like the leaderboard reader, this inner loop runs to the end of the
                        // document. Each later Scenario start is caught just below and resets all
                        // per-scenario state.
                        while (xmlFileReader.Read())
                        {
                            xmlFileReader.MoveToContent();

                            if (AtNodeStartpoint("Scenario", xmlFileReader))
                            {
                                entries = new List<string>();
                                effectsByButtonText = new Dictionary<string, Dictionary<Action<int>, int>>();

                                buttonResponse = null;
                                responsesByButtonText = null;

                                element_id = null;
                                element_title = null;
                                element_page = null;
                                element_effectType = null;
                                element_effectValue = null;
                                element_buttonText = null;
                                element_responseText = null;
                                element_responseButtonText = null;
                            }

                            GetNodeData("ID", ref element_id, xmlFileReader);
                            GetNodeData("Title", ref element_title, xmlFileReader);

                            // collect all "Page" nodes
                            while (AtNodeStartpoint("Page", xmlFileReader))
                            {
                                // Reading a Page moves the reader to the next node, so a run of
                                // consecutive Page elements is collected in document order in one
                                // pass.
                                GetNodeData("Page", ref element_page, xmlFileReader);
                                entries.Add(element_page.Value);
                            }

                            GetNodeData("ButtonText", ref element_buttonText, xmlFileReader);
                            if (AtNodeStartpoint("Effects", xmlFileReader))
                            {
                                // ButtonText must come before its Effects element, which keys the
                                // effect table by that text. A button with no Effects element gets
                                // no entry, and a repeated button text in one scenario makes Add
                                // throw.
                                effectsByButtonText.Add(element_buttonText.Value, new Dictionary<Action<int>, int>());
                            }

                            GetNodeData("EffectType", ref element_effectType, xmlFileReader);
                            GetNodeData("EffectValue", ref element_effectValue, xmlFileReader);

                            if (AtNodeEndpoint("Effect", xmlFileReader))
                            {
                                // Unknown effect names give null, and the effect is skipped
                                // without its value being parsed.
                                Action<int> action = GetActionType(element_effectType.Value);
                                if(action != null)
                                {
                                    int effectValue = XmlConvert.ToInt32(element_effectValue.Value);
                                    // Delegates bound to the same instance and method compare
                                    // equal, so each effect type may appear only once per button,
                                    // or Add throws. The value becomes the delegate's argument;
                                    // for InitializePhase it is the phase index.
                                    effectsByButtonText[element_buttonText.Value].Add(action, effectValue);
                                }
                            }

                            GetNodeData("ResponseText", ref element_responseText, xmlFileReader);
                            GetNodeData("ResponseButtonText", ref element_responseButtonText, xmlFileReader);

                            // ResponseText is cleared at each button's end, so a button with no
                            // ResponseText of its own has no response.
                            if (AtNodeEndpoint("Button", xmlFileReader))
                            {
                                string responseText = null;
                                string responseButtonText = null;
                                
                                if (element_responseText != null)
                                {
                                    responseText = element_responseText.Value;
                                }

                                if (element_responseButtonText != null)
                                {
                                    responseButtonText = element_responseButtonText.Value;
                                }

                                if (responseText != null)
                                {
                                    // The response reuses the scenario's title, so Title must be
                                    // read before the first Button ends. The response button text
                                    // may be null.
                                    buttonResponse = new ScenarioButtonResponse(element_title.Value, "", responseText, responseButtonText);
                                    if (responsesByButtonText == null)
                                    {
                                        responsesByButtonText = new Dictionary<string, ScenarioButtonResponse>();
                                    }
                                    responsesByButtonText.Add(element_buttonText.Value, buttonResponse);
                                }

                                element_responseText = null;
                                element_responseButtonText = null;
                            }

                            if (AtNodeEndpoint("Scenario", xmlFileReader))
                            {
                                // The English pass creates the record for each ID and the Spanish
                                // pass fills in the same record. An ID found in only one file
                                // keeps null fields for the other language, and a repeated ID in
                                // one file overwrites that language's data.
                                int id = XmlConvert.ToInt32(element_id.Value);

                                ScenarioXMLData scenarioData;

                                if (!data.ContainsKey(id))
                                {
                                    data.Add(id, new ScenarioXMLData());
                                }

                                scenarioData = data[id];

                                // responsesByButtonText is still null here when no button in the
                                // scenario had a ResponseText.
                                List<ScenarioButton> buttons = ScenarioManager.instance.CreateScenarioButtons(effectsByButtonText, responsesByButtonText);

                                if (isSpanish)
                                {
                                    scenarioData.SetSpanishData(element_title.Value, entries, buttons);
                                }
                                else
                                {
                                    scenarioData.SetEnglishData(element_title.Value, entries, buttons);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                xmlFileReader.Close();
            }
        }
    }

    /// <summary>
    /// Takes all the data from the entries (stored as KeyValuePairs within
    /// a Dictionary) and converts them into a Dictionary of Scenarios, with
    /// the Key as the integer value.
    /// </summary>
    /// <returns>Returns a Dictionary of type Scenario. Index is identical to the
    /// Key found as the integer value in XML.</returns>
    public static Dictionary<int, Scenario> ParseScenarioXML()
    {
        Dictionary<int, Scenario> parsedScenarioData = new Dictionary<int, Scenario>();
        // ScenarioXMLData records collect both languages per ID before any Scenario is built, so
        // each scenario receives its English and Spanish text together.
        Dictionary<int, ScenarioXMLData> scenarioData = new Dictionary<int, ScenarioXMLData>();

        // Read Dictionaries
        ReadScenarioXML(scenarioData, false);

        ReadScenarioXML(scenarioData, true);

        // One Scenario is made for every ID seen in either file, keyed by that same ID.
        foreach (int id in scenarioData.Keys)
        {
            ScenarioXMLData data = scenarioData[id];

            Scenario scenario = ScenarioManager.instance.CreateScenario(data.titleEnglish,
                data.entriesEnglish, data.buttonsEnglish, data.titleSpanish, data.entriesSpanish,
                data.buttonsSpanish);

            parsedScenarioData.Add(id, scenario);
        }

        return parsedScenarioData;
    }

    /// <summary>
    /// Names are matched exactly and case-sensitively. Each delegate is bound to the singleton
    /// present at parse time, and building one throws if that singleton has not been set.
    /// </summary>
    private static Action<int> GetActionType(string action)
    {
        if (action.Equals("ModifyPlayerBalance"))
        {
            return GameManager.instance.ModifyPlayerBalance;
        }
        else if (action.Equals("InitializePhase"))
        {
            return Tutorial.instance.InitializePhase;
        }
        else if (action.Equals("ModifyCycles"))
        {
            return GameManager.instance.ModifyBonusCycles;
        }
        else if (action.Equals("ModifyPlayerBalanceBasedOnSniffers"))
        {
            return GameManager.instance.ModifyPlayerBalanceBasedOnSniffers;
        }
        else if (action.Equals("ModifyPlayerBalanceBasedOnDesktops"))
        {
            return GameManager.instance.ModifyPlayerBalanceBasedOnDesktops;
        }
        else if (action.Equals("ModifyPlayerBalanceBasedOnLaptops"))
        {
            return GameManager.instance.ModifyPlayerBalanceBasedOnLaptops;
        }
        else if (action.Equals("ModifyPlayerBalanceBasedOnAntivirus"))
        {
            return GameManager.instance.ModifyPlayerBalanceBasedOnAntivirus;
        }
        else if (action.Equals("ModifyPlayerBalanceBasedOnAdblock"))
        {
            return GameManager.instance.ModifyPlayerBalanceBasedOnAdblock;
        }
        else if (action.Equals("ModifyPlayerBalanceBasedOnTaps"))
        {
            return GameManager.instance.ModifyPlayerBalanceBasedOnTaps;
        }

        return null;
    }
}

/// <summary>
/// Collects one scenario's title, page texts and buttons for each language. Each setter stores the
/// lists it is given, and each scenario is read into lists of its own.
/// </summary>
public class ScenarioXMLData
{
    public string titleEnglish;
    public string titleSpanish;
    public List<string> entriesEnglish;
    public List<string> entriesSpanish;
    public List<ScenarioButton> buttonsEnglish;
    public List<ScenarioButton> buttonsSpanish;

    public void SetEnglishData(string title, List<string> entries, List<ScenarioButton> buttons)
    {
        titleEnglish = title;
        entriesEnglish = entries;
        buttonsEnglish = buttons;
    }

    public void SetSpanishData(string title, List<string> entries, List<ScenarioButton> buttons)
    {
        titleSpanish = title;
        entriesSpanish = entries;
        buttonsSpanish = buttons;
    }
}
