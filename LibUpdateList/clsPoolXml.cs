/*
 * Reads three XML catalogs (drivers, software and updates) from fixed file paths and answers
 * lookups against them through one shared instance that is created on first use. GetPoolList turns
 * each loaded document into a cached sequence of LIST elements. CreatePoolList flattens those into
 * cached PoolData items, one per entry that yields a name for the current OS, and stamps each item
 * with the SYSNAME of its LIST. The public lookups filter these items by model name against the
 * comma-separated SYSNAME and by type or detect text, and CheckHWKEY further narrows drivers by
 * hardware-id prefix matching. Refresh reloads the documents and drops the derived caches, while
 * Reset discards the shared instance so that the next Instance access starts over.
 */
namespace LibUpdateList
{
    using LibGlobal;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class clsPoolXml
    {
        /// <summary>
        /// Version strings are cached per type once read. string.Empty means the version has not
        /// been read yet, so an empty VER attribute is read again on every call.
        /// </summary>
        private string driverPoolVersion = string.Empty;
        /// <summary>
        /// For each type the code keeps three layers: the loaded document, the LIST element
        /// sequence taken from it, and the flattened item list. Each layer is built lazily from the
        /// one before it and stays null until it is first needed.
        /// </summary>
        private XDocument DriverPoolXml;
        private IEnumerable<XElement> DriverPoolList;
        private List<clsEnum.PoolData> driverItems;
        /// <summary>
        /// Backs the Instance property; Reset sets it back to null.
        /// </summary>
        private static clsPoolXml instance;
        private string noticePoolVersion = string.Empty;
        private IEnumerable<XElement> NoticePoolList;
        private string softwarePoolVersion = string.Empty;
        private XDocument SoftwarePoolXml;
        private IEnumerable<XElement> SoftwarePoolList;
        private List<clsEnum.PoolData> softwareItems;
        private string updatePoolVersion = string.Empty;
        private XDocument UpdatePoolXml;
        private IEnumerable<XElement> UpdatePoolList;
        private List<clsEnum.PoolData> updateItems;

        /// <summary>
        /// All three catalogs are loaded in order; a missing one stays null and the others are
        /// still loaded. Any other load error is only logged.
        /// </summary>
        private clsPoolXml()
        {
            try
            {
                // All three loads share one try block, so if one load throws, the documents that
                // come after it in this order are left null.
                this.DriverPoolXml = this.IsFileExists(clsGlobal.FILE_POOL_DRIVER) ? XDocument.Load(clsGlobal.FILE_POOL_DRIVER) : null;
                this.SoftwarePoolXml = this.IsFileExists(clsGlobal.FILE_POOL_SOFTWARE) ? XDocument.Load(clsGlobal.FILE_POOL_SOFTWARE) : null;
                this.UpdatePoolXml = this.IsFileExists(clsGlobal.FILE_POOL_UPDATE) ? XDocument.Load(clsGlobal.FILE_POOL_UPDATE) : null;
            }
            catch (Exception exception)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "clsPoolXml Exception : " + exception.ToString());
            }
        }

        /// <summary>
        /// Passes an empty hardware-id string. For drivers, CheckHWKEY treats the empty id as a
        /// prefix of every hardware id, so any driver matching model and type counts. Software and
        /// update lookups do not use it.
        /// </summary>
        public bool CheckAddType(clsEnum.PoolType poolType, string modelName, string typeName)
        {
            return this.CheckAddType(poolType, modelName, typeName, "");
        }

        public bool CheckAddType(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            clsEnum.PoolData selectedItem = this.GetSelectedItem(poolType, modelName, typeName, typevds);
            // GetSelectedItem returns an empty PoolData when nothing matches, so a non-empty Name
            // is the only sign that an item was found.
            return ((selectedItem.Name != null) && (selectedItem.Name != ""));
        }

        /// <summary>
        /// Returns true when one id is a prefix of the other, after doubled backslashes are
        /// collapsed to single ones and subHwid is trimmed. Example: strHwid "A\B" and subHwid
        /// "A\\B\C " become "A\B" and "A\B\C"; the longer trimmed subHwid starts with "A\B", so the
        /// result is true. An empty subHwid matches any strHwid. A null argument throws inside the
        /// try and yields false.
        /// </summary>
        public bool CheckHWKEY(string strHwid, string subHwid)
        {
            try
            {
                subHwid = subHwid.Replace(@"\\", @"\");
                strHwid = strHwid.Replace(@"\\", @"\");
                // There are three cases by trimmed length. If one side is longer, it is cut to the
                // shorter length and compared; if the lengths are equal, the whole strings are
                // compared. strHwid itself is trimmed only in the branch where subHwid is shorter.
                if (subHwid.Trim().Length > strHwid.Length)
                {
                    string subPrefix = subHwid.Trim().Substring(0, strHwid.Length);
                    if (strHwid == subPrefix)
                    {
                        return true;
                    }
                }
                else if (subHwid.Trim().Length < strHwid.Length)
                {
                    string strPrefix = strHwid.Trim().Substring(0, subHwid.Trim().Length);
                    if (subHwid.Trim() == strPrefix)
                    {
                        return true;
                    }
                }
                else if (strHwid == subHwid.Trim())
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Uses an exact, case-sensitive ordinal comparison against each entry as split. Entries
        /// are not trimmed, so SYSNAME "A, B" holds " B" and model "B" does not match it. A null
        /// value matches nothing.
        /// </summary>
        private bool CheckStringToList(string value, string[] list)
        {
            foreach (string str in list)
            {
                if (str.Equals(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills the cached item list for one type from the cached LIST elements. Entries whose
        /// GetPoolData result has no Name are left out, including entries for which no OS element
        /// could be chosen. A missing catalog leaves an empty but non-null list. Each LIST must
        /// carry a SYSNAME attribute; if one lacks it, the exception escapes to the caller.
        /// </summary>
        private void CreatePoolList(clsEnum.PoolType type)
        {
            if (clsEnum.PoolType.DRIVER == type)
            {
                this.driverItems = new List<clsEnum.PoolData>();
                // GetPoolList returns null when the catalog file is missing, which gives an empty
                // list.
                foreach (XElement list in this.GetPoolList(clsEnum.PoolType.DRIVER) ?? Enumerable.Empty<XElement>())
                {
                    // Descendants finds entries named DRIVER, SOFTWARE or UPDATE at any depth
                    // under the LIST, not only its direct children.
                    foreach (XElement entry in list.Descendants(GetStrType(clsEnum.PoolType.DRIVER)))
                    {
                        clsEnum.PoolData poolData = this.GetPoolData(entry);
                        if ((poolData.Name != null) && (poolData.Name != ""))
                        {
                            // Copying the whole comma-separated SYSNAME onto each item lets later
                            // lookups filter by model without going back to the XML.
                            poolData.SYSNAME = list.Attribute("SYSNAME").Value;
                            this.driverItems.Add(poolData);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.SOFTWARE == type)
            {
                this.softwareItems = new List<clsEnum.PoolData>();
                foreach (XElement list in this.GetPoolList(clsEnum.PoolType.SOFTWARE) ?? Enumerable.Empty<XElement>())
                {
                    foreach (XElement entry in list.Descendants(GetStrType(clsEnum.PoolType.SOFTWARE)))
                    {
                        clsEnum.PoolData poolData = this.GetPoolData(entry);
                        if ((poolData.Name != null) && (poolData.Name != ""))
                        {
                            poolData.SYSNAME = list.Attribute("SYSNAME").Value;
                            this.softwareItems.Add(poolData);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.UPDATE == type)
            {
                this.updateItems = new List<clsEnum.PoolData>();
                foreach (XElement list in this.GetPoolList(clsEnum.PoolType.UPDATE) ?? Enumerable.Empty<XElement>())
                {
                    foreach (XElement entry in list.Descendants(GetStrType(clsEnum.PoolType.UPDATE)))
                    {
                        clsEnum.PoolData poolData = this.GetPoolData(entry);
                        if ((poolData.Name != null) && (poolData.Name != ""))
                        {
                            poolData.SYSNAME = list.Attribute("SYSNAME").Value;
                            this.updateItems.Add(poolData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the exact attribute value "1" reads as true. A missing element or attribute,
        /// "true", or " 1" all give false.
        /// </summary>
        private bool GetBoolValue(XElement element, string attribute)
        {
            try
            {
                if ((element == null) || (element.Attribute(attribute) == null))
                {
                    return false;
                }
                if (element.Attribute(attribute).Value == "1")
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// element.Value joins the text of all descendant nodes, so an element with children
        /// returns their text concatenated.
        /// </summary>
        private string GetInnerText(XElement element)
        {
            try
            {
                if (element == null)
                {
                    return "";
                }
                return element.Value;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Turns one catalog entry into PoolData using the child element that matches the current
        /// OS. If a required part is missing, the exception is caught and logged, and the result is
        /// an empty PoolData that callers treat as no item.
        /// </summary>
        private clsEnum.PoolData GetPoolData(XElement item)
        {
            try
            {
                if (item == null)
                {
                    return new clsEnum.PoolData();
                }
                string name = "";
                // clsGlobal.OS is split on '-'. The first segment selects the Windows family, the
                // third selects the bitness, and the second is not read. For example, "W10-x-64"
                // gives OS_W1064 and "W7-x-32" gives OS_W7. An OS string with fewer than three
                // segments throws and is caught below.
                string[] osParts = clsGlobal.OS.Split(new char[] { '-' });
                if ((osParts[0] == "W10") && (osParts[2] == "64"))
                {
                    name = "OS_W1064";
                }
                else if ((osParts[0] == "W10") && (osParts[2] == "32"))
                {
                    name = "OS_W10";
                }
                else if ((osParts[0] == "W8") && (osParts[2] == "64"))
                {
                    name = "OS_W864";
                }
                else if ((osParts[0] == "W8") && (osParts[2] == "32"))
                {
                    name = "OS_W8";
                }
                else if ((osParts[0] == "W81") && (osParts[2] == "64"))
                {
                    name = "OS_W8164";
                }
                else if ((osParts[0] == "W81") && (osParts[2] == "32"))
                {
                    name = "OS_W81";
                }
                else if ((osParts[0] == "W7") && (osParts[2] == "64"))
                {
                    name = "OS_W764";
                }
                else if ((osParts[0] == "W7") && (osParts[2] == "32"))
                {
                    name = "OS_W7";
                }
                // An OS outside these eight pairs yields an empty PoolData, so no entry in any
                // catalog survives the Name filter.
                if (name == "")
                {
                    return new clsEnum.PoolData();
                }
                List<string> list = new List<string>();
                // DETECTS must exist. HwIdList takes every DETECT under it, while Detect takes
                // only the first direct DETECT child, and that is what software and update lookups
                // compare against.
                foreach (XElement detect in item.Element("DETECTS").Descendants("DETECT"))
                {
                    list.Add(detect.Value);
                }
                // If the entry has no element for this OS, osElement is null and the first access
                // through it throws, so the entry is dropped.
                XElement osElement = item.Element(name);
                // NAME, DESC and TYPE are read from the entry itself; everything else comes from
                // the OS element. Time_Len defaults to "0" and Seq to "99" when their SETUP
                // attribute is absent or empty. SetupInf and FilePath both hold the SETUP text.
                return new clsEnum.PoolData
                {
                    Name = this.GetInnerText(item.Element("NAME")),
                    DESC = this.GetInnerText(item.Element("DESC")),
                    Type = this.GetInnerText(item.Element("TYPE")),
                    Detect = item.Element("DETECTS").Element("DETECT").Value,
                    Setup_Type = this.GetInnerText(osElement.Element("SETUP_TYPE")),
                    SetupInf = this.GetInnerText(osElement.Element("SETUP")),
                    Find = this.GetValue(osElement.Element("SETUP"), "FIND"),
                    Model_Name = this.GetInnerText(osElement.Element("MODEL_NAME")),
                    SetupName = this.GetInnerText(osElement.Element("SETUP_MODEL")),
                    Silent = this.GetValue(osElement.Element("SETUP"), "SILENT"),
                    Silent_Par = this.GetValue(osElement.Element("SETUP"), "SILENT_PAR"),
                    Time_Len = (this.GetValue(osElement.Element("SETUP"), "TIME_LEN") == "") ? "0" : this.GetValue(osElement.Element("SETUP"), "TIME_LEN"),
                    Silent_UpPar = this.GetValue(osElement.Element("SETUP"), "SILENT_UPPAR"),
                    Seq = (this.GetValue(osElement.Element("SETUP"), "SEQ") == "") ? "99" : this.GetValue(osElement.Element("SETUP"), "SEQ"),
                    FilePath = this.GetInnerText(osElement.Element("SETUP")),
                    Setup_Par = this.GetValue(osElement.Element("SETUP"), "PAR"),
                    ReBoot = clsConverter.UPRebootConverter(this.GetValue(osElement.Element("SETUP"), "REBOOT")),
                    Ver = this.GetInnerText(osElement.Element("VER")),
                    Install_Con = this.GetValue(osElement.Element("INSTALL_SW"), "CON"),
                    Install_Str = this.GetValue(osElement.Element("INSTALL_SW"), "STR"),
                    Install_Value = this.GetValue(osElement.Element("INSTALL_SW"), "VALUE"),
                    Install_Check = this.GetValue(osElement.Element("INSTALL_SW"), "INSTALL_CHECK"),
                    HwIdList = list
                };
            }
            catch (Exception exception)
            {
                // Logs the error and falls through to the empty PoolData below.
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "GetPoolData : " + exception);
            }
            return new clsEnum.PoolData();
        }

        /// <summary>
        /// Public entry point to the cached single-item lookup; it returns an empty PoolData when
        /// nothing matches.
        /// </summary>
        public clsEnum.PoolData GetPoolDataItem(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            return this.GetSelectedItem(poolType, modelName, typeName, typevds);
        }

        /// <summary>
        /// Public entry point to the cached multi-item lookup; it returns an empty list when
        /// nothing matches.
        /// </summary>
        public List<clsEnum.PoolData> GetPoolDataItemList(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            return this.GetSelectedItemList(poolType, modelName, typeName, typevds);
        }

        /// <summary>
        /// Queries the raw XML rather than the cached items, so no OS filtering applies and every
        /// matching entry is returned as an element. A LIST qualifies when modelName is one of its
        /// SYSNAME values. Drivers then match on TYPE text and other types on NAME text. An entry
        /// without that child element throws out of the method. A missing catalog gives an empty
        /// list.
        /// </summary>
        private List<XElement> GetSelectedItem(clsEnum.PoolType poolType, string modelName, string typeName)
        {
            string str = this.GetStrType(poolType);
            IEnumerable<XElement> poolLists = this.GetPoolList(poolType);
            List<XElement> list = new List<XElement>();
            if (poolLists == null)
            {
                return list;
            }
            foreach (XElement poolList in poolLists.Where(element => this.CheckStringToList(modelName, element.Attribute("SYSNAME").Value.Split(new char[] { ',' }))))
            {
                IEnumerable<XElement> entries;
                if (poolType == clsEnum.PoolType.DRIVER)
                {
                    entries = from element in poolList.Descendants(str)
                        where element.Element("TYPE").Value == typeName
                        select element;
                }
                else
                {
                    entries = from element in poolList.Descendants(str)
                        where element.Element("NAME").Value == typeName
                        select element;
                }
                foreach (XElement entry in entries)
                {
                    list.Add(entry);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds the full item list for a type fresh from the loaded catalog and returns it; the
        /// path argument is not read, and the matching cache is dropped, so the next lookup
        /// rebuilds it.
        /// </summary>
        public List<clsEnum.PoolData> GetPoolXmlData(clsEnum.PoolType type, string path)
        {
            List<clsEnum.PoolData> source = new List<clsEnum.PoolData>();
            // The result is not stored as a cache. Only the cached list for the requested type is
            // cleared.
            if (clsEnum.PoolType.DRIVER == type)
            {
                this.driverItems = null;
                foreach (XElement list in this.GetPoolList(clsEnum.PoolType.DRIVER) ?? Enumerable.Empty<XElement>())
                {
                    foreach (XElement entry in list.Descendants(this.GetStrType(clsEnum.PoolType.DRIVER)))
                    {
                        clsEnum.PoolData data = this.GetPoolData(entry);
                        if ((data.Name != null) && (data.Name != ""))
                        {
                            data.SYSNAME = list.Attribute("SYSNAME").Value;
                            source.Add(data);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.SOFTWARE == type)
            {
                this.softwareItems = null;
                foreach (XElement list in this.GetPoolList(clsEnum.PoolType.SOFTWARE) ?? Enumerable.Empty<XElement>())
                {
                    foreach (XElement entry in list.Descendants(this.GetStrType(clsEnum.PoolType.SOFTWARE)))
                    {
                        clsEnum.PoolData data = this.GetPoolData(entry);
                        if ((data.Name != null) && (data.Name != ""))
                        {
                            data.SYSNAME = list.Attribute("SYSNAME").Value;
                            source.Add(data);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.UPDATE == type)
            {
                this.updateItems = null;
                foreach (XElement list in this.GetPoolList(clsEnum.PoolType.UPDATE) ?? Enumerable.Empty<XElement>())
                {
                    foreach (XElement entry in list.Descendants(this.GetStrType(clsEnum.PoolType.UPDATE)))
                    {
                        clsEnum.PoolData data = this.GetPoolData(entry);
                        if ((data.Name != null) && (data.Name != ""))
                        {
                            data.SYSNAME = list.Attribute("SYSNAME").Value;
                            source.Add(data);
                        }
                    }
                }
            }
            return source;
        }

        public string GetTypeVersion(clsEnum.PoolType poolType, string modelName, string typeName)
        {
            return this.GetTypeVersion(poolType, modelName, typeName, "");
        }

        /// <summary>
        /// Returns the version of the first item GetSelectedItem matches. With no match, this is
        /// the Ver of an empty PoolData; an exception gives "" instead.
        /// </summary>
        public string GetTypeVersion(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            try
            {
                return this.GetSelectedItem(poolType, modelName, typeName, typevds).Ver;
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// A missing element or attribute gives "" rather than null, which the Time_Len and Seq
        /// defaults in GetPoolData rely on.
        /// </summary>
        private string GetValue(XElement element, string attribute)
        {
            try
            {
                if ((element != null) && (element.Attribute(attribute) != null))
                {
                    return element.Attribute(attribute).Value;
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the first cached item matching model and type, or an empty PoolData. Each type's
        /// cache is built on first use. A null typevds throws at the Replace call, which is not
        /// caught.
        /// </summary>
        private clsEnum.PoolData GetSelectedItem(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            // Requested ids get the same backslash collapsing as in CheckHWKEY, so "A\\B" and
            // "A\B" match alike.
            typevds = typevds.Replace(@"\\", @"\");
            if (poolType == clsEnum.PoolType.DRIVER)
            {
                if (this.driverItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.DRIVER);
                }
                // Drivers match on the TYPE text; software and updates match on the first DETECT
                // value.
                IEnumerable<clsEnum.PoolData> drivers = from element in this.driverItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Type == typeName)
                    select element;
                // Order decides the winner: drivers in catalog order, then each driver's hardware
                // ids, then the requested ids split on commas. With typevds "X,A\B" and a driver
                // that lists "A\B\C", the second id is a prefix of that hardware id, so the driver
                // is returned.
                foreach (clsEnum.PoolData driverItem in drivers)
                {
                    try
                    {
                        foreach (string hwId in driverItem.HwIdList)
                        {
                            foreach (string requestedId in typevds.Split(new char[] { ',' }))
                            {
                                if (this.CheckHWKEY(hwId, requestedId))
                                {
                                    return driverItem;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // An error on one driver is logged and the search moves on to the next
                        // driver.
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "GetSelectedItem Exception : " + exception);
                    }
                }
            }
            else if (poolType == clsEnum.PoolType.SOFTWARE)
            {
                // Software is rebuilt when its cached list is empty as well as when null; drivers
                // and updates are built once until the cache is dropped, and an empty result stays
                // cached.
                if ((this.softwareItems == null) || (this.softwareItems.Count == 0))
                {
                    this.CreatePoolList(clsEnum.PoolType.SOFTWARE);
                }
                IEnumerable<clsEnum.PoolData> software = from element in this.softwareItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                // Only the first match in catalog order is returned; typevds plays no part for
                // software.
                foreach (clsEnum.PoolData softwareItem in software)
                {
                    return softwareItem;
                }
            }
            else if (poolType == clsEnum.PoolType.UPDATE)
            {
                if (this.updateItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.UPDATE);
                }
                IEnumerable<clsEnum.PoolData> updates = from element in this.updateItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                // As with software, the first match wins and typevds is not used.
                foreach (clsEnum.PoolData updateItem in updates)
                {
                    return updateItem;
                }
            }
            // Reached when nothing matches, and for any type other than the three handled above.
            return new clsEnum.PoolData();
        }

        /// <summary>
        /// Uses the same filters and cache building as GetSelectedItem, but collects every match in
        /// catalog order instead of stopping at the first.
        /// </summary>
        private List<clsEnum.PoolData> GetSelectedItemList(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            IEnumerable<clsEnum.PoolData> matches;
            List<clsEnum.PoolData> list;
            typevds = typevds.Replace(@"\\", @"\");
            if (poolType == clsEnum.PoolType.DRIVER)
            {
                if (this.driverItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.DRIVER);
                }
                matches = from element in this.driverItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Type == typeName)
                    select element;
                list = new List<clsEnum.PoolData>();
                foreach (clsEnum.PoolData item in matches)
                {
                    try
                    {
                        // The break after the first matching hardware id adds each driver at most
                        // once, however many of its ids match. Unlike GetSelectedItem, the
                        // requested ids are split again for every hardware id.
                        foreach (string hwId in from hw in item.HwIdList
                            where typevds.Split(new char[] { ',' }).Any(id => this.CheckHWKEY(hw, id))
                            select hw)
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetSelectedItemList match : " + item.Type);
                            list.Add(item);
                            break;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Logs the error and continues with the next driver, so the list holds the
                        // matches found on the others.
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "GetSelectedItem Exception : " + exception);
                    }
                }
                return list;
            }
            if (poolType == clsEnum.PoolType.SOFTWARE)
            {
                if ((this.softwareItems == null) || (this.softwareItems.Count == 0))
                {
                    this.CreatePoolList(clsEnum.PoolType.SOFTWARE);
                }
                matches = from element in this.softwareItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                list = new List<clsEnum.PoolData>();
                foreach (clsEnum.PoolData item in matches)
                {
                    list.Add(item);
                }
                return list;
            }
            if (poolType == clsEnum.PoolType.UPDATE)
            {
                if (this.updateItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.UPDATE);
                }
                matches = from element in this.updateItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                list = new List<clsEnum.PoolData>();
                foreach (clsEnum.PoolData item in matches)
                {
                    list.Add(item);
                }
                return list;
            }
            // Any other type returns an empty list.
            return new List<clsEnum.PoolData>();
        }

        /// <summary>
        /// Reads the VER attribute of the CD element under the catalog root once per type and keeps
        /// it in the version field. A missing document or element throws inside the try and gives
        /// "", which is not cached, so the read is retried on the next call.
        /// </summary>
        public string GetLIUVersion(clsEnum.PoolType type)
        {
            try
            {
                switch (type)
                {
                    case clsEnum.PoolType.DRIVER:
                        if (this.driverPoolVersion != string.Empty)
                        {
                            return this.driverPoolVersion;
                        }
                        this.driverPoolVersion = this.DriverPoolXml.Element("DRIVER_LIST").Element("CD").Attribute("VER").Value;
                        return this.driverPoolVersion;

                    case clsEnum.PoolType.SOFTWARE:
                        if (this.softwarePoolVersion != string.Empty)
                        {
                            return this.softwarePoolVersion;
                        }
                        this.softwarePoolVersion = this.SoftwarePoolXml.Element("SOFTWARE_LIST").Element("CD").Attribute("VER").Value;
                        return this.softwarePoolVersion;

                    case clsEnum.PoolType.UPDATE:
                        if (this.updatePoolVersion != string.Empty)
                        {
                            return this.updatePoolVersion;
                        }
                        this.updatePoolVersion = this.UpdatePoolXml.Element("UPDATE_LIST").Element("CD").Attribute("VER").Value;
                        return this.updatePoolVersion;
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// The element sequence is cached per type; once set it is returned even if the file has
        /// since been removed, until Refresh clears it.
        /// </summary>
        private IEnumerable<XElement> GetPoolList(clsEnum.PoolType type)
        {
            switch (type)
            {
                case clsEnum.PoolType.DRIVER:
                    // A loaded document with a cached sequence is returned at once. Otherwise the
                    // file on disk is checked before the sequence is built from the loaded
                    // document.
                    if ((this.DriverPoolXml != null) && (this.DriverPoolList != null))
                    {
                        return this.DriverPoolList;
                    }
                    if (!this.IsFileExists(clsGlobal.FILE_POOL_DRIVER))
                    {
                        return null;
                    }
                    if (this.DriverPoolList != null)
                    {
                        return this.DriverPoolList;
                    }
                    // Descendants is deferred, so the cached value is a query that walks the
                    // document again on every enumeration. It stays tied to this document until
                    // Refresh sets it to null.
                    this.DriverPoolList = this.DriverPoolXml.Element("DRIVER_LIST").Descendants("LIST");
                    return this.DriverPoolList;

                case clsEnum.PoolType.SOFTWARE:
                    if ((this.SoftwarePoolXml != null) && (this.SoftwarePoolList != null))
                    {
                        return this.SoftwarePoolList;
                    }
                    if (!this.IsFileExists(clsGlobal.FILE_POOL_SOFTWARE))
                    {
                        return null;
                    }
                    if (this.SoftwarePoolList != null)
                    {
                        return this.SoftwarePoolList;
                    }
                    this.SoftwarePoolList = this.SoftwarePoolXml.Element("SOFTWARE_LIST").Descendants("LIST");
                    return this.SoftwarePoolList;

                case clsEnum.PoolType.UPDATE:
                    if ((this.UpdatePoolXml != null) && (this.UpdatePoolList != null))
                    {
                        return this.UpdatePoolList;
                    }
                    if (!this.IsFileExists(clsGlobal.FILE_POOL_UPDATE))
                    {
                        return null;
                    }
                    if (this.UpdatePoolList != null)
                    {
                        return this.UpdatePoolList;
                    }
                    this.UpdatePoolList = this.UpdatePoolXml.Element("UPDATE_LIST").Descendants("LIST");
                    return this.UpdatePoolList;
            }
            return null;
        }

        /// <summary>
        /// Loads LIST elements straight from filePath, without storing the document, only when the
        /// type's document or cached sequence is not set. When both are set, and for any other
        /// type, it returns null. A file missing the expected root element throws out of the
        /// method.
        /// </summary>
        private IEnumerable<XElement> GetWindowPoolList(clsEnum.PoolType type, string filePath)
        {
            switch (type)
            {
                case clsEnum.PoolType.DRIVER:
                    if ((this.DriverPoolXml == null) || (this.DriverPoolList == null))
                    {
                        if (!this.IsFileExists(filePath))
                        {
                            return null;
                        }
                        return XDocument.Load(filePath).Element("DRIVER_LIST").Descendants("LIST");
                    }
                    break;

                case clsEnum.PoolType.SOFTWARE:
                    if ((this.SoftwarePoolXml == null) || (this.SoftwarePoolList == null))
                    {
                        if (!this.IsFileExists(filePath))
                        {
                            return null;
                        }
                        return XDocument.Load(filePath).Element("SOFTWARE_LIST").Descendants("LIST");
                    }
                    break;

                case clsEnum.PoolType.UPDATE:
                    if ((this.UpdatePoolXml == null) || (this.UpdatePoolList == null))
                    {
                        if (!this.IsFileExists(filePath))
                        {
                            return null;
                        }
                        return XDocument.Load(filePath).Element("UPDATE_LIST").Descendants("LIST");
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// File.Exists returns false rather than throwing for a null, empty or inaccessible path,
        /// so each caller above falls back to null.
        /// </summary>
        private bool IsFileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// Reloads the documents as the constructor does and drops the element sequences and item
        /// lists built from the old ones; cached versions are kept.
        /// </summary>
        public void Refresh()
        {
            try
            {
                this.DriverPoolXml = this.IsFileExists(clsGlobal.FILE_POOL_DRIVER) ? XDocument.Load(clsGlobal.FILE_POOL_DRIVER) : null;
                this.SoftwarePoolXml = this.IsFileExists(clsGlobal.FILE_POOL_SOFTWARE) ? XDocument.Load(clsGlobal.FILE_POOL_SOFTWARE) : null;
                this.UpdatePoolXml = this.IsFileExists(clsGlobal.FILE_POOL_UPDATE) ? XDocument.Load(clsGlobal.FILE_POOL_UPDATE) : null;
            }
            catch (Exception exception)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "clsPoolXml Refresh Exception : " + exception.ToString());
            }
            // Without clearing these, GetPoolList and the lookups would keep serving elements and
            // items built from the documents just replaced.
            this.DriverPoolList = this.SoftwarePoolList = this.UpdatePoolList = null;
            this.driverItems = this.softwareItems = this.updateItems = null;
        }

        /// <summary>
        /// Only clears the static reference. This object keeps its state for anyone still holding
        /// it, and the next Instance access builds a new object that reloads the files and reads
        /// the versions again.
        /// </summary>
        public void Reset()
        {
            instance = null;
        }

        /// <summary>
        /// Gives the element names of the entries inside each LIST; any other type maps to
        /// "NOTICE".
        /// </summary>
        private string GetStrType(clsEnum.PoolType poolType)
        {
            switch (poolType)
            {
                case clsEnum.PoolType.DRIVER:
                    return "DRIVER";

                case clsEnum.PoolType.SOFTWARE:
                    return "SOFTWARE";

                case clsEnum.PoolType.UPDATE:
                    return "UPDATE";

                default:
                    return "NOTICE";
            }
        }

        /// <summary>
        /// Created on first access, which runs the constructor and its file loads; later calls
        /// return the same object until Reset.
        /// </summary>
        public static clsPoolXml Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new clsPoolXml();
                }
                return instance;
            }
        }
    }
}
