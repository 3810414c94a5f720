/*
 * Builds and maintains this computer's update list, which is stored through the clsUpListXml
 * singleton, from two sources: the local pool and setup lists, and the server update list.
 * UpdateListDriver, UpdateListSoftware, UpdateListUpdate and UpdateListNotice read setup entries
 * for the project, filter each pool candidate through CheckItemAdded, and pass the survivors to
 * AddUpDataItem. AddUpDataItem keeps only the newest version per entry and calls AddedUpDateItem
 * to build the stored record. UpdateServerItem follows the same route through CheckServerItemAdded
 * and the server overloads of AddUpDataItem and AddedUpDateItem. InstallCheck and UpdateState
 * later rescan devices and recompute file source, install state and eligibility for entries
 * already in the list. ItemInArray, AddCheckModelNameList, CheckHWKEY and VerString_Check supply
 * the pattern matching and version ordering that these paths share.
 */
using LibBeforeConCheck;
using LibGlobal;
using LibPNPDetect;
using Microsoft.VisualBasic;
using NETWORKLIST;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LibUpdateList
{
    /// <summary>
    /// The update list itself lives in clsUpListXml, and device and pool data come from the
    /// clsDriverXml and clsPoolXml singletons and the clsGlobal settings. Beyond those, this class
    /// only keeps the two path prefixes below, so an instance carries almost nothing between calls.
    /// </summary>
    public class clsUpDateList
    {
        #region Field

        /// <summary>
        /// Prefix joined with a pool entry's Silent_UpPar when AddedUpDateItem looks for a local
        /// file to measure. It is only read in that method and starts empty, so the lookup uses
        /// Silent_UpPar as given.
        /// </summary>
        string LIU_User_Setup_Dir = "";

        /// <summary>
        /// Second prefix tried for the same Silent_UpPar lookup when the first path has no file. It
        /// is also only read there and starts empty.
        /// </summary>
        string LIU_User_FullSetup_Dir = "";

        #endregion

        #region Method

        /// <summary>
        /// For each driver entry in the project's setup list, reads the entry's HWID groups from
        /// clsDriverXml and fetches pool candidates for every HWID. A candidate goes on only when
        /// one of its HWIDs is present on this PC and the entry's type is a present driver type.
        /// CheckItemAdded then filters it, a newer Windows-folder copy may replace it, and
        /// AddUpDataItem stores it.
        /// </summary>
        public void UpdateListDriver()
        {
            clsPoolXml poolXml = clsPoolXml.Instance;

            // Makes sure the update-list file exists before AddUpDataItem reads existing entries
            // from it and adds new ones.
            if (!clsUpListXml.Instance.IsXmlExists)
            {
                clsUpListXml.Instance.CreateXmlFile();
            }

            // The driver entries for this project come from clsSWListXml. Each entry's NAME keys
            // the HWID lookup, the pool lookup and later the update-list lookup.
            List<clsEnum.SWListItem> Driver_List = clsSWListXml.Instance.GetSetupList(clsGlobal.COMPUTER_PROJECTNAME, clsEnum.PoolType.Driver);


            foreach (clsEnum.SWListItem Item in Driver_List)
            {
                List<clsEnum.DriverItem> item_list = clsDriverXml.Instance.GetHWID(Item.NAME);
                // An entry whose name has no HWID data in the driver XML has nothing to match
                // against this PC's devices, so it is logged and skipped.
                if (item_list == null || item_list.Count == 0)
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Driver.Xml HWID == NULL  ::::: " + "TYPE == " + Item.NAME);
                    continue;
                }



                foreach (clsEnum.DriverItem item in item_list)
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "DriverItem HWID Count  ::::: " + "TYPE == " + Item.NAME + "  Count : " + item.HWID.Count);

                    // These three locals are refilled on every inner pass. poolItem starts as an
                    // empty PoolData and holds the current candidate.
                    List<clsEnum.PoolData> item_poollist = new List<clsEnum.PoolData>();
                    clsEnum.PoolData poolItem = new clsEnum.PoolData();
                    string selectedHwid = "";

                    foreach(string hwid in item.HWID)
                    {

                        clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "UpdateListDriver  ::: Item.hwid == " + hwid + " ::: TYPE == " + Item.NAME);

                        // Every HWID of the group triggers its own pool query. If two HWIDs return
                        // the same pool record, it reaches AddUpDataItem twice, where the version
                        // comparison drops the second copy.
                        item_poollist = poolXml.GetPoolDataItemList(clsEnum.PoolType.Driver, clsGlobal.COMPUTER_PROJECTNAME, Item.NAME, hwid);
                        
                        foreach (clsEnum.PoolData PoolItem in item_poollist)
                        {
                            poolItem = PoolItem;

                            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "TEST == " + poolItem.SetupName);

                            // clsDriverXml.CheckHWKEY returns an empty string when none of the
                            // candidate's HWIDs is found on this PC. A non-empty result is the key
                            // that is later stored as Detect.
                            selectedHwid = clsDriverXml.Instance.CheckHWKEY(poolItem.HwIdList);
                            
                            // Both conditions must hold: a device key was found for this
                            // candidate, and the entry's type is a present driver type. If either
                            // fails, the candidate is logged and left out.
                            if(selectedHwid != "" && clsDriverXml.Instance.IsDriverType(Item.NAME))
                            {
                                // A pool record without a display name is treated as missing data
                                // and skipped. The continue bypasses the reset at the end of the
                                // loop, but the next pass assigns selectedHwid again at the
                                // CheckHWKEY call.
                                if(poolItem.Name == "" || poolItem.Name == null)
                                {
                                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "POOL.Xml DATA == NULL  ::::: " + "TYPE == " + Item.NAME);

                                    continue;
                                }

                                if (CheckItemAdded(Item, clsEnum.PoolType.Driver, poolItem))
                                {

                                    // Looks for a SIUVER.XML next to a copy of the same file path
                                    // under the Windows directory. An empty PoolData, whose Name
                                    // is null, means no copy or no matching record.
                                    clsEnum.PoolData windowsPool = WindowsPathCheck(clsEnum.PoolType.Driver, poolItem, Item.NAME);

                                    if(windowsPool.Name == null || windowsPool.Name =="")
                                    {

                                    }
                                    else
                                    {
                                        // A result of -1 means the pool version is lower than the
                                        // Windows-folder version, so the Windows record wins. For
                                        // example, pool "1.2" and Windows "1.10" compare 1=1, then
                                        // 2<10, which gives -1.
                                        if (VerString_Check(poolItem.Ver, windowsPool.Ver) == -1)
                                        {
                                            poolItem = windowsPool;
                                        }
                                    }

                                    // Detect is set after the possible swap, so whichever record
                                    // is stored carries the device key found on this PC.
                                    // AddedUpDateItem copies it into up_typevds and up_realHwid.
                                    poolItem.Detect = selectedHwid;

                                    AddUpDataItem(Item, poolItem, clsEnum.PoolType.Driver);
                                }
                                else
                                {
                                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckItemAdded False  ::::: " + "TYPE == " + Item.NAME);
                                }
                            }
                            else
                            {
                                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckItemAdded False  ::: selectedHwid == " + selectedHwid +" ::: " + "TYPE == " + Item.NAME);

                                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckItemAdded False  ::: selectedHwid == null" + " ::: " + "TYPE == " + Item.NAME);
                            }

                            // Cleared so that the next pool candidate cannot reuse the key found
                            // for this one.
                            selectedHwid = "";
                        }
                        

                    }
                   
                }
            }
        }

        /// <summary>
        /// Same flow as the driver path for software entries, without any HWID matching: the pool
        /// is queried with an empty HWID. Any exception ends the pass silently, and entries already
        /// added stay in the list.
        /// </summary>
        public void UpdateListSoftware()
        {
            try
            {
                clsPoolXml poolXml = clsPoolXml.Instance;

                if (!clsUpListXml.Instance.IsXmlExists)
                {
                    clsUpListXml.Instance.CreateXmlFile();
                }

                List<clsEnum.SWListItem> SW_RIGHT_LIST = clsSWListXml.Instance.GetSetupList(clsGlobal.COMPUTER_PROJECTNAME, clsEnum.PoolType.Soft);


                // Declared outside the loops and overwritten by each candidate. When the Windows
                // copy is newer, only this local is replaced.
                clsEnum.PoolData pool_item = new clsEnum.PoolData();
                foreach (clsEnum.SWListItem Item in SW_RIGHT_LIST)
                {
                    // The empty fourth argument asks the pool for this entry's candidates without
                    // an HWID filter.
                    List<clsEnum.PoolData> pool_items = poolXml.GetPoolDataItemList(clsEnum.PoolType.Soft, clsGlobal.COMPUTER_PROJECTNAME, Item.NAME, "");


                    foreach (clsEnum.PoolData PoolItem in pool_items)
                    {
                        pool_item = PoolItem;

                        if (pool_item.Name == "" || pool_item.Name == null)
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "POOL.Xml DATA == NULL  ::::: " + "TYPE == " + Item.NAME);
                            continue;
                        }

                        if (CheckItemAdded(Item, clsEnum.PoolType.Soft, pool_item))
                        {
                            // As in the driver path, a Windows-folder record replaces the pool
                            // record only when the pool version compares lower. Software records
                            // get no Detect value, so their up_typevds stays as the pool left it.
                            clsEnum.PoolData windowsPool = WindowsPathCheck(clsEnum.PoolType.Soft, pool_item, Item.NAME);

                            if (windowsPool.Name == null || windowsPool.Name == "")
                            {

                            }
                            else
                            {
                                if (VerString_Check(pool_item.Ver, windowsPool.Ver) == -1)
                                {
                                    pool_item = windowsPool;
                                }
                            }

                            AddUpDataItem(Item, pool_item, clsEnum.PoolType.Soft);
                        }
                        else
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckItemAdded False  ::::: " + "TYPE == " + Item.NAME);
                        }
                    }
                    
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Windows-update variant of the same flow. Rejected candidates are not logged here, and
        /// there is no try/catch, so an exception reaches the caller.
        /// </summary>
        public void UpdateListUpdate()
        {
            clsPoolXml poolXml = clsPoolXml.Instance;

            if (!clsUpListXml.Instance.IsXmlExists)
            {
                clsUpListXml.Instance.CreateXmlFile();
            }

            List<clsEnum.SWListItem> Windows_List = clsSWListXml.Instance.GetSetupList(clsGlobal.COMPUTER_PROJECTNAME, clsEnum.PoolType.Windows);



            clsEnum.PoolData pool_item = new clsEnum.PoolData();
            foreach (clsEnum.SWListItem Item in Windows_List)
            {
                // Windows entries are fetched without an HWID filter, like software entries.
                List<clsEnum.PoolData> pool_items = poolXml.GetPoolDataItemList(clsEnum.PoolType.Windows, clsGlobal.COMPUTER_PROJECTNAME, Item.NAME, "");

                foreach (clsEnum.PoolData PoolItem in pool_items)
                {
                    pool_item = PoolItem;

                    if (pool_item.Name == "" || pool_item.Name == null)
                    {
                        continue;
                    }

                    if (CheckItemAdded(Item, clsEnum.PoolType.Windows, pool_item))
                    {
                        // For the Windows type, WindowsPathCheck reads the Windows pool section of
                        // the found SIUVER.XML through its default branch.
                        clsEnum.PoolData windowsPool = WindowsPathCheck(clsEnum.PoolType.Windows, pool_item, Item.NAME);

                        if (windowsPool.Name == null || windowsPool.Name == "")
                        {

                        }
                        else
                        {
                            if (VerString_Check(pool_item.Ver, windowsPool.Ver) == -1)
                            {
                                pool_item = windowsPool;
                            }
                        }

                        AddUpDataItem(Item, pool_item, clsEnum.PoolType.Windows);
                    }
                }
            }
        }

        /// <summary>
        /// Notice variant. Candidates are only filtered and added; there is no Windows-folder
        /// version comparison, because a notice has no installable file to compare.
        /// </summary>
        public void UpdateListNotice()
        {
            clsPoolXml poolXml = clsPoolXml.Instance;

            if (!clsUpListXml.Instance.IsXmlExists)
            {
                clsUpListXml.Instance.CreateXmlFile();
            }

            List<clsEnum.SWListItem> Notice_List = clsSWListXml.Instance.GetSetupList(clsGlobal.COMPUTER_PROJECTNAME, clsEnum.PoolType.Notice);



            clsEnum.PoolData pool_item = new clsEnum.PoolData();
            foreach (clsEnum.SWListItem Item in Notice_List)
            {
                List<clsEnum.PoolData> pool_items = poolXml.GetPoolDataItemList(clsEnum.PoolType.Notice, clsGlobal.COMPUTER_PROJECTNAME, Item.NAME, "");

                foreach (clsEnum.PoolData PoolItem in pool_items)
                {
                    pool_item = PoolItem;

                    if (pool_item.Name == "" || pool_item.Name == null)
                    {
                        continue;
                    }

                    if (CheckItemAdded(Item, clsEnum.PoolType.Notice, pool_item))
                    {
                        AddUpDataItem(Item, pool_item, clsEnum.PoolType.Notice);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the server's user update list and adds each record that applies to this PC.
        /// setAutoUpdateItem false leaves out AutoSetup-priority records unless
        /// clsRunAutomaticItem.IsHideAutoUpdateItem returns true for their list id. A driver record
        /// also needs one of its keys to be present on this PC. It is then added if its file is
        /// already downloaded with the right size, or, while online, if the server copy's size
        /// matches. A notice is added while online even without a matching file.
        /// </summary>
        public void UpdateServerItem(bool setAutoUpdateItem)
        {
            List<clsEnum.UserUpDate> Server_List = clsUpDateServer.Instance.GetUserUpDateList();


            //혹시 모를경우를 대비하여 다시 한번더 꼭식성 파일을 생성
            if (!clsUpListXml.Instance.IsXmlExists)
            {
                // The file check comes before the empty-list return, so the update-list file
                // exists even when the server list is empty.
                clsUpListXml.Instance.CreateXmlFile();
            }

            if (Server_List.Count() == 0) return;

            string strDownPath = "";

            // NetworkListManager is the Windows network list COM object. Internet access requires
            // both a connection and internet connectivity. Without it, only records whose file is
            // already downloaded can be added.
            NetworkListManager networkMgr;
            networkMgr = new NetworkListManager();

            bool isInternet = false;

            if (networkMgr.IsConnected && networkMgr.IsConnectedToInternet)
            {

                isInternet = true;
            }

            int serverFileCount = 0;

            foreach (clsEnum.UserUpDate Item in Server_List)
            {

                if (!setAutoUpdateItem)
                {
                    // When setAutoUpdateItem is false, AutoSetup records are skipped unless
                    // IsHideAutoUpdateItem returns true for the list id; records of other
                    // priorities are always considered.
                    if (Item.up_priority == clsEnum.UPPriority.AutoSetup)
                    {
                        if (!clsRunAutomaticItem.IsHideAutoUpdateItem(Item.up_listid))
                            continue;
                    }
                }

                // Relative path of the downloaded file, "<listid>\<filename>". IsDownloadFile
                // resolves it under PATH_DATA_DOWNLOAD.
                string saveDownfile = Item.up_listid + "\\" + Item.up_filename;
                bool isUpdateItem = false;
                string realHwidKeyword = "";

                if (Item.up_type == clsEnum.UPType.Driver)
                {
                    // The first key in up_typevds that is present on this PC becomes
                    // realHwidKeyword. Non-driver items keep an empty key.
                    string[] vdsArr = Item.up_typevds.Split(',');
                    foreach (string hwidKey in vdsArr)
                    {
                        // This overload takes one key and returns whether it is present. For
                        // example, with up_typevds "K1,K2,K3", if only K2 is present, the loop
                        // stops at K2 and realHwidKeyword becomes "K2".
                        if (clsDriverXml.Instance.CheckHWKEY(hwidKey))
                        {
                            isUpdateItem = true;
                            realHwidKeyword = hwidKey;
                            break;
                        }
                    }
                }
                else
                {
                    isUpdateItem = true;
                }

                // A driver record with no present key is dropped here, before any file or server
                // check.
                if (isUpdateItem == false) continue;

                // A completed download wins over the server: the record is added, subject to
                // CheckServerItemAdded, even while offline.
                if (IsDownloadFile(saveDownfile, Item.up_filesize) == clsEnum.Downloaded.DOWNLOADED)
                {
                    if (CheckServerItemAdded(Item, ConverterType(Item.up_type)))
                    {
                        AddUpDataItem(Item, realHwidKeyword, ConverterType(Item.up_type));
                    }
                }
                else
                {
                    
                    // Server URL of the file, joined with forward slashes: SERVER_URL, then
                    // up_filepath, then up_filename.
                    strDownPath = String.Format("{0}/{1}/{2}", clsGlobal.SERVER_URL, Item.up_filepath, Item.up_filename);

                    if (isInternet)
                    {
                        // A size of "" or "0" never matches, and neither does a server size that
                        // differs from up_filesize; the comparison is on strings, so "2048" must
                        // equal the server length written in decimal. Such records, other than
                        // notices, are not added.
                        if (Item.up_filesize != "" && Item.up_filesize != "0" && clsFileCheck.GetFileSize(strDownPath).ToString() == Item.up_filesize)
                        {
                            if (CheckServerItemAdded(Item, ConverterType(Item.up_type)))
                            {
                                AddUpDataItem(Item, realHwidKeyword, ConverterType(Item.up_type));
                            }
                        }
                        else
                        {
                            // Notices carry no file to verify, so while online they are added even
                            // when the size check fails.
                            if (Item.up_type == clsEnum.UPType.Notice)
                            {
                                if (CheckServerItemAdded(Item, ConverterType(Item.up_type)))
                                {
                                    AddUpDataItem(Item, realHwidKeyword, ConverterType(Item.up_type));
                                }
                            }
                        }
                        serverFileCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the server record's filters in a fixed order: OS, language, computer type,
        /// project model, system id, type model, model name, and driver-type presence for drivers.
        /// The pre-condition from BeforeChecked comes last. The first failure is logged and returns
        /// false.
        /// </summary>
        public bool CheckServerItemAdded(clsEnum.UserUpDate item, clsEnum.PoolType type)
        {
            // ItemInArray accepts an empty, "0" or wildcard list, so records without an OS
            // restriction pass.
            if (!ItemInArray(clsGlobal.OS, item.up_os))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckServerItemAdded OS : H" + clsGlobal.OS + "H == H" + item.up_os + "H");
                return false;
            }

            // WSETUP records are checked against the system language id. All other development
            // types are checked against the user language id.
            if (item.up_devlang == clsEnum.UPDevlang.WSETUP)
            {
                if (!ItemInArray(clsGlobal.LANGUAGE_SYSTEM_ID, item.up_lang))
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckServerItemAdded up_lang : " + clsGlobal.LANGUAGE_SYSTEM_ID + " != " + item.up_lang);
                    return false;
                }
            }
            else
            {
                if (!ItemInArray(clsGlobal.LANGUAGE_USER_ID, item.up_lang))
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckServerItemAdded up_lang : " + clsGlobal.LANGUAGE_USER_ID + " != " + item.up_lang);
                    return false;
                }
            }

            if (!ItemInArray(clsGlobal.COMPUTER_TYPE, item.up_comtype))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckServerItemAdded up_comtype : " + clsGlobal.COMPUTER_TYPE + " != " + item.up_comtype);
                return false;
            }

            // An empty up_model accepts any project. Otherwise the comparison is a
            // case-insensitive exact match on the project name, not the list and pattern matching
            // used for the other fields.
            if (item.up_model != "" && clsGlobal.COMPUTER_PROJECTNAME.ToUpperInvariant() != item.up_model.ToUpperInvariant())
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckServerItemAdded up_model : " + clsGlobal.COMPUTER_PROJECTNAME + " != " + item.up_model);
                return false;
            }
            // up_model_sysid 가 0일경우 ssid를 체크하지 않는다.
            if(item.up_model_sysid.Trim() != "0")
            {
                // The Trim above also lets " 0 " skip this check, where ItemInArray would only
                // accept exactly "0".
                if (!ItemInArray(clsGlobal.COMPUTER_SSID, item.up_model_sysid))
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckServerItemAdded up_model_sysid : " + clsGlobal.COMPUTER_SSID + " != " + item.up_model_sysid);
                    return false;
                }
            }

            // up_typemodel is the key for the driver-type check and for finding existing entries
            // in AddUpDataItem, so a record without one is rejected.
            if (item.up_typemodel == null || item.up_typemodel == "")
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "CheckServerItemAdded up_typemodel : " + item.up_typemodel);
                return false;

            }

            // up_model_name is matched as a model-name pattern list. An empty or "0" value passes,
            // and a "NOT^!^" prefix inverts the match.
            if (!AddCheckModelNameList(clsGlobal.COMPUTER_MODEL, item.up_model_name))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.COMPUTER_MODEL, item.up_model_name));
                return false;
            }

            switch (type)
            {
                case clsEnum.PoolType.Driver:
                    // A driver record needs its type to be present on this PC. Other types skip
                    // this check.
                    if(!clsDriverXml.Instance.IsDriverType(item.up_typemodel))return false;
                    break;
                default:
                    break;
            }

            return BeforeChecked(item.up_before_con, item.up_before_str, item.up_before_value, item, type);
        }

        /// <summary>
        /// 항목 스크립트가 참인지 아닌지를 확인 필요시 이항목만 재 사용가능하도록 리팩토링
        /// </summary>
        /// <param name="up_before_con">항목 비교 유형</param>
        public bool BeforeChecked(string up_before_con, string up_before_str, string up_before_value, clsEnum.UserUpDate item, clsEnum.PoolType type)
        {
            // The pre-condition is evaluated by clsBeforeCheck. This method only chooses which
            // current value to compare against the record's condition, based on up_before_con and
            // up_before_str.
            clsBeforeCheck beforeCheck = new clsBeforeCheck();


            List<string> hwidList = new List<string>();
            // The device keys come from up_typevds. An empty value gives a list with one empty
            // string.
            foreach (var hwid in item.up_typevds.Split(','))
            {
                hwidList.Add(hwid);
            }

            if (up_before_con.ToUpper() == "REG")
            {
                string tempUP_BEFORE_STR;
                // A text prefix can precede "^!^". Only the part after the marker selects the case
                // below, while CheckBefore still gets the full string. For example,
                // "NOT^!^DRIVERDATE" has length 16 and the marker at position 4 (1-based), so
                // Right keeps 16-4-2 = 10 characters, "DRIVERDATE".
                if (up_before_str.Contains("^!^"))
                {
                    int inPath = Strings.InStr(1, up_before_str, "^!^", CompareMethod.Text);
                    tempUP_BEFORE_STR = Strings.Right(up_before_str, up_before_str.Length - inPath - 2);
                }
                else
                {
                    tempUP_BEFORE_STR = up_before_str;
                }

                // Matching here is case-insensitive. CheckItemAdded compares the same keywords
                // without ToUpper.
                switch (tempUP_BEFORE_STR.ToUpper())
                {
                    case "DRIVERVERSION":
                        // The driver version is looked up from the record's install condition
                        // fields (con, str, value), not from its device keys.
                        if (!beforeCheck.CheckBefore(up_before_con, up_before_str, up_before_value, clsDriverXml.Instance.GetItemVersion(item.up_install_con, item.up_install_str, item.up_install_value))) return false;

                        break;

                    case "DRIVERDATE":
                        // The date comes from the first device key with a non-empty date.
                        // Non-driver types always give "".
                        if (!beforeCheck.CheckBefore(up_before_con, up_before_str, up_before_value, GetItemDate(type, hwidList))) return false;

                        break;

                    case "DEVICETYPE":
                        if (!beforeCheck.CheckBefore(up_before_con, up_before_str, up_before_value, GetItemType(type, hwidList))) return false;

                        break;

                    default:
                        // A REG condition that names none of the three keywords goes to the
                        // overload that reads the registry-style condition itself, using the type
                        // and the device keys.
                        if (!beforeCheck.CheckBefore(up_before_con, up_before_str, up_before_value, type, hwidList)) return false;

                        break;
                }
            }
            else if (up_before_con.ToUpper() == "VERFIELD")
            {
                // VERFIELD compares against the version of the first device key that reports one.
                // For non-driver types GetItemVersion returns "", and CheckBefore decides what
                // that means.
                if (!beforeCheck.CheckBefore(up_before_con, up_before_str, up_before_value, GetItemVersion(type, hwidList))) return false;
            }
            else
            {
                // Any other condition type goes to the general overload with the type and the
                // device keys.
                if (!beforeCheck.CheckBefore(up_before_con, up_before_str, up_before_value, type, hwidList)) return false;
            }


            return true;
        }

        /// <summary>
        /// Local-list counterpart of CheckServerItemAdded. It checks OS, user language, computer
        /// type, project model pattern and system id from the setup entry, then up to three
        /// model-name patterns, driver-type presence, and finally the entry's pre-condition with
        /// the pool record's device keys. The first failure returns false, and most failures are
        /// logged.
        /// </summary>
        public bool CheckItemAdded(clsEnum.SWListItem item, clsEnum.PoolType type, clsEnum.PoolData poolItem)
        {
            if (!ItemInArray(clsGlobal.OS, item.OS))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.OS, item.OS));
                return false;
            }

            // Local entries always use the user language id. There is no system-language branch
            // like the WSETUP one on the server path.
            if (!ItemInArray(clsGlobal.LANGUAGE_USER_ID, item.LANG))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.LANGUAGE_USER_ID, item.LANG));
                return false;
            }

            if (!ItemInArray(clsGlobal.COMPUTER_TYPE, item.COMTYPE))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.COMPUTER_TYPE, item.COMTYPE));
                return false;
            }

            // Unlike the server path, MODEL is a pattern list (wildcards and NOT^!^ allowed)
            // matched against the project name, with both sides uppercased. An empty MODEL accepts
            // any project.
            if (item.MODEL.ToUpper() != "" && !AddCheckModelNameList(clsGlobal.COMPUTER_PROJECTNAME.ToUpper(), item.MODEL.ToUpper()))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.COMPUTER_PROJECTNAME, item.MODEL));
                return false;
            }

            if (!ItemInArray(clsGlobal.COMPUTER_SSID, item.SSID))
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.COMPUTER_SSID, item.SSID));
                return false;
            }




            // An entry without a name has no key for the type check or for the update-list lookup,
            // so it is rejected.
            if (item.NAME == null || item.NAME == "") return false;

            // The pool record's Model_Name, the pool record's SetupName and the entry's MODEL_NAME
            // are each tested against the computer model. Every non-empty one must match.
            if (poolItem.Model_Name != "" && poolItem.Model_Name != null)
            {
                if (!AddCheckModelNameList(clsGlobal.COMPUTER_MODEL, poolItem.Model_Name))
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.COMPUTER_MODEL, poolItem.Model_Name));
                    return false;
                }
            }

            if (poolItem.SetupName != "" && poolItem.SetupName != null)
            {
                if (!AddCheckModelNameList(clsGlobal.COMPUTER_MODEL, poolItem.SetupName))
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.COMPUTER_MODEL, poolItem.SetupName));
                    return false;
                }
            }
            // Only the empty string is skipped here; a null MODEL_NAME still reaches
            // AddCheckModelNameList, which accepts null.
            if (item.MODEL_NAME != "")
            {
                if (!AddCheckModelNameList(clsGlobal.COMPUTER_MODEL, item.MODEL_NAME))
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("{0} != {1}", clsGlobal.COMPUTER_MODEL, item.MODEL_NAME));
                    return false;
                }
            }

            switch (type)
            {
                case clsEnum.PoolType.Driver:
                    if (!clsDriverXml.Instance.IsDriverType(item.NAME))
                    {
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "IsDriverType == false");
                        return false;
                    }


                    break;

                default:
                    break;
            }


            // Same pre-condition logic as BeforeChecked, except that the driver version comes from
            // the pool record's install fields and the device keys come from the pool record.
            clsBeforeCheck beforeCheck = new clsBeforeCheck();


            //조건식 적용 필요 비교 하여 SWLIST_RIGHT.XML 파일에 항목이 들어감


            if (item.BEFORE_CON.ToUpper() == "REG")
            {
                string tempUP_BEFORE_STR;
                if (item.BEFORE_STR.Contains("^!^"))
                {
                    int inPath = Strings.InStr(1, item.BEFORE_STR, "^!^", CompareMethod.Text);
                    tempUP_BEFORE_STR = Strings.Right(item.BEFORE_STR, item.BEFORE_STR.Length - inPath - 2);
                }
                else
                {
                    tempUP_BEFORE_STR = item.BEFORE_STR;
                }


                // These keywords are matched case-sensitively here, so "DriverDate" falls to the
                // default branch.
                switch (tempUP_BEFORE_STR)
                {
                    case "DRIVERVERSION":
                        if (!beforeCheck.CheckBefore(item.BEFORE_CON, item.BEFORE_STR, item.BEFORE_VALUE, clsDriverXml.Instance.GetItemVersion(poolItem.Install_Con, poolItem.Install_Str, poolItem.Install_Value))) return false;

                        break;

                    case "DRIVERDATE":
                        if (!beforeCheck.CheckBefore(item.BEFORE_CON, item.BEFORE_STR, item.BEFORE_VALUE, GetItemDate(type, poolItem.HwIdList))) return false;

                        break;

                    case "DEVICETYPE":
                        if (!beforeCheck.CheckBefore(item.BEFORE_CON, item.BEFORE_STR, item.BEFORE_VALUE, GetItemType(type, poolItem.HwIdList))) return false;

                        break;

                    default:
                        if (!beforeCheck.CheckBefore(item.BEFORE_CON, item.BEFORE_STR, item.BEFORE_VALUE, type, poolItem.HwIdList)) return false;

                        break;
                }
            }
            else if (item.BEFORE_CON.ToUpper() == "VERFIELD")
            {
                if (!beforeCheck.CheckBefore(item.BEFORE_CON, item.BEFORE_STR, item.BEFORE_VALUE, GetItemVersion(type, poolItem.HwIdList))) return false;
            }
            else
            {
                if (!beforeCheck.CheckBefore(item.BEFORE_CON, item.BEFORE_STR, item.BEFORE_VALUE, type, poolItem.HwIdList)) return false;
            }


            return true;
        }



        /// <summary>
        /// Returns true when item_str matches one comma-separated entry of arr_str, ignoring case.
        /// A null, "", "0", "*" or "*-*-*-*" list matches anything. A list with no '-' anywhere
        /// needs an exact entry. Otherwise only entries with exactly four dash parts are used, each
        /// part either equal or "*". Any exception, such as a null item_str or an item_str with
        /// fewer than four parts, returns false.
        /// </summary>
        public bool ItemInArray(string item_str, string arr_str) //H@shitem_str 이 arr배열 안에 있는지 체크하는 함수...흠.
        {

            try
            {
                if (arr_str == null || arr_str == "") return true;

                if (arr_str == "0") return true;

                char[] achar_gubun = { ',' };
                string[] arrstring_buf;
                string[] strTmp1;
                string[] strTmp2;
                bool return_bool = false;
                int nCount = 0;

                // Both sides are uppercased before comparison. The wildcard test below uses the
                // original arr_str, which makes no difference for "*" and "-".
                arrstring_buf = arr_str.ToUpperInvariant().Split(achar_gubun);
                item_str = item_str.ToUpperInvariant();

                if (arr_str.Equals("*") || arr_str.Equals("*-*-*-*"))
                {
                    return true;
                }

                // OS

                if (arr_str.Split('-').Count() == 1)
                {
                    for (nCount = 0; nCount <= arrstring_buf.Length - 1; nCount++)
                    {
                        if (item_str == arrstring_buf[nCount])
                        {
                            return_bool = true;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (string item in arrstring_buf)
                    {
                        if (item.Split('-').Count() == 4)
                        {
                            // Part-wise match. For example, item "A-1-X64-B" against entry
                            // "A-*-X64-*": A=A, * accepts 1, X64=X64 and * accepts B, so the
                            // result is true.
                            strTmp1 = item_str.Split('-');
                            strTmp2 = item.Split('-');

                            bool bojOS = (strTmp1[0] == strTmp2[0]) ? true : false;
                            if (strTmp2[0] == "*") bojOS = true;

                            bool bojSP = (strTmp1[1] == strTmp2[1]) ? true : false;
                            if (strTmp2[1] == "*") bojSP = true;

                            bool bojAR = (strTmp1[2] == strTmp2[2]) ? true : false;
                            if (strTmp2[2] == "*") bojAR = true;

                            bool bojBT = (strTmp1[3] == strTmp2[3]) ? true : false;
                            if (strTmp2[3] == "*") bojBT = true;

                            if (bojOS && bojSP && bojAR && bojBT)
                            {
                                return_bool = true;
                                break;
                            }
                        }
                    }
                }

                return return_bool;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns whether strModelName matches any comma-separated pattern in arr_str, ignoring
        /// case. An optional prefix before "^!^" that equals "NOT" inverts every outcome except the
        /// null, "" and "0" shortcuts, which return true. Each pattern is compared from the start,
        /// so "AB" matches "ABC". '%' accepts any single character. At '*', a match succeeds if the
        /// text after it in the model contains the text after it in the pattern.
        /// </summary>
        public bool AddCheckModelNameList(string strModelName, string arr_str)
        {
            string not = "";
            try
            {
                if (arr_str == null || arr_str == "") return true;

                if (arr_str == "0") return true;

                if (arr_str.Contains("^!^"))
                {
                    // InStr is 1-based. For "NOT^!^ABC" (length 9) the marker sits at 4, so Left
                    // keeps 3 characters ("NOT") and Right keeps 9-4-2 = 3 characters ("ABC").
                    int inPath = Strings.InStr(1, arr_str, "^!^", CompareMethod.Text);
                    not = Strings.Left(arr_str, inPath - 1);
                    arr_str = Strings.Right(arr_str, arr_str.Length - inPath-2);
                }
                else
                {

                }


                char[] achar_gubun = { ',' };
                string[] arrstring_buf;



                arrstring_buf = arr_str.ToUpperInvariant().Split(achar_gubun);
                strModelName = strModelName.ToUpperInvariant();

                // A bare "*" matches every model, or no model under NOT.
                if (arr_str.Equals("*"))
                {
                    if (not.ToUpper().Equals("NOT"))
                    {
                        return false;

                    }
                    else
                    {
                        return true;
                    }
                }

                bool result = false;

                foreach (string item in arrstring_buf)
                {
                    // A pattern longer than the model cannot match, which also keeps the index in
                    // the loop below within the model's characters.
                    if (strModelName.Length < item.Length)
                    {
                        result = false;
                    }
                    else
                    {
                        char[] charTmp1 = strModelName.Trim().ToCharArray();
                        char[] charTmp2 = item.Trim().ToCharArray();

                        result = true;
                        for (int i = 0; i < charTmp2.Length; i++)
                        {
                            if (charTmp2[i] != charTmp1[i])
                            {
                                if (charTmp2[i] == '%')
                                {
                                    //NOTHING TO DO
                                }
                                else if (charTmp2[i] == '*')
                                {
                                    string cmp1 = strModelName.Substring(i + 1);
                                    string cmp2 = item.Substring(i + 1);

                                    if (cmp1.Contains(cmp2)) break;
                                }
                                else
                                {
                                    result = false;
                                    break;
                                }
                            }
                        }
                    }

                    // The first matching pattern ends the search: true normally, false under NOT.
                    if (result)
                    {
                        if (not.ToUpper().Equals("NOT"))
                        {
                            return false;

                        }
                        else
                        {
                            return true;
                        }
                    }
                    
                }

                // No pattern matched: false normally, true under NOT.
                if (not.ToUpper().Equals("NOT"))
                {
                    return true;

                }
                else
                {


                    return false;
                }
            }
            catch (Exception)
            {
                if (not.ToUpper().Equals("NOT"))
                {
                    return true;

                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Stores a local pool record only if it is newer than what the list already holds under
        /// the entry's name. Existing entries with a lower version are removed. An existing entry
        /// with an equal or higher version ends the call without adding anything. When none remain
        /// in the way, AddedUpDateItem builds the new entry with the type letter.
        /// </summary>
        public void AddUpDataItem(clsEnum.SWListItem swListItem, clsEnum.PoolData poolItem, clsEnum.PoolType type)
        {
            List<clsEnum.UpListItem> addedItems = clsUpListXml.Instance.GetItems(swListItem.NAME);

            foreach (clsEnum.UpListItem addedItem in addedItems)
            {
                //마지막 업데이트 버전 체크

                if (clsUtils.VerString_Check(addedItem.User_UpDate.up_typever, poolItem.Ver) == -1)
                {
                    //기존에 동일 항목이 업데이트 버전이 높은 경우 삭제하고 새로 추가
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "VerString_Check RETURN == -1  ::::: " + "TYPE == " + swListItem.NAME);

                    clsUpListXml.Instance.RemoveItem(addedItem);
                    continue;
                }
                else if (clsUtils.VerString_Check(addedItem.User_UpDate.up_typever, poolItem.Ver) == 0)
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "VerString_Check RETURN == 0  ::::: " + "TYPE == " + swListItem.NAME);

                    //동일 버전에 대한 처리

                    return;
                }
                else
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "VerString_Check RETURN == 2 || 3  ::::: " + "TYPE == " + swListItem.NAME);

                    //패스처리 update forced처리 가능      
                    return;

                }
            }

            AddedUpDateItem(swListItem, poolItem, ConverterType(type));
        }

        /// <summary>
        /// Server counterpart of the local AddUpDataItem. Among the stored entries with the same
        /// up_typemodel, it looks for one that shares any device key with the server record. A
        /// match with an older version, or one sourced only from SOURCE, is replaced, and its
        /// images and seq are kept. An equal version is re-added with the server priority. A newer
        /// version makes the server record be ignored.
        /// </summary>
        public void AddUpDataItem(clsEnum.UserUpDate serItem, string realHwid, clsEnum.PoolType type)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Server AddUpDataItem : " + serItem.up_typemodel);

            //초기화과정이 걸러지는 경우가 있는 듯 하여  ㅠㅠ

            if (!File.Exists(clsGlobal.FILE_UPLIST))
            {
                clsUpListXml.Instance.CreateXmlFile();
            }



            clsEnum.UpListItem item = new clsEnum.UpListItem();
            item.User_UpDate = serItem;
            // The key found present on this PC by UpdateServerItem is stored with the record. It
            // stays empty for non-driver types.
            item.User_UpDate.up_realHwid = realHwid;


            List<clsEnum.UpListItem> addedItems = clsUpListXml.Instance.GetItems(serItem.up_typemodel);

            // tempItem stays a fresh item with a null id until a key match is found. Once set, it
            // is kept across the remaining stored entries.
            clsEnum.UpListItem tempItem = new clsEnum.UpListItem();

            foreach (clsEnum.UpListItem addedItem in addedItems)
            {
                foreach (string vds in addedItem.User_UpDate.up_typevds.Split(','))
                {
                    // Any shared key counts. For example, stored "K1,K2" and server "K2,K9" share
                    // K2.
                    foreach (string serverVds in serItem.up_typevds.Split(','))
                    {
                        if (vds == serverVds)
                        {
                            tempItem = addedItem;
                            break;
                        }
                    }
                    if (tempItem.id != null) break;
                }

                // && binds tighter than ||, so this reads (found and older) or (found and SOURCE).
                // A SOURCE-only entry is replaced even when its version is equal or higher.
                if (tempItem.id != null && clsUtils.VerString_Check(tempItem.User_UpDate.up_typever, item.User_UpDate.up_typever) == -1
                    || (tempItem.id != null && tempItem.filesrc == clsEnum.FileSrc.SOURCE))
                {
                    //기존에 동일 항목이 업데이트 버전이 높은 경우 삭제하고 새로 추가
                    item.Pool.defaultImage = tempItem.Pool.defaultImage;
                    item.Pool.disable = tempItem.Pool.disable;
                    item.Pool.over = tempItem.Pool.over;
                    item.seq = tempItem.seq;
                    clsUpListXml.Instance.RemoveItem(tempItem);

                    int valueCheck = clsUtils.VerString_Check(tempItem.User_UpDate.up_typever, item.User_UpDate.up_typever);
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Server Item Version  : " + valueCheck);

                    break;
                }
                else if (tempItem.id != null && clsUtils.VerString_Check(tempItem.User_UpDate.up_typever, item.User_UpDate.up_typever) == 0)
                {
                    //동일 버전에 대한 처리

                    clsEnum.UPPriority priority = item.User_UpDate.up_priority;
                    item = tempItem;
                    item.User_UpDate.up_priority = priority;
                    clsUpListXml.Instance.RemoveItem(tempItem);

                    int valueCheck = clsUtils.VerString_Check(tempItem.User_UpDate.up_typever, item.User_UpDate.up_typever);
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Server Item Version Checked : " + valueCheck);
                    break;
                }
                else
                {
                    // A matched stored entry whose version is newer ends the call; nothing is
                    // added.
                    if (tempItem.id != null && clsUtils.VerString_Check(tempItem.User_UpDate.up_typever, item.User_UpDate.up_typever) != -1)
                    {
                        int valueCheck = clsUtils.VerString_Check(tempItem.User_UpDate.up_typever, item.User_UpDate.up_typever);
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Server Item Version Checked : " + valueCheck);
                        return;

                    }
                }
            }


            // When nothing was inherited above, the images come from the matched entry if there is
            // one; otherwise they are set to empty strings so the stored record has no null image
            // fields.
            if (item.Pool.defaultImage == null)
            {


                if (tempItem.id != null)
                {
                    item.Pool.defaultImage = tempItem.Pool.defaultImage;
                    item.Pool.disable = tempItem.Pool.disable;
                    item.Pool.over = tempItem.Pool.over;
                    item.seq = tempItem.seq;
                }
                else
                {
                    item.Pool.defaultImage = "";
                    item.Pool.disable = "";
                    item.Pool.over = "";
                }
            }

            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Server AddItem : " + item.id);

            // The type letter from the PoolType selects hide rules and install-state lookups
            // inside AddedUpDateItem and forms part of the entry id.
            AddedUpDateItem(item, ConverterType(type));
        }

        /// <summary>
        /// Maps a PoolType to its one-letter code: Driver "D", Soft "S", Windows "W", Notice "N".
        /// Any other value gives "D".
        /// </summary>
        private string ConverterType(clsEnum.PoolType type)
        {
            string result = "D";
            switch (type)
            {
                case clsEnum.PoolType.Driver:
                    result = "D";

                    break;
                case clsEnum.PoolType.Soft:
                    result = "S";

                    break;
                case clsEnum.PoolType.Windows:
                    result = "W";

                    break;
                case clsEnum.PoolType.Notice:
                    result = "N";

                    break;
                default:
                    break;
            }


            return result;
        }

        /// <summary>
        /// Reverse of the letter mapping. Any letter other than D, S, W or N gives Driver.
        /// </summary>
        private clsEnum.PoolType ConverterType(string type)
        {
            switch (type)
            {
                case "D":
                    return clsEnum.PoolType.Driver;
                case "S":
                    return clsEnum.PoolType.Soft;
                case "W":
                    return clsEnum.PoolType.Windows;
                case "N":
                    return clsEnum.PoolType.Notice;
            }

            return (clsEnum.PoolType.Driver);
        }

        /// <summary>
        /// Maps a server update type to a pool type. Hotfix maps to Windows, and an unlisted type
        /// gives Driver.
        /// </summary>
        private clsEnum.PoolType ConverterType(clsEnum.UPType type)
        {
            switch (type)
            {
                case clsEnum.UPType.Driver:
                    return clsEnum.PoolType.Driver;
                case clsEnum.UPType.Soft:
                    return clsEnum.PoolType.Soft;
                case clsEnum.UPType.Hotfix:
                    return clsEnum.PoolType.Windows;
                case clsEnum.UPType.Notice:
                    return clsEnum.PoolType.Notice;
            }

            return (clsEnum.PoolType.Driver);
        }

        /// <summary>
        /// For drivers, returns the type reported for the first device key that has a non-empty
        /// one. Every other pool type gives "".
        /// </summary>
        private string GetItemType(clsEnum.PoolType type, List<string> hwidList)
        {
            string result = "";

            switch (type)
            {
                case clsEnum.PoolType.Driver:
                    foreach (string hwid in hwidList)
                    {
                        result = clsDriverXml.Instance.GetItemType(hwid);

                        if (!result.Equals(""))
                            return result;
                    }
                    break;
                case clsEnum.PoolType.Soft:
                    break;
                default:
                    break;
            }

            return "";
        }

        /// <summary>
        /// For drivers, returns the installed version of the first device key that reports one,
        /// logging the keys tried and the result. For other pool types, or when no key reports a
        /// version, it returns "".
        /// </summary>
        private string GetItemVersion(clsEnum.PoolType type, List<string> hwidList)
        {
            string result = "";
            string hwids = "";
            foreach(string hwid in hwidList)
            {
                hwids = hwids + " " + hwid;
            }

            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("GetItemVersion {0},{1}", type, hwids));


            switch (type)
            {
                case clsEnum.PoolType.Driver:
                    foreach (string hwid in hwidList)
                    {
                        result = clsDriverXml.Instance.GetItemVersion(hwid);

                        if (!result.Equals(""))
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("GetItemVersion {0}", result));

                            return result;
                        }
                        
                    }
                    break;
                case clsEnum.PoolType.Soft:
                    break;
                default:
                    break;
            }

            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, string.Format("GetItemVersion False"));
            return "";
        }

        /// <summary>
        /// For drivers, returns the date of the first device key that has one. Other pool types, or
        /// no date, give "".
        /// </summary>
        private string GetItemDate(clsEnum.PoolType type, List<string> hwidList)
        {
            string result = "";

            switch (type)
            {
                case clsEnum.PoolType.Driver:
                    foreach (string hwid in hwidList)
                    {
                        result = clsDriverXml.Instance.GetItemDate(hwid);

                        if (!result.Equals(""))
                            return result;
                    }
                    break;
                case clsEnum.PoolType.Soft:
                    break;
                default:
                    break;
            }

            return "";
        }

        /// <summary>
        /// Asks the pool whether the setup entry's model and type are addable. The driver case
        /// passes an extra empty argument to select the other CheckAddType overload.
        /// </summary>
        public bool CheckSameTypeItem(clsEnum.SWListItem swListItem, clsEnum.PoolType type)
        {
            clsPoolXml poolXml = clsPoolXml.Instance;

            if (type == clsEnum.PoolType.Driver)
            {
                return poolXml.CheckAddType(type, swListItem.MODEL, swListItem.TYPE, "");
            }
            else
            {
                return poolXml.CheckAddType(type, swListItem.MODEL, swListItem.TYPE);
            }
        }

        /// <summary>
        /// Builds a new update-list entry from a local setup entry and its pool record, parCheck
        /// being the type letter. It sets the hide flag, the file source (SOURCE, CD or NETSOURCE
        /// from the setup media, or DATA when downloaded), the update fields, the local file size
        /// and the install state, then adds the entry. Any exception is logged and returns false
        /// without adding.
        /// </summary>
        private bool AddedUpDateItem(clsEnum.SWListItem swListItem, clsEnum.PoolData poolItem, string parCheck)
        {
            try
            {

                clsEnum.UpListItem item = new clsEnum.UpListItem();

            item.setupselect = clsEnum.SetupSelect.NOT_SELECT;
            item.runsetup = clsEnum.RunSetup.NONE;
            item.hide = clsHideList.Instance.GetItemHide(ConverterType(parCheck), poolItem.HwIdList);
            item.filesrc = clsEnum.FileSrc.SOURCE;
            item.download = IsDownloadFile(item.User_UpDate.up_listid + "\\" + item.User_UpDate.up_filename, "0");
            // The setup INF path under PATH_SETUP, with doubled backslashes collapsed. Its
            // existence means the installer is available on the setup media.
            string isOnline = clsGlobal.PATH_SETUP + "\\" + poolItem.SetupInf;
            isOnline = isOnline.Replace("\\\\", "\\");
            if (File.Exists(isOnline))
            {
                // The drive that holds PATH_SETUP decides the source: a CD-ROM drive gives CD, and
                // fixed, network or any other drive type gives NETSOURCE.
                string strRoot = Directory.GetDirectoryRoot(clsGlobal.PATH_SETUP);
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.Name == strRoot)
                    {
                        switch (drive.DriveType)
                        {
                            case DriveType.CDRom:
                                item.filesrc = clsEnum.FileSrc.CD;

                                break;

                            case DriveType.Fixed:
                            case DriveType.Network:
                            default:
                                item.filesrc = clsEnum.FileSrc.NETSOURCE;

                                break;
                        }
                    }
                }
            }


            // A completed download overrides the media source.
            if (item.download == clsEnum.Downloaded.DOWNLOADED)
            {
                item.filesrc = clsEnum.FileSrc.DATA;
            }

            // setupsrc is "1" when the file is available from somewhere other than the bare SOURCE
            // state, "0" otherwise.
            if (item.filesrc != clsEnum.FileSrc.SOURCE)
            {
                item.setupsrc = "1";
            }
            else
            {
                item.setupsrc = "0";
            }

            item.User_UpDate.up_model_name = poolItem.Model_Name;
            item.seq = poolItem.Seq;
            // Entries without a sequence from the pool get "99".
            if (item.seq == null)
            {
                item.seq = "99";
            }


            item.Pool.over = poolItem.Btn_Over;
            item.Pool.disable = poolItem.Btn_Disable;
            item.Pool.defaultImage = poolItem.Btn_Default;

            item.User_UpDate.up_sn = "0000";
            // The id and list id are "<timestamp>_<letter>_<name>". For example, with letter "D"
            // and name "LAN", the id is the yyMMddhhmmss stamp followed by "_D_LAN". The name part
            // is also what AddUpDataItem later looks entries up by.
            item.User_UpDate.up_date = DateTime.Now.ToString("yyMMddhhmmss");
            item.User_UpDate.up_listid = item.User_UpDate.up_date + "_" + parCheck + "_" + swListItem.NAME; //시간_L_네트워크어댑터명
            item.id = item.User_UpDate.up_date + "_" + parCheck + "_" + swListItem.NAME;

            item.User_UpDate.up_model_sysid = "0";
            // The model version is the pool's version for this type, shortened to two parts when
            // it has three.
            item.User_UpDate.up_modelver = GetModelVersion(parCheck);
            item.User_UpDate.up_type = clsConverter.UPTypeConverter(parCheck);
            item.User_UpDate.up_typemodel = swListItem.NAME; //TYPE_INF_NAME Driver.inf 파일명
            item.User_UpDate.up_comtype = swListItem.COMTYPE;
            item.User_UpDate.up_typedesc = poolItem.DESC;
            item.User_UpDate.up_typever = poolItem.Ver;
            item.User_UpDate.up_typever_field = "0";
            item.User_UpDate.up_typevds = poolItem.Detect; //일종의 HWKEY를 이용해 TYPE_HWKEY 하드웨어 장치의 HWKEY로 보임
            item.User_UpDate.up_priority = clsEnum.UPPriority.BasicSetup;
            item.User_UpDate.up_condition = "0";
            item.User_UpDate.up_model = clsGlobal.COMPUTER_PROJECTNAME;
            item.User_UpDate.up_lang = clsGlobal.LANGUAGE_USER_ID;
            item.User_UpDate.up_setuptype = clsConverter.UPSetuptypeConverter(poolItem.Setup_Type);
            item.User_UpDate.up_setupinf = poolItem.SetupInf;
            item.User_UpDate.up_silent = clsConverter.UPSilenttypeConverter(poolItem.Silent);
            item.User_UpDate.up_silent_par = poolItem.Silent_Par;
            item.User_UpDate.up_silent_uppar = poolItem.Silent_UpPar;
            // The file name is the last backslash-separated part of FilePath. For example,
            // "DRV\LAN\setup.exe" gives "setup.exe". A path without backslashes is used whole.
            string[] strFile = poolItem.FilePath.Split('\\');
            if (strFile.Count() >= 1)
            {
                item.User_UpDate.up_exename = strFile[strFile.Count() - 1];
                item.User_UpDate.up_filename = strFile[strFile.Count() - 1];
            }
            else
            {
                item.User_UpDate.up_exename = "";
                item.User_UpDate.up_filename = "";
            }
            item.User_UpDate.up_filepath = poolItem.FilePath.Replace("\\\\", "\\");

            item.User_UpDate.up_silent_uppar = poolItem.Silent_UpPar;
            // The size is taken from the local file found through the path prefixes and
            // Silent_UpPar. When neither path exists it stays 0, and IsDownloadFile then accepts
            // only an empty downloaded file.
            long tempFileSize = 0;
            string findFile = LIU_User_Setup_Dir + poolItem.Silent_UpPar;
            if (File.Exists(findFile))
            {
                FileInfo fi = new FileInfo(findFile);
                tempFileSize = fi.Length;
            }
            else
            {
                findFile = LIU_User_FullSetup_Dir + poolItem.Silent_UpPar;
                if (File.Exists(findFile))
                {
                    FileInfo fi = new FileInfo(findFile);
                    tempFileSize = fi.Length;
                }
            }

            item.User_UpDate.up_filesize = tempFileSize.ToString();

            item.User_UpDate.up_reasontitle = poolItem.Name; //NAME
            item.User_UpDate.up_reasondesc = poolItem.DESC;
            item.User_UpDate.up_reasondesc_up = "";

            item.User_UpDate.up_reboot = poolItem.ReBoot;
            item.User_UpDate.up_before_con = swListItem.BEFORE_CON;
            item.User_UpDate.up_before_str = swListItem.BEFORE_STR;
            item.User_UpDate.up_before_value = swListItem.BEFORE_VALUE;
            item.User_UpDate.up_class = "";
            item.User_UpDate.up_install_con = poolItem.Install_Con;
            item.User_UpDate.up_install_str = poolItem.Install_Str;
            item.User_UpDate.up_install_value = poolItem.Install_Value;
            item.User_UpDate.up_uninstall_con = "";
            item.User_UpDate.up_uninstall_str = "";
            item.User_UpDate.up_excep = poolItem.Find;
            item.User_UpDate.up_patch = clsEnum.UPPatch.DATA;
            item.User_UpDate.up_devlang = clsEnum.UPDevlang.DATA;

            item.User_UpDate.up_install_check = poolItem.Install_Check;
            item.User_UpDate.up_par = poolItem.Setup_Par; //파라미터 Silent or SilentUp 두개중 하나의 파라미터 인자값들
            item.User_UpDate.up_os = swListItem.OS;
            item.User_UpDate.time_len = poolItem.Time_Len;
            item.User_UpDate.up_realHwid = poolItem.Detect;
            // ? 미확인 OR 업데이트 필요없음 OR 업데이트 필요함 (확정)
            if (item.User_UpDate.up_install_con == null)
            {
                item.setup = clsEnum.Setup.CHECKING;

            }
            else
            {
                if (item.User_UpDate.up_install_con.ToUpper() == "REG")
                {
                    string[] item_install_str = item.User_UpDate.up_install_str.Split(',');

                    switch (item_install_str[0].ToUpper())
                    {
                        case ("DRIVERVERSION"):
                            // DRIVERVERSION, DRIVERDATE and DEVICETYPE compare the condition
                            // against the value read for the pool record's device keys. For
                            // non-driver types that value is "".
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, GetItemVersion(ConverterType(parCheck), poolItem.HwIdList), item.User_UpDate.up_install_check);
                            break;

                        case ("DRIVERDATE"):
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, GetItemDate(ConverterType(parCheck), poolItem.HwIdList), item.User_UpDate.up_install_check);
                            break;

                        case ("DEVICETYPE"):
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, GetItemType(ConverterType(parCheck), poolItem.HwIdList), item.User_UpDate.up_install_check);
                            break;

                        case "OSUPDATE":
                            // For OSUPDATE, up_typemodel is taken as a hotfix id. If it is
                            // installed the state is INSTALLED, otherwise CHECKING.
                            if (clsInstallCheck.Instance.CheckHotfixInstall(item.User_UpDate.up_typemodel))
                            {
                                item.setup = clsEnum.Setup.INSTALLED;
                            }
                            else
                            {
                                item.setup = clsEnum.Setup.CHECKING;
                            }
                            break;

                        default:
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, item.User_UpDate.up_install_check);
                            break;
                    }
                }
                else
                {
                    item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, item.User_UpDate.up_install_check);
                }
            }

            clsUpListXml.Instance.AddItem(item);


            return true;
            }
            catch(Exception ex)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.EXCEPTION, "AddedUpDateItem Exception : " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Finishes a server-based entry, or one reused from the list, before adding it. It
        /// rebuilds the device keys from up_typevds and sets the hide flag and download state. The
        /// file source becomes DATA if downloaded, SERVER if the server copy has the expected size,
        /// CD or NETSOURCE if the setup media has it, else SOURCE. It then computes the install
        /// state, sets the id and adds the entry. An exception is logged and returns false.
        /// </summary>
        private bool AddedUpDateItem(clsEnum.UpListItem item, string parCheck)
        {
            try
            {


                List<string> hwidList = new List<string>();
                foreach (string hwid in item.User_UpDate.up_typevds.Split(','))
                {
                    hwidList.Add(hwid);
                }

                item.hide = clsHideList.Instance.GetItemHide(ConverterType(parCheck), hwidList);
                item.setupselect = clsEnum.SetupSelect.NOT_SELECT;
                item.download = IsDownloadFile(item.User_UpDate.up_listid + "\\" + item.User_UpDate.up_filename, item.User_UpDate.up_filesize);
                item.filesrc = clsEnum.FileSrc.SOURCE;
                if (item.download == clsEnum.Downloaded.DOWNLOADED)
                {
                    item.filesrc = clsEnum.FileSrc.DATA;
                }

                bool isServerFile = true;
                if (item.filesrc != clsEnum.FileSrc.DATA)
                {
                    // Only paths containing "drv/", "sw/" or "win/" (any case) count as server
                    // files. Other paths never get SERVER.
                    if (item.User_UpDate.up_filepath.ToLower().Contains("drv/") || item.User_UpDate.up_filepath.ToLower().Contains("sw/") || item.User_UpDate.up_filepath.ToLower().Contains("win/"))
                    {
                        isServerFile = true;
                    }
                    else
                    {
                        isServerFile = false;
                    }

                    if (item.User_UpDate.up_filesize != "" && item.User_UpDate.up_filesize != "0" && isServerFile)
                    {
                        // GetFileSize returns -1 when the server copy cannot be measured. Only an
                        // exact decimal match with up_filesize marks the entry as served from the
                        // server.
                        long fileSize = clsFileCheck.GetFileSize(clsGlobal.SERVER_URL + "//" + item.User_UpDate.up_filepath + "//" + item.User_UpDate.up_filename);
                        if (fileSize != -1 && fileSize.ToString() == item.User_UpDate.up_filesize)
                        {
                            item.filesrc = clsEnum.FileSrc.SERVER;
                        }
                    }
                    else
                    {
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "isServerFile == false");
                    }
                }

                // setupsrc is set here and set again below if the media check changes the source.
                if (item.filesrc != clsEnum.FileSrc.SOURCE)
                {
                    item.setupsrc = "1";
                }
                else
                {
                    item.setupsrc = "0";
                }

                // The media check only runs when neither a download nor the server provided the
                // file, so those sources take precedence over CD or NETSOURCE.
                if (item.filesrc == clsEnum.FileSrc.SOURCE)
                {

                    if (File.Exists(clsGlobal.PATH_SETUP + "\\" + item.User_UpDate.up_setupinf))
                    {
                        string strRoot = Directory.GetDirectoryRoot(clsGlobal.PATH_SETUP);
                        foreach (DriveInfo drive in DriveInfo.GetDrives())
                        {
                            if (drive.Name == strRoot)
                            {
                                switch (drive.DriveType)
                                {
                                    case DriveType.CDRom:
                                        item.filesrc = clsEnum.FileSrc.CD;

                                        break;

                                    case DriveType.Fixed:
                                        item.filesrc = clsEnum.FileSrc.NETSOURCE;

                                        break;

                                    case DriveType.Network:
                                    default:
                                        item.filesrc = clsEnum.FileSrc.NETSOURCE;

                                        break;
                                }
                            }
                        }
                    }

                    //이부분은 사후파일시피 다운로드 완료된 파일을 설치파일 소스로 잡기 위해 마지막에 위치해야함
                    if (item.download == clsEnum.Downloaded.DOWNLOADED)
                    {
                        item.filesrc = clsEnum.FileSrc.DATA;
                    }

                    if (item.filesrc != clsEnum.FileSrc.SOURCE)
                    {
                        item.setupsrc = "1";
                    }
                    else
                    {
                        item.setupsrc = "0";
                    }
                }

                item.runsetup = clsEnum.RunSetup.NONE;

                // An empty or missing sequence becomes "99", the same default as on the local
                // path.
                if (item.seq == "" || item.seq == null)
                {
                    item.seq = "99";
                }

                // Same install-state selection as the local builder, with device keys from
                // up_typevds. There is no null guard here: a null up_install_con throws, the catch
                // logs it, and the entry is not added.
                if (item.User_UpDate.up_install_con.ToUpper() == "REG")
                {
                    string[] item_install_str = item.User_UpDate.up_install_str.Split(',');

                    switch (item_install_str[0].ToUpper())
                    {
                        case ("DRIVERVERSION"):
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, GetItemVersion(ConverterType(parCheck), hwidList), item.User_UpDate.up_install_check);
                            break;

                        case ("DRIVERDATE"):
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, GetItemDate(ConverterType(parCheck), hwidList), item.User_UpDate.up_install_check);
                            break;

                        case ("DEVICETYPE"):
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, GetItemType(ConverterType(parCheck), hwidList), item.User_UpDate.up_install_check);
                            break;

                        case "OSUPDATE":
                            if (clsInstallCheck.Instance.CheckHotfixInstall(item.User_UpDate.up_typemodel))
                            {

                                item.setup = clsEnum.Setup.INSTALLED;
                            }
                            else
                            {

                                item.setup = clsEnum.Setup.CHECKING;
                            }
                            break;

                        default:
                            item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, item.User_UpDate.up_install_check);
                            break;
                    }
                }
                else
                {

                    item.setup = clsInstallCheck.Instance.CheckInstall(item.User_UpDate.up_install_con, item.User_UpDate.up_install_str, item.User_UpDate.up_install_value, item.User_UpDate.up_install_check);
                }

                // The id is rebuilt from the record's date, the type letter and up_typemodel, so a
                // re-added entry keeps its date-based id.
                item.id = item.User_UpDate.up_date + "_"
                    + parCheck + "_" + item.User_UpDate.up_typemodel;

                clsUpListXml.Instance.AddItem(item);

                return true;
            }
            catch (Exception exception)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.EXCEPTION, exception);
                return false;
            }
        }

        /// <summary>
        /// Rescans Plug and Play devices and refreshes the driver XML, then recomputes the install
        /// state of every stored entry and passes it to CountingUpdate. A failure on one entry is
        /// swallowed so the rest are still processed. A failure in the setup steps is logged and
        /// ends the call.
        /// </summary>
        public void InstallCheck()
        {
            //PNP 정보 초기화 
            try
            {
                PnpDetect pnpDetect = new PnpDetect();
                // The device scan has to run before the driver XML refresh, so that version, date
                // and type lookups below see the current hardware.
                pnpDetect.PnpStart(clsGlobal.COMPUTER_PROJECTNAME, clsGlobal.COMPUTER_TYPE, clsGlobal.LANGUAGE_USER_CODE);

                clsDriverXml.Instance.Refresh();

                List<clsEnum.UpListItem> item_list = clsUpListXml.Instance.GetItems();
                // The stored entries are enumerated through a query over the list taken at this
                // point.
                var beforeList = from item in item_list
                                select item;

                foreach(var beforeItem in beforeList)
                {
                    clsEnum.UpListItem item = beforeItem;
                    try
                    {

                        // The pool record is looked up in the driver pool by the entry's type
                        // model and stored keys. It only serves as a holder for the device key
                        // list used below.
                        clsEnum.PoolData poolItem = clsPoolXml.Instance.GetPoolDataItem(clsEnum.PoolType.Driver, clsGlobal.COMPUTER_PROJECTNAME, item.User_UpDate.up_typemodel, item.User_UpDate.up_typevds);

                        clsEnum.Setup setup = clsEnum.Setup.CHECKING;

                        List<string> hwidList = new List<string>();

                        // For media-sourced entries, a key list already present on the pool record
                        // is kept. Otherwise, and for every other source, the entry's stored
                        // up_typevds keys are used.
                        if(item.filesrc == clsEnum.FileSrc.CD || item.filesrc == clsEnum.FileSrc.NETSOURCE)
                        {
                            if (poolItem.HwIdList == null)
                            {
                                foreach(string hwid in item.User_UpDate.up_typevds.Split(','))
                                {
                                    hwidList.Add(hwid);
                                }
                                poolItem.HwIdList = hwidList;
                            }
                        }
                        else
                        {
                            //다른부분에서 체크된 hwid값을 가져옴
                            foreach (string hwid in item.User_UpDate.up_typevds.Split(','))
                            {
                                hwidList.Add(hwid);
                            }
                            poolItem.HwIdList = hwidList;
                        }


                        // ? 미확인 OR 업데이트 필요없음 OR 업데이트 필요함 (확정)
                        if (item.User_UpDate.up_install_con.ToUpper() == "REG")
                        {
                            string[] itemParam = item.User_UpDate.up_install_str.Split(',');
                            // The selection by the first word of up_install_str matches the one
                            // used when the entry was built, so a recheck compares the same kind
                            // of value.
                            switch (itemParam[0].ToUpper())
                            {
                                case ("DRIVERVERSION"):
                                    setup = clsInstallCheck.Instance.CheckInstall(
                                        item.User_UpDate.up_install_con
                                        , item.User_UpDate.up_install_str
                                        , item.User_UpDate.up_install_value
                                        , GetItemVersion(ConverterType(item.User_UpDate.up_type), poolItem.HwIdList)
                                        , item.User_UpDate.up_install_check);
                                    break;
                                case ("DRIVERDATE"):
                                    setup = clsInstallCheck.Instance.CheckInstall(
                                        item.User_UpDate.up_install_con
                                        , item.User_UpDate.up_install_str
                                        , item.User_UpDate.up_install_value
                                        , GetItemDate(ConverterType(item.User_UpDate.up_type), poolItem.HwIdList)
                                        , item.User_UpDate.up_install_check);
                                    break;
                                case ("DEVICETYPE"):
                                    setup = clsInstallCheck.Instance.CheckInstall(
                                        item.User_UpDate.up_install_con
                                        , item.User_UpDate.up_install_str
                                        , item.User_UpDate.up_install_value
                                        , GetItemType(ConverterType(item.User_UpDate.up_type), poolItem.HwIdList)
                                        , item.User_UpDate.up_install_check);
                                    break;

                                case "OSUPDATE":
                                    if (clsInstallCheck.Instance.CheckHotfixInstall(item.User_UpDate.up_typemodel))
                                    {

                                        setup = clsEnum.Setup.INSTALLED;
                                    }
                                    else
                                    {

                                        setup = clsEnum.Setup.CHECKING;
                                    }
                                    break;

                                default:
                                    setup = clsInstallCheck.Instance.CheckInstall(
                                        item.User_UpDate.up_install_con
                                        , item.User_UpDate.up_install_str
                                        , item.User_UpDate.up_install_value
                                        , item.User_UpDate.up_install_check);
                                    break;
                            }
                        }
                        else
                        {
                            setup = clsInstallCheck.Instance.CheckInstall(
                            item.User_UpDate.up_install_con
                            , item.User_UpDate.up_install_str
                            , item.User_UpDate.up_install_value
                            , item.User_UpDate.up_install_check);
                        }

                        // The new state goes to clsUpListXml.CountingUpdate together with the
                        // entry.
                        clsUpListXml.Instance.CountingUpdate(item, setup);

                    }
                    catch(Exception)
                    {
                        
                    }
                }
            }
            catch (Exception exception)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.EXCEPTION, exception);
            }
        }

        /// <summary>
        /// Refreshes devices, then for every stored entry recomputes the file source, setupsrc and
        /// install state and writes them back. Driver entries whose type is gone are removed, and
        /// so are entries whose pre-condition now fails. There is no per-entry catch, so an
        /// exception ends the pass for the remaining entries and is logged.
        /// </summary>
        public void UpdateState()
        {
            try
            {
                PnpDetect pnpDetect = new PnpDetect();
                pnpDetect.PnpStart(clsGlobal.COMPUTER_PROJECTNAME, clsGlobal.COMPUTER_TYPE, clsGlobal.LANGUAGE_USER_CODE);

                clsDriverXml.Instance.Refresh();

                List<clsEnum.UpListItem> item_list = clsUpListXml.Instance.GetItems();

                clsEnum.UpListItem item;

                bool isServerConnected = false;

                // A measurable SERVER_CONNECT_CHECK file (size other than -1) is taken as server
                // reachability. Without it, no entry can become SERVER in this pass.
                if (clsFileCheck.GetFileSize(clsGlobal.SERVER_CONNECT_CHECK) != -1)
                {
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "SERVER_CONNECT_CHECK Changed : TRUE");
                    isServerConnected = true;
                }

                var beforeList = from items in item_list select items;

                foreach (var cloneItem in beforeList)
                {
                    item = cloneItem;
                    // The source is reset and rebuilt in precedence order: media (CD or
                    // NETSOURCE), then a download (DATA), then the server, which is only tried
                    // while the source is still SOURCE.
                    item.filesrc = clsEnum.FileSrc.SOURCE;

                    item.download = IsDownloadFile(item.User_UpDate.up_listid + "\\" + item.User_UpDate.up_filename, item.User_UpDate.up_filesize);

                    clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Fle Exists Path : " + clsGlobal.PATH_SETUP + "\\" + item.User_UpDate.up_setupinf);

                    if (File.Exists(clsGlobal.PATH_SETUP + "\\" + item.User_UpDate.up_setupinf))
                    {
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Fle Exists State : TRUE");

                        string strRoot = Directory.GetDirectoryRoot(clsGlobal.PATH_SETUP);
                        foreach (DriveInfo drive in DriveInfo.GetDrives())
                        {
                            

                            if (drive.Name == strRoot)
                            {

                                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "DriveType " + drive.DriveType);
                               
                                switch (drive.DriveType)
                                {
                                    case DriveType.CDRom:
                                        item.filesrc = clsEnum.FileSrc.CD;

                                        break;

                                    case DriveType.Fixed:
                                        item.filesrc = clsEnum.FileSrc.NETSOURCE;
                                        break;

                                    case DriveType.Network:
                                    default:
                                        item.filesrc = clsEnum.FileSrc.NETSOURCE;

                                        break;
                                }
                            }
                            
                        }
                    }
                    else
                    {
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "Fle Exists State : FALSE");
                    }

                    if (item.download == clsEnum.Downloaded.DOWNLOADED)
                    {
                        item.filesrc = clsEnum.FileSrc.DATA;
                    }

                    // The server size check only runs for entries with no local or media copy, and
                    // only while the server is reachable.
                    if (item.filesrc == clsEnum.FileSrc.SOURCE && isServerConnected)
                    {
                        bool isServerFile = false;

                        if (item.User_UpDate.up_filepath.ToLower().Contains("drv/") || item.User_UpDate.up_filepath.ToLower().Contains("sw/") || item.User_UpDate.up_filepath.ToLower().Contains("win/"))
                        {
                            isServerFile = true;
                        }

                        if (item.User_UpDate.up_filesize != "" && item.User_UpDate.up_filesize != "0" && isServerFile)
                        {
                            long fileSize = clsFileCheck.GetFileSize(clsGlobal.SERVER_URL + "//" + item.User_UpDate.up_filepath + "//" + item.User_UpDate.up_filename);
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, item.User_UpDate.up_filename + " FileSize : " + fileSize);
                            if (fileSize != -1 && fileSize.ToString() == item.User_UpDate.up_filesize)
                            {
                                item.filesrc = clsEnum.FileSrc.SERVER;
                            }
                        }
                        else
                        {
                            clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "isServerFile == false");
                        }
                    }

                    if (item.filesrc != clsEnum.FileSrc.SOURCE)
                    {
                        item.setupsrc = "1";
                    }
                    else
                    {
                        item.setupsrc = "0";
                    }

                    // The recomputed source state is saved against the original list entry before
                    // the install state is recomputed.
                    clsUpListXml.Instance.ChangeSetupSrcState(cloneItem, item.setupsrc, item.filesrc, item.download);

                    clsEnum.PoolData poolItem = clsPoolXml.Instance.GetPoolDataItem(clsEnum.PoolType.Driver, clsGlobal.COMPUTER_PROJECTNAME, cloneItem.User_UpDate.up_typemodel, cloneItem.User_UpDate.up_typevds);

                    clsEnum.Setup setup = clsEnum.Setup.CHECKING;

                    List<string> hwidList = new List<string>();

                    // The device key source is chosen as in InstallCheck: a pool-provided list for
                    // media-sourced entries when present, otherwise up_typevds.
                    if (item.filesrc == clsEnum.FileSrc.CD || item.filesrc == clsEnum.FileSrc.NETSOURCE)
                    {
                        if (poolItem.HwIdList == null)
                        {
                            foreach (string hwid in cloneItem.User_UpDate.up_typevds.Split(','))
                            {
                                hwidList.Add(hwid);
                            }
                            poolItem.HwIdList = hwidList;
                        }

                    }
                    else
                    {
                        foreach (string hwid in cloneItem.User_UpDate.up_typevds.Split(','))
                        {
                            hwidList.Add(hwid);
                        }
                        poolItem.HwIdList = hwidList;
                    }

                    // ? 미확인 OR 업데이트 필요없음 OR 업데이트 필요함 (확정)
                    if (cloneItem.User_UpDate.up_install_con.ToUpper() == "REG")
                    {
                        string[] itemParam = cloneItem.User_UpDate.up_install_str.Split(',');
                        switch (itemParam[0].ToUpper())
                        {
                            case ("DRIVERVERSION"):
                                setup = clsInstallCheck.Instance.CheckInstall(
                                    cloneItem.User_UpDate.up_install_con
                                    , cloneItem.User_UpDate.up_install_str
                                    , cloneItem.User_UpDate.up_install_value
                                    , GetItemVersion(ConverterType(cloneItem.User_UpDate.up_type), poolItem.HwIdList)
                                    , cloneItem.User_UpDate.up_install_check);
                                break;
                            case ("DRIVERDATE"):
                                setup = clsInstallCheck.Instance.CheckInstall(
                                    cloneItem.User_UpDate.up_install_con
                                    , cloneItem.User_UpDate.up_install_str
                                    , cloneItem.User_UpDate.up_install_value
                                    , GetItemDate(ConverterType(cloneItem.User_UpDate.up_type), poolItem.HwIdList)
                                    , cloneItem.User_UpDate.up_install_check);
                                break;
                            case ("DEVICETYPE"):
                                setup = clsInstallCheck.Instance.CheckInstall(
                                    cloneItem.User_UpDate.up_install_con
                                    , cloneItem.User_UpDate.up_install_str
                                    , cloneItem.User_UpDate.up_install_value
                                    , GetItemType(ConverterType(cloneItem.User_UpDate.up_type), poolItem.HwIdList)
                                    , cloneItem.User_UpDate.up_install_check);
                                break;

                            case "OSUPDATE":
                                if (clsInstallCheck.Instance.CheckHotfixInstall(cloneItem.User_UpDate.up_typemodel))
                                {

                                    setup = clsEnum.Setup.INSTALLED;
                                }
                                else
                                {

                                    setup = clsEnum.Setup.CHECKING;
                                }
                                break;

                            default:
                                setup = clsInstallCheck.Instance.CheckInstall(
                                    cloneItem.User_UpDate.up_install_con
                                    , cloneItem.User_UpDate.up_install_str
                                    , cloneItem.User_UpDate.up_install_value
                                    , cloneItem.User_UpDate.up_install_check);
                                break;
                        }
                    }
                    else
                    {
                        setup = clsInstallCheck.Instance.CheckInstall(
                        cloneItem.User_UpDate.up_install_con
                        , cloneItem.User_UpDate.up_install_str
                        , cloneItem.User_UpDate.up_install_value
                        , cloneItem.User_UpDate.up_install_check);
                    }
                    // The install state is saved before the eligibility checks, so an entry
                    // removed below has already been updated.
                    clsUpListXml.Instance.ChangeSetupState(cloneItem, setup);

                    //변경된 비교 조건으로 
                    bool result = true;
                    // A driver item whose type is no longer present keeps result false, skips the
                    // before-check and is removed.
                    if (ConverterType(cloneItem.User_UpDate.up_type) == clsEnum.PoolType.Driver)
                    {

                        if (!clsDriverXml.Instance.IsDriverType(cloneItem.User_UpDate.up_typemodel))
                        {
                            result = false;
                            clsUpListXml.Instance.RemoveItem(cloneItem);
                        }

                    }
                    if (result)
                    {
                        // The entry's own stored up_before_* condition is rechecked against
                        // current values. Entries that no longer qualify are removed from the
                        // list.
                        result = BeforeChecked(cloneItem.User_UpDate.up_before_con, cloneItem.User_UpDate.up_before_str, cloneItem.User_UpDate.up_before_value, cloneItem.User_UpDate, ConverterType(cloneItem.User_UpDate.up_type));
                        if (!result)
                        {
                            clsUpListXml.Instance.RemoveItem(cloneItem);
                        }
                    }

                }
            }
            catch (Exception exception)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.EXCEPTION, exception);
            }
        }

        private string GetModelVersion(string type)
        {
            clsEnum.PoolType t = clsEnum.PoolType.Driver;
            switch (type)
            {
                case "D":
                    t = clsEnum.PoolType.Driver;
                    break;

                case "S":
                    t = clsEnum.PoolType.Soft;
                    break;

                case "W":
                    t = clsEnum.PoolType.Windows;
                    break;
                case "N":
                    t = clsEnum.PoolType.Notice;
                    break;

                default:
                    break;
            }

            clsPoolXml poolXml = clsPoolXml.Instance;
            string ver = poolXml.GetLIUVersion(t);
            string[] arrVer = ver.Split('.');
            if (arrVer.Length == 3)
            {
                return String.Format("{0}.{1}", arrVer[0], arrVer[1]);
            }
            else
            {
                return ver;
            }
        }

        /// <summary>
        /// A file counts as downloaded only if it exists under PATH_DATA_DOWNLOAD and its length
        /// equals up_filesize parsed as a number. For example, "2048" and a 2048-byte file give
        /// DOWNLOADED. An empty or non-numeric size gives NOT_DOWNLOAD.
        /// </summary>
        private clsEnum.Downloaded IsDownloadFile(string path, string up_filesize)
        {
            if (File.Exists(clsGlobal.PATH_DATA_DOWNLOAD + "\\" + path))
            {
                FileInfo Server_FI = new FileInfo(clsGlobal.PATH_DATA_DOWNLOAD + "\\" + path);
                double expectedSize;
                if (Double.TryParse(up_filesize, out expectedSize) && Server_FI.Length == expectedSize)
                {
                    return clsEnum.Downloaded.DOWNLOADED;
                }
            }

            return clsEnum.Downloaded.NOT_DOWNLOAD;
        }

        /// <summary>
        /// Reads SIUVER.XML from the Windows-directory counterpart of the pool record's folder and
        /// returns the first record whose keys prefix-match the third argument, which callers fill
        /// with the setup entry's name. An empty PoolData with a null Name means no file or no
        /// match.
        /// </summary>
        private clsEnum.PoolData WindowsPathCheck(clsEnum.PoolType type, clsEnum.PoolData pool, string hwid)
        {
            // When FilePath has no backslash, inPath is -1 and the substring is empty, so the file
            // looked for is SIUVER.XML directly under the Windows directory.
            int inPath = pool.FilePath.LastIndexOf("\\");

            // The file name follows the directory part and its separator.
            // Example: "DRV\LAN\x.exe" gives "<windows>\DRV\LAN\SIUVER.XML".
            string strPath = (clsGlobal.SYS_PATH_WINDOWS + "\\" + pool.FilePath.Substring(0, inPath + 1) + "SIUVER.XML").Replace("\\\\", "\\");

            if (File.Exists(strPath))
            {

                // Driver and Soft read their own pool sections. Every other type, including
                // Notice, reads the Windows section.
                switch (type)
                {
                    case clsEnum.PoolType.Driver:

                        foreach (var item in clsPoolXml.Instance.GetPoolXmlData(clsEnum.PoolType.Driver, strPath))
                        {
                            if (CheckHWKEY(hwid, item.HwIdList)) return item;
                        }

                        break;

                    case clsEnum.PoolType.Soft:

                        foreach (var item in clsPoolXml.Instance.GetPoolXmlData(clsEnum.PoolType.Soft, strPath))
                        {
                            if (CheckHWKEY(hwid, item.HwIdList)) return item;
                        }
                        break;

                    default:

                        foreach (var item in clsPoolXml.Instance.GetPoolXmlData(clsEnum.PoolType.Windows, strPath))
                        {
                            if (CheckHWKEY(hwid, item.HwIdList)) return item;
                        }

                        break;

                }

            }


            return new clsEnum.PoolData();
        }

        /// <summary>
        /// Returns true when any list entry and strHwid match as prefixes in either direction after
        /// doubled backslashes are collapsed. For example, "ABC\X1" matches the entry
        /// "ABC\X1&amp;Y2" because the entry starts with it. A null list or other exception returns
        /// false.
        /// </summary>
        public bool CheckHWKEY(string strHwid, List<string> hwidList)
        {
            try
            {
                foreach (string item in hwidList)
                {
                    string hwdid = item.Replace("\\\\", "\\");
                    strHwid = strHwid.Replace("\\\\", "\\");
                    // The longer string is cut to the shorter one's length before comparing, so
                    // whichever side is more specific still matches.
                    if (hwdid.Trim().Length > strHwid.Length)
                    {
                        string strTmp = hwdid.Trim().Substring(0, strHwid.Length);
                        if (strHwid == strTmp) return true;
                    }
                    else if (hwdid.Trim().Length < strHwid.Length)
                    {
                        string strTmp = strHwid.Trim().Substring(0, hwdid.Trim().Length);
                        if (hwdid == strTmp) return true;
                    }
                    else
                    {
                        if (strHwid == hwdid) return true;
                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// Compares two dotted versions and returns 1 if ver_Src is higher, -1 if lower and 0 if
        /// equal. The shorter one is padded with ".0" parts, empty values and parts count as 0, and
        /// parts are compared numerically from the left until one differs. A non-numeric part falls
        /// back to a culture-sensitive comparison of the uppercased strings. Any other exception,
        /// such as a null argument, returns 0.
        /// </summary>
        public int VerString_Check(string ver_Src, string ver_Tar)
        {
            int j = 0;

            try
            {
                string[] split;
                string[] split1;

                var tmp = 0;
                var tmp1 = 0;
                int tmp2 = 0;
                var _DescriptorVersion = string.Empty;
                var _LatestVersion = string.Empty;

                // Pads until both have the same number of parts, then re-splits. For example,
                // "1.2" against "1.2.1" becomes "1.2.0", which compares 1=1, 2=2, 0<1 and returns
                // -1.
                while (true)
                {
                    if (ver_Src == "") ver_Src = "0";
                    if (ver_Tar == "") ver_Tar = "0";
                    split = ver_Src.Split(new string[] { "." }, StringSplitOptions.None);
                    split1 = ver_Tar.Split(new string[] { "." }, StringSplitOptions.None);
                    if (split.Length == split1.Length) break;


                    if (split.Length > split1.Length)
                    {
                        tmp = split.Length - split1.Length;
                        tmp1 = 0;
                        while (tmp1 <= tmp - 1)
                        {
                            ver_Tar += "." + 0;
                            tmp1++;
                        }
                    }
                    else
                    {
                        tmp = split1.Length - split.Length;
                        tmp1 = 0;
                        while (tmp1 <= tmp - 1)
                        {
                            ver_Src += "." + 0;
                            tmp1++;
                        }
                    }
                }

                tmp2 = 0;
                while (tmp2 < split.Length)
                {
                    _DescriptorVersion = split[tmp2];
                    _LatestVersion = split1[tmp2];

                    if (_DescriptorVersion == "") _DescriptorVersion = "0";
                    if (_LatestVersion == "") _LatestVersion = "0";

                    // Both branches compare the same way. For example, "1.10" against "1.9"
                    // compares 10>9 and returns 1 rather than a text comparison's -1.
                    if (Convert.ToDouble(_DescriptorVersion) > 0 && Convert.ToDouble(_LatestVersion) > 0)
                    {
                        if (Convert.ToDouble(_DescriptorVersion) == Convert.ToDouble(_LatestVersion))
                        {
                            j = 0;
                        }
                        else
                        {
                            if (Convert.ToDouble(_DescriptorVersion) > Convert.ToDouble(_LatestVersion))
                            {
                                j = 1;
                                break;
                            }
                            else
                            {
                                j = -1;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (Convert.ToDouble(_DescriptorVersion) == Convert.ToDouble(_LatestVersion))
                        {
                            j = 0;
                        }
                        else
                        {
                            if (Convert.ToDouble(_DescriptorVersion) > Convert.ToDouble(_LatestVersion))
                            {
                                j = 1;
                                break;
                            }
                            else
                            {
                                j = -1;
                                break;
                            }
                        }
                    }

                    tmp2++;
                }

                return j;
            }
            catch (FormatException )
            {
                ver_Src = ver_Src.ToUpper();
                ver_Tar = ver_Tar.ToUpper();
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "VERSION STRRING CHECK {FormatException} == " + ver_Src + " :: " + ver_Tar);

                int cmpValue = String.Compare(ver_Src, ver_Tar);

                if (cmpValue == 0)
                {
                    j = 0;
                }
                else if (cmpValue > 0)
                {
                    j = 1;
                }
                else
                {
                    j = -1;
                }
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "VERSION STRRING CHECK {FormatException} RETURN == " + j);

                return j;
            }
            catch
            {
                return j;
            }
            finally
            {

            }

        }

        #endregion
    }
}
