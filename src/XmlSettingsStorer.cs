/*
 * Keeps three settings in one XML file: the full names of files opened in the previous session,
 * the last folder used and a debug flag. saveSettings rebuilds the whole document on every call.
 * It writes the root SPECTR-3 element with an optional DEBUG attribute, then EARLIER_OPENED with
 * numbered OPENED children, then LAST_FOLDER. Each load method opens and parses the file on its
 * own. A missing file, a parse error or an unexpected layout yields an empty list, an empty string
 * or false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Файл, сохраняющий настройки в xml-формате.
/// </summary>
public class XmlSettingsStorer
{
    private const string LAST_OPEN_FOLDER = "LAST_FOLDER";
    private const string ROOT_ELEMENT_NAME = "SPECTR-3";
    private const string DEBUG_ATTR = "DEBUG";
    private const string FILE_NAME_ELEMENT = "OPENED";
    private const string EARLIER_OPENED_ELEMENT = "EARLIER_OPENED";

    /// <summary>
    /// Файл хранения настроек.
    /// </summary>
    private string m_strConfigFile;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="strFileName">Имя файла хранения настроек.</param>
    public XmlSettingsStorer(string strFileName)
    {
        // Only the path is stored; each save or load call opens the file anew.
        m_strConfigFile = strFileName;
    }

    /// <summary>
    /// Сохранить настройки.
    /// </summary>
    /// <param name="enumFileNames">Полные имена файлов, открытых в предыдущий сеанс.</param>
    /// <param name="strLastFolder">Последний открытый каталог при работе с анализатором.</param>
    /// <param name="bDebug">Включен ли режим отладки.</param>
    public void saveSettings(IEnumerator<string> enumFileNames, string strLastFolder, bool bDebug)
    {
        // Output is indented, with each attribute on its own line.
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineOnAttributes = true;

        XmlWriter writer = null;
        try
        {
            // XmlWriter.Create replaces an existing file. Exceptions from creating, building or
            // saving reach the caller, and only a failing Close is swallowed.
            writer = XmlWriter.Create(m_strConfigFile, settings);

            XmlDocument document = new XmlDocument();

            XmlElement rootElement = document.CreateElement(ROOT_ELEMENT_NAME);
            // The attribute is written only when debug is on, and loadDebugAttribute reads its
            // absence as false; "TRUE" parses as true because bool.Parse ignores case.
            if (bDebug) rootElement.SetAttribute(DEBUG_ATTR, "TRUE");
            document.AppendChild(rootElement);

            //Сохранить имена файлов
            saveFilesNamesToXml(document, rootElement, enumFileNames);
            //Сохранить последний каталог
            saveLastFolderToXml(document, rootElement, strLastFolder);

            document.Save(writer);
        }
        finally
        {
            if (writer != null)
            {
                try
                {
                    writer.Close();
                }
                catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// Сохранить элемент, содержащий последний открываемый каталог
    /// </summary>
    /// <param name="document">XML-документ</param>
    /// <param name="rootElement">Корневой элемент</param>
    /// <param name="strLastFolder">Последний открываемый каталог</param>
    private void saveLastFolderToXml(XmlDocument document, XmlElement rootElement, string strLastFolder)
    {
        XmlElement lastFolderElem = document.CreateElement(LAST_OPEN_FOLDER);
        lastFolderElem.InnerText = strLastFolder;
        rootElement.AppendChild(lastFolderElem);
    }

    /// <summary>
    /// Сохранить открытые ранее файлы в XML-документ.
    /// </summary>
    /// <param name="document">XML-документ.</param>
    /// <param name="rootElement">Корневой элемент XML-документа.</param>
    /// <param name="enumFileNames">Перечисление полных имен файлов.</param>
    private void saveFilesNamesToXml(XmlDocument document, XmlElement rootElement, IEnumerator<string> enumFileNames)
    {
        // saveSettings calls this before saveLastFolderToXml, so EARLIER_OPENED becomes the first
        // child of the root, which is the only position loadFileNamesFromXml accepts.
        XmlElement openedRootElem = document.CreateElement(EARLIER_OPENED_ELEMENT);
        rootElement.AppendChild(openedRootElem);

        // Reset rewinds the enumerator, so one the caller has partly consumed is still written
        // from its first name.
        enumFileNames.Reset();
        XmlElement openedElement;
        int i = 1;
        while (enumFileNames.MoveNext())
        {
            // Names are numbered from 1, so three files give OPENED1, OPENED2 and OPENED3; loading
            // matches only the OPENED prefix and keeps document order.
            openedElement = document.CreateElement(FILE_NAME_ELEMENT + i.ToString());
            openedElement.InnerText = enumFileNames.Current;
            openedRootElem.AppendChild(openedElement);
            i++;
        }
    }

    /// <summary>
    /// Загрузить имена файлов, открытых в прошлый раз.
    /// </summary>
    public IEnumerator<string> loadEarlierFilesOpened()
    {
        List<string> listFilesEarlierOpened = new List<string>();
        // A missing file, a read or parse exception and a layout mismatch all end in an empty
        // enumerator, so the caller never gets null.
        if (File.Exists(m_strConfigFile))
        {
            FileStream fs = null;
            IEnumerator<string> enumFilesNames = null;
            try
            {
                fs = new FileStream(m_strConfigFile, FileMode.Open, FileAccess.Read);

                enumFilesNames = loadFileNamesFromXml(fs);
            }
            catch (Exception) { }
            finally
            {
                if (fs != null)
                {
                    try
                    {
                        fs.Close();
                    }
                    catch (Exception) { }
                }
            }

            if (enumFilesNames == null)
            {
                enumFilesNames = listFilesEarlierOpened.GetEnumerator();
            }
            return enumFilesNames;
        }
        else
        {
            return listFilesEarlierOpened.GetEnumerator();
        }
    }

    private IEnumerator<string>  loadFileNamesFromXml(FileStream fs)
    {
        XmlDocument document = new XmlDocument();
        // With no resolver, external DTDs or entities referenced by the file are not fetched
        // during loading.
        document.XmlResolver = null;
        document.Load(fs);

        XmlElement rootElement = document.DocumentElement;

        // A different root name returns null, which loadEarlierFilesOpened turns into an empty
        // enumerator.
        if (ROOT_ELEMENT_NAME != rootElement.Name) return null;

        XmlNodeList rootChildren = rootElement.ChildNodes;
        int count = rootChildren.Count;
        if (count < 1) return null;

        // Only the first child of the root is examined; if EARLIER_OPENED sits anywhere else, the
        // list is treated as absent.
        XmlNode earlierOpenedRootNode = rootChildren[0];
        if (EARLIER_OPENED_ELEMENT != earlierOpenedRootNode.Name) return null;

        rootChildren = earlierOpenedRootNode.ChildNodes;
        count = rootChildren.Count;

        List<string> lsFileNames = new List<string>();
        for (int i = 0; i < count; i++)
        {
            earlierOpenedRootNode = rootChildren[i];
            if (earlierOpenedRootNode.Name.StartsWith(FILE_NAME_ELEMENT))
            {
                // For example, OPENED1 = a.dat and OPENED2 = b.dat give the sequence a.dat, b.dat.
                lsFileNames.Add(earlierOpenedRootNode.InnerText);
            }
        }

        return lsFileNames.GetEnumerator();
    }

    /// <summary>
    /// Загрузить последний открываемый каталог
    /// </summary>
    /// <returns>Последний открываемый каталог</returns>
    public string loadLastFolder()
    {
        string strLastFolder = "";
        if (File.Exists(m_strConfigFile))
        {
            FileStream fs = null;

            try
            {
                fs = new FileStream(m_strConfigFile, FileMode.Open, FileAccess.Read);

                strLastFolder = loadLastFolderFromXml(fs);
            }
            catch (Exception) { }
            finally
            {
                if (fs != null)
                {
                    try
                    {
                        fs.Close();
                    }
                    catch (Exception) { }
                }
            }
        }
        return strLastFolder;
    }

    private string loadLastFolderFromXml(FileStream fs)
    {
        string strLastFolder = "";

        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.Load(fs);

        XmlElement rootElement = document.DocumentElement;

        if (ROOT_ELEMENT_NAME != rootElement.Name) return strLastFolder;

        XmlNodeList rootChildren = rootElement.ChildNodes;
        int count = rootChildren.Count;
        if (count < 1) return strLastFolder;

        // Unlike the file list, LAST_FOLDER is found at any position among the root's children,
        // and the first match wins.
        foreach (XmlNode node in rootChildren)
        {
            if (LAST_OPEN_FOLDER == node.Name)
            {
                strLastFolder = node.InnerText;
                break;
            }
        }

        return strLastFolder;
    }

    /// <summary>
    /// Загрузить значение атрибута отладки.
    /// </summary>
    /// <returns>Включен ли режим отладки.</returns>
    public bool loadDebugAttribute()
    {
        bool bDebugAttr = false;
        // Without the file, debug stays off.
        if (File.Exists(m_strConfigFile))
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(m_strConfigFile, FileMode.Open, FileAccess.Read);

                bDebugAttr = loadDebugAttrFromXml(fs);
            }
            catch (Exception) { }
            finally
            {
                if (fs != null)
                {
                    try
                    {
                        fs.Close();
                    }
                    catch (Exception) { }
                }
            }
        }
        return bDebugAttr;
    }

    private bool loadDebugAttrFromXml(FileStream fs)
    {
        bool bDebugAttr = false;

        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.Load(fs);

        XmlElement rootElement = document.DocumentElement;

        if (ROOT_ELEMENT_NAME != rootElement.Name) return bDebugAttr;

        //Загружаем атрибуты
        if (rootElement.HasAttribute(DEBUG_ATTR))
        {
            string strDebugAttrValue = rootElement.GetAttribute(DEBUG_ATTR);

            try
            {
                // Any value bool.Parse rejects, such as "1" or "yes", counts as false.
                bDebugAttr = bool.Parse(strDebugAttrValue);
            }
            catch (Exception)
            {
                bDebugAttr = false;
            }
        }

        return bDebugAttr;
    }
}
