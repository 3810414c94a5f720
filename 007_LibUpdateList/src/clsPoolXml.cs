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
        private string driverPoolVersion = string.Empty;
        private XDocument DriverPoolXml;
        private IEnumerable<XElement> DriverPoolList;
        private List<clsEnum.PoolData> driverItems;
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
                this.DriverPoolXml = this.IsFileExists(clsGlobal.FILE_POOL_DRIVER) ? XDocument.Load(clsGlobal.FILE_POOL_DRIVER) : null;
                this.SoftwarePoolXml = this.IsFileExists(clsGlobal.FILE_POOL_SOFTWARE) ? XDocument.Load(clsGlobal.FILE_POOL_SOFTWARE) : null;
                this.UpdatePoolXml = this.IsFileExists(clsGlobal.FILE_POOL_UPDATE) ? XDocument.Load(clsGlobal.FILE_POOL_UPDATE) : null;
            }
            catch (Exception exception)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "clsPoolXml Exception : " + exception.ToString());
            }
        }

        public bool CheckAddType(clsEnum.PoolType poolType, string modelName, string typeName)
        {
            return this.CheckAddType(poolType, modelName, typeName, "");
        }

        public bool CheckAddType(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            clsEnum.PoolData selectedItem = this.GetSelectedItem(poolType, modelName, typeName, typevds);
            return ((selectedItem.Name != null) && (selectedItem.Name != ""));
        }

        public bool CheckHWKEY(string strHwid, string subHwid)
        {
            try
            {
                // Doubled backslashes are collapsed on both sides first so IDs escaped in
                // different ways still compare equal.
                subHwid = subHwid.Replace(@"\\", @"\");
                strHwid = strHwid.Replace(@"\\", @"\");
                // Prefix match in either direction: the shorter ID must equal the start of the
                // longer one, e.g. "PCI\VEN_1" matches "PCI\VEN_1&DEV_2" and the reverse. Only
                // subHwid is trimmed; strHwid is compared untrimmed.
                if (subHwid.Trim().Length > strHwid.Length)
                {
                    string str = subHwid.Trim().Substring(0, strHwid.Length);
                    if (strHwid == str)
                    {
                        return true;
                    }
                }
                else if (subHwid.Trim().Length < strHwid.Length)
                {
                    string str2 = strHwid.Trim().Substring(0, subHwid.Trim().Length);
                    if (subHwid.Trim() == str2)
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

        private bool CheckStringToList(string value, string[] list)
        {
            string[] strArray = list;
            for (int i = 0; i < strArray.Length; i++)
            {
                string str = strArray[i];
                if (str.Equals(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills the cached item list for one pool type, tagging each entry with the SYSNAME of its
        /// enclosing LIST; entries with no Name for the current OS are dropped.
        /// </summary>
        private void CreatePoolList(clsEnum.PoolType type)
        {
            if (clsEnum.PoolType.DRIVER == type)
            {
                this.driverItems = new List<clsEnum.PoolData>();
                // GetPoolList returns null when the catalog file is missing, which gives an empty
                // list.
                IEnumerable<XElement> enumerable = from element in this.GetPoolList(clsEnum.PoolType.DRIVER) ?? Enumerable.Empty<XElement>()
                    select element;
                foreach (XElement element2 in enumerable)
                {
                    XElement item = element2;
                    foreach (XElement element3 in from element in item.Descendants(GetStrType(clsEnum.PoolType.DRIVER))
                        select element)
                    {
                        XElement element4 = element3;
                        clsEnum.PoolData poolData = this.GetPoolData(element4);
                        if ((poolData.Name != null) && (poolData.Name != ""))
                        {
                            // A LIST without a SYSNAME attribute throws here and stops the whole
                            // build.
                            poolData.SYSNAME = item.Attribute("SYSNAME").Value;
                            this.driverItems.Add(poolData);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.SOFTWARE == type)
            {
                this.softwareItems = new List<clsEnum.PoolData>();
                IEnumerable<XElement> enumerable2 = from element in this.GetPoolList(clsEnum.PoolType.SOFTWARE) ?? Enumerable.Empty<XElement>()
                    select element;
                foreach (XElement element5 in enumerable2)
                {
                    XElement element7 = element5;
                    foreach (XElement element8 in from element in element7.Descendants(GetStrType(clsEnum.PoolType.SOFTWARE))
                        select element)
                    {
                        XElement element9 = element8;
                        clsEnum.PoolData data2 = this.GetPoolData(element9);
                        if ((data2.Name != null) && (data2.Name != ""))
                        {
                            data2.SYSNAME = element7.Attribute("SYSNAME").Value;
                            this.softwareItems.Add(data2);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.UPDATE == type)
            {
                this.updateItems = new List<clsEnum.PoolData>();
                IEnumerable<XElement> enumerable3 = from element in this.GetPoolList(clsEnum.PoolType.UPDATE) ?? Enumerable.Empty<XElement>()
                    select element;
                foreach (XElement element10 in enumerable3)
                {
                    XElement element12 = element10;
                    foreach (XElement element13 in from element in element12.Descendants(GetStrType(clsEnum.PoolType.UPDATE))
                        select element)
                    {
                        XElement element14 = element13;
                        clsEnum.PoolData data3 = this.GetPoolData(element14);
                        if ((data3.Name != null) && (data3.Name != ""))
                        {
                            data3.SYSNAME = element12.Attribute("SYSNAME").Value;
                            this.updateItems.Add(data3);
                        }
                    }
                }
            }
        }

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

        private clsEnum.PoolData GetPoolData(XElement item)
        {
            try
            {
                if (item == null)
                {
                    return new clsEnum.PoolData();
                }
                string name = "";
                string[] strArray = clsGlobal.OS.Split(new char[] { '-' });
                // OS code is split on '-' and only parts 0 and 2 are read, e.g. "W10-x-64" selects
                // OS_W1064; a code with fewer than three parts throws here and the catch returns
                // an empty PoolData.
                if ((strArray[0] == "W10") && (strArray[2] == "64"))
                {
                    name = "OS_W1064";
                }
                else if ((strArray[0] == "W10") && (strArray[2] == "32"))
                {
                    name = "OS_W10";
                }
                else if ((strArray[0] == "W8") && (strArray[2] == "64"))
                {
                    name = "OS_W864";
                }
                else if ((strArray[0] == "W8") && (strArray[2] == "32"))
                {
                    name = "OS_W8";
                }
                else if ((strArray[0] == "W81") && (strArray[2] == "64"))
                {
                    name = "OS_W8164";
                }
                else if ((strArray[0] == "W81") && (strArray[2] == "32"))
                {
                    name = "OS_W81";
                }
                else if ((strArray[0] == "W7") && (strArray[2] == "64"))
                {
                    name = "OS_W764";
                }
                else if ((strArray[0] == "W7") && (strArray[2] == "32"))
                {
                    name = "OS_W7";
                }
                // Any OS/bitness pair not listed leaves name empty, so every entry yields an empty
                // PoolData and is dropped by callers that test Name.
                if (name == "")
                {
                    return new clsEnum.PoolData();
                }
                XElement element = item.Element(name);
                List<string> list = new List<string>();
                // Every DETECT under DETECTS becomes a hardware ID for driver matching; an entry
                // without a DETECTS element throws and is logged, not returned.
                foreach (XElement element2 in item.Element("DETECTS").Descendants("DETECT"))
                {
                    list.Add(element2.Value);
                }
                XElement element3 = item.Element(name);
                // Detect keeps only the first DETECT value, which is what software and update
                // lookups compare against typeName; HwIdList keeps all of them.
                return new clsEnum.PoolData
                {
                    Name = this.GetInnerText(item.Element("NAME")),
                    DESC = this.GetInnerText(item.Element("DESC")),
                    Type = this.GetInnerText(item.Element("TYPE")),
                    Detect = item.Element("DETECTS").Element("DETECT").Value,
                    Setup_Type = this.GetInnerText(element3.Element("SETUP_TYPE")),
                    SetupInf = this.GetInnerText(element3.Element("SETUP")),
                    Find = this.GetValue(element3.Element("SETUP"), "FIND"),
                    Model_Name = this.GetInnerText(element3.Element("MODEL_NAME")),
                    SetupName = this.GetInnerText(element3.Element("SETUP_MODEL")),
                    Silent = this.GetValue(element3.Element("SETUP"), "SILENT"),
                    Silent_Par = this.GetValue(element3.Element("SETUP"), "SILENT_PAR"),
                    Time_Len = (this.GetValue(element3.Element("SETUP"), "TIME_LEN") == "") ? "0" : this.GetValue(element3.Element("SETUP"), "TIME_LEN"),
                    Silent_UpPar = this.GetValue(element3.Element("SETUP"), "SILENT_UPPAR"),
                    Seq = (this.GetValue(element3.Element("SETUP"), "SEQ") == "") ? "99" : this.GetValue(element3.Element("SETUP"), "SEQ"),
                    FilePath = this.GetInnerText(element3.Element("SETUP")),
                    Setup_Par = this.GetValue(element3.Element("SETUP"), "PAR"),
                    ReBoot = clsConverter.UPRebootConverter(this.GetValue(element3.Element("SETUP"), "REBOOT")),
                    Ver = this.GetInnerText(element3.Element("VER")),
                    Install_Con = this.GetValue(element3.Element("INSTALL_SW"), "CON"),
                    Install_Str = this.GetValue(element3.Element("INSTALL_SW"), "STR"),
                    Install_Value = this.GetValue(element3.Element("INSTALL_SW"), "VALUE"),
                    Install_Check = this.GetValue(element3.Element("INSTALL_SW"), "INSTALL_CHECK"),
                    HwIdList = list
                };
            }
            catch (Exception exception)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "GetPoolData : " + exception);
            }
            return new clsEnum.PoolData();
        }

        public clsEnum.PoolData GetPoolDataItem(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            return this.GetSelectedItem(poolType, modelName, typeName, typevds);
        }

        public List<clsEnum.PoolData> GetPoolDataItemList(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            return this.GetSelectedItemList(poolType, modelName, typeName, typevds);
        }

        /// <summary>
        /// Returns the raw catalog elements for a model and name; unlike the PoolData lookups this
        /// reads the XML directly, without the OS filter.
        /// </summary>
        private List<XElement> GetSelectedItem(clsEnum.PoolType poolType, string modelName, string typeName)
        {
            string str = this.GetStrType(poolType);
            IEnumerable<XElement> list2 = this.GetPoolList(poolType);
            List<XElement> list = new List<XElement>();
            XElement item = null;
            if (list2 == null)
            {
                return list;
            }
            // Only LIST elements whose comma-separated SYSNAME contains modelName are searched.
            foreach (XElement element2 in list2.Where(element => this.CheckStringToList(modelName, element.Attribute("SYSNAME").Value.Split(new char[] { ',' }))))
            {
                IEnumerable<XElement> enumerable;
                if (poolType == clsEnum.PoolType.DRIVER)
                {
                    enumerable = from element in element2.Descendants(str)
                        where element.Element("TYPE").Value == typeName
                        select element;
                }
                else
                {
                    enumerable = from element in element2.Descendants(str)
                        where element.Element("NAME").Value == typeName
                        select element;
                }
                foreach (XElement element3 in enumerable)
                {
                    item = element3;
                    list.Add(item);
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
            if (clsEnum.PoolType.DRIVER == type)
            {
                this.driverItems = null;
                IEnumerable<XElement> enumerable = from element in this.GetPoolList(clsEnum.PoolType.DRIVER) ?? Enumerable.Empty<XElement>()
                    select element;
                foreach (XElement element2 in enumerable)
                {
                    XElement item = element2;
                    IEnumerable<XElement> enumerable2 = from element in item.Descendants(this.GetStrType(clsEnum.PoolType.DRIVER))
                        select element;
                    foreach (XElement element4 in enumerable2)
                    {
                        XElement element5 = element4;
                        clsEnum.PoolData data = this.GetPoolData(element5);
                        if ((data.Name != null) && (data.Name != ""))
                        {
                            data.SYSNAME = item.Attribute("SYSNAME").Value;
                            source.Add(data);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.SOFTWARE == type)
            {
                this.softwareItems = null;
                IEnumerable<XElement> enumerable3 = from element in this.GetPoolList(clsEnum.PoolType.SOFTWARE) ?? Enumerable.Empty<XElement>()
                    select element;
                foreach (XElement element6 in enumerable3)
                {
                    XElement element7 = element6;
                    IEnumerable<XElement> enumerable4 = from element in element7.Descendants(this.GetStrType(clsEnum.PoolType.SOFTWARE))
                        select element;
                    foreach (XElement element8 in enumerable4)
                    {
                        XElement element9 = element8;
                        clsEnum.PoolData data2 = this.GetPoolData(element9);
                        if ((data2.Name != null) && (data2.Name != ""))
                        {
                            data2.SYSNAME = element7.Attribute("SYSNAME").Value;
                            source.Add(data2);
                        }
                    }
                }
            }
            if (clsEnum.PoolType.UPDATE == type)
            {
                this.updateItems = null;
                IEnumerable<XElement> enumerable5 = from element in this.GetPoolList(clsEnum.PoolType.UPDATE) ?? Enumerable.Empty<XElement>()
                    select element;
                foreach (XElement element10 in enumerable5)
                {
                    XElement element11 = element10;
                    IEnumerable<XElement> enumerable6 = from element in element11.Descendants(this.GetStrType(clsEnum.PoolType.UPDATE))
                        select element;
                    foreach (XElement element12 in enumerable6)
                    {
                        XElement element13 = element12;
                        clsEnum.PoolData data3 = this.GetPoolData(element13);
                        if ((data3.Name != null) && (data3.Name != ""))
                        {
                            data3.SYSNAME = element11.Attribute("SYSNAME").Value;
                            source.Add(data3);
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
        /// Any failure, including a missing match, yields an empty string rather than an exception.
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

        private clsEnum.PoolData GetSelectedItem(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            typevds = typevds.Replace(@"\\", @"\");
            if (poolType == clsEnum.PoolType.DRIVER)
            {
                if (this.driverItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.DRIVER);
                }
                IEnumerable<clsEnum.PoolData> enumerable = from element in this.driverItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Type == typeName)
                    select element;
                // The first driver whose hardware IDs prefix-match any comma-separated entry of
                // typevds is returned, so catalog order decides between several fits.
                foreach (clsEnum.PoolData data in enumerable)
                {
                    clsEnum.PoolData driverItem = data;
                    try
                    {
                        foreach (string str in driverItem.HwIdList)
                        {
                            foreach (string str2 in typevds.Split(new char[] { ',' }).ToList<string>())
                            {
                                if (this.CheckHWKEY(str, str2))
                                {
                                    return driverItem;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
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
                IEnumerable<clsEnum.PoolData> enumerable3 = from element in this.softwareItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                foreach (clsEnum.PoolData data2 in enumerable3)
                {
                    clsEnum.PoolData softwareItem = data2;
                    return softwareItem;
                }
            }
            else if (poolType == clsEnum.PoolType.UPDATE)
            {
                if (this.updateItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.UPDATE);
                }
                IEnumerable<clsEnum.PoolData> enumerable4 = from element in this.updateItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                foreach (clsEnum.PoolData data3 in enumerable4)
                {
                    clsEnum.PoolData updateItem = data3;
                    return updateItem;
                }
            }
            // No match gives a PoolData with Name unset, which CheckAddType reads as false.
            return new clsEnum.PoolData();
        }

        private List<clsEnum.PoolData> GetSelectedItemList(clsEnum.PoolType poolType, string modelName, string typeName, string typevds)
        {
            IEnumerable<clsEnum.PoolData> first;
            List<clsEnum.PoolData> list2;
            clsEnum.PoolData item;
            typevds = typevds.Replace(@"\\", @"\");
            if (poolType == clsEnum.PoolType.DRIVER)
            {
                if (this.driverItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.DRIVER);
                }
                first = from element in this.driverItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Type == typeName)
                    select element;
                list2 = new List<clsEnum.PoolData>();
                foreach (clsEnum.PoolData data2 in first)
                {
                    item = data2;
                    try
                    {
                        foreach (string str2 in from hw in item.HwIdList
                            where typevds.Split(new char[] { ',' }).Any(id => this.CheckHWKEY(hw, id))
                            select hw)
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetSelectedItem testetsetststst : " + item.Type);
                            list2.Add(item);
                            break;
                        }
                    }
                    catch (Exception exception)
                    {
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "GetSelectedItem Exception : " + exception);
                    }
                }
                return list2;
            }
            if (poolType == clsEnum.PoolType.SOFTWARE)
            {
                if ((this.softwareItems == null) || (this.softwareItems.Count == 0))
                {
                    this.CreatePoolList(clsEnum.PoolType.SOFTWARE);
                }
                first = from element in this.softwareItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                list2 = new List<clsEnum.PoolData>();
                foreach (clsEnum.PoolData data3 in first)
                {
                    item = data3;
                    list2.Add(item);
                }
                return list2;
            }
            if (poolType == clsEnum.PoolType.UPDATE)
            {
                if (this.updateItems == null)
                {
                    this.CreatePoolList(clsEnum.PoolType.UPDATE);
                }
                first = from element in this.updateItems
                    where this.CheckStringToList(modelName, element.SYSNAME.Split(new char[] { ',' })) && (element.Detect == typeName)
                    select element;
                list2 = new List<clsEnum.PoolData>();
                foreach (clsEnum.PoolData data4 in first)
                {
                    item = data4;
                    list2.Add(item);
                }
                return list2;
            }
            return new List<clsEnum.PoolData>();
        }

        /// <summary>
        /// Reads the VER attribute of the CD element under the catalog root and caches it; an empty
        /// cached value is read again each call. Missing elements or an unloaded file return "".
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
                        this.driverPoolVersion = this.DriverPoolXml.Element("DRIVER_LIST").Element("CD").Attribute("VER").Value.ToString();
                        return this.driverPoolVersion;

                    case clsEnum.PoolType.SOFTWARE:
                        if (this.softwarePoolVersion != string.Empty)
                        {
                            return this.softwarePoolVersion;
                        }
                        this.softwarePoolVersion = this.SoftwarePoolXml.Element("SOFTWARE_LIST").Element("CD").Attribute("VER").Value.ToString();
                        return this.softwarePoolVersion;

                    case clsEnum.PoolType.UPDATE:
                        if (this.updatePoolVersion != string.Empty)
                        {
                            return this.updatePoolVersion;
                        }
                        this.updatePoolVersion = this.UpdatePoolXml.Element("UPDATE_LIST").Element("CD").Attribute("VER").Value.ToString();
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
        /// since been removed, and Refresh does not clear it, so a reload still queries the old
        /// document.
        /// </summary>
        private IEnumerable<XElement> GetPoolList(clsEnum.PoolType type)
        {
            switch (type)
            {
                case clsEnum.PoolType.DRIVER:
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
                    // Descendants is lazy, so this sequence is evaluated against the document on
                    // each enumeration.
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
        /// Loads a separate catalog from filePath only while the main one is not loaded and
        /// queried; otherwise it returns null.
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
                        XDocument document = XDocument.Load(filePath);
                        IEnumerable<XElement> enumerable = document.Element("DRIVER_LIST").Descendants("LIST");
                        return enumerable;
                    }
                    break;

                case clsEnum.PoolType.SOFTWARE:
                    if ((this.SoftwarePoolXml == null) || (this.SoftwarePoolList == null))
                    {
                        if (!this.IsFileExists(filePath))
                        {
                            return null;
                        }
                        XDocument document2 = XDocument.Load(filePath);
                        IEnumerable<XElement> enumerable2 = document2.Element("SOFTWARE_LIST").Descendants("LIST");
                        return enumerable2;
                    }
                    break;

                case clsEnum.PoolType.UPDATE:
                    if ((this.UpdatePoolXml == null) || (this.UpdatePoolList == null))
                    {
                        if (!this.IsFileExists(filePath))
                        {
                            return null;
                        }
                        XDocument document3 = XDocument.Load(filePath);
                        IEnumerable<XElement> enumerable3 = document3.Element("UPDATE_LIST").Descendants("LIST");
                        return enumerable3;
                    }
                    break;
            }
            return null;
        }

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
            this.DriverPoolList = this.SoftwarePoolList = this.UpdatePoolList = null;
            this.driverItems = this.softwareItems = this.updateItems = null;
        }

        /// <summary>
        /// Drops the shared instance so the next Instance access reloads everything from disk;
        /// existing references keep the old state.
        /// </summary>
        public void Reset()
        {
            instance = null;
        }

        /// <summary>
        /// Gives the element name of entries in each catalog; any other type maps to "NOTICE".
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
        /// Created on first access without locking, so concurrent first calls can build more than
        /// one instance.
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
